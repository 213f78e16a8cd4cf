/*
 * Offers one randomly chosen unlocked booster before a level, either for coins or, for non-paying
 * players, free after a video ad. InitInfo picks the booster and lays out the buttons. Buy syncs
 * coins with the server when the player has a login id, then Pay deducts the price and either
 * confirms the purchase on the server or grants it locally. Every successful path adds stock,
 * hides this dialog and opens BoosterBought, while closing returns to LevelStart for the current
 * level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BoosterHelp : Dialog
{
    /// <summary>
    /// Set in Awake and cleared in DestroyDialog, so Instance goes through SetInstance again after
    /// the dialog is destroyed.
    /// </summary>
    private static BoosterHelp _instance;
    public Image popupBG;
    public Text tf_title;
    public Text tf_price;
    public Button buttonBuyIdle;
    public Text tf_buttonBuy;
    public Text tf_multiplier;
    public Image boosterHolder;
    public Image icon;
    /// <summary>
    /// Chosen by InitInfo and read by Buy, Pay and Reward, so InitInfo must run before any button
    /// is used.
    /// </summary>
    private Booster booster;

    public Button buttonAds;
    public Text tf_Ads;

    private RectTransform buyButtonRect;
    private RectTransform adsButtonRect;

    /// <summary>
    /// Buy-button anchored positions: to the right of the ad button when it shows, centred when it
    /// is hidden.
    /// </summary>
    Vector2 pos_btn_right = new Vector2(345, -387);
    Vector2 pos_btn_centr = new Vector2(268, -387);

    public static BoosterHelp Instance
    {
        get
        {
            if (_instance == null) SetInstance(out _instance);
            return _instance;
        }
    }

    public override void Awake()
    {
        _instance = this;

        buttonClose = transform.FindChild("buttonClose").GetComponent<Button>();
        buttonClose.onClick.AddListener(Close);

        buttonBuyIdle.onClick.AddListener(Buy);
        buttonAds.onClick.AddListener(ClickVideoAds);


        base.Awake();

        // Both are static events, so DestroyDialog unsubscribes them to keep a destroyed dialog
        // from being called.
        GameEvents.OnLocanizationChanged += UpdateLocalization;
        GameEvents.ChangePay += DesableFreeAds;

        UpdateLocalization();

        buyButtonRect = buttonBuyIdle.GetComponent<RectTransform>();
        adsButtonRect = buttonAds.GetComponent<RectTransform>();

        
        tf_Ads.text = "Free";
    }

    void Close()
    {
        SoundCollection.PlaySound("sound_click_button");
        LevelStart.Instance.InitInfo(Level.current.id);
    }

    void Buy()
    {
        // Stays disabled until the purchase finishes or fails, so repeated taps cannot start two
        // payments.
        buttonBuyIdle.interactable = false;
        SoundCollection.PlaySound("sound_click_button");
        // A non-empty login id means coins are synced first, so the balance from the server
        // decides whether the booster is affordable.
        if (Main.user.lastLoginId != string.Empty)
        {
            // Subscribed before the request so a failure re-enables the button; the success
            // callback unsubscribes so later unrelated failures do not reach this dialog.
            Http.OnFail += OnFail;
            ServerAPI.SyncCoin((json) =>
            {
                Http.OnFail -= OnFail;
                ServerData.StartGame(json);
                Pay();
            });
        }
        else
        {
            Pay();
        }
    }

    private void ClickVideoAds() {
        // The last argument is the share of ad views used: with COUNT_BOOSTERS_REVIEW of 3 and 1
        // left in PlayerPrefs, 1 - 1/3 gives about 0.67; a missing key defaults to the full count,
        // giving 0.
        EventAnalysis.videoAdsManager.ShowVideo("offer_ads", FreeEditionConfig.COUNT_BOOSTERS_REVIEW, Reward,
                    1 - (float)PlayerPrefs.GetInt("offer_ads", FreeEditionConfig.COUNT_BOOSTERS_REVIEW) / (float)FreeEditionConfig.COUNT_BOOSTERS_REVIEW,TypeAds.Test);
    }

    private void Reward() {
        EventAnalysis.flurryController.Events(EventAnalysis._SHOW_ADS, "type_ads", EventAnalysis.videoAdsManager.currentAds.ToString(),
                                             "prize", booster.type.ToString(), "ios", SystemInfo.deviceUniqueIdentifier, "level", (Main.user.levelsHistory.Count+1).ToString());

        // An ad grants the shop item's count_free, not the paid count used by BuyBoosterRespond.
        booster.count += ShopGoods.GetItemById(booster.id).count_free;
        booster.UpdateCount();

        buttonBuyIdle.interactable = true;

        DialogManager.HideDialog(this);
        BoosterBought.Instance.InitInfo(booster);

    }

    /// <summary>
    /// Hides the ad button and moves the buy button to the x midway between both buttons, at the ad
    /// button's height, so the remaining button sits centred.
    /// </summary>
    private void DesableFreeAds()
    {
        Vector2 pos_btn_ads = adsButtonRect.anchoredPosition;
        Vector2 pos_btn_buy = buyButtonRect.anchoredPosition;

        buttonAds.gameObject.SetActive(false);
        buyButtonRect.anchoredPosition = new Vector2((pos_btn_ads.x + pos_btn_buy.x)/2, pos_btn_ads.y);
    }

    void Pay()
    {
        // Runs after any sync in Buy, so the check uses the latest balance.
        if (Main.user.coins >= ShopGoods.GetItemPrice(booster.id))
        {
            // Facebook login or a stored login id sends the purchase to the server, which takes
            // the price and answers the balance; otherwise it is paid and granted offline at once.
            if (FB.IsLoggedIn || Main.user.lastLoginId != string.Empty)
            {
                BuyBoosters();
            }
            else
            {
                Main.user.coins -= ShopGoods.GetItemPrice(booster.id);
                BuyBoosterRespond();
            }
        }
        else
        {
            // Not enough coins: the button is re-enabled and the Bank dialog opens.
            buttonBuyIdle.interactable = true;
            Bank.Instance.InitInfo();
        }
    }

    public void BuyBoosters()
    {
        Http.OnFail += OnFail;
        ServerAPI.BuyItems((json) =>
        {
            Http.OnFail -= OnFail;
            // Stock is added only when ServerData accepts the response; a refused one gives the
            // button back.
            if (ServerData.BuyItemRespond(json))
                BuyBoosterRespond();
            else
                OnFail();
        }, ShopGoods.GetItemById(booster.id).id);
    }

    public void OnFail()
    {
        buttonBuyIdle.interactable = true;
        Http.OnFail -= OnFail;
    }

    private void BuyBoosterRespond()
    {
        EventAnalysis.flurryController.Events(EventAnalysis._Buy_Booster_Success, "level", Level.current.id.ToString(),
              "boost", booster.type.ToString(), "place", Globals.gameType.ToString());

        booster.count += ShopGoods.GetItemById(booster.id).count;
        booster.UpdateCount();
        buttonBuyIdle.interactable = true;
        DialogManager.HideDialog(this);
        BoosterBought.Instance.InitInfo(booster);
    }

    public void UpdateLocalization()
    {
        tf_title.text = Localization.t("popup_booster_help_title");
        tf_buttonBuy.text = Localization.t("button_buy");
    }

    void Update()
    {

    }

    public void InitInfo()
    {
        // A roll of 0.75 or more picks sweet teeth and 0.5 up to 0.75 picks swap, each only if
        // unlocked for the task type; everything else falls to the lollipop, e.g. 0.8 with sweet
        // teeth locked gives lollipop, not swap.
        float randomValue = UnityEngine.Random.Range(0f, 1f);

        List<Booster> unlockList = Booster.GetUnlockedBoosters(Level.current.taskType, false);

        if (randomValue >= 0.75f && unlockList.Contains(BoosterSweetTeeth.instance))
        {
            booster = BoosterSweetTeeth.instance;
        }
        else if (randomValue >= 0.5f && randomValue < 0.75f && unlockList.Contains(BoosterSwap.instance))
        {
            booster = BoosterSwap.instance;
        }
        else
        {
            booster = BoosterLolipop.instance;
        }

        // With no unlocked boosters the dialog is skipped and LevelStart opens directly.
        if (unlockList.Count != 0)
        {
            tf_price.text = ShopGoods.GetItemById(booster.id).cost.ToString();
            tf_multiplier.text = "x" + ShopGoods.GetItemById(booster.id).count.ToString();

            booster.SetIcon(icon);

            if (!Main.user.Pays && FreeEditionConfig.COUNT_PRIZE > 0)
            {
                // An ads_show of 0 on the shop item means no ad offer, so the buy button is
                // centred.
                if (ShopGoods.GetItemById(booster.id).ads_show == 0)
                {
                    buttonAds.gameObject.SetActive(false);
                    buttonBuyIdle.GetComponent<RectTransform>().anchoredPosition = pos_btn_centr;
                }
                else
                {
                    buttonAds.gameObject.SetActive(true);
                    buttonBuyIdle.GetComponent<RectTransform>().anchoredPosition = pos_btn_right;
                }
            }
           


            DialogManager.ShowDialog(this);
        }
        else
        {
            LevelStart.Instance.InitInfo(Level.current.id);
        }
    }

    public override void DestroyDialog()
    {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        GameEvents.ChangePay -= DesableFreeAds;
        _instance = null;
        base.DestroyDialog();
    }
}

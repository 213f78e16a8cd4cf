/*
 * Shows a given booster with its hint, price and pack size, and sells it for coins or, to
 * non-paying players, gives the free amount after a video ad. InitInfo fills the view and
 * remembers whether HighScores had to be hidden, so Close can bring it back. BuyBooster syncs
 * coins when logged in, then Pay checks the price and either has the server take it or deducts it
 * and grants locally. BuyBoosterById is a separate path that charges for a shop id, hides the
 * dialog and reports through caller-supplied callbacks instead of adding stock here.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BoosterOffer : Dialog
{

    private static BoosterOffer _instance;
    public Image popupBG;
    public Text tfBootsterName;
    public Text tfBoosterHint;
    public Button buttonBuy;
    public Text tf_price;
    public Text tf_count;
    public Image boosterIconHolder;

    public Image icon;

    /// <summary>
    /// Set when InitInfo hid HighScores, so Close reopens it.
    /// </summary>
    private bool needShowHighScores;
    /// <summary>
    /// Holds InitInfo's editFlurry flag, which picks the analytics event sent on purchase.
    /// </summary>
    private bool BoosterMenu;

    public Text TitlePopup;

    public Button buttonAds;
    public Text tf_Ads;

    private RectTransform buyButtonRect;
    private RectTransform adsButtonRect;

    public Booster currentBooster;
    /// <summary>
    /// Shop id used only by BuyBoosterById and SendBuyBooster.
    /// </summary>
    private int currentBoosterId;

    /// <summary>
    /// callback runs after a successful BuyBoosterById purchase; onFailCallback runs from OnFail
    /// after a server failure.
    /// </summary>
    public Action callback;
    public Action onFailCallback;

    Vector2 pos_btn_right = new Vector2(355, -536);
    Vector2 pos_btn_centr = new Vector2(255, -536);

    public static BoosterOffer Instance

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

        buttonClose = gameObject.transform.FindChild("buttonClose").gameObject.GetComponent<Button>();
        
        base.Awake();

        // Removing before adding keeps a repeated Awake from registering the same handler twice.
        buttonClose.onClick.RemoveListener(Close);
        buttonBuy.onClick.RemoveListener(BuyBooster);

        buttonClose.onClick.AddListener(Close);
        buttonBuy.onClick.AddListener(BuyBooster);
        buttonAds.onClick.AddListener(ClickVideoAds);

        GameEvents.OnLocanizationChanged += UpdateLocalization;
        GameEvents.ChangePay += DesableFreeAds;

        UpdateLocalization();

        buyButtonRect = buttonBuy.GetComponent<RectTransform>();
        adsButtonRect = buttonAds.GetComponent<RectTransform>();

        
        tf_Ads.text = "Free";
    }

    void Close()
    {
        if (needShowHighScores)
        {
            HighScores.Instance.InitInfo();
        }
        SoundCollection.PlaySound("sound_click_button");
    }


    private void ClickVideoAds() {
        // Progress argument is 1 minus remaining views over COUNT_BOOSTERS_REVIEW, e.g. 2 of 4
        // left gives 0.5.
        EventAnalysis.videoAdsManager.ShowVideo("offer_ads", FreeEditionConfig.COUNT_BOOSTERS_REVIEW, Reward,
            1 - (float)PlayerPrefs.GetInt("offer_ads", FreeEditionConfig.COUNT_BOOSTERS_REVIEW) / (float)FreeEditionConfig.COUNT_BOOSTERS_REVIEW, TypeAds.Test);
    }

    private void Reward() {
        EventAnalysis.flurryController.Events(EventAnalysis._SHOW_ADS, "type_ads", EventAnalysis.videoAdsManager.currentAds.ToString(),
                                             "prize", currentBooster.type.ToString(), "ios", SystemInfo.deviceUniqueIdentifier, "level", (Main.user.levelsHistory.Count + 1).ToString());
        // The ad grants count_free, separate from the paid pack count.
        currentBooster.count += ShopGoods.GetItemById(currentBooster.id).count_free;
        currentBooster.UpdateCount();

        buttonBuy.interactable = true;

        DialogManager.HideDialog(this);
        BoosterBought.Instance.InitInfo(currentBooster);

    }


    /// <summary>
    /// Hides the ad button and moves buy to the midpoint of both buttons at the ad button's height.
    /// </summary>
    private void DesableFreeAds() {
        Vector2 pos_btn_ads = adsButtonRect.anchoredPosition;
        Vector2 pos_btn_buy = buyButtonRect.anchoredPosition;

        buttonAds.gameObject.SetActive(false);
        buyButtonRect.anchoredPosition = new Vector2((pos_btn_ads.x + pos_btn_buy.x) / 2, pos_btn_ads.y);
    }


    void Update()
    {

    }


    public void BuyBooster()
    {
        // Disabled until success or failure to block double purchases; a failure callback of an
        // earlier BuyBoosterById is not this purchase's.
        buttonBuy.interactable = false;
        onFailCallback = null;
        // Players with a login id sync coins first so Pay checks the server's balance.
        if (Main.user.lastLoginId != string.Empty)
        {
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
        // Plays after the request starts; in the offline path Pay has already finished by now.
        SoundCollection.PlaySound("sound_click_button");
    }

    void Pay()
    {
        if (Main.user.coins >= ShopGoods.GetItemPrice(currentBooster.id))
        {
            // The server takes the price itself, and its answer brings the balance.
            if (FB.IsLoggedIn || Main.user.lastLoginId != string.Empty)
            {
                BuyBoosters();
            }
            else
            {
                Main.user.coins -= ShopGoods.GetItemPrice(currentBooster.id);
                BuyBoosterRespond();
            }
        }
        else
        {
            buttonBuy.interactable = true;
            Bank.Instance.InitInfo();
        }
    }

    public void BuyBoosters()
    {
        Http.OnFail += OnFail;
        ServerAPI.BuyItems((json) =>
        {
            Http.OnFail -= OnFail;
            if (ServerData.BuyItemRespond(json))
            {
                // Clears the Facebook connect handlers so a later connect event cannot resend a
                // purchase.
                FacebookController.onConnectCanceled -= OnConnectCanceled;
                FacebookController.onConnectSuccess -= SendBuyBooster;
                BuyBoosterRespond();
            }
            else
            {
                OnFail();
            }
        }, ShopGoods.GetItemById(currentBooster.id).id);
    }

    private void BuyBoosterRespond()
    {
        currentBooster.count += ShopGoods.GetItemById(currentBooster.id).count;
        currentBooster.UpdateCount();
        // Opened with editFlurry, a purchase is logged as _Booster_Popup_Buy; otherwise as
        // _Buy_Booster_Success.
        if (!BoosterMenu)
        {
            EventAnalysis.flurryController.Events(EventAnalysis._Buy_Booster_Success, "level", Level.current.id.ToString(),
            "boost", currentBooster.type.ToString(), "place", Globals.gameType.ToString());
        }
        else
        {
            EventAnalysis.flurryController.Events(EventAnalysis._Booster_Popup_Buy, "level", Level.current.id.ToString(),
               "boost", currentBooster.type.ToString(), "place", Globals.gameType.ToString());
        }

        buttonBuy.interactable = true;
        DialogManager.HideDialog(this);
        BoosterBought.Instance.InitInfo(currentBooster);
    }

    /// <summary>
    /// Charges coins for a shop id without showing the offer. callback runs after success, at once
    /// when offline, and onFailCallback after a server failure or refusal. Without enough coins Bank
    /// opens and neither callback runs, since both are stored only after the price check passes.
    /// </summary>
    public void BuyBoosterById(int id, Action callback, Action onFailCallback = null)
    {
        currentBoosterId = id;
        if (Main.user.coins >= ShopGoods.GetItemPrice(id))
        {
            DialogManager.HideDialog(this);

            this.callback = callback;

            this.onFailCallback = onFailCallback;

            if (FB.IsLoggedIn || Main.user.lastLoginId != string.Empty)
            {
                SendBuyBooster();
            }
            else
            {
                // Offline, 100 coins and a price of 30 leave 70; logged in, the server takes the
                // price. No stock is added here; granting it is left to the callback.
                Main.user.coins -= ShopGoods.GetItemPrice(currentBoosterId);
                callback.Invoke();
            }
        }
        else
        {
            Bank.Instance.InitInfo();
        }
    }

    /// <summary>
    /// A cancelled Facebook connect counts as a failed purchase, and both connect handlers are
    /// unhooked.
    /// </summary>
    private void OnConnectCanceled()
    {
        OnFail();
        FacebookController.onConnectCanceled -= OnConnectCanceled;
        FacebookController.onConnectSuccess -= SendBuyBooster;
    }
    /// <summary>
    /// Unhooks the connect handlers first so one connect sends one purchase; callback runs only
    /// when ServerData accepts the response, and a refused one counts as a failure.
    /// </summary>
    private void SendBuyBooster()
    {

        FacebookController.onConnectCanceled -= OnConnectCanceled;
        FacebookController.onConnectSuccess -= SendBuyBooster;

        Http.OnFail += OnFail;
        ServerAPI.BuyItems((json) =>
        {
            try
            {
                Http.OnFail -= OnFail;
            }
            catch (Exception e) { }
            if (ServerData.BuyItemRespond(json))
            {
                callback.Invoke();
            }
            else
            {
                OnFail();
            }
        }, ShopGoods.GetItemById(currentBoosterId).id);
    }
    /// <summary>
    /// Re-enables buy and forwards the failure to onFailCallback when one was given.
    /// </summary>
    public void OnFail()
    {
        buttonBuy.interactable = true;
        Http.OnFail -= OnFail;

        if (onFailCallback != null) onFailCallback.Invoke();
    }

    internal void InitInfo(Booster booster, bool editFlurry = false)
    {
        BoosterMenu = editFlurry;

        buttonBuy.interactable = true;

        booster.SetIcon(icon);
        tfBootsterName.text = booster.title;
        tfBoosterHint.text = booster.hintText;
        tf_count.text = "x" + ShopGoods.GetItemById(booster.id).count.ToString();
        tf_price.text = ShopGoods.GetItemPrice(booster.id).ToString();
        currentBooster = booster;

        // An open HighScores dialog is hidden and flagged so Close reopens it.
        needShowHighScores = false;
        if (HighScores.Instance.gameObject.activeSelf)
        {
            needShowHighScores = true;
            HighScores.Instance.HideThis();
        }

        // Only non-paying players with COUNT_PRIZE above zero get the ad layout; an ads_show of 0
        // hides the ad button and centres buy.
        if (!Main.user.Pays && FreeEditionConfig.COUNT_PRIZE > 0)
        {
            Debug.LogError(FreeEditionConfig.COUNT_PRIZE);
            if (ShopGoods.GetItemById(booster.id).ads_show == 0)
            {
                buttonAds.gameObject.SetActive(false);
                buttonBuy.GetComponent<RectTransform>().anchoredPosition = pos_btn_centr;
            }
            else
            {
                buttonAds.gameObject.SetActive(true);
                buttonBuy.GetComponent<RectTransform>().anchoredPosition = pos_btn_right;
            }
        }
        
        DialogManager.ShowDialog(this);
    }

    public void UpdateLocalization()
    {
        // The label is found by the child name "textField".
        buttonBuy.transform.Find("textField").GetComponent<Text>().text = 
           Localization.t("button_buy");


        TitlePopup.text = Localization.t("popup_booster_help_title");
    }

    public override void DestroyDialog()
    {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        GameEvents.ChangePay -= DesableFreeAds;
        buttonBuy.onClick.RemoveAllListeners();
        _instance = null;
        base.DestroyDialog();
    }
}

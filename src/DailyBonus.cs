/*
 * Runs the daily spin-the-wheel bonus. InitInfo places one icon per booster around the wheel and
 * shows the dialog, and Update spins the wheel every frame. After StopWheel picks a random prize,
 * Update snaps the wheel to a start angle for that prize, slows it to rest, then shows the prize
 * and the Claim button. ClaimPrize grants the booster, or activates it for the jackpot, and hides
 * the dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DailyBonus : Dialog
{
    private static DailyBonus _instance;
    public Image popupBG;
    public Button buttonStop;
    public Button buttonClaim;
    public Text textFieldStop;
    public Text textFieldClaim;
    public Image wheelBasic;
    public Image sectors;
    public Image reflex;
    public Image center;
    public Text textFieldTitle;
    public Text textFieldHint;
    public GameObject winBlock;
    public Text textFieldBoosterName;
    public Image bubbleMiddle;
    public GameObject boosterPrefab;

    /// <summary>
    /// Order fixes each prize's sector; the same indices are used by InitInfo, Update and
    /// ClaimPrize.
    /// </summary>
    public Booster[] boostersList;
    /// <summary>
    /// stopping is set by StopWheel; stoppingStarted marks that the snap to the start angle has
    /// happened and braking is on.
    /// </summary>
    public bool stopping;
    public bool stoppingStarted;
    public bool stoppingEnded;

    public Button buttonAds;

    public int boosterIdStopOn = 2;

    /// <summary>
    /// Degrees per second, braked down to zero.
    /// </summary>
    private float rotationSpeed = 360f;

    /// <summary>
    /// Deceleration in degrees per second squared.
    /// </summary>
    public float breakSpeed = 90.6f;


    public static DailyBonus Instance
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
        boostersList = new Booster[] {
            BoosterJackpot.instance,
            BoosterSwap.instance,
            BoosterLolipop.instance,
            BoosterCoconut.instance,
            BoosterBomb.instance,
            BoosterCandy.instance,
            BoosterSweetTeeth.instance,
            BoosterSpecial.instance
        };
        winBlock.gameObject.SetActive(false);
        buttonStop.onClick.AddListener(StopWheel);
        buttonClaim.onClick.AddListener(ClaimPrize);
        buttonClaim.gameObject.SetActive(false);

        buttonAds.onClick.AddListener(ClickAds);
        GameEvents.ChangePay += DesableFreeAds;

        base.Awake();

        GameEvents.OnLocanizationChanged += UpdateLocalization;

        UpdateLocalization();
    }

    void StopWheel()
    {
        SoundCollection.PlaySound("sound_click_button");
        stopping = true;
        stoppingStarted = false;
        stoppingEnded = false;
        boosterIdStopOn = UnityEngine.Random.Range(0, boostersList.Length);
        // Removing the listeners stops a second press from re-rolling the prize.
        buttonStop.onClick.RemoveAllListeners();
        DisplayUtils.DesaturateImage(buttonStop.GetComponent<Image>());
    }

    private void ClickAds() {
        // The ad reward only hides the ad button; the analytics event below is sent when the video
        // is requested, not on reward.
        EventAnalysis.videoAdsManager.ShowVideo("daily_bonus", 1, () => { buttonAds.gameObject.SetActive(false);},
            1,TypeAds.Test);
        EventAnalysis.flurryController.Events(EventAnalysis._SHOW_ADS, "type_ads", EventAnalysis.videoAdsManager.currentAds.ToString(), 
                                              "prize", "Daily Bonus", "ios", SystemInfo.deviceUniqueIdentifier, "level", (Main.user.levelsHistory.Count + 1).ToString());
    }

    private void DesableFreeAds()
    {
        buttonAds.gameObject.SetActive(false);
    }

    void Update()
    {
        // Keeps each sector item at zero world rotation and gives its icon the wheel's rotation.
        foreach (var item in this.sectors.transform)
        {
            Transform sectorItem = item as Transform;
            sectorItem.FindChild("icon").GetComponent<Image>().rectTransform.rotation = sectors.rectTransform.rotation;
            sectorItem.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, 0);
        }


        // Integer division gives 360/8 = 45, so prize index 2 starts at 45*2 + 67.5 = 157.5
        // degrees.
        float rotationZ = 360 / boostersList.Length * boosterIdStopOn + 67.5f + 0;
        float currentZ = sectors.rectTransform.rotation.eulerAngles.z;

        if (!stoppingStarted && stopping)
        {
            stoppingStarted = true;
            sectors.rectTransform.rotation = Quaternion.Euler(0, 0, rotationZ);
        }

        // Decreasing z turns clockwise; at 360 degrees per second a 60 fps frame turns about 6
        // degrees.
        sectors.rectTransform.rotation = Quaternion.Euler(0, 0, sectors.rectTransform.rotation.eulerAngles.z - rotationSpeed * Time.deltaTime);

        if (stoppingStarted)
        {
            // Clamping at zero keeps the wheel from reversing. From 360 at 90.6 it takes about 4
            // seconds and turns about 715 degrees (360²/(2×90.6)), the same distance for every
            // prize.
            rotationSpeed = Mathf.Clamp(rotationSpeed - Time.deltaTime * breakSpeed, 0, int.MaxValue);
        }

        // Exact zero is reached because Clamp returns 0 once the speed would go negative.
        if (rotationSpeed == 0 && !stoppingEnded && stoppingStarted)
        {
            winBlock.gameObject.SetActive(true);
            boostersList[boosterIdStopOn].SetIcon(bubbleMiddle.transform.FindChild("icon").GetComponent<Image>());
            textFieldBoosterName.text = boostersList[boosterIdStopOn].title;
            buttonStop.gameObject.SetActive(false);
            buttonClaim.gameObject.SetActive(true);
        }

    }

    void ClaimPrize()
    {
        SoundCollection.PlaySound("sound_click_button");
        Booster bonusBooster = boostersList[boosterIdStopOn];
        EventAnalysis.flurryController.Events(EventAnalysis._Bonus_Boost_Collect, "boost", bonusBooster.id.ToString());

        // The jackpot is activated at once; any other booster gains one unit.
        if (bonusBooster is BoosterJackpot)
        {
            bonusBooster.activate();
        }
        else
        {
            bonusBooster.count += 1;
        }

        destroyable = true;
        buttonAds.gameObject.SetActive(true);

        // Raised before the dialog hides.
        GameEvents.OnDailyBonusClaimed();

        DialogManager.HideDialog(this);
    }

    internal void InitInfo()
    {
        SoundCollection.PlaySound("sound_click_button");

        EventAnalysis.flurryController.Events(EventAnalysis._Bonus_Window, "level", (Main.user.levelsHistory.Count + 1).ToString());

        // With 8 boosters the items sit 45 degrees apart on a radius of 120, the first at 22.5
        // degrees; index 3 lands at -135 + 22.5 = -112.5 degrees.
        for (int boosterId = 0; boosterId < boostersList.Length; boosterId++)
        {
            GameObject boosterItem = (GameObject)Instantiate(boosterPrefab);
            boosterItem.transform.SetParent(sectors.transform);
            RectTransform boosterItemRectTransform = boosterItem.GetComponent<RectTransform>();
            float angleInDegree = -(360 / boostersList.Length) * boosterId + 22.5f;
            float angle = angleInDegree * Mathf.Deg2Rad;
            boosterItemRectTransform.localPosition = new Vector3(
                120f * Mathf.Cos(angle),
                120f * Mathf.Sin(angle), 0);
            boosterItemRectTransform.localScale = new Vector3(1, 1, 1);
            boostersList[boosterId].SetIcon(boosterItem.transform.FindChild("icon").GetComponent<Image>());
        }
        DialogManager.ShowDialog(this);
    }

    public void UpdateLocalization()
    {
        textFieldTitle.text = Localization.t("dailyBonus_title");
        textFieldHint.text = Localization.t("dailyBonus_hint");
        textFieldStop.text = Localization.t("button_stop_wheel");
        textFieldClaim.text = Localization.t("button_claim");
    }

    public override void DestroyDialog()
    {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        GameEvents.ChangePay -= DesableFreeAds;
        _instance = null;
        base.DestroyDialog();
    }
}

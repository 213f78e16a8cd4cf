using UnityEngine;
using System;

#if NO_SERVICES
#else
public class EventAnalysis
{
    public static string APPLOVIN_KEY = "APPLOVIN_SDK_KEY_PLACEHOLDER";
    public static string appTokenAndroid = "APP_TOKEN_PLACEHOLDER";
    public static string appSecretAndroid = "APP_SECRET_PLACEHOLDER";
    public static string appTokenIOS = "APP_TOKEN_PLACEHOLDER";
    public static string appSecretIOS = "APP_SECRET_PLACEHOLDER";
    public static string gcmProjectNumber = "GCM_PROJECT_NUMBER_PLACEHOLDER";

    //________TAGS___________

    public static string _Play_Level              = "Play_Level";
    public static string _Unic_Play_Level         = "Unic_Play_Level";
    public static string _Level_Win               = "Level_Win";
    public static string _Level_Loose             = "Level_Loose";
    public static string _PreLoose                = "PreLoose";
    public static string _PlayOn                  = "PlayOn";
    public static string _Boost_Use               = "Boost_Use";
    public static string _Buy_Booster_Click       = "Buy_Booster_Click";
    public static string _Buy_Booster_Success     = "Buy_Booster_Success";
    public static string _NoLives                 = "NoLives";
    public static string _Lives_Refill            = "Lives_Refill";
    public static string _Bonus_Window            = "Bonus_Window";
    public static string _Bonus_Boost_Collect     = "Bonus_Boost_Collect";
    public static string _FBConnect_Click         = "FBConnect_Click";
    public static string _FBConnect_Success       = "FBConnect_Success";
    public static string _Coins_bank_open         = "Coins_bank_open";
    public static string _Coins_buy_Success       = "Coins_buy_Success";
    public static string _Content_Lock_Complete   = "Content_Lock_Complete";
    public static string _Content_Lock_Coins      = "Content_Lock_Coins";
    public static string _Ask_life_received       = "Ask_life_reсeived";
    public static string _Ask_life_send           = "Ask_life_send";
    public static string _Ask_unlock_received     = "Ask_unlock_reсeived";
    public static string _Ask_unlock_send         = "Ask_unlock_send";
    public static string _Ask_life                = "Ask_life";
    public static string _Ask_unlock              = "Ask_unlock";
    public static string _FBConnect_Show          = "FBConnect_Show";
    public static string _Offer_Show              = "Offer_Show";
    public static string _Offer_Click             = "Offer_Click";
    public static string _Offer_Buy               = "Offer_Buy";
    public static string _RateUs_Choice           = "RateUs_Choice";
    public static string _Booster_Popup_Show      = "Booster_Popup_Show";
    public static string _Booster_Popup_Click     = "Booster_Popup_Click";
    public static string _Booster_Popup_Buy       = "Booster_Popup_Buy";
    public static string _SHOW_ADS                = "Show_Ads";
    public static string _Track_Orientation       = "Track_Orientation";
    public static string _ChartBoostVideo         = "Video_Show";
    public static string _CHARTBOOST_BANK         = "";
    //__________CONTROLLERS_________

    public static FacebookController facebookController = FacebookInterface.Instance.facebookController;
    public static FlurryController flurryController = new FlurryController();
    public static VideoAdsManager videoAdsManager = new VideoAdsManager();

    //  ______CALL BACK__________
    public static Action CB_Callback;
    public static Action AL_Callback;
    public static Action MB_Callback;

    #region Track Orientation
    private static bool trackOrientation = true;
    public static void TrackOrientation()
    {
        if (!trackOrientation)
            return;
        trackOrientation = false;
        string orientation = Screen.width > Screen.height ? "landscape" : "portrait";
        string deviceType =GetDiplaySize() > 6.7f ? "Tablet" : "Mobile";

        flurryController.Events(_Track_Orientation,"orientation", orientation, "typeDevice",deviceType, "modelDevice",SystemInfo.deviceModel);
    }

    private static float GetDiplaySize()
    {
        float widthInInches = Screen.width / Screen.dpi;
        float heightInInches = Screen.height / Screen.dpi;
        float screenSize = Mathf.Sqrt(Mathf.Pow(widthInInches, 2) + Mathf.Pow(heightInInches, 2));
        return screenSize;
    }
    #endregion

    //  ______MAIN_METODS_________
    public static void Init()
    {
        
        AppLovin.SetSdkKey(APPLOVIN_KEY);
        AppLovin.InitializeSdk();
        AppLovin.SetUnityAdListener("ApplovinListener");
        AppLovin.LoadRewardedInterstitial();     
    }
    public static void Login()
    {
        Notifications.Type notif = Notifications.GetNotifID();
        if (notif != Notifications.Type.Undefinded)
        {
            flurryController.Events(notif.ToString(),
                                          "key",Notifications.GetNotifKey(),
                                          "lang",Localization.currentLang
                                      );
        }
    }

    public static void EnterGame(){
        facebookController.EnterGame();
        flurryController.EnterDame();
        if (Main.user.levelsHistory.Count <= 0)
            return;
        ShowInterstitial("enter_game_psaf");
    }
    
    public static void LevelFailed(int lvl){
        facebookController.LevelFailed(lvl);
        flurryController.LevelFailed(lvl);
        ShowInterstitial("level_failed_psaf");
    }

    public static void MainMenu()
    {
        facebookController.MainMenu();
        flurryController.MainMenu();
    }

    public static void NoLives(){
        ShowInterstitial("no_lives_psaf");
    }

    public static void LevelComplite()
    {
        if(!Main.user.Pays)
            ShowInterstitial("level_complite_psaf");
    }

    public static void BankClose()
    {
        if (!Main.user.Pays)
            ShowInterstitial("bank_close_psaf");
    }

    private static void ShowInterstitial(string location)
    {
        ChartboostManager.CM.ShowAdverstitial(ChartboostSDK.CBLocation.locationFromName(location));
    }

    public static void LoadAd()
    {
        ChartboostSDK.Chartboost.cacheRewardedVideo(ChartboostSDK.CBLocation.locationFromName(_ChartBoostVideo));
        ChartboostSDK.Chartboost.cacheMoreApps(ChartboostSDK.CBLocation.locationFromName("more_games"));
    }
}
#endif

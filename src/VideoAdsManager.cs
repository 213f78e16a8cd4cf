using System;
using UnityEngine;

#if NO_SERVICES
#else
public class VideoAdsManager
{
    public int currentAds = 1; // =>(int) TypeAds.Chartboost

    public void ShowVideo(string name_prop, int count_prop,Action callBack,float progress,TypeAds currentType = TypeAds.Test, int countSids = 0)
    {
        Action rewardCallback = null;


        if (currentType != TypeAds.Test)
            currentAds = (int)currentType;

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Alert.Instance.ShowMessage( Localization.t("no_internet"), string.Empty, null);
            return;
        }

        if (PlayerPrefs.GetInt(name_prop, count_prop) - 1 - countSids < 1)
        {
            rewardCallback = callBack;
        }
  
        bool shown = false;
        for (int i = 0; i < 4; i++)
        {
            if (currentAds == (int)TypeAds.Chartboost && ShowChartboost(rewardCallback))
            {

                shown = true;
                NextAds();
                break;
            }

            if (currentAds == (int)TypeAds.Applovin && ShowApplovin(rewardCallback))
            {
                shown = true;
                NextAds();
                break;
            }

            if (currentAds == (int)TypeAds.UnityAds && ShowUnityAds(rewardCallback))
            {

                shown = true;
                NextAds();
                break;
            }

            if (currentAds == (int)TypeAds.MediaBriks && ShowMediaBrix(rewardCallback))
            {
                shown = true;
                NextAds();
                break;
            }
            NextAds();

        }

        if (shown)
        {
            WatchAds(name_prop, count_prop, countSids);
            FreeEditionConfig.COUNT_PRIZE--;
        }

        if (!shown && progress < FreeEditionConfig.SHOW_PROGRESS)
        {
            Alert.Instance.ShowMessage(Localization.t("No_Ads"), string.Empty, null);
        }
        else if (!shown)
        {
            WatchAds(name_prop, count_prop, countSids, true);
            callBack();
        }
    }

    private void NextAds()
    {
        currentAds++;
        if (currentAds == 5)
            currentAds = (int)TypeAds.Chartboost;
    }

    private bool WatchAds(string name_prop, int count_prop, int countSids, bool reset = false)
    {
        int remaining = PlayerPrefs.GetInt(name_prop, count_prop);
        remaining--;
        if (remaining - countSids < 1)
        {
            PlayerPrefs.SetInt(name_prop, count_prop);
            return true;
        }
        else
        { 
            PlayerPrefs.SetInt(name_prop, remaining);
            if (reset)
                PlayerPrefs.SetInt(name_prop, count_prop);
            return false;
        }
    }

    private bool ShowChartboost(Action callback)
    {
        if (ChartboostSDK.Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.locationFromName(EventAnalysis._ChartBoostVideo)))
        {
            ChartboostManager.CM.ShowVideo(ChartboostSDK.CBLocation.locationFromName(EventAnalysis._ChartBoostVideo));
            EventAnalysis.CB_Callback += callback;

            return true;
        }
        Debug.LogError("No Chartboost");
        return false;
    }

    private bool ShowApplovin(Action callback =null)
    {
        if (AppLovin.IsIncentInterstitialReady())
        {
            EventAnalysis.AL_Callback += callback;
            AppLovin.ShowRewardedInterstitial();
            return true;
        }
        Debug.LogError("No Applovin");
        return false;
    }

    private bool ShowUnityAds(Action callback = null)
    {
        if (UnityAdsHelper.IsReady("rewardedVideoZone"))
        {
            UnityAdsHelper.ShowAd("rewardedVideoZone");
            UnityAdsHelper.onFinished += callback;
            return true;
        }
        Debug.LogError("No UnityAds");
        return false;
    }

    private bool ShowMediaBrix( Action callback = null)
    {
        if (MainScene.Instance.OnLoaded())
        {
            MainScene.Instance.ShowVideo();
            EventAnalysis.MB_Callback += callback;
            return true;
        }
        Debug.LogError("No MediaBrix");
        return false;
    }
}
#endif

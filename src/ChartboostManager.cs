/*
 * Wraps the Chartboost SDK for the rest of the game as a single persistent MonoBehaviour reached
 * through CM. EventAnalysis uses it to show interstitials at named locations, and VideoAdsManager
 * uses it to show rewarded videos. While the object is enabled it subscribes to every static
 * Chartboost event. Most handlers only log; the should-display handlers always allow the ad, a
 * cached more-apps unit raises eventLoadMoreGames, and a completed rewarded video runs and clears
 * the shared EventAnalysis.CB_Callback. The object must have run Awake before any caller uses CM,
 * and OnEnable and OnDisable must stay mirror images of each other.
 */
using UnityEngine;
using System;
using ChartboostSDK;

public class ChartboostManager : MonoBehaviour
{

    /// <summary>
    /// Holds the first instance to run Awake and stays null until then, so calls through CM from
    /// EventAnalysis.ShowInterstitial or VideoAdsManager.ShowChartboost made before that would
    /// dereference null.
    /// </summary>
    private static ChartboostManager cm = null;

    /// <summary>
    /// Read-only accessor with no lazy creation; the instance comes only from Awake.
    /// </summary>
    public static ChartboostManager CM
    {
        get
        {
            return cm;
        }
    }

    void Awake()
    {
        // Only the first instance claims cm; a later instance leaves the reference pointing at the
        // first one.
        if (cm == null)
        {
            cm = this;
            // Keeps the object alive across scene loads so that CM and the event subscriptions
            // made in OnEnable survive level changes.
            DontDestroyOnLoad(this);
        }
    }

    #region Subscribe/Unsubscribe to events
    /// <summary>
    /// The SDK events are static, so each += here must be paired with a -= in OnDisable. Otherwise
    /// every disable/enable cycle would add another copy of the handler, and it would run several
    /// times per event.
    /// </summary>
    void OnEnable()
    {
        // Listen to all impression-related events
        Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
        Chartboost.didDismissInterstitial += didDismissInterstitial;
        Chartboost.didCloseInterstitial += didCloseInterstitial;
        Chartboost.didClickInterstitial += didClickInterstitial;
        Chartboost.didCacheInterstitial += didCacheInterstitial;
        Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
        Chartboost.didDisplayInterstitial += didDisplayInterstitial;

        // Listen to all impression-related events
        Chartboost.didFailToLoadMoreApps += didFailToLoadMoreApps;
        Chartboost.didDismissMoreApps += didDismissMoreApps;
        Chartboost.didCloseMoreApps += didCloseMoreApps;
        Chartboost.didClickMoreApps += didClickMoreApps;
        Chartboost.didCacheMoreApps += didCacheMoreApps;
        Chartboost.shouldDisplayMoreApps += shouldDisplayMoreApps;
        Chartboost.didDisplayMoreApps += didDisplayMoreApps;

        // Listen to all click-related events
        Chartboost.didFailToRecordClick += didFailToRecordClick;

        // Listen to all rewarded video-related events
        Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
        Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
        Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
        Chartboost.didClickRewardedVideo += didClickRewardedVideo;
        Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
        Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
        Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;

        // Listen to all impression-related events
        Chartboost.didCacheInPlay += didCacheInPlay;
        Chartboost.didFailToLoadInPlay += didFailToLoadInPlay;

        // Listen to the event indicating that a click has been confirmed and the user is returning to the game from the app store
        Chartboost.didPauseClickForConfirmation += didPauseClickForConfirmation;

        // Listen to the event indicating that the player will soon be shown a video
        Chartboost.willDisplayVideo += willDisplayVideo;

        #endregion
    }
    #region Wrapper methods

    /// <summary>
    /// Shows an interstitial at the given location; EventAnalysis passes names such as
    /// level_failed_psaf through CBLocation.locationFromName. Whether it appears is gated by
    /// shouldDisplayInterstitial below, which always returns true.
    /// </summary>
    public void ShowAdverstitial(CBLocation cbl)
    { 
        Chartboost.showInterstitial(cbl);
    }

    /// <summary>
    /// VideoAdsManager calls this only after Chartboost.hasRewardedVideo has confirmed a cached
    /// video at the Video_Show location. The reward is delivered later through
    /// didCompleteRewardedVideo, not by this call.
    /// </summary>
    public void ShowVideo(CBLocation cbl)
    {
        Chartboost.showRewardedVideo(cbl);
    }

    /// <summary>
    /// Opens the more-apps unit at the more_games location, the same location EventAnalysis.LoadAd
    /// caches in advance.
    /// </summary>
    public void ShowMoreGames()
    {
        // Without a network connection the SDK is not called at all, and the player gets the
        // localized no_internet alert instead.
        if(Application.internetReachability!=NetworkReachability.NotReachable)
            Chartboost.showMoreApps(CBLocation.locationFromName("more_games"));
        else
            Alert.Instance.ShowMessage(Localization.t("no_internet"),string.Empty, null);
    }
    /// <summary>
    /// Raised from didCacheMoreApps each time the more-games unit finishes caching. As a plain
    /// public Action field, several listeners can chain onto it with +=, and any code can also
    /// overwrite it.
    /// </summary>
    public System.Action eventLoadMoreGames;
    #endregion

    /// <summary>
    /// Mirror of OnEnable: removes every handler so the static SDK events no longer reference this
    /// object once it is disabled or destroyed.
    /// </summary>
    void OnDisable()
    {
        // Remove event handlers
        Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
        Chartboost.didDismissInterstitial -= didDismissInterstitial;
        Chartboost.didCloseInterstitial -= didCloseInterstitial;
        Chartboost.didClickInterstitial -= didClickInterstitial;
        Chartboost.didCacheInterstitial -= didCacheInterstitial;
        Chartboost.shouldDisplayInterstitial -= shouldDisplayInterstitial;
        Chartboost.didDisplayInterstitial -= didDisplayInterstitial;

        // Remove event handlers
        Chartboost.didFailToLoadMoreApps -= didFailToLoadMoreApps;
        Chartboost.didDismissMoreApps -= didDismissMoreApps;
        Chartboost.didCloseMoreApps -= didCloseMoreApps;
        Chartboost.didClickMoreApps -= didClickMoreApps;
        Chartboost.didCacheMoreApps -= didCacheMoreApps;
        Chartboost.shouldDisplayMoreApps -= shouldDisplayMoreApps;
        Chartboost.didDisplayMoreApps -= didDisplayMoreApps;

        // Remove event handlers
        Chartboost.didFailToRecordClick -= didFailToRecordClick;

        // Remove event handlers
        Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
        Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
        Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
        Chartboost.didClickRewardedVideo -= didClickRewardedVideo;
        Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
        Chartboost.shouldDisplayRewardedVideo -= shouldDisplayRewardedVideo;
        Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
        Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;

        Chartboost.didCacheInPlay -= didCacheInPlay;
        Chartboost.didFailToLoadInPlay -= didFailToLoadInPlay;

        Chartboost.didPauseClickForConfirmation -= didPauseClickForConfirmation;

        Chartboost.willDisplayVideo -= willDisplayVideo;
    }
        

    #region Interstitial Delegate functions

    // Called after an interstitial has been displayed on the screen.
    void didDisplayInterstitial(CBLocation location)
    {
        Debug.Log("didDisplayInterstitial: " + location);
    }

    // Called after an interstitial has been loaded from the Chartboost API servers and cached locally.
    void didCacheInterstitial(CBLocation location)
    {
        Debug.Log("didCacheInterstitial: " + location);
    }

    // Called after an interstitial has been dismissed.
    void didDismissInterstitial(CBLocation location)
    {
        Debug.Log("didDismissInterstitial: " + location);
    }

    // Called after an interstitial has been closed.
    void didCloseInterstitial(CBLocation location)
    {
        Debug.Log("didCloseInterstitial: " + location);
    }

    // Called after an interstitial has been clicked.
    void didClickInterstitial(CBLocation location)
    {
        Debug.Log("didClickInterstitial: " + location);
    }

    // Return false to prevent an interstitial view controller from being shown.
    // Return true to allow an interstitial view controller to be shown.
    bool shouldDisplayInterstitial(CBLocation location)
    {
        Debug.Log("shouldDisplayInterstitial: " + location);
        // Returning true lets every interstitial through, including all those requested by
        // EventAnalysis; false here would block them all.
        return true;
    }

    // Called after an interstitial has attempted to load from the Chartboost API servers but failed. 
    void didFailToLoadInterstitial(CBLocation location,  CBImpressionError error)
    {
        Debug.Log(String.Format("didFailToLoadInterstitial: {0} at location {1}", error, location));
    }
    #endregion

#region MoreApps Delegate functions

    // Called after an MoreApps has been displayed on the screen.
    void didDisplayMoreApps(CBLocation location)
    {
        Debug.Log("didDisplayMoreApps: " + location);
    }
    // Called after an MoreApps has been loaded from the Chartboost API servers and cached locally.
    void didCacheMoreApps( CBLocation location )
    {
        Debug.Log(String.Format("didCacheMoreApps at location: {0}", location));
        // The null check is needed because no subscriber is required; without it, a cache event
        // with no listener would throw.
        if (eventLoadMoreGames != null)
            eventLoadMoreGames();
    }

    // Called after an MoreApps has been dismissed.
    void didDismissMoreApps( CBLocation location )
    {
        Debug.Log(String.Format("didDismissMoreApps at location: {0}", location));
    }

    // Called after an LoadMoreApps has been closed.
    void didCloseMoreApps( CBLocation location )
    {
        Debug.Log(String.Format("didCloseMoreApps at location: {0}", location));
    }

    // Called after an MoreApps has been clicked.
    void didClickMoreApps( CBLocation location )
    {
        Debug.Log(String.Format("didClickMoreApps at location: {0}", location));
    }

    // Return false to prevent a MoreApps view controller from being shown.
    // Return true to allow a MoreApps view controller to be shown.
    bool shouldDisplayMoreApps( CBLocation location )
    {
        Debug.Log(String.Format("shouldDisplayMoreApps at location: {0}", location));
        return true;
    }
    // Called after an MoreApps has attempted to load from the Chartboost API servers but failed.
    void didFailToLoadMoreApps( CBLocation location, CBImpressionError error )
    {
        Debug.Log(String.Format("didFailToLoadMoreApps: {0} at location: {1}", error, location));
    }
#endregion

#region Click Delegate functions

    // Called after a click has registered, but failed be conversion tracked with the Chartboost API.
    void didFailToRecordClick( CBLocation location, CBImpressionError error )
    {
        Debug.Log(String.Format("didFailToRecordClick: {0} at location: {1}", error, location));
    }

#endregion

#region Rewarded Video Delegate functions

    // Called after an rewardedVideo has been displayed on the screen.
    void didDisplayRewardedVideo(CBLocation location)
    {
        Debug.Log("didDisplayRewardedVideo: " + location);
    }
    // Return false to prevent a rewardedVideo view controller from being shown.
    // Return true to allow a rewardedVideo view controller to be shown.
    bool shouldDisplayRewardedVideo(CBLocation location)
    {
        Debug.Log("shouldDisplayRewardedVideo: " + location);
        // Always allows the video, so the hasRewardedVideo check in VideoAdsManager is the only
        // gate before display.
        return true;
    }

    // Called after a RewardedVideo has been cached.
    void didCacheRewardedVideo( CBLocation location )
    {
        Debug.Log("didCacheRewardedVideo: " + location);
    }

    // Called after RewardedVideo has been dismissed.
    void didDismissRewardedVideo( CBLocation location )
    {
        Debug.Log("didDismissRewardedVideo: " + location);
    }
    // Called after a RewardedVideo has attempted to load from the Chartboost API servers but failed.
    void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error)
    {
        Debug.Log(String.Format("didFailToLoadRewardedVideo: {0} at location {1}", error, location));
    }

    // Called after RewardedVideo has been clicked.
    void didClickRewardedVideo( CBLocation location )
    {
        Debug.Log("didClickRewardedVideo: " + location);
    }

    // Called after a RewardedVideo has been closed.
    void didCloseRewardedVideo( CBLocation location )
    {
        Debug.Log("didCloseRewardedVideo: " + location);
    }

    // Called after a rewardedVideo has been viewed completely and user is eligible for reward.
    void didCompleteRewardedVideo( CBLocation location, int reward )
    {

        // VideoAdsManager.ShowChartboost fills CB_Callback with +=, and only once the view counter
        // has reached its limit. It may therefore be null after a completed video. The reward
        // argument from the SDK is not used.
        if(EventAnalysis.CB_Callback!=null){
            EventAnalysis.CB_Callback();
            // Clearing after one call makes the reward one-shot: if several shows had chained
            // callbacks, all of them run on the first completion and none remain for the next.
            EventAnalysis.CB_Callback = null;
        }
    }
#endregion

#region inPlay Delegate functions

// Called after an inPlay has been cached.
void didCacheInPlay( CBLocation location )
    {
        Debug.Log("didCacheInPlay called: " + location);
    }

// Called after an inPlay has attempted to load from the Chartboost API servers but failed.
void didFailToLoadInPlay( CBLocation location, CBImpressionError error )
    {
        Debug.Log(String.Format("didFailToLoadInPlay: {0} at location: {1}", error, location));
    }
#endregion

#region Miscellaneous Delegate functions

void didPauseClickForConfirmation()
    {
        Debug.Log("didPauseClickForConfirmation called");
    }

void willDisplayVideo( CBLocation location )
    {
        Debug.Log("willDisplayVideo: " + location);
    }
#endregion
}

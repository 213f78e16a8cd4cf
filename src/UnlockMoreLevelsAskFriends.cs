/*
 * Shows the locked-episode dialog and unlocks the next episode by one of four paths: a coin
 * purchase, rewarded video ads, friends' help, or a 24-hour wait. InitInfo must run first: it
 * finds currentEpisode from the player's completed level count and may unlock at once when the ad
 * requirement is already covered or the episode is flagged to swap. Otherwise it fills the avatars
 * and price, shows the dialog and starts a global countdown. Every success path appends
 * currentEpisode + 2 to the player's unlocked list, clears UnlockLocationTime, saves, and
 * refreshes the map chips and episodes.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UnlockMoreLevelsAskFriends : Dialog
{
	private static UnlockMoreLevelsAskFriends _instance;
	public static int AVATARS_COUNT = 3 ;
	public Image[] avatars = new Image[AVATARS_COUNT];
	public Image popupBG;

	public Button buttonEnter;
	public Text tf_buttonEnter;
	public Text tf_discription;
	public Text tf_discriptionUnlock;
	public Text tf_timer;
	public Button buttonBuyIdle;
	public Text textFieldPrice;
	public Image coin;
	public Text tf_title;
	public Text tf_buttonBuyIdle;
	private int currentEpisode;
	/// <summary>
	/// Static so the countdown can be reached from a newly created instance; InitInfo removes the
	/// previous timer before it schedules a new one.
	/// </summary>
	internal static SimpleTimer unlockMoreLevelsTimer;

	public static UnlockMoreLevelsAskFriends Instance
	{
		get
		{
			if (_instance == null)
			{
				// Lazily obtains the dialog through Dialog.SetInstance when Awake has not run yet
				// or DestroyDialog cleared it.
				Dialog.SetInstance(out _instance);
			}
			return _instance;
		}
	}

	public override void Awake()
	{
		_instance = this;

		buttonClose = transform.FindChild("buttonClose").GetComponent<Button>();
		for (int i = 0; i < avatars.Length; i++)
		{
			transform.FindChild("avatar" + (i + 1)).GetComponent<Button>().onClick.AddListener(ShowAskForHelp);
		}
		buttonBuyIdle.onClick.AddListener(BuyEpisodeHandler);
		buttonEnter.onClick.AddListener(ShowAskForHelp);
		buttonClose.onClick.AddListener(CloseUnlockLevel);
		buttonAds.onClick.AddListener(ClickAds);
		base.Awake();
		GameEvents.OnLocanizationChanged += UpdateLocalization;
		
		GameEvents.ChangePay += DesableFreeAds;
		UpdateLocalization();
		// Captured after the listeners are wired so DesableFreeAds can later move the ask button
		// into the ad button's slot.
		askButtonRect = buttonEnter.GetComponent<RectTransform>();
		adsButtonRect = buttonAds.GetComponent<RectTransform>();
	}


	void CloseUnlockLevel()
	{
		// Each close toggles ShowUnlocker, and the coin offer opens only when the flag was true
		// before the toggle.
		if (OfferPopup.Instance.ShowUnlocker)
		{
			OfferPopup.Instance.InitInfo(OfferPopup.TypeOffer.Coins);
		}
		OfferPopup.Instance.ShowUnlocker = !OfferPopup.Instance.ShowUnlocker;
	}

	#region UnlockContent

	public Button buttonAds;
	public Text tf_Ads;
	private RectTransform askButtonRect;
	private RectTransform adsButtonRect;

	void ClickAds()
	{
		// The progress value is 1 minus the stored count divided by COUNT_UNLOCK_REVIEW, so with
		// nothing stored it is 0. The label shows the stored count minus the episode's friend
		// sids: a stored 3 with 1 sid gives "Watch to Unlock 2".
		EventAnalysis.videoAdsManager.ShowVideo("open_location_ads",FreeEditionConfig.COUNT_UNLOCK_REVIEW,Reward,
			1f - PlayerPrefs.GetInt("open_location_ads", FreeEditionConfig.COUNT_UNLOCK_REVIEW)/(float)FreeEditionConfig.COUNT_UNLOCK_REVIEW , TypeAds.Test,Map.Instance.currentEpisode.sids.Count);
		tf_Ads.text = "Watch to Unlock " + (PlayerPrefs.GetInt("open_location_ads", FreeEditionConfig.COUNT_UNLOCK_REVIEW) - Map.Instance.currentEpisode.sids.Count);
	}

	
	void Reward()
	{
		
		EventAnalysis.flurryController.Events(EventAnalysis._SHOW_ADS, "type_ads", EventAnalysis.videoAdsManager.currentAds.ToString(), "prize", "Content Locker", "ios", SystemInfo.deviceUniqueIdentifier , "level",(Main.user.levelsHistory.Count+1).ToString());
		// The recorded episode number is the blocker index plus two, so blocker index 0 records
		// episode 2.
		Main.user.unlockedEpisodes.Add(currentEpisode + 2);
		// Clearing the start time makes the next InitInfo begin a fresh 24-hour wait.
		Main.user.UnlockLocationTime = 0;
		SimpleTimer.RemoveTimer(unlockMoreLevelsTimer);
		buttonBuyIdle.interactable = true;
		LocalStorage.Save();
		Map.Instance.BlowCoins();
		Map.Instance.UpdateEpisodes();
		Map.Instance.UpdateLevelChips();
		DialogManager.HideDialog(this);
	}
	

	/// <summary>
	/// Raised through GameEvents.ChangePay on the player's first payment. The ask button takes the
	/// ad button's position and the ad button is hidden.
	/// </summary>
	void DesableFreeAds()
	{
		askButtonRect.anchoredPosition = adsButtonRect.anchoredPosition;
		buttonAds.gameObject.SetActive(false);
	}
	#endregion
	
	#region BuyEpisode

	private void BuyEpisodeHandler()
	{
		SoundCollection.PlaySound("sound_click_button");
		buttonBuyIdle.interactable = false;
		// With a server login, coins are synced first and the purchase runs inside the callback,
		// so it works from the server balance. OnFail re-enables the button if the request fails
		// and then unsubscribes itself.
		if (Main.user.lastLoginId != string.Empty)
		{
			Http.OnFail += OnFail;
			ServerAPI.SyncCoin(((json) =>
			{
				ServerData.StartGame(json);
				Http.OnFail -= OnFail;
				BoosterOffer.Instance.BuyBoosterById(Booster.ITEM_OPEN_EPISODE, OnBuyEpisodeDone, Fail);
				
			}));
		}
		else
		{
			BoosterOffer.Instance.BuyBoosterById(Booster.ITEM_OPEN_EPISODE, OnBuyEpisodeDone, Fail);
		}
        
		// This runs right after the request starts, before any sync reply arrives, and compares
		// the local balance with the price.
		if (Main.user.coins < ShopGoods.GetItemPrice(Booster.ITEM_OPEN_EPISODE))
		{
			buttonBuyIdle.interactable = true;
		}
	}

	private void Fail()
	{
		buttonBuyIdle.interactable = true;
	}

	private void OnFail()
	{
		buttonBuyIdle.interactable = true;
		Http.OnFail -= OnFail;
	}

	private void OnBuyEpisodeDone()
	{
		EventAnalysis.flurryController.Events(EventAnalysis._Content_Lock_Coins, "episode",
			(Main.user.unlockedEpisodes.Count + 1).ToString());

		Main.user.unlockedEpisodes.Add(currentEpisode + 2);
		Main.user.UnlockLocationTime = 0;
		SimpleTimer.RemoveTimer(unlockMoreLevelsTimer);
		buttonBuyIdle.interactable = true;
		LocalStorage.Save();
		Map.Instance.BlowCoins();
		Map.Instance.UpdateEpisodes();
		Map.Instance.UpdateLevelChips();
		DialogManager.HideDialog(this);
	}

	/// <summary>
	/// Performs the same unlock as a purchase but never shows or hides the dialog; instead the next
	/// level's start screen opens after 3 seconds.
	/// </summary>
	public void SwapContentLocker()
	{
		EventAnalysis.flurryController.Events(EventAnalysis._Content_Lock_Coins, "episode",
			(Main.user.unlockedEpisodes.Count + 1).ToString());
		
		Main.user.unlockedEpisodes.Add(currentEpisode + 2);
		Main.user.UnlockLocationTime = 0;
		buttonBuyIdle.interactable = true;
		LocalStorage.Save();
		Map.Instance.BlowCoins();
		Map.Instance.UpdateEpisodes();
		Map.Instance.UpdateLevelChips();
		SimpleTimer.SetTimeout(LevelStart.Instance.InitInfo, 3f,Main.user.levelsHistory.Count + 1);
		
	}




	#endregion

	/// <summary>
	/// Closes this dialog and passes the open-episode item to the friend-request screen when logged
	/// in, or to the not-connected prompt otherwise.
	/// </summary>
	private void ShowAskForHelp()
	{
		
		DialogManager.HideDialog(this);
		EventAnalysis.flurryController.Events(EventAnalysis._Content_Lock_Complete, "episode",
			(Main.user.unlockedEpisodes.Count + 1).ToString());
		SoundCollection.PlaySound("sound_click_button");
		if (Main.user.isLoggedOn)
		{

			AskForHelp.Instance.InitInfo(Booster.ITEM_OPEN_EPISODE);
		}
		else
		{
			AskFriendsNotConnect.Instance.InitInfo(Booster.ITEM_OPEN_EPISODE);
		}
	}

	public void UpdateLocalization()
	{
		tf_title.text = Localization.t("button_ask");
		tf_buttonEnter.text = Localization.t("button_ask");
		tf_buttonBuyIdle.text = Localization.t("button_buy");
		tf_discription.text = Localization.t("hint_ask_friends");
		tf_discriptionUnlock.text = Localization.t("hint_unlock_location");
	}

	void Update()
	{
		// Redraws the countdown every frame and depends on InitInfo having created
		// unlockMoreLevelsTimer.
		tf_timer.text = unlockMoreLevelsTimer.GetTimeString("HH:MM:SS");
	}

	public void InitInfo()
	{
		SimpleTimer.RemoveTimer(unlockMoreLevelsTimer);
		
		List<EpisodeUnlockItem> _episodes = Map.Instance.episodes;
		// The completed level count must be one of the blocker values; otherwise IndexOf returns
		// -1.
		currentEpisode = Map.Instance.blockers.IndexOf(Main.user.levelsHistory.Count);
		
		Map.Instance.currentEpisode = _episodes[currentEpisode];

		tf_Ads.text = "Watch to Unlock " + (PlayerPrefs.GetInt("open_location_ads", FreeEditionConfig.COUNT_UNLOCK_REVIEW) - Map.Instance.currentEpisode.sids.Count);

		// When the stored ad count minus friend sids drops below 1, the episode unlocks at once
		// and no dialog is shown.
		if (PlayerPrefs.GetInt("open_location_ads", FreeEditionConfig.COUNT_UNLOCK_REVIEW) - Map.Instance.currentEpisode.sids.Count < 1)
		{
			Reward();
			return;
		}

		// Episodes flagged in SwapContentLocker skip the locker entirely.
		bool swapCL = Map.Instance.SwapContentLocker[currentEpisode];
		if (swapCL)
		{
			Instance.SwapContentLocker();
			return;
		}

		// Enables one avatar slot per friend sid and loads that friend's picture into the matching
		// Image.
		if (_episodes[currentEpisode].sids.Count > 0)
		{
			int i = 0;
			foreach (var sid in _episodes[currentEpisode].sids)
			{
				_episodes[currentEpisode].avatars[i].gameObject.SetActive(true);
				FacebookInterface.Instance.LoadImage(sid, avatars[i++]);			
			}
		}
		textFieldPrice.text = ShopGoods.GetItemPrice(Booster.ITEM_OPEN_EPISODE).ToString();

		DialogManager.ShowDialog(this);
		// The remaining wait is one day minus the time since UnlockLocationTime. For example, a
		// wait started 3600 s ago leaves 86400 − 3600 = 82800 s.
		if (Main.user.UnlockLocationTime != 0)
		{
			unlockMoreLevelsTimer = SimpleTimer.SetTimeout(UnlockTimer, 60 * 60 * 24 -
			                                                            (Main.GetUnixTime() - Main.user.UnlockLocationTime));
			unlockMoreLevelsTimer.IsGlobal = true;
		}
		else
		{
			// On the first showing the start time is stamped and saved, so the 24-hour wait
			// continues across sessions.
			Main.user.UnlockLocationTime = Main.GetUnixTime();
			LocalStorage.Save();
			unlockMoreLevelsTimer = SimpleTimer.SetTimeout(UnlockTimer, 60 * 60 * 24 -
			                                                            (Main.GetUnixTime() - Main.user.UnlockLocationTime));
			unlockMoreLevelsTimer.IsGlobal = true;
		}
	}

	/// <summary>
	/// Fires when the day has passed, performs the same unlock as a purchase, then drops the timer.
	/// </summary>
	void UnlockTimer()
	{
		EventAnalysis.flurryController.Events(EventAnalysis._Content_Lock_Coins, "episode",
			(Main.user.unlockedEpisodes.Count + 1).ToString());
		Main.user.unlockedEpisodes.Add(currentEpisode + 2);
		Main.user.UnlockLocationTime = 0;
		buttonBuyIdle.interactable = true;
		LocalStorage.Save();
		Map.Instance.BlowCoins();
		Map.Instance.UpdateEpisodes();
		Map.Instance.UpdateLevelChips();
		DialogManager.HideDialog(this);
		SimpleTimer.RemoveTimer(unlockMoreLevelsTimer);
	}

	/// <summary>
	/// Unsubscribes from localization and pay changes and clears the singleton so that Instance
	/// recreates it.
	/// </summary>
	public override void DestroyDialog()
	{
		GameEvents.OnLocanizationChanged -= UpdateLocalization;
		GameEvents.ChangePay -= DesableFreeAds;
		_instance = null;
		base.DestroyDialog();
	}
}

/*
 * The scene's starting script. Awake loads the player's profile and the localization, so that the
 * other scene objects find Main.user ready; Start initializes the dialog manager and the
 * analytics and ad services, then shows the Welcome screen, and the daily bonus once a day; each
 * frame it tells the screens when the screen's size has changed.
 */
using UnityEngine;
using System;

public class Main : MonoBehaviour
{
	public static AppUser user;

	private int screenWidth;
	private int screenHeight;

	void Awake()
	{
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		LocalStorage.Load();
		Localization.Init();
	}

	void Start()
	{
		DialogManager.Initialize();
		EventAnalysis.Init();
		EventAnalysis.LoadAd();
		EventAnalysis.Login();
		EventAnalysis.TrackOrientation();
		// MediaBrix confirms a reward by its own event; it runs the video's pending callback once.
		MainScene.onAdRewardConfirmation += delegate
		{
			if (EventAnalysis.MB_Callback != null)
			{
				EventAnalysis.MB_Callback();
				EventAnalysis.MB_Callback = null;
			}
		};
		Welcome.Instance.InitInfo();
		OfferPopup.Instance.InitButton();
		GameEvents.OnDailyBonusClaimed += delegate
		{
			user.lastBonusAddedTime = GetUnixTime();
			LocalStorage.Save();
		};
		ShowDailyBonus();
	}

	/// <summary>
	/// Turning the device changes the screen's size; the screens then lay themselves out again.
	/// </summary>
	void Update()
	{
		if (Screen.width != screenWidth || Screen.height != screenHeight)
		{
			screenWidth = Screen.width;
			screenHeight = Screen.height;
			GameEvents.OnScreenSizeChanged();
		}
	}

	/// <summary>
	/// The wheel of the daily bonus comes once a day: a day after the last prize was claimed.
	/// </summary>
	public static void ShowDailyBonus()
	{
		if (GetUnixTime() - user.lastBonusAddedTime >= 24 * 60 * 60)
			DailyBonus.Instance.InitInfo();
	}

	public static int GetUnixTime()
	{
		return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}
}

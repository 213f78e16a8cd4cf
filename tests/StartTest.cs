/*
 * Checks the first screens after start: the daily bonus, Welcome's play and connect buttons,
 * Welcome's layout in portrait and landscape, and the once-a-day coin offer, which depends on the
 * install day and on LastEnterGame in the profile.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTest : GameTest
{
	[Fact]
	public void WelcomePlayOpensTheNextLevelsStart()
	{
		Assert.Contains("Flurry: Track_Orientation", output.ToString());
		Assert.Contains("[DailyBonus/", Do("screen"));
		Do("click DailyBonus/buttonClose");
		string screen = Do("screen");
		Assert.Contains("Welcome/tf_btnPlayVerical = \"Play\"", screen);
		// Two won levels make level 3 the one that Welcome's play opens.
		Main.user.levelsHistory.AddRange(new long[] { 600, 700 });
		screen = Do("click Welcome/btnPlayVerical");
		Assert.DoesNotContain("[Welcome/", screen);
		Assert.Contains("LevelStart/tf_title = \"Level 3\"", screen);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void WelcomeFitsPortraitAndLandscape()
	{
		Welcome welcome = Welcome.Instance;
		welcome.popupBG.rectTransform.sizeDelta = new Vector2(900, 640);
		welcome.vertical.rectTransform.sizeDelta = new Vector2(480, 900);
		// At these sizes the tall layout is shown and the wide one hidden, at a scale of 1.5.
		GameEvents.OnScreenSizeChanged();
		Assert.True(welcome.vertical.gameObject.activeSelf);
		Assert.False(welcome.popupBG.gameObject.activeSelf);
		Assert.Equal(1.5f, welcome.transform.localScale.x);
		// Switching to a 1280 by 960 landscape resolution swaps the layouts after a frame and
		// keeps the same scale.
		Screen.SetResolution(1280, 960, true);
		Do("wait 0.1");
		Assert.False(welcome.vertical.gameObject.activeSelf);
		Assert.True(welcome.popupBG.gameObject.activeSelf);
		Assert.Equal(1.5f, welcome.transform.localScale.x);
	}

	[Fact]
	public void ConnectLogsInAndPlaysOnlyWhenOnline()
	{
		Do("click DailyBonus/buttonClose");
		// While the network is unreachable, connect makes no login attempt.
		Application.internetReachability = NetworkReachability.NotReachable;
		Assert.DoesNotContain("Facebook: login", Do("click Welcome/btnFBVerical") + Do("wait 1"));
		Assert.False(Main.user.isLoggedOn);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		string click = Do("click Welcome/btnFBVerical");
		string screen = Do("wait 1");
		Assert.Contains("Facebook: login as", click + screen);
		Assert.True(Main.user.isLoggedOn);
		// The first login clears firstConnect.
		Assert.False(Main.user.firstConnect);
		Assert.Contains("LevelStart/tf_title = \"Level 1\"", screen);
		Assert.DoesNotContain("[Welcome/", screen);
	}

	[Fact]
	public void TheCoinOfferShowsOnceADay()
	{
		Do("click DailyBonus/buttonClose");
		Main.user.DayInstall = DateTime.Now.DayOfYear - 5;
		string screen = Do("click Welcome/btnPlayVerical");
		Assert.Single(screen.Split('\n'), line => line.StartsWith("Flurry: Offer_Show"));
		Assert.Contains("OfferPopup/text_count_coins", screen);
		// Showing the offer stamps today into LastEnterGame and saves it in the user JSON.
		Assert.Equal(DateTime.Now.DayOfYear, Main.user.LastEnterGame);
		Assert.Contains("\"LastEnterGame\":" + DateTime.Now.DayOfYear, PlayerPrefs.GetString("user"));
		Assert.Contains("[LevelStart/", Do("click OfferPopup/buttonClose"));
	}

	[Fact]
	public void ClosingWelcomeShowsTheCoinOfferOnlyOnANewDay()
	{
		Do("click DailyBonus/buttonClose");
		Main.user.DayInstall = DateTime.Now.DayOfYear - 5;
		// With LastEnterGame already today, closing Welcome opens no offer and leaves no dialog
		// queued.
		Main.user.LastEnterGame = DateTime.Now.DayOfYear;
		string screen = Do("click Welcome/buttonClose");
		Assert.DoesNotContain("[Welcome/", screen);
		Assert.DoesNotContain("Offer_Show", screen);
		Assert.Empty(DialogManager.showList);
	}
}

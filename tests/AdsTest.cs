using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Video ads, interstitials and analytics, through the ad and analytics stand-ins.
/// </summary>
public class AdsTest : GameTest
{
	/// <summary>
	/// xUnit builds a new instance for every test, so each one starts with the DailyBonus popup
	/// already closed.
	/// </summary>
	public AdsTest()
	{
		Do("click DailyBonus/buttonClose");
	}

	/// <summary>
	/// Opens GetMoreLives and asks for its free life's video; gives what the next frames printed.
	/// </summary>
	string LivesVideo()
	{
		Do("click StatusBar/livesBlock");
		return Do("click GetMoreLives/buttonAds") + Do("wait 0.1");
	}

	[Fact]
	public void VideosRotateOverTheNetworksAndEachCompletedOneRewards()
	{
		Do("click Welcome/btnPlayVerical");
		// The six lives videos are joined into one string. On each line containing "played to its
		// end", the multiline regex takes the name before the colon, so "AppLovin: rewarded
		// interstitial played to its end" yields "AppLovin".
		string played = string.Concat(Enumerable.Range(0, 6).Select(k => LivesVideo()));
		// Unity Ads and MediaBrix start loading when first asked, so the rotation passes them once.
		Assert.Equal(new[] { "Chartboost", "AppLovin", "Chartboost", "AppLovin", "Unity Ads", "MediaBrix" },
			Regex.Matches(played, @"^(\w[\w ]*): .* played to its end", RegexOptions.Multiline).Select(m => m.Groups[1].Value));
		// There is one Flurry Show_Ads line with prize=Lives per video, so all six videos were
		// rewarded.
		Assert.Equal(6, Regex.Matches(played, "Flurry: Show_Ads .*prize=Lives").Count);
		Assert.Equal(1, EventAnalysis.videoAdsManager.currentAds);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void EventsInterstitialsMoreGamesAndAppLovinsReward()
	{
		// One past level keeps the player from counting as new; the last test shows that a new
		// player gets no interstitial on entering.
		Main.user.levelsHistory.Add(100);
		string screen = Do("click Welcome/btnPlayVerical") + Do("wait 0.1");
		Assert.Contains("Facebook: app event enter_game\nFlurry: enter_game\n", screen);
		Assert.Contains("Chartboost: interstitial enter_game_psaf played to its end", screen);
		Assert.Contains("Chartboost: more apps more_games played to its end", Do("click StatusBar/buttonMoreGame") + Do("wait 0.1"));
		Do("click StatusBar/coinsBlock");
		Assert.Contains("Chartboost: interstitial bank_close_psaf played to its end", Do("click Bank/buttonClose") + Do("wait 0.1"));
		EventAnalysis.LevelFailed(3);
		screen = output + Do("wait 0.1");
		Assert.Contains("Facebook: app event level_failed lvl=3\nFlurry: level_failed lvl=3\n", screen);
		Assert.Contains("Chartboost: interstitial level_failed_psaf played to its end", screen);
		// With Chartboost set to give no fill, the lives video goes to AppLovin, and AL_Callback
		// is expected to be cleared after the reward.
		SdkStandIn.NoFill.Add("chartboost");
		screen = LivesVideo();
		Assert.Contains("AppLovin: rewarded interstitial played to its end\nFlurry: Show_Ads ", screen);
		Assert.Null(EventAnalysis.AL_Callback);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void EpisodeVideosCountTowardOneRewardFallBackWhenNoneFillsAndAlert()
	{
		Main.user.levelsHistory.AddRange(new long[] { 1, 1, 1, 1, 1 });
		Do("click Welcome/btnPlayVerical");
		for (int view = 1; view <= 2; view++)
		{
			Assert.Contains("played to its end", Do("click UnlockMoreLevelsAskFriends/buttonAds") + Do("wait 0.1"));
			Assert.Empty(Main.user.unlockedEpisodes);
			// open_location_ads counts down from 3 with each watched video: 2 after the first and
			// 1 after the second, and no episode unlocks yet.
			Assert.Equal(3 - view, PlayerPrefs.GetInt("open_location_ads", 0));
		}
		// With all four networks giving no fill, the third request plays nothing, yet episode 2
		// unlocks and the counter is back at 3.
		SdkStandIn.NoFill.AddRange(new[] { "chartboost", "applovin", "unityads", "mediabrix" });
		string screen = Do("click UnlockMoreLevelsAskFriends/buttonAds") + Do("wait 0.1");
		Assert.DoesNotContain("played to its end", screen);
		Assert.DoesNotContain("[UnlockMoreLevelsAskFriends/", screen);
		Assert.Equal(new[] { 2 }, Main.user.unlockedEpisodes);
		Assert.Equal(3, PlayerPrefs.GetInt("open_location_ads", 0));
		Assert.Contains("Alert/tf_title = \"No video is available right now. Try again later.\"", LivesVideo());
		Do("click Alert/buttonOk");
		// Offline, the same lives request shows a different alert text.
		Application.internetReachability = NetworkReachability.NotReachable;
		Assert.Contains("Alert/tf_title = \"No internet connection.\"", LivesVideo());
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void NoInterstitialForANewPlayerOrAPayerAndNoMoreGamesOffline()
	{
		string screen = Do("click Welcome/btnPlayVerical") + Do("wait 0.1");
		Assert.Contains("Flurry: enter_game", screen);
		Assert.DoesNotContain("interstitial", screen);
		Main.user.Pays = true;
		Do("click StatusBar/coinsBlock");
		Assert.DoesNotContain("interstitial", Do("click Bank/buttonClose") + Do("wait 0.1"));
		Application.internetReachability = NetworkReachability.NotReachable;
		screen = Do("click StatusBar/buttonMoreGame") + Do("wait 0.1");
		Assert.DoesNotContain("more apps", screen);
		Assert.Contains("Alert/tf_title = \"No internet connection.\"", screen);
		Assert.Empty(PlayerLoop.exceptions);
	}
}

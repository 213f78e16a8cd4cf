using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class EpisodeLockTest : GameTest
{
	/// <summary>
	/// Starts on a profile whose first episode (levels 1 to 5) is done and whose day's wait began
	/// waited seconds ago (0: not yet); Welcome's Play then opens the lock.
	/// </summary>
	private void Start(int waited)
	{
		Main.user.levelsHistory = Enumerable.Repeat(1000L, 5).ToList();
		// The wait is dated waited seconds back, in Unix time.
		Main.user.UnlockLocationTime = waited > 0 ? Main.GetUnixTime() - waited : 0;
		NextStart(output);
		Do("click DailyBonus/buttonClose");
	}

	[Fact]
	public void BuyingWithCoinsOpensTheNextEpisode()
	{
		Start(0);
		string screen = Do("click Welcome/btnPlayVerical");
		Assert.Contains("UnlockMoreLevelsAskFriends/textFieldPrice = \"100\"", screen);
		Assert.Contains("[Map/level5]", screen);
		Assert.DoesNotContain("[Map/level6]", screen);
		screen = Do("click UnlockMoreLevelsAskFriends/buttonBuyIdle");
		Assert.Equal(new[] { 2 }, Main.user.unlockedEpisodes);
		Assert.Contains("[Map/level6]", screen);
		Assert.DoesNotContain("Map/episode2", screen);
		Assert.DoesNotContain("UnlockMoreLevelsAskFriends/", screen);
	}

	[Fact]
	public void TheDaysWaitOpensTheLockAndOnlyOnceWhenItWasBought()
	{
		Start(24 * 3600 - 5);
		// Five seconds remain; the pattern allows 4 or 5 because time passes before the timer is
		// shown.
		Assert.Matches("tf_timer = \"00:00:0[45]\"", Do("click Welcome/btnPlayVerical"));
		Assert.Contains("[Map/level6]", Do("wait 6"));
		Assert.Equal(new[] { 2 }, Main.user.unlockedEpisodes);

		Main.user.unlockedEpisodes.Clear();
		Start(24 * 3600 - 5);
		Do("click Welcome/btnPlayVerical");
		Do("click UnlockMoreLevelsAskFriends/buttonBuyIdle");
		// After a purchase, the end of the day's wait must not add episode 2 a second time.
		Do("wait 6");
		Assert.Equal(new[] { 2 }, Main.user.unlockedEpisodes);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public async Task FriendsHelpAndVideosOpenTheLockAndAFriendHelpsOnce()
	{
		string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:18341/");
		Start(0);
		GameServerStandIn.Start(18341);
		try
		{
			// Anna answers the player's request for help with the lock twice.
			for (int k = 0; k < 2; k++)
				await new HttpClient().GetStringAsync("http://127.0.0.1:18341/send_notified?id=100002&to=100001&type=1&item=10");
			Do("click Welcome/btnFBVerical");
			Do("wait 1");
			Do("click NotificationGift/buttonOpen");
			Do("wait 1");
			// Both answers are accepted, yet the lock's enter button still opens AskForHelp.
			Do("click Messages/itemsContainer/message1/buttonAccept");
			Do("click Messages/itemsContainer/message1/buttonAccept");
			Do("click Messages/buttonClose");
			Assert.Contains("[AskForHelp/", Do("click UnlockMoreLevelsAskFriends/buttonEnter"));
			DialogManager.HideAll();
			// After the help, two videos remain, and the second one opens level 6.
			Assert.Contains("tf_Ads = \"Watch to Unlock 2\"", Do("click Map/episode2/buttonLock"));
			Assert.Contains("tf_Ads = \"Watch to Unlock 1\"", Do("click UnlockMoreLevelsAskFriends/buttonAds"));
			Assert.Contains("[Map/level6]", Do("click UnlockMoreLevelsAskFriends/buttonAds"));
			Assert.Equal(new[] { 2 }, Main.user.unlockedEpisodes);
		}
		finally
		{
			GameServerStandIn.Stop();
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
		}
	}
}

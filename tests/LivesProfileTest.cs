using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

public class LivesProfileTest : GameTest
{
	private static int Lives()
	{
		return (int)typeof(AppUser).GetField("_lives", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main.user);
	}

	[Fact]
	public void LivesComeBackOnePerPeriodAndTheProfileIsKept()
	{
		Do("click DailyBonus/buttonStop");
		Do("wait 5");
		Do("click DailyBonus/buttonClaim");
		int now = Main.GetUnixTime();
		// A life lost at full starts the clock; three were lost 5395 s ago (the fixed lives getter
		// hides a loss, so it is set here): two periods gave two back, the next comes in 5 s.
		Main.user.lives = 4;
		Main.user.lastLifeAddedTime = now - 5395;
		Main.user.lives = 2;
		Assert.Equal(4, Lives());
		Assert.InRange(PlayerPrefs.GetInt("notification_LIFE_RESTORE") - now, 4, 5);
		Assert.InRange(PlayerPrefs.GetInt("notification_ALL_LIVES_RESTORE") - now, 4, 5);
		Assert.Matches("GetMoreLives/tf_timer = \"00:0[45]\"", Do("click StatusBar/livesBlock"));
		Main.user.lastLifeAddedTime -= 6; // the clock moves on with the game's 6 s
		Assert.Contains("GetMoreLives/tf_timer = \"Full\"", Do("wait 6"));
		Assert.Equal(5, Lives());

		int[] boosters = Main.user.boostersData.ToArray();
		Main.user.levelsHistory.Add(1200);
		NextStart(output);
		Assert.Equal(boosters, Main.user.boostersData);
		Assert.Equal(new long[] { 1200 }, Main.user.levelsHistory);
		string screen = Do("screen");
		Assert.DoesNotContain("[DailyBonus/", screen);
		Assert.Contains("[Map/level2]", screen);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void GetMoreLivesGivesALifeForAVideoOrAsksFriends()
	{
		Do("click DailyBonus/buttonClose");
		Main.user.lives = 4;
		Do("click StatusBar/livesBlock/buttonBuy");
		string screen = Do("click GetMoreLives/buttonAds");
		Assert.Contains("prize=Lives", screen);
		Assert.DoesNotContain("[GetMoreLives/", screen);
		Assert.Equal(5, Lives());
		Do("click StatusBar/livesBlock");
		Assert.Contains("[AskFriendsNotConnect/", Do("click GetMoreLives/buttonAsk"));
		DialogManager.HideAll();
		Main.user.Pays = true;
		Assert.DoesNotContain("[GetMoreLives/buttonAds]", Do("click StatusBar/livesBlock"));
	}

	[Fact]
	public void ALivesNotificationThatCameIsReportedOnTheNextStartOnce()
	{
		Do("click DailyBonus/buttonClose");
		// The lost life comes back in 2 s, with both notifications; they come before the next start.
		Main.user.lives = 4;
		Main.user.lastLifeAddedTime = Main.GetUnixTime() - 1798;
		Main.user.lives = 4;
		Thread.Sleep(2100);
		NextStart(output);
		Assert.Contains("Flurry: ALL_LIVES_RESTORE key=notification_ALL_LIVES_RESTORE lang=en", output.ToString());
		output.GetStringBuilder().Clear();
		NextStart(output);
		Assert.DoesNotContain("_RESTORE", output.ToString());
	}
}

/*
 * Wins or replays a level and checks what follows. It covers booster unlocks and stock on a
 * replay, the rate prompt and its stored choice, and the level-completed screen. It also checks
 * the locked-booster hint.
 */
using UnityEngine;
using Xunit;

public class EndOfLevelTest : GameTest
{
	/// <summary>
	/// Starts the program on the saved profile, plays the level from its start screen (opened by
	/// Welcome's Play for the next level, else from the map) and wins it: the goal is met with no
	/// move left.
	/// </summary>
	private string Win(int level, bool online = true)
	{
		// Restarting first saves what the test set in the profile and loads it on the new start.
		NextStart(output);
		if (!online)
			Application.internetReachability = NetworkReachability.NotReachable;
		Do("click DailyBonus/buttonClose");
		Do("click Welcome/btnPlayVerical");
		// A level already in the history is reached by closing LevelStart and picking it on the
		// map, since Play opens the next level.
		if (level <= Main.user.levelsHistory.Count)
		{
			Do("click LevelStart/buttonClose");
			Do("click Map/level" + level);
		}
		Do("click LevelStart/buttonPlay");
		Do("wait 3");
		// The score is set to the target with no moves left, so Check ends the level as won.
		Scores.total = Level.current.target;
		TaskManager.currentTask.moves = 0;
		TaskManager.currentTask.Check();
		return Do("wait 1");
	}

	[Fact]
	public void AReplayUnlocksNothingAndKeepsTheStock()
	{
		// Two levels done make level 2 a replay.
		Main.user.levelsHistory.AddRange(new long[] { 1000, 1000 });
		Main.user.boostersData[BoosterLolipop.instance.type] = 7;
		string screen = Win(2);
		Assert.DoesNotContain("BoosterUnlocked/", screen);
		Assert.Contains("[RateUsWindow/Later]", screen);
		Assert.Equal(7, BoosterLolipop.instance.count);
	}

	[Fact]
	public void BoosterBlockedShowsTheLockedOrThePlainHint()
	{
		Do("click DailyBonus/buttonClose");
		Do("click Welcome/btnPlayVerical");
		string screen = Do("click LevelStart/booster" + BoosterBomb.instance.type);
		Assert.Contains("BoosterBlocked/tf_hint = \"This booster unlocks at level 5.\"", screen);
		Assert.DoesNotContain("BoosterBlocked/", Do("click BoosterBlocked/buttonClose"));
		// With false and 0 the same dialog shows the general hint.
		BoosterBlocked.Instance.InitInfo(false, 0);
		Assert.Contains("BoosterBlocked/tf_hint = \"Boosters help you beat hard levels.\"", Do("screen"));
	}

	[Fact]
	public void TheRateChoiceIsStoredAndLevelCompletedFollows()
	{
		Win(1);
		string screen = Do("click RateUsWindow/RateUs");
		// The choice is saved as an int under RateUsStatus; the default -1 would show that nothing
		// was written.
		Assert.Equal((int)RateUsWindow.Status.Rate, PlayerPrefs.GetInt("RateUsStatus", -1));
		Assert.Contains("LevelCompleted/tf_title = \"Level 1 completed!\"", screen);
		Assert.Contains("[Map/level2]", Do("click LevelCompleted/buttonContinue"));
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void NeverIsKeptOnTheNextStartAndOfflineSkipsThePrompt()
	{
		Win(1);
		Do("click RateUsWindow/NoThanks");
		string screen = Win(1); // a replay on the next start
		Assert.Equal(RateUsWindow.Status.Never, RateUsWindow.Instance.status);
		Assert.DoesNotContain("RateUsWindow/", screen);
		// After Never, a replay shows AskFriendsNotConnect instead of the prompt.
		Assert.Contains("[AskFriendsNotConnect/", screen);

		// Later is stored, yet with no internet the prompt is skipped and LevelCompleted shows at
		// once.
		PlayerPrefs.SetInt("RateUsStatus", (int)RateUsWindow.Status.Later);
		screen = Win(1, false);
		Assert.DoesNotContain("RateUsWindow/", screen);
		Assert.Contains("LevelCompleted/tf_title = \"Level 1 completed!\"", screen);
	}
}

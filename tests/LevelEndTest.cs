/*
 * The end of a level: a win when the goal is met, a loss when the moves are used up or the
 * time bomb's window is closed, and what each leads to, back to the map.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelEndTest : PlayTest
{
	[Fact]
	public void AWonLevelScoresRunsItsCandiesAndGoesThroughItsDialogsBackToTheMap()
	{
		// Play(2) records level 1 as won with score 0, so level 2 opens as the next level.
		Play(2);
		Pair(4, 6, "alt shift", "alt shift");
		// Allows up to 120 seconds, that is 6000 frame steps at the 50 per second Until uses.
		Until(() => Globals.gameEndingStarted, 120);
		Assert.Equal(0, TaskManager.currentTask.moves);
		// The history holds the 0 that Play added for level 1, then the win's score for level 2,
		// so the win appends exactly one entry.
		Assert.Equal(new long[] { 0, Scores.total }, Main.user.levelsHistory);
		Assert.Contains("Flurry: Level_Win level=2 scores=" + Scores.total, output.ToString());
		Assert.Contains("BoosterUnlocked/tf_booster_name = \"Lollipop\"", Do("screen"));
		Assert.Equal(3, BoosterLolipop.instance.count);
		// Continuing from the booster dialog leads to the rating prompt, and only after Later does
		// LevelCompleted show the score.
		Assert.Contains("[RateUsWindow/Later]", Do("click BoosterUnlocked/buttonContinue"));
		Assert.Contains("LevelCompleted/tf_score = \"Score: " + Scores.total + "\"", Do("click RateUsWindow/Later"));
		string map = Do("click LevelCompleted/buttonContinue");
		Assert.Contains("[Map/level3]", map);
		Assert.Contains("[StatusBar/", map);
		// Exactly one main menu event means the map was entered once.
		Assert.Single(map.Split('\n'), line => line == "Flurry: main_menu");
		Assert.True(Globals.field == null);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void ALevelWhoseMovesRunOutIsLost()
	{
		Play(1);
		// With two moves left, the first Move must not end the level and the second must.
		TaskManager.currentTask.moves = 2;
		Move();
		Assert.DoesNotContain("level_failed", output.ToString());
		Move();
		Assert.Contains("Flurry: level_failed lvl=1", output.ToString());
		Assert.Contains("[Map/level1]", Do("screen"));
		Assert.True(Globals.field == null);
		// Play(1) adds no history entries, and a loss adds none either.
		Assert.Empty(Main.user.levelsHistory);
	}

	[Fact]
	public void MeetingTheGoalOnTheLastMoveWins()
	{
		Play(1);
		TaskManager.currentTask.moves = 1;
		Pair(4, 4, "alt shift", "alt shift");
		Until(() => Globals.gameEndingStarted, 20);
		Assert.Contains("Flurry: Level_Win level=1", output.ToString());
		Assert.DoesNotContain("level_failed", output.ToString());
	}

	[Fact]
	public void AReplayKeepsTheBestScore()
	{
		Do("click DailyBonus/buttonClose");
		// The history already shows level 1 as won, so Welcome's play opens level 2's start, which
		// is closed so that level 1 can be replayed from the map.
		Main.user.levelsHistory.Add(int.MaxValue);
		Do("click Welcome/btnPlayVerical");
		Do("click LevelStart/buttonClose");
		Do("click Map/level1");
		Do("click LevelStart/buttonPlay");
		Do("wait 4");
		Pair(4, 4, "alt shift", "alt shift");
		Until(() => Globals.gameEndingStarted, 120);
		Assert.Contains("Flurry: Level_Win level=1", output.ToString());
		// The single entry keeps its maximum value: a replay neither appends a new entry nor
		// lowers the stored one.
		Assert.Equal(new long[] { int.MaxValue }, Main.user.levelsHistory);
	}

	[Fact]
	public void ClosingTheTimeBombWindowLosesTheLevel()
	{
		Play(9);
		// The screen is checked before each move, for six moves at most, until the time bomb
		// window shows.
		for (int k = 0; k < 6 && !Do("screen").Contains("TimeBombWindow/"); k++)
			Move();
		Assert.Contains("[TimeBombWindow/buttonClose]", Do("screen"));
		Do("click TimeBombWindow/buttonClose");
		Assert.Contains("Flurry: level_failed lvl=9", output.ToString());
		Assert.True(Globals.field == null);
	}
}

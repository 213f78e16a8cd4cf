/*
 * Boosters in stock are used: the kinds on the game panel act on the next pick, the
 * kinds chosen in LevelStart's booster menu are on the board when the level starts; the stock goes
 * down on the buttons and in the saved profile.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BoosterUseTest : PlayTest
{
	[Fact]
	public void TheSwapAndTheLollipopFromTheGamePanelActOnTheNextPick()
	{
		Main.user.boostersData[BoosterSwap.instance.type] = 1;
		Main.user.boostersData[BoosterLolipop.instance.type] = 1;
		Play(4);
		Ball first = At(0, 0), second = At(1, 0), picked = At(4, 8);
		Assert.Contains("MainGameVertical/booster0/tf_count = \"0\"", Do("click MainGameVertical/booster0"));
		Do("tap 0 0");
		Do("tap 1 0");
		Settle();
		Assert.Same(second, At(0, 0));
		Assert.Same(first, At(1, 0));
		Assert.False(BoosterSwap.activated);
		Assert.Equal(19, TaskManager.currentTask.moves);
		Assert.Contains("MainGameVertical/booster1/tf_count = \"0\"", Do("click MainGameVertical/booster1"));
		Do("tap 4 8");
		Settle();
		Assert.True(Gone(picked));
		Assert.Equal(19, TaskManager.currentTask.moves);
		Assert.Contains("\"boostersData\":[0,0,", PlayerPrefs.GetString("user"));
		Assert.Contains("[BoosterOffer/buttonAds]", Do("click MainGameVertical/booster1"));
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void AKindChosenBeforeALevelIsOnItsBoard()
	{
		Do("click DailyBonus/buttonClose");
		Main.user.levelsHistory.AddRange(new long[5]);
		Main.user.unlockedEpisodes.Add(2);
		Main.user.boostersData[BoosterCoconut.instance.type] = 1;
		Main.user.boostersData[BoosterBomb.instance.type] = 2;
		Do("click Welcome/btnPlayVerical");
		Do("click LevelStart/booster2");
		Do("click LevelStart/booster3");
		Do("click LevelStart/booster3");
		Do("click LevelStart/buttonPlay");
		Do("wait 4");
		Assert.Single(Balls(), ball => ball.type == Ball.Type.COCONUT);
		Assert.DoesNotContain(Balls(), ball => ball.type == Ball.Type.BOMB);
		Assert.Equal(new[] { 0, 2 }, Main.user.boostersData.Skip(2).Take(2));
		Assert.Contains("\"boostersData\":[0,0,0,2,", PlayerPrefs.GetString("user"));
	}
}

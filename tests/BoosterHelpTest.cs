/*
 * Loses a level and checks the booster offer that follows. The offered kind is read from the
 * icon's sprite name, and it can be bought for coins, earned by a video, or closed back to the
 * level's start. Only kinds that the player's progress has unlocked are offered.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BoosterHelpTest : GameTest
{
	/// <summary>
	/// Plays level levelsDone + 1 and loses it: its moves are used up.
	/// </summary>
	private string Lose(int levelsDone)
	{
		Do("click DailyBonus/buttonClose");
		// levelsDone zero-score entries in the history make Welcome's Play open level levelsDone +
		// 1.
		Main.user.levelsHistory.AddRange(new long[levelsDone]);
		Do("click Welcome/btnPlayVerical");
		Do("click LevelStart/buttonPlay");
		Do("wait 3");
		// With no moves left, Check ends the level as lost; what the next 0.1 seconds printed is
		// returned.
		TaskManager.currentTask.moves = 0;
		TaskManager.currentTask.Check();
		return Do("wait 0.1");
	}

	private static Booster Offered()
	{
		return new Booster[] { BoosterSwap.instance, BoosterLolipop.instance, BoosterSweetTeeth.instance }
			.Single(booster => BoosterHelp.Instance.icon.sprite.name == booster.GetType().Name);
	}

	[Fact]
	public void ALostLevelOffersABoosterForCoins()
	{
		string screen = Lose(7);
		Booster booster = Offered();
		Assert.Contains("BoosterHelp/tf_price = \"" + ShopGoods.GetItemPrice(booster.id) + "\"", screen);
		Assert.Contains("BoosterHelp/tf_multiplier = \"x3\"", screen);
		screen = Do("click BoosterHelp/buttonBuyIdle");
		Assert.Equal(3, booster.count);
		Assert.Contains("Flurry: Buy_Booster_Success boost=" + booster.type + " level=8", screen);
		Assert.Contains("BoosterBought/tf_hint = \"3 " + booster.title + "\"", screen);
		Assert.DoesNotContain("[BoosterHelp/", screen);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void AVideoGivesTheFreeCountAndClosingLeadsToTheLevelStart()
	{
		Lose(7);
		Booster booster = Offered();
		string played = Do("click BoosterHelp/buttonAds") + Do("wait 40");
		Assert.Equal(1, booster.count);
		Assert.Contains("BoosterBought/tf_hint = \"" + booster.title + "\"", played);
		Do("click BoosterBought/buttonClose");
		BoosterHelp.Instance.InitInfo();
		string screen = Do("click BoosterHelp/buttonClose");
		Assert.Contains("LevelStart/tf_title = \"Level 8\"", screen);
		Assert.DoesNotContain("[BoosterHelp/", screen);
	}

	[Fact]
	public void OnlyUnlockedBoostersAreOffered()
	{
		Lose(7);
		HashSet<string> offered = new HashSet<string>();
		// The offered kind is random, so draws are repeated; 60 are expected to show all three.
		for (int k = 0; k < 60; k++)
		{
			BoosterHelp.Instance.InitInfo();
			offered.Add(Offered().GetType().Name);
		}
		Assert.Equal(3, offered.Count);
		// Two history entries remain, so only the lollipop is unlocked and every draw offers it.
		Main.user.levelsHistory.RemoveRange(2, 5);
		for (int k = 0; k < 20; k++)
		{
			BoosterHelp.Instance.InitInfo();
			Assert.Same(BoosterLolipop.instance, Offered());
		}
		DialogManager.HideAll();
		// With one entry left no kind is unlocked: InitInfo shows no offer, and the lost level's
		// LevelStart is on screen.
		Main.user.levelsHistory.RemoveAt(1);
		BoosterHelp.Instance.InitInfo();
		string screen = Do("screen");
		Assert.DoesNotContain("[BoosterHelp/", screen);
		Assert.Contains("LevelStart/tf_title = \"Level 8\"", screen);
	}
}

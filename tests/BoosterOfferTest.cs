/*
 * Opens the next level's start screen and clicks a booster with no stock to check the offer
 * dialog. It checks the dialog's name, price and count, the purchase, and the free video. It also
 * checks what closing the dialog brings back, on the start screen and during the game.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BoosterOfferTest : GameTest
{
	/// <summary>
	/// Opens the next level's LevelStart on a profile that has won wins levels.
	/// </summary>
	private void LevelStart(int wins)
	{
		Do("click DailyBonus/buttonClose");
		// wins entries of 1000 points each; from five wins on, episode 2 is unlocked so that the
		// next level, 6, can open.
		Main.user.levelsHistory.AddRange(Enumerable.Repeat(1000L, wins));
		if (wins >= 5)
			Main.user.unlockedEpisodes.Add(2);
		Do("click Welcome/btnPlayVerical");
	}

	[Fact]
	public void ABoosterOutOfStockIsBoughtFromTheBoosterMenu()
	{
		LevelStart(4);
		string screen = Do("click LevelStart/booster" + BoosterCoconut.instance.type);
		Assert.Contains("BoosterOffer/tfBootsterName = \"Coconut\"", screen);
		Assert.Contains("BoosterOffer/tf_price = \"50\"", screen);
		Assert.Contains("BoosterOffer/tf_count = \"x3\"", screen);
		// Level 5 offers no video, and the high scores are hidden while the offer is shown.
		Assert.DoesNotContain("[BoosterOffer/buttonAds]", screen);
		Assert.DoesNotContain("[HighScores/", screen);
		screen = Do("click BoosterOffer/buttonBuy");
		Assert.Equal(3, BoosterCoconut.instance.count);
		Assert.Contains("Flurry: Booster_Popup_Buy boost=2 level=5 place=map", screen);
		Assert.Contains("BoosterBought/tf_hint = \"3 Coconut\"", screen);
		Assert.Contains("LevelStart/booster2/tf_count = \"3\"", Do("click BoosterBought/buttonContinue"));
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void AVideoGivesTheFreeCountAndClosingBringsBackTheScores()
	{
		LevelStart(5);
		// At level 6 the bomb offer has a video button; closing it brings back LevelStart with its
		// scores.
		Assert.Contains("[BoosterOffer/buttonAds]", Do("click LevelStart/booster" + BoosterBomb.instance.type));
		string screen = Do("click BoosterOffer/buttonClose");
		Assert.Contains("[LevelStart/", screen);
		Assert.Contains("[HighScores/", screen);
		Do("click LevelStart/booster" + BoosterBomb.instance.type);
		string played = Do("click BoosterOffer/buttonAds") + Do("wait 40");
		Assert.Contains("prize=3", played);
		Assert.Equal(1, BoosterBomb.instance.count);
		Assert.Contains("BoosterBought/tf_hint = \"Bomb\"", played);
		// Opened in the game, where the scores are not shown, closing brings back nothing.
		Do("click BoosterBought/buttonContinue");
		Do("click LevelStart/buttonPlay");
		Do("wait 4");
		// booster1 has no stock in the game either, so it opens the same offer.
		Do("click MainGameVertical/booster1");
		Assert.DoesNotContain("[HighScores/", Do("click BoosterOffer/buttonClose"));
		Assert.Empty(PlayerLoop.exceptions);
	}
}

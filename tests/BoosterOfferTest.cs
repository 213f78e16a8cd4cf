using System.Reflection;
using UnityEngine;
using Xunit;

// Nothing in the game opens BoosterOffer with a booster yet: these tests call its InitInfo beside
// LevelStart, where a booster button would.
public class BoosterOfferTest : GameTest
{
	private string Offer(Booster booster)
	{
		typeof(BoosterOffer).GetMethod("InitInfo", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(BoosterOffer.Instance, new object[] { booster, false });
		return Do("screen");
	}

	private string OfferSwap()
	{
		Do("click DailyBonus/buttonClose");
		Do("click Welcome/btnPlayVerical");
		return Offer(BoosterSwap.instance);
	}

	[Fact]
	public void ABoosterIsBoughtForCoins()
	{
		string screen = OfferSwap();
		Assert.Contains("BoosterOffer/tfBootsterName = \"Swap\"", screen);
		Assert.Contains("BoosterOffer/tf_price = \"40\"", screen);
		Assert.Contains("BoosterOffer/tf_count = \"x3\"", screen);
		Assert.Contains("[BoosterOffer/buttonAds]", screen);
		Assert.DoesNotContain("[HighScores/", screen);
		screen = Do("click BoosterOffer/buttonBuy");
		Assert.Equal(3, BoosterSwap.instance.count);
		Assert.Contains("Flurry: Buy_Booster_Success boost=0 level=1 place=map", screen);
		Assert.Contains("BoosterBought/tf_hint = \"3 Swap\"", screen);
		Assert.Contains("[LevelStart/", Do("click BoosterBought/buttonContinue"));
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void AVideoGivesTheFreeCountAndClosingBringsBackTheScores()
	{
		OfferSwap();
		string played = Do("click BoosterOffer/buttonAds") + Do("wait 40");
		Assert.Contains("prize=0", played);
		Assert.Equal(1, BoosterSwap.instance.count);
		Assert.Contains("BoosterBought/tf_hint = \"Swap\"", played);
		Do("click BoosterBought/buttonClose");
		string screen = Offer(BoosterBomb.instance);
		Assert.DoesNotContain("[BoosterOffer/buttonAds]", screen);
		screen = Do("click BoosterOffer/buttonClose");
		Assert.Contains("[LevelStart/", screen);
		Assert.Contains("[HighScores/", screen);
		Assert.Equal(0, BoosterBomb.instance.count);
	}

	[Fact]
	public void BuyBoosterByIdChargesForTheEpisodeLock()
	{
		Do("click DailyBonus/buttonClose");
		Main.user.levelsHistory.AddRange(new long[5]);
		Do("click Welcome/btnPlayVerical");
		string screen = Do("click UnlockMoreLevelsAskFriends/buttonBuyIdle");
		Assert.Equal(new[] { 2 }, Main.user.unlockedEpisodes);
		Assert.Equal(Main.user.coins - 100, (int)typeof(AppUser).GetField("_coins", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main.user));
		Assert.DoesNotContain("[UnlockMoreLevelsAskFriends/", screen);
		Assert.DoesNotContain("[BoosterOffer/", screen);
		Assert.Empty(PlayerLoop.exceptions);
	}
}

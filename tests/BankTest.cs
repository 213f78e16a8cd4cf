/*
 * Checks the coin bank: the pack texts from the price list, a purchase that credits coins only
 * when InAppStore.PayNext lets it pay, a video's free coins, and the offer popup on closing.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BankTest : GameTest
{
	/// <summary>
	/// Reads AppUser's private _coins by reflection. The tests compare it with the public coins
	/// plus the expected gain, and the two differ after a purchase.
	/// </summary>
	private static int Coins()
	{
		return (int)typeof(AppUser).GetField("_coins", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main.user);
	}

	[Fact]
	public void PacksComeFromThePriceListAndOnlyAPaidPurchaseCredits()
	{
		Do("click DailyBonus/buttonClose");
		string screen = Do("click StatusBar/coinsBlock");
		Assert.Contains("Bank/itemsContainer/bankItem1/tf_price = \"$0.99\"", screen);
		Assert.Contains("Bank/itemsContainer/bankItem5/tf_count = \"5000\"", screen);
		Assert.Contains("Bank/itemsContainer/bankItem5/tf_freeGold = \"+2000\"", screen);
		Assert.Equal(5, Bank.Instance.bankItems.Count);
		// Without PayNext, the buy click credits nothing, leaves the player non-paying and keeps
		// the button enabled.
		screen = Do("click Bank/itemsContainer/bankItem2/buttonBuy");
		Assert.DoesNotContain("bankItem2/buttonBuy] (disabled)", screen);
		Assert.Equal(0, Coins());
		Assert.False(Main.user.Pays);
		Assert.False(Bank.Instance.coinsBought.gameObject.activeSelf);
		InAppStore.PayNext = true;
		screen = Do("click Bank/itemsContainer/bankItem2/buttonBuy");
		Assert.Contains("Flurry: Coins_buy_Success coins=550 price=4.99", screen);
		Assert.Equal(Main.user.coins + 550, Coins());
		Assert.True(Main.user.Pays);
		Assert.DoesNotContain("bankItem2/buttonBuy] (disabled)", screen);
		Assert.False(Bank.Instance.go_Ads.activeSelf);
		Assert.True(Bank.Instance.coinsBought.gameObject.activeSelf);
		Assert.True(Bank.Instance.coinsBought.coins[1].gameObject.activeSelf);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void AVideoGivesFreeCoins()
	{
		Do("click DailyBonus/buttonClose");
		Do("click StatusBar/coinsBlock");
		// Waits 40 seconds so the video ends and its reward is paid; the bank is still on screen
		// afterwards.
		string played = Do("click Bank/VideoButton") + Do("wait 40");
		Assert.Contains("prize=Bank", played);
		Assert.Equal(Main.user.coins + FreeEditionConfig.COUNT_COINS, Coins());
		Assert.Contains("[Bank/", Do("screen"));
	}

	[Fact]
	public void ClosingShowsTheCoinOfferEveryOtherTime()
	{
		Do("click DailyBonus/buttonClose");
		// The install day is set five days back and the last entry to today. With this, closing
		// the bank brings the offer on the first and third close but not the second.
		Main.user.DayInstall = DateTime.Now.DayOfYear - 5;
		Main.user.LastEnterGame = DateTime.Now.DayOfYear;
		Do("click StatusBar/coinsBlock");
		Assert.Contains("[OfferPopup/", Do("click Bank/buttonClose"));
		Do("click OfferPopup/buttonClose");
		Do("click StatusBar/coinsBlock");
		string screen = Do("click Bank/buttonClose");
		Assert.DoesNotContain("[OfferPopup/", screen);
		Assert.Contains("[Welcome/", screen);
		Do("click StatusBar/coinsBlock");
		Assert.Contains("[OfferPopup/", Do("click Bank/buttonClose"));
	}
}

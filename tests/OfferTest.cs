/*
 * Drives the offer popup that opens from Welcome's play button or from the lobby button once the
 * install day lies some days back, and checks what a purchase grants. A click on btnBuy pays only
 * after InAppStore.PayNext is set, so each test sets it right before the click that should
 * succeed.
 */
using System;
using UnityEngine;
using Xunit;

public class OfferTest : GameTest
{
	[Fact]
	public void TheDaysCoinOfferGoesToTheStoreAndOnlyAPaidOneGrants()
	{
		Main.user.DayInstall = DateTime.Now.DayOfYear - 3;
		Do("click DailyBonus/buttonClose");
		string screen = Do("click Welcome/btnPlayVerical");
		Assert.Contains("OfferPopup/text_count_coins = \"300\nCoins\"", screen);
		Assert.Contains("OfferPopup/text_new_price = \"0.99 USD\"", screen);
		Assert.Contains("OfferPopup/text_discont = \"-65%\"", screen);
		// Without PayNext the buy click leaves the popup open and Pays stays false.
		Assert.Contains("[OfferPopup/btnBuy]", Do("click OfferPopup/btnBuy"));
		Assert.False(Main.user.Pays);
		InAppStore.PayNext = true;
		Assert.DoesNotContain("OfferPopup/", Do("click OfferPopup/btnBuy"));
		Assert.True(Main.user.Pays);
		// A paid purchase stores today's day of year under FirstPay.
		Assert.Equal(DateTime.Now.DayOfYear, PlayerPrefs.GetInt("FirstPay"));
	}

	[Fact]
	public void TheLobbyButtonsBoosterOfferGrantsItsBoosters()
	{
		Main.user.DayInstall = DateTime.Now.DayOfYear - 3;
		NextStart(output);
		Do("click DailyBonus/buttonClose");
		string screen = Do("click LobbyButton/Button");
		Assert.Contains("OfferPopup/text_count_boosterCoins = \"200\nCoins\"", screen);
		Assert.Contains("OfferPopup/boosts2/textCount = \"x3\"", screen);
		InAppStore.PayNext = true;
		Do("click OfferPopup/btnBuy");
		// The pack adds 3 to slots 0, 1 and 5 of an empty booster list.
		Assert.Equal(new[] { 3, 3, 0, 0, 0, 3, 0 }, Main.user.boostersData);
	}

	[Fact]
	public void APayingPlayerGetsThePayOffersByDaysSinceTheFirstPaymentAndTheCoinOneOnce()
	{
		Main.user.Pays = true;
		Main.user.DayInstall = DateTime.Now.DayOfYear - 10;
		PlayerPrefs.SetInt("FirstPay", DateTime.Now.DayOfYear - 6);
		NextStart(output);
		Do("click DailyBonus/buttonClose");
		Assert.Contains("OfferPopup/text_count_coins = \"3000\nCoins\"", Do("click Welcome/btnPlayVerical"));
		InAppStore.PayNext = true;
		Do("click OfferPopup/btnBuy");
		Main.user.LastEnterGame = 0;
		// LastEnterGame 0 makes the next start a new day, and FirstPay is set back because the
		// purchase above wrote today into it.
		PlayerPrefs.SetInt("FirstPay", DateTime.Now.DayOfYear - 6);
		NextStart(output);
		Do("click DailyBonus/buttonClose");
		Assert.DoesNotContain("OfferPopup/", Do("click Welcome/btnPlayVerical"));
		Assert.Contains("OfferPopup/boosts2/textCount = \"x5\"", Do("click LobbyButton/Button"));
		InAppStore.PayNext = true;
		Do("click OfferPopup/btnBuy");
		Assert.Equal(new[] { 0, 0, 5, 5, 5, 0, 0 }, Main.user.boostersData);
	}
}

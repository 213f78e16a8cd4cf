/*
 * Buys two shop packs for coins and checks the boosters, the saved profile and the BoosterBought
 * dialog that each purchase opens.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ShopTest : GameTest
{
	[Fact]
	public void APackIsBoughtForCoinsThenBoosterBoughtShowsIt()
	{
		Do("click DailyBonus/buttonClose");
		string screen = Do("click StatusBar/buttonShop");
		Assert.Contains("Shop/popupBG/item1/tf_hint = \"2 lollipops, 2 swaps and 2 sweet teeth\"", screen);
		Assert.Contains("Shop/popupBG/item2/tf_price = \"200\"", screen);
		Assert.Contains("Shop/popupBG/item3/tf_price = \"450\"", screen);
		screen = Do("click Shop/popupBG/item3/buttonBuy");
		// Item 3 costs 450 and adds 5 to slots 1, 3 and 6.
		Assert.Equal(new[] { 0, 5, 0, 5, 0, 0, 5 }, Main.user.boostersData.Take(7));
		Assert.Equal(Main.user.coins - 450, (int)typeof(AppUser).GetField("_coins", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main.user));
		Assert.Contains("BoosterBought/tf_hint = \"5 lollipops, 5 bombs and 5 special pieces\"", screen);
		Assert.Equal(new[] { "BoosterLolipop", "BoosterBomb", "BoosterSpecial" }, BoosterBought.Instance.icons.Select(icon => icon.sprite.name));
		// The purchase is written to the user JSON in PlayerPrefs at once.
		Assert.Contains("\"boostersData\":[0,5,0,5,0,0,5", PlayerPrefs.GetString("user"));
		Assert.Contains("[Shop/", Do("click BoosterBought/buttonContinue"));
		Do("click Shop/popupBG/item1/buttonBuy");
		// Item 1 adds 2 to slots 0, 1 and 5: 0,5,0,5,0,0,5 becomes 2,7,0,5,0,2,5.
		Assert.Equal(new[] { 2, 7, 0, 5, 0, 2, 5 }, Main.user.boostersData.Take(7));
		Assert.All(BoosterBought.Instance.boosterHolders, holder => Assert.True(holder.gameObject.activeSelf));
		Assert.Empty(PlayerLoop.exceptions);
	}
}

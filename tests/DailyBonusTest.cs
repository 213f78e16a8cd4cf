/*
 * Spins the daily wheel and claims its prize. The first stop picks a random sector, and the wheel
 * comes to rest with that sector on top. Claiming adds one booster of that kind, or one of every
 * kind for the jackpot at sector 0.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DailyBonusTest : GameTest
{
	[Fact]
	public void TheWheelStopsOnARandomPrizeThatClaimGrants()
	{
		Do("click DailyBonus/buttonStop");
		int prize = DailyBonus.Instance.boosterIdStopOn;
		Booster booster = DailyBonus.Instance.boostersList[prize];
		string screen = Do("wait 5");
		Assert.Contains("DailyBonus/textFieldBoosterName = \"" + booster.title + "\"", screen);
		// The prize's icon, placed at 22.5 - 45 * prize degrees, rests at the top of the wheel.
		float angle = DailyBonus.Instance.sectors.rectTransform.rotation.eulerAngles.z + 22.5f - 45 * prize;
		// Example: prize 2 sits at -67.5 degrees, so a wheel turned 157.5 gives 90; adding 720
		// keeps the remainder positive.
		Assert.InRange((angle + 720) % 360, 80, 100);
		int[] before = Main.user.boostersData.ToArray();
		Assert.DoesNotContain("DailyBonus/", Do("click DailyBonus/buttonClaim"));
		foreach (Booster kind in Booster.list)
			Assert.Equal(before[kind.type] + (kind == booster || booster is BoosterJackpot ? 1 : 0), kind.count);
	}

	[Fact]
	public void TheJackpotGivesOneOfEveryBoosterAndASecondStopDoesNotRollAgain()
	{
		Do("click DailyBonus/buttonStop");
		// Sector 0 is set between the two stops, and the second stop keeps it.
		DailyBonus.Instance.boosterIdStopOn = 0;
		Do("click DailyBonus/buttonStop");
		Assert.Contains("DailyBonus/textFieldBoosterName = \"Jackpot\"", Do("wait 5"));
		Do("click DailyBonus/buttonClaim");
		Assert.All(Booster.list, kind => Assert.Equal(1, kind.count));
		Assert.Empty(PlayerLoop.exceptions);
	}
}

/*
 * The jackpot, a prize of the DailyBonus wheel only: no level unlocks it and it is not kept in
 * stock. Activating it gives one of every booster kind.
 */
public class BoosterJackpot : Booster
{
	public static BoosterJackpot instance = new BoosterJackpot();

	BoosterJackpot() : base(7, int.MaxValue, false)
	{
	}

	public override void activate()
	{
		foreach (Booster booster in list)
			booster.count++;
		UpdateCount();
	}
}

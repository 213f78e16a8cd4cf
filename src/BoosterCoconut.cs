/*
 * The coconut, taken before a level. Unlocked at level 4.
 */
public class BoosterCoconut : Booster
{
	public static BoosterCoconut instance = new BoosterCoconut();

	BoosterCoconut() : base(2, 4, true, Ball.Type.COCONUT)
	{
	}
}

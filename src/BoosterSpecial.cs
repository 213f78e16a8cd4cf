/*
 * The special piece, a fish, taken before a level. Unlocked at level 8.
 */
public class BoosterSpecial : Booster
{
	public static BoosterSpecial instance = new BoosterSpecial();

	BoosterSpecial() : base(6, 8, true, Ball.Type.FISH)
	{
	}
}

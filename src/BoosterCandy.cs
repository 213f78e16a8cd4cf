/*
 * The candy, taken before a level. Unlocked at level 6.
 */
public class BoosterCandy : Booster
{
	public static BoosterCandy instance = new BoosterCandy();

	BoosterCandy() : base(4, 6, true, Ball.Type.STRIPPED, Ball.Type.WRAPPED)
	{
	}
}

/*
 * The lollipop, used during a level. Unlocked at level 2.
 */
public class BoosterLolipop : Booster
{
	public static BoosterLolipop instance = new BoosterLolipop();

	BoosterLolipop() : base(1, 2, false)
	{
	}
}

/*
 * The swap, used during a level. While it is activated, FieldChecker does not check the swapped
 * pair for a combination. Unlocked at level 3.
 */
public class BoosterSwap : Booster
{
	public static BoosterSwap instance = new BoosterSwap();
	public static bool activated;

	BoosterSwap() : base(0, 3, false)
	{
	}
}

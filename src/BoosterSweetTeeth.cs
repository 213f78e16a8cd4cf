/*
 * The sweet teeth, used during a level. Unlocked at level 7.
 */
public class BoosterSweetTeeth : Booster
{
	public static BoosterSweetTeeth instance = new BoosterSweetTeeth();

	BoosterSweetTeeth() : base(5, 7, false)
	{
	}
}

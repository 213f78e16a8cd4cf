/*
 * The bomb, taken before a level. Unlocked at level 5.
 */
public class BoosterBomb : Booster
{
	public static BoosterBomb instance = new BoosterBomb();

	BoosterBomb() : base(3, 5, true, Ball.Type.BOMB)
	{
	}
}

/*
 * The swap, used during a level. While it is activated, FieldChecker does not check the swapped
 * pair for a combination, and the field keeps a swap that makes no line; the user's move that
 * follows ends it. Unlocked at level 3.
 */
public class BoosterSwap : Booster
{
	public static BoosterSwap instance = new BoosterSwap();
	public static bool activated;

	BoosterSwap() : base(0, 3, false)
	{
	}

	public override void activate()
	{
		base.activate();
		activated = true;
		GameEvents.OnUserMoveFinished += Deactivate;
	}

	void Deactivate()
	{
		GameEvents.OnUserMoveFinished -= Deactivate;
		activated = false;
	}
}

/*
 * The sweet teeth, used during a level: once activated, the next blocker picked is eaten.
 * Unlocked at level 7.
 */
public class BoosterSweetTeeth : Booster
{
	public static BoosterSweetTeeth instance = new BoosterSweetTeeth();

	BoosterSweetTeeth() : base(5, 7, false)
	{
	}

	public override void activate()
	{
		base.activate();
		GameEvents.OnBlockerSelected += Use;
	}

	void Use(Blocker blocker)
	{
		GameEvents.OnBlockerSelected -= Use;
		blocker.Blow();
		Globals.state = GameState.FALLING;
	}
}

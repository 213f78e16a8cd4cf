/*
 * The lollipop, used during a level: once activated, the next piece picked blows. Unlocked at
 * level 2.
 */
public class BoosterLolipop : Booster
{
	public static BoosterLolipop instance = new BoosterLolipop();

	BoosterLolipop() : base(1, 2, false)
	{
	}

	public override void activate()
	{
		base.activate();
		SelectionBall.selectedBall = null;
		GameEvents.OnBallSelected += Use;
	}

	void Use(Ball ball)
	{
		GameEvents.OnBallSelected -= Use;
		SelectionBall.selectedBall = null;
		ball.Blow();
	}
}

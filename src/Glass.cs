/*
 * Glass under a cell, one or two layers. A ball blown on it takes a layer off; the last layer frees
 * the cell of its glass.
 */
public class Glass : FieldObject
{
	public Cell cell;
	public int layers;

	public override void Awake()
	{
		base.Awake();
		GameEvents.OnBallBlowed += OnBallBlow;
	}

	private void OnBallBlow(Ball ball)
	{
		if (ball.position.x == position.x && ball.position.y == position.y)
		{
			Blow();
		}
	}

	public override void Blow()
	{
		if (destroyed) return;
		layers--;
		SoundControl.playSound("sound_glass_destroyed");
		if (layers > 0) return;
		if (cell != null)
		{
			cell.glass = null;
		}
		DestroyObject();
	}

	public override void DestroyObject()
	{
		GameEvents.OnBallBlowed -= OnBallBlow;
		base.DestroyObject();
	}

	public static Glass Create(int i, int j, int layers)
	{
		Glass glass = Create<Glass>(i, j, GameConfig.GLASS_GRAPHIC, "glass", Globals.field.cellsContainer);
		glass.layers = layers;
		return glass;
	}
}

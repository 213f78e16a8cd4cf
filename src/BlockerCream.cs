/*
 * A cream layer: a line ball blown next to it triggers Blowing and frees the cell at once.
 * OnBlowAnimationEnd then destroys the object and sets FALLING.
 */
using UnityEngine;

internal class BlockerCream : Blocker
{
	public override void Awake ()
	{
		type = Blocker.Type.CREAM;
		base.Awake ();
	}

	void Start ()
	{
        this.transform.localScale = new Vector3(1.4f, 1.4f, 1);
	}

	public override void Blow ()
	{
		// The destroyed check stops a blow from re-triggering the animation on an object that is
		// already destroyed.
		if (!destroyed)
		{
			animator.SetTrigger("Blowing");
			if (this.cell!=null) {
				this.cell.blocker = null;
			}
		}
	}

	public override void DestroyObject()
	{
		base.DestroyObject();
		Globals.state = GameState.FALLING;
	}

	public void OnBlowAnimationEnd()
	{
		this.DestroyObject();
	}

	protected override void OnBallBlow(Ball ball)
	{
		// Same rule as the hard blocker: only a line ball one step away counts.
		if( Mathf.Abs(Mathf.Abs(ball.position.x) - Mathf.Abs(this.position.x)) + Mathf.Abs(Mathf.Abs(ball.position.y) - Mathf.Abs(this.position.y)) == 1 && ball.inLine == true )
		{
			this.Blow();
		}
	}
	
	public static BlockerCream Create (float x, float y, int colorId = -1)
	{
		return FieldObject.Create<BlockerCream>( x, y , GameConfig.BLOCKER_CREAM_GRAPHIC, "blockerCream", Globals.field.blockersContainer);
	}
}

/*
 * A net over a cell: only a ball blown in its own cell clears it, and Blow destroys it at once
 * with no score or animation.
 */
using UnityEngine;

internal class BlockerNet : Blocker
{
	public override void Awake ()
	{
		type = Blocker.Type.NET;
		base.Awake ();
	}

	public override void Blow ()
	{
		this.DestroyObject();
	}

	void Start ()
	{
		this.transform.localScale = new Vector3(1.4f, 1.4f, 1);

	}
	
	protected override void OnBallBlow(Ball ball)
	{
		if(ball.position.x == this.position.x && ball.position.y == this.position.y)
		{
			this.Blow();
		}
	}
	
	public static BlockerNet Create (float x, float y, int colorId = -1)
	{
		return FieldObject.Create<BlockerNet>( x, y , GameConfig.BLOCKER_NET_GRAPHIC, "blockerNet", Globals.field.blockersContainer);
	}
}

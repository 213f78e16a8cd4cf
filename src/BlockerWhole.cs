/*
 * A hole: Awake skips the base call, so it never subscribes to OnBallBlowed, and Blow does
 * nothing.
 */
using UnityEngine;

internal class BlockerWhole : Blocker
{
	public override void Awake ()
	{
		this.mainTransform = transform;
		type = Blocker.Type.WHOLE;
	}

	public override void Blow ()
	{
	}
	
	
	public static BlockerWhole Create (float x, float y, int colorId = -1)
	{
		return FieldObject.Create<BlockerWhole>( x, y , GameConfig.BLOCKER_WHOLE_GRAPHIC, "blockerWhole", Globals.field.blockersContainer);
	}
}

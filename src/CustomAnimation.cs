/*
 * A one-off effect on the board (a blast, a spall, a rolling coconut) at pixel point (x, y), played
 * by its animator with the given controller.
 */
using UnityEngine;

public class CustomAnimation : FieldObject
{
	public Animator animator;

	public static CustomAnimation Create(float x, float y, RuntimeAnimatorController controller)
	{
		CustomAnimation animation = Create<CustomAnimation>(0, 0, GameConfig.CUSTOM_ANIMATION, "customAnimation", Globals.field.animationsContainer);
		animation.SetXandY(new Vector2(x, y));
		animation.animator.runtimeAnimatorController = controller;
		return animation;
	}
}

/*
 * The earlier tween call, kept for the coconut's roll: a straight move to a pixel point over a
 * time, then onComplete.
 */
using System;
using UnityEngine;

public class SimpleTweenOld
{
	public static void TweenTo(FieldObject target, Vector2 to, float time, Action onComplete)
	{
		SimpleTween.TweenTo(target, to, time, onComplete);
	}
}

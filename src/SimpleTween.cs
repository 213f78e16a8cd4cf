/*
 * Moves a board object in a straight line to a pixel point over a time, then calls onComplete. It
 * runs as a coroutine of the object, so it stops with it. No caller passes an onUpdate.
 */
using System;
using System.Collections;
using UnityEngine;

public class SimpleTween
{
	public static void TweenTo(FieldObject target, Vector2 to, float time, Action onComplete, Action onUpdate = null)
	{
		target.StartCoroutine(Run(target, to, time, onComplete));
	}

	private static IEnumerator Run(FieldObject target, Vector2 to, float time, Action onComplete)
	{
		Vector2 from = new Vector2(target.x, target.y);
		for (float t = 0; t < time; t += Time.deltaTime)
		{
			target.SetXandY(from + (to - from) * (t / time));
			yield return null;
		}
		target.SetXandY(to);
		onComplete();
	}
}

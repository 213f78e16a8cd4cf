/*
 * Moves a board object in a straight line to a pixel point over a time, calling onUpdate each
 * frame and onComplete on arrival. It runs as a coroutine of the object, so it stops with it.
 */
using System;
using System.Collections;
using UnityEngine;

public class SimpleTween
{
	public static void TweenTo(FieldObject target, Vector2 to, float time, Action onComplete, Action onUpdate = null)
	{
		target.StartCoroutine(Run(target, to, time, onComplete, onUpdate));
	}

	private static IEnumerator Run(FieldObject target, Vector2 to, float time, Action onComplete, Action onUpdate)
	{
		Vector2 from = new Vector2(target.x, target.y);
		for (float t = 0; t < time; t += Time.deltaTime)
		{
			target.SetXandY(from + (to - from) * (t / time));
			if (onUpdate != null) onUpdate();
			yield return null;
		}
		target.SetXandY(to);
		if (onComplete != null) onComplete();
	}
}

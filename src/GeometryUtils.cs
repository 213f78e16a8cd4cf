/*
 * Geometry helpers for board effects.
 */
using UnityEngine;

public class GeometryUtils
{
	/// <summary>
	/// A random point at most radius away from (centerX, centerY).
	/// </summary>
	public static Vector2 GetRandommPointInCircle(float radius, float centerX, float centerY)
	{
		float angle = Random.Range(0f, 2f * Mathf.PI);
		float distance = Random.Range(0f, radius);
		return new Vector2(centerX + distance * Mathf.Cos(angle), centerY + distance * Mathf.Sin(angle));
	}
}

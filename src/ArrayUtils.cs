/*
 * List helpers.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArrayUtils
{
	/// <summary>
	/// Puts the items in a random order, in place (Fisher-Yates).
	/// </summary>
	public static void shuffle<T>(List<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int k = Random.Range(0, i + 1);
			T item = list[i];
			list[i] = list[k];
			list[k] = item;
		}
	}
}

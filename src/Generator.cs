/*
 * Builds a seeded random grid of piece types, where the same key gives the same grid, and redraws
 * any cell that would complete a line of three.
 */
using UnityEngine;

public class Generator
{
	public static int[][] GenerateField(int key)
	{
		bool flag = true;
		// A key of -1 seeds from the current Unix time.
		if (key == -1)
		{
			key = Main.GetUnixTime();
		}
		Globals.rand = new MTRandom(key);
		Debug.Log("Key is = " + key);
		int[][] array = new int[GameConfig.FIELD_SIZE][];
		GameConfig.BALLS_COUNT = Level.current.ballsCount;
		for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
		{
			array[i] = new int[GameConfig.FIELD_SIZE];
			for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
			{
				flag = true;
				while (flag)
				{
					array[i][j] = 1 + Globals.rand.next(GameConfig.BALLS_COUNT);
					flag = Generator.checkFieldGeneration(array, i, j, array[i][j]);
				}
			}
		}
		return array;
	}

	/// <summary>
	/// Returns true when type, already stored at [i][j], also fills both earlier cells along i or
	/// along j; e.g. [i][j-1]=[i][j-2]=4 and drawing 4 gives num2 = 3, forcing a redraw.
	/// </summary>
	private static bool checkFieldGeneration(int[][] field, int i, int j, int type)
	{
		int num = 0;
		int num2 = 0;
		for (int k = 0; k < 3; k++)
		{
			if (i - k >= 0 && field[i - k][j] == type)
			{
				num++;
			}
			if (j - k >= 0 && field[i][j - k] == type)
			{
				num2++;
			}
			if (num == 3 || num2 == 3)
			{
				return true;
			}
		}
		return false;
	}
}

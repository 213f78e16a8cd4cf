/*
 * Builds a seeded random grid of piece types, where the same key gives the same grid, and redraws
 * any cell that would complete a line of three.
 */
using UnityEngine;

public class Generator
{
	public static int[][] GenerateField(int key)
	{
		bool makesLine = true;
		// A key of -1 seeds from the current Unix time.
		if (key == -1)
		{
			key = Main.GetUnixTime();
		}
		Globals.rand = new MTRandom(key);
		Debug.Log("Key is = " + key);
		int[][] grid = new int[GameConfig.FIELD_SIZE][];
		GameConfig.BALLS_COUNT = Level.current.ballsCount;
		for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
		{
			grid[i] = new int[GameConfig.FIELD_SIZE];
			for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
			{
				makesLine = true;
				while (makesLine)
				{
					grid[i][j] = 1 + Globals.rand.next(GameConfig.BALLS_COUNT);
					makesLine = Generator.checkFieldGeneration(grid, i, j, grid[i][j]);
				}
			}
		}
		return grid;
	}

	/// <summary>
	/// Returns true when colorId, already stored at [i][j], also fills both earlier cells along i or
	/// along j; e.g. [i][j-1]=[i][j-2]=4 and drawing 4 gives alongJ = 3, forcing a redraw.
	/// </summary>
	private static bool checkFieldGeneration(int[][] field, int i, int j, int colorId)
	{
		int alongI = 0;
		int alongJ = 0;
		for (int k = 0; k < 3; k++)
		{
			if (i - k >= 0 && field[i - k][j] == colorId)
			{
				alongI++;
			}
			if (j - k >= 0 && field[i][j - k] == colorId)
			{
				alongJ++;
			}
			if (alongI == 3 || alongJ == 3)
			{
				return true;
			}
		}
		return false;
	}
}

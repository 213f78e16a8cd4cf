/*
 * A level as shipped in Resources/Levels/<id>.json: moves, colours, goal, board key and layout.
 * rows gives the layout top row first, one space-separated entry per column, each entry holding
 * its one-letter codes ("." for none); Load turns it into levelMap[i][j], a cell's codes in order,
 * with j counted from the bottom row. creationCells flags each column: 1 creation, 2 removal, 3
 * both. Level.current is the level being played.
 */
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

public class Level
{
	public static Level current;

	public int id;
	public int moves;
	public int ballsCount;
	/// <summary>
	/// Seed of Generator.GenerateField; -1 takes the current time.
	/// </summary>
	public int key;
	public TaskManager.Type taskType;
	/// <summary>
	/// Scores to reach, or ingredients to bring down on a COLLECT_ITEMS level.
	/// </summary>
	public int target;
	public int timebombExplosionTurns;
	public int[] creationCells;
	public string[] rows;
	public string[][][] levelMap;

	public static Level Load(int id)
	{
		Level level = JsonConvert.DeserializeObject<Level>(Resources.Load<TextAsset>("Levels/" + id).text);
		level.id = id;
		level.levelMap = new string[GameConfig.FIELD_SIZE][][];
		for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
		{
			level.levelMap[i] = new string[GameConfig.FIELD_SIZE][];
			for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
			{
				string entry = level.rows[GameConfig.FIELD_SIZE - 1 - j].Split(' ', System.StringSplitOptions.RemoveEmptyEntries)[i];
				level.levelMap[i][j] = entry.Trim('.').Select(c => c.ToString()).ToArray();
			}
		}
		return level;
	}
}

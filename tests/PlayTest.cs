/*
 * The base of the effect, blocker, booster-use and end-of-level tests: starts a shipped level
 * through Welcome and LevelStart, converts and swaps pieces with the start program's commands and
 * waits on the board.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public abstract class PlayTest : GameTest
{
	/// <summary>
	/// Opens level id as the next level of a profile that has won the ones before it and plays it.
	/// </summary>
	protected void Play(int id)
	{
		Do("click DailyBonus/buttonClose");
		Main.user.levelsHistory.AddRange(Enumerable.Repeat(0L, id - 1));
		if (id > 5)
			Main.user.unlockedEpisodes.Add(2);
		Do("click Welcome/btnPlayVerical");
		Do("click LevelStart/buttonPlay");
		Do("wait 4");
	}

	protected static Ball At(int i, int j)
	{
		return Cell.GetBall(i, j);
	}

	protected static List<Ball> Balls()
	{
		return Enumerable.Range(0, GameConfig.FIELD_SIZE * GameConfig.FIELD_SIZE).Select(k => At(k / GameConfig.FIELD_SIZE, k % GameConfig.FIELD_SIZE)).Where(b => b != null).ToList();
	}

	protected static bool Gone(Ball ball)
	{
		return ball == null || ball.destroyed;
	}

	/// <summary>
	/// Converts (i, j) and (i + 1, j) with the keys given ("" leaves a piece plain) and drags the
	/// first onto the second.
	/// </summary>
	protected void Pair(int i, int j, string first, string second)
	{
		Do("tap " + i + " " + j + " " + first);
		if (second != "")
			Do("tap " + (i + 1) + " " + j + " " + second);
		Do("drag " + i + " " + j + " right");
	}

	/// <summary>
	/// Runs frames until done holds, for the given seconds at most.
	/// </summary>
	protected static void Until(Func<bool> done, int seconds = 10)
	{
		for (int k = 0; k < seconds * 50 && !done(); k++)
			UnityEngine.PlayerLoop.Step();
		Assert.True(done());
	}

	/// <summary>
	/// Runs frames until the board waits for the player again, or the level has ended.
	/// </summary>
	protected void Settle()
	{
		Do("wait 0.5");
		Until(() => Globals.field == null || Globals.state == GameState.IDLE && Globals.field.selectedBall1 == null);
	}

	/// <summary>
	/// Plays the first drag, from the top row down, of a plain piece that lines up three.
	/// </summary>
	protected void Move()
	{
		int[] di = { -1, 1, 0, 0 }, dj = { 0, 0, -1, 1 };
		string[] names = { "left", "right", "bottom", "top" };
		for (int j = GameConfig.FIELD_SIZE - 1; j >= 0; j--)
			for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
				for (int d = 0; d < 4; d++)
				{
					Ball a = At(i, j), b = At(i + di[d], j + dj[d]);
					if (Plain(a) && Plain(b) && a.colorId != b.colorId && (Lines(a.colorId, i + di[d], j + dj[d], i, j) || Lines(b.colorId, i, j, i + di[d], j + dj[d])))
					{
						Do("drag " + i + " " + j + " " + names[d]);
						Settle();
						return;
					}
				}
		Assert.Fail("no move");
	}

	private static bool Plain(Ball ball)
	{
		return ball != null && !(ball is BallTimeBomb) && ball.type == Ball.Type.SIMPLE && ball.colorId <= GameConfig.BALLS_COUNT && !ball.cell.isBlocked;
	}

	/// <summary>
	/// Whether colour put at (i, j), coming from (fi, fj), makes three in a row or a column.
	/// </summary>
	private static bool Lines(int colour, int i, int j, int fi, int fj)
	{
		Func<int, int, bool> same = (x, y) => !(x == fi && y == fj) && Plain(At(x, y)) && At(x, y).colorId == colour;
		int row = 1, column = 1;
		for (int k = 1; same(i - k, j); k++) row++;
		for (int k = 1; same(i + k, j); k++) row++;
		for (int k = 1; same(i, j - k); k++) column++;
		for (int k = 1; same(i, j + k); k++) column++;
		return row >= 3 || column >= 3;
	}
}

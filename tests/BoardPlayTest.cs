/*
 * The board's own play: a level starting from its shipped data, swaps, lines, falls and refills,
 * special pieces made from lines, the hint and the shuffle, and the modifier-clicks, with the
 * rules they rest on: Generator, MTRandom, Filler and FieldChecker.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BoardPlayTest : GameTest
{
	/// <summary>
	/// Starts a level from the start program (Welcome's Play, then LevelStart's play button) and
	/// runs frames until its board has settled.
	/// </summary>
	private void Play(int level)
	{
		// Daily bonus is closed first so that Welcome's Play can be clicked.
		Do("click DailyBonus/buttonClose");
		Do("click Welcome/btnPlayVerical");
		// On a fresh profile Welcome's Play leads to level 1, so only other levels need LevelStart
		// set to them before its play button.
		if (level != 1)
			LevelStart.Instance.InitInfo(level);
		Do("click LevelStart/buttonPlay");
		Settle();
	}

	private void Settle()
	{
		// Runs frames until loading has ended and the game is idle. It gives up after 5000 frames
		// so that a board that never settles cannot hang the test, and callers then assert on
		// whatever state it reached.
		for (int k = 0; k < 5000 && !(Globals.field.loadingEnded && Globals.state == GameState.IDLE); k++)
			PlayerLoop.Step();
	}

	/// <summary>
	/// Gives every simple piece the colour (i + j) % 3 + 1, a pattern with no line and no move, then
	/// puts the given pieces (i, j, colour, ...) on the board, each a new simple piece in its cell.
	/// </summary>
	private void Paint(params int[] pieces)
	{
		// Plain pieces are collected as (i, j, colour) triples; the exact type Ball is required,
		// so special pieces keep their cells. Colours cycle 1, 2, 3 along any row or column, e.g.
		// (0, 0), (1, 0), (2, 0) get 1, 2, 3.
		List<int> all = new List<int>();
		for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
			for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
				if (Cell.GetBall(i, j) != null && Cell.GetBall(i, j).GetType() == typeof(Ball))
					all.AddRange(new[] { i, j, (i + j) % 3 + 1 });
		// The given triples come after the pattern, so a cell named in both is rebuilt twice and
		// ends with the given colour.
		all.AddRange(pieces);
		for (int k = 0; k < all.Count; k += 3)
		{
			Cell cell = Cell.GetCell(all[k], all[k + 1]);
			// Each listed cell's piece is destroyed and replaced by a new one, so references taken
			// before Paint point at destroyed pieces.
			cell.ball.DestroyObject();
			cell.ball = Ball.Create(all[k], all[k + 1], all[k + 2]);
			cell.ball.cell = cell;
		}
	}

	/// <summary>
	/// Cell (i, j) as the board command shows it, less the piece's colour: piece letter, blocker,
	/// glass ("." for none).
	/// </summary>
	private string At(int i, int j)
	{
		string code = Runner.CellCode(Cell.GetCell(i, j));
		// Keeping the first character and the last two drops whatever lies between them, however
		// long it is.
		return code.Substring(0, 1) + code.Substring(code.Length - 2);
	}

	private string Row(int j)
	{
		// i runs along the row, so j picks the row and i the column.
		return string.Join(" ", Enumerable.Range(0, GameConfig.FIELD_SIZE).Select(i => At(i, j)));
	}

	private Ball[] Balls(params int[] cells)
	{
		// Values are read as (i, j) pairs; an odd last value is dropped by the integer division.
		return Enumerable.Range(0, cells.Length / 2).Select(k => Cell.GetBall(cells[2 * k], cells[2 * k + 1])).ToArray();
	}

	[Fact]
	public void PlayFillsTheLevelsBoardFromItsKeyAndLayout()
	{
		Do("click DailyBonus/buttonClose");
		Do("click Welcome/btnPlayVerical");
		LevelStart.Instance.InitInfo(10);
		Do("click LevelStart/buttonPlay");
		// Frames run only until loading has ended, not until idle, so the board is read as soon as
		// it is filled.
		while (!Globals.field.loadingEnded)
			PlayerLoop.Step();
		Assert.False(Map.Instance.gameObject.activeSelf);
		Assert.NotNull(Globals.field.GetComponent<FieldAnalyzer>());
		Assert.Equal(".c. sn. s.. s.. .l. s.. s.. sn. .c.", Row(0));
		Assert.Equal("s.. s.1 s.. s.. s.. s.. s.. s.1 s..", Row(1));
		Assert.Equal("s.. .o. s.. s.. t.. s.. s.. .o. s..", Row(4));
		Assert.Equal("s.1 s.. s.. s.2 s.. s.2 s.. s.. s.1", Row(5));
		Assert.Equal("s.. m.. s.. s.. s.. s.. s.. m.. s..", Row(7));
		Assert.Same(Cell.GetCell(1, 5).teleport, Cell.GetCell(1, 3).teleport.pair);
		Assert.True(Cell.GetCell(4, 8).isCreationCell);
		// Each cell with an empty layout entry must hold exactly the colour generated for 10;
		// cells with layout codes are covered by the row checks above.
		int[][] generated = Generator.GenerateField(10);
		for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
			for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
				if (Level.current.levelMap[i][j].Length == 0)
					Assert.Equal(generated[i][j], Cell.GetBall(i, j).colorId);
		// One more second of frames must leave the game idle with no exception.
		PlayerLoop.Run(1f);
		Assert.Equal(GameState.IDLE, Globals.state);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void ClickThenNeighbourOrDragSwapsAndAPairWithoutALineGoesBack()
	{
		Play(10);
		// Colour 4 at (2, 2), (3, 2) and (4, 3): swapping (4, 3) with (4, 2) later completes row 2
		// from column 2 to 4.
		Paint(2, 2, 4, 3, 2, 4, 4, 3, 4);
		int swapped = 0;
		// Counts swap events; the totals below show two per swap.
		GameEvents.OnBallSwapped += ball => swapped++;
		Ball[] before = Balls(2, 0, 1, 0, 5, 5, 5, 7, 2, 6, 3, 6, 4, 2, 4, 3);
		// Refused: a drag into a netted cell, a click on it, a piece that is not a neighbour.
		Do("drag 2 0 left");
		Do("tap 2 0");
		Do("tap 1 0");
		// The refused swap leaves the tapped piece at (1, 0) selected.
		Assert.Same(before[1], SelectionBall.selectedBall);
		Do("tap 5 5");
		Do("tap 5 7");
		// (5, 7) is two cells from (5, 5), so the second tap moves the selection instead of
		// swapping.
		Assert.Same(before[3], SelectionBall.selectedBall);
		Do("drag 2 6 right");
		Settle();
		// Only the drag of (2, 6) to (3, 6) swapped: it went and came back, 2 + 2 events, and
		// every piece is back in its cell with no move spent.
		Assert.Equal(4, swapped);
		Assert.Equal(before, Balls(2, 0, 1, 0, 5, 5, 5, 7, 2, 6, 3, 6, 4, 2, 4, 3));
		Assert.Equal(30, TaskManager.currentTask.moves);
		Do("tap 4 3");
		Do("tap 4 2");
		Settle();
		Assert.Equal(6, swapped);
		// The piece moved from (4, 3) into the line is destroyed, while the one it swapped with
		// survives; one move is spent, 30 to 29.
		Assert.True(before[7].destroyed);
		Assert.False(before[6].destroyed);
		Assert.Equal(29, TaskManager.currentTask.moves);
		// Colour 5 at (6, 6), (6, 7) and (5, 8): dragging (5, 8) right into (6, 8) completes
		// column 6.
		Paint(6, 6, 5, 6, 7, 5, 5, 8, 5);
		Ball dragged = Cell.GetBall(5, 8);
		Do("drag 5 8 right");
		Settle();
		Assert.True(dragged.destroyed);
		Assert.Equal(28, TaskManager.currentTask.moves);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void ALineBlowsScoresFallsAcrossPortalsRefillsAndEndsTheMove()
	{
		Play(4);
		// Colour 4 at (0, 1), (0, 2) and (1, 3); dragging (1, 3) left completes column 0 over rows
		// 1 to 3.
		Paint(0, 1, 4, 0, 2, 4, 1, 3, 4);
		// Taken before the move, this piece must survive and afterwards stand in a cell with y
		// below 4.
		Ball aboveGap = Cell.GetBall(0, 5);
		// Every piece before the move, so that the piece at (0, 8) afterwards can be shown to be
		// new.
		Ball[] before = Globals.field.ballsContainer.GetComponentsInChildren<Ball>();
		List<string> events = new List<string>();
		GameEvents.BeforeOnMoveEnd += () => events.Add("BeforeOnMoveEnd");
		GameEvents.OnMoveEnd += () => events.Add("OnMoveEnd");
		GameEvents.OnMoveEndAfterUserMove += () => events.Add("OnMoveEndAfterUserMove");
		GameEvents.OnUserMoveFinished += () => events.Add("OnUserMoveFinished");
		Do("drag 1 3 left");
		Settle();
		// The four move-end events fire once each, in this order.
		Assert.Equal(new[] { "BeforeOnMoveEnd", "OnMoveEnd", "OnMoveEndAfterUserMove", "OnUserMoveFinished" }, events);
		Assert.Equal(19, TaskManager.currentTask.moves);
		// A line of three scores 20, as the FieldChecker test adds; >= leaves room for points from
		// further lines.
		Assert.True(Scores.total >= 20);
		Assert.False(aboveGap.destroyed);
		Assert.True(aboveGap.cell.position.y < 4);
		Assert.DoesNotContain(Cell.GetBall(0, 8), before);
		for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
			for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
			{
				// After settling, every cell is either flagged whole or holds a piece, and no
				// three of one colour stand in a column or row. A null first ball fails All before
				// its colour is read.
				Assert.True(Cell.GetCell(i, j).isWhole || Cell.GetBall(i, j) != null);
				Assert.False(j >= 2 && Balls(i, j, i, j - 1, i, j - 2).All(b => b != null && b.colorId == Cell.GetBall(i, j).colorId));
				Assert.False(i >= 2 && Balls(i, j, i - 1, j, i - 2, j).All(b => b != null && b.colorId == Cell.GetBall(i, j).colorId));
			}
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void FourMakesAStripedPieceACrossingAWrappedOneAndFiveAColourBomb()
	{
		// A level whose goal is not scores, so the game goes on.
		Play(8);
		// A swap into each line; the new piece stands where the swapped piece went.
		int[][] moves =
		{
			new[] { 0, 0, 4, 1, 0, 4, 2, 0, 4, 3, 1, 4 },
			new[] { 5, 3, 5, 6, 3, 5, 7, 4, 5, 7, 5, 5, 8, 3, 5 },
			new[] { 0, 6, 4, 1, 6, 4, 2, 6, 4, 3, 6, 4, 4, 7, 4 },
		};
		// bottom lowers j by one. (3, 1) goes to (3, 0), making row 0 columns 0 to 3 a four. (8,
		// 3) goes left to (7, 3), crossing row 3 (columns 5 to 7) with column 7 (rows 3 to 5). (4,
		// 7) goes to (4, 6), making a five on row 6.
		string[] commands = { "drag 3 1 bottom", "drag 8 3 left", "drag 4 7 bottom" };
		int[][] made = { new[] { 3, 0 }, new[] { 7, 3 }, new[] { 4, 6 } };
		Ball.Type[] types = { Ball.Type.STRIPPED, Ball.Type.WRAPPED, Ball.Type.BOMB };
		int[] scores = { 40, 60, 60 };
		for (int k = 0; k < 3; k++)
		{
			Paint(moves[k]);
			int total = Scores.total;
			Do(commands[k]);
			// Frames run until the fall starts, at most 100, so the new piece is read in the cell
			// where it was made.
			for (int frame = 0; frame < 100 && Globals.state != GameState.FALLING; frame++)
				PlayerLoop.Step();
			Ball piece = Cell.GetBall(made[k][0], made[k][1]);
			Assert.Equal(types[k], piece.type);
			// A colour bomb takes no colour of the board.
			Assert.Equal(k < 2, piece.colorId == moves[k][2]);
			// Points for the line alone: 40 for the four, 60 for the crossing's five pieces and 60
			// for five in a row.
			Assert.Equal(scores[k], Scores.total - total);
			Settle();
		}
		// A striped piece swapped in at the end of a four, its stripes across the line: the far end
		// becomes the new striped piece.
		Paint(0, 2, 4, 1, 2, 4, 2, 2, 4, 3, 3, 4);
		// ctrl alt turns (3, 3) into a striped piece, as the modifier test shows, and horizontal
		// is then cleared on it.
		Do("tap 3 3 ctrl alt");
		Cell.GetBall(3, 3).horizontal = false;
		Ball far = Cell.GetBall(0, 2);
		Do("drag 3 3 bottom");
		Settle();
		// The piece at (0, 2) is destroyed and a new striped piece stands there, not at (3, 2)
		// where the swapped piece went.
		Assert.True(far.destroyed);
		Assert.Equal(Ball.Type.STRIPPED, Cell.GetBall(0, 2).type);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void AHintShowsAfterThreeIdleSecondsAndABoardWithoutAMoveIsShuffled()
	{
		Play(1);
		// Colour 4 at (0, 0), (1, 0) and (2, 1): moving (2, 1) down to (2, 0) makes the line the
		// hint must show.
		Paint(0, 0, 4, 1, 0, 4, 2, 1, 4);
		FieldAnalyzer analyzer = Globals.field.GetComponent<FieldAnalyzer>();
		Ball[] move = Balls(0, 0, 1, 0, 2, 1);
		// 3.1 seconds passes the three idle seconds the hint waits for.
		PlayerLoop.Run(3.1f);
		Assert.True(new HashSet<Ball>(move).SetEquals(analyzer.hintingBalls));
		// Painting with nothing given turns the colour-4 pieces back into the pattern with no
		// move, so the next wait starts a shuffle.
		Paint();
		PlayerLoop.Run(3.1f);
		Assert.Equal(GameState.SHUFFELING, Globals.state);
		PlayerLoop.Run(3f);
		Settle();
		// SimpleTimer's private action field is read by reflection to name the method each timer
		// will call.
		FieldInfo action = typeof(SimpleTimer).GetField("action", BindingFlags.NonPublic | BindingFlags.Instance);
		// After the shuffle exactly one pending timer calls checkPossibleMoves, so the move check
		// is not scheduled twice.
		Assert.Single(GameObject.SceneObjects(), g => g.GetComponentInSelf<SimpleTimer>() != null && ((System.Action)action.GetValue(g.GetComponentInSelf<SimpleTimer>())).Method.Name == "checkPossibleMoves");
		PlayerLoop.Run(3.1f);
		// The shuffled board has a move again, and the hint finds it.
		Assert.NotEmpty(analyzer.hintingBalls);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void ModifierClicksConvertAPiece()
	{
		Play(1);
		// ctrl gives a wrapped piece, ctrl alt a striped one, ctrl shift a fish, alt shift a
		// colour bomb and all three keys a coconut; each is made as its own class.
		Do("tap 1 1 ctrl");
		Do("tap 3 1 ctrl alt");
		Do("tap 5 1 ctrl shift");
		Do("tap 7 1 alt shift");
		Do("tap 1 3 ctrl alt shift");
		Ball[] pieces = Balls(1, 1, 3, 1, 5, 1, 7, 1, 1, 3);
		Assert.Equal(new[] { Ball.Type.WRAPPED, Ball.Type.STRIPPED, Ball.Type.FISH, Ball.Type.BOMB, Ball.Type.COCONUT }, pieces.Select(b => b.type));
		Assert.Equal("BallWrapped BallStripped BallFish BallBomb BallCoconut", string.Join(" ", pieces.Select(b => b.GetType().Name)));
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void GeneratorGivesTheSameBoardForAKeyWithNoLineOfThree()
	{
		// Only ballsCount is set, so every colour must fall in 1 to 3.
		Level.current = new Level { ballsCount = 3 };
		for (int key = 0; key < 20; key++)
		{
			int[][] field = Generator.GenerateField(key);
			// The same key gives the same board; the next key gives another.
			Assert.Equal(field, Generator.GenerateField(key));
			Assert.NotEqual(field, Generator.GenerateField(key + 1));
			for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
				for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
				{
					Assert.InRange(field[i][j], 1, 3);
					// No three alike end at (i, j) down a column or along a row; checking the two
					// cells before each one covers every triple.
					Assert.False(i >= 2 && field[i - 1][j] == field[i][j] && field[i - 2][j] == field[i][j]);
					Assert.False(j >= 2 && field[i][j - 1] == field[i][j] && field[i][j - 2] == field[i][j]);
				}
		}
	}

	[Fact]
	public void FillerBuildsEachLayoutCode()
	{
		// Level, row (j), the row's cells.
		string[] expected =
		{
			"2 4 s.. s.. s.. ..1 s.. ..2 s.. s.. s..",
			"2 6 s.. s.1 s.1 s.. ... s.. s.1 s.1 s..",
			"3 0 .o. s.. s.. s.. s.. s.. s.. s.. .o.",
			"3 4 s.. s.. s.. s.. .o. s.. .o. s.. s..",
			"5 0 .c. .c1 .c2 sn. sn1 sn2 .c2 .c1 .c.",
			"6 0 .r. .r1 .r2 s.. s.. s.. .r2 .r1 .r.",
			"7 0 .l. .l. s.. s.. .l. s.. s.. .l. .l.",
			"7 6 s.. s.. m.1 s.. s.. s.. m.1 s.. s..",
			"7 8 m.. s.. s.. s.. m.2 s.. s.. s.. m..",
			"8 8 .o. s.. s.. s.. s.. s.. s.. s.. s..",
		};
		// Lines are grouped by their first character, the level, so each level is loaded once;
		// levels and rows must be single digits.
		foreach (IGrouping<string, string> level in expected.GroupBy(line => line.Substring(0, 1)))
		{
			Level.current = Level.Load(int.Parse(level.Key));
			Globals.field = Field.Create();
			// An emptying code before a gap's.
			if (level.Key == "3")
				Level.current.levelMap[0][0] = new[] { "e", "H" };
			// The enumerator is drained in one go without running frames, so the board is read as
			// Filler left it.
			System.Collections.IEnumerator fill = Filler.FillField(Generator.GenerateField(Level.current.key));
			while (fill.MoveNext())
			{
			}
			// line[2] is the row digit and Substring(4) that row's cells, compared with what Row
			// shows.
			Assert.Equal(level.Select(line => line.Substring(4)), level.Select(line => Row(line[2] - '0')));
			if (level.Key == "3")
			{
				// "I" gaps are bridged by hidden portals; "S" makes the cell below a creation cell.
				Assert.Same(Cell.GetCell(6, 5).teleport, Cell.GetCell(6, 2).teleport.pair);
				Assert.Equal(new[] { true, true, false }, new[] { Cell.GetCell(2, 5).isCreationCell, Cell.GetCell(0, 0).isBlockingWhole, Cell.GetCell(6, 4).isBlockingWhole });
			}
			if (level.Key == "8")
				Assert.Equal(new[] { false, true, true, false, true, true }, new[] { Cell.GetCell(0, 8).isCreationCell, Cell.GetCell(0, 7).isCreationCell, Cell.GetCell(0, 0).isRemoveCell, Cell.GetCell(1, 1).isRemoveCell, Cell.GetCell(8, 0).isRemoveCell, Cell.GetCell(8, 8).isCreationCell });
		}
	}

	[Fact]
	public void FieldCheckerBlowsEveryLineAndMakesItsPieceAtTheThirdBall()
	{
		Play(1);
		// Column 8 rows 6 to 8 and row 0 columns 6 to 8 are threes. (0, 7) and (0, 8) are a pair.
		// Row 2 columns 0 to 3 is a four, and column 5 rows 2 to 6 is a five.
		Paint(8, 6, 4, 8, 7, 4, 8, 8, 4, 6, 0, 5, 7, 0, 5, 8, 0, 5, 0, 7, 4, 0, 8, 4,
			0, 2, 4, 1, 2, 4, 2, 2, 4, 3, 2, 4, 5, 2, 5, 5, 3, 5, 5, 4, 5, 5, 5, 5, 5, 6, 5);
		PlayerLoop.Step();
		// Every lined piece except the third of the four, (2, 2), and the third of the five, (5,
		// 4), where the new pieces are made.
		Ball[] lines = Balls(8, 6, 8, 7, 8, 8, 6, 0, 7, 0, 8, 0, 0, 2, 1, 2, 3, 2, 5, 2, 5, 3, 5, 5, 5, 6);
		Ball[] pair = Balls(0, 7, 0, 8);
		int total = Scores.total;
		// Called directly, a single check blows all four lines at once.
		FieldChecker.checkThreeInLine(false);
		Assert.All(lines, ball => Assert.True(ball.destroyed));
		Assert.All(pair, ball => Assert.False(ball.destroyed));
		Assert.Equal(new[] { Ball.Type.STRIPPED, Ball.Type.BOMB }, new[] { Cell.GetBall(2, 2).type, Cell.GetBall(5, 4).type });
		// Two threes at 20, the four at 40 and the five at 60 make 140.
		Assert.Equal(20 + 20 + 40 + 60, Scores.total - total);
		// The check leaves the game falling.
		Assert.Equal(GameState.FALLING, Globals.state);
	}
}

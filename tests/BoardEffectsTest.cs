/*
 * Special effects and pairs: the colour bomb with a partner, the striped sweep and its
 * licorice stop, the wrapped double blast, the pairs' shapes, the fish's candies, the coconut run
 * and the time bomb's countdown.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardEffectsTest : PlayTest
{
	private static bool[] Cleared(Ball[] before)
	{
		return before.Select(Gone).ToArray();
	}

	/// <summary>
	/// The board's balls by cell index i * 9 + j.
	/// </summary>
	private static Ball[] Board()
	{
		// k runs from 0 to 80 over the 9 by 9 board, with i = k / 9 and j = k % 9, so k = 40 gives
		// (4,4).
		return Enumerable.Range(0, 81).Select(k => At(k / 9, k % 9)).ToArray();
	}

	/// <summary>
	/// Builds the expected mask in the same cell order as Board, so Assert.Equal compares it with
	/// Cleared element by element.
	/// </summary>
	private static bool[] Shape(System.Func<int, int, bool> inside)
	{
		return Enumerable.Range(0, 81).Select(k => inside(k / 9, k % 9)).ToArray();
	}

	[Fact]
	public void AColourBombSwappedWithAPieceClearsEveryPieceOfItsColour()
	{
		Play(1);
		Ball partner = At(5, 4);
		Ball[] before = Board();
		Pair(4, 4, "alt shift", "");
		Until(() => Gone(partner));
		// The expected cells are every piece of the partner's colour plus the bomb's own cell
		// (4,4).
		Assert.Equal(Shape((i, j) => before[i * 9 + j].colorId == partner.colorId || i == 4 && j == 4), Cleared(before));
		Settle();
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void AStripedPieceSweepsFromItselfDownThenUpAndLicoriceEndsEachSide()
	{
		Play(1);
		Do("tap 4 4 ctrl alt");
		Ball striped = At(4, 4);
		bool horizontal = striped.horizontal;
		Ball[] before = Board();
		System.Func<int, int, int> along = (i, j) => horizontal ? (j == 4 ? i : -1) : (i == 4 ? j : -1);
		// Board holds the live balls, so setting these entries puts licorice at positions 2 and 7
		// of the stripe's line.
		before[horizontal ? 2 * 9 + 4 : 4 * 9 + 2].type = Ball.Type.LICORICE;
		before[horizontal ? 7 * 9 + 4 : 4 * 9 + 7].type = Ball.Type.LICORICE;
		List<int> order = new List<int>();
		GameEvents.OnBallBlowed += ball => order.Add(along((int)ball.position.x, (int)ball.position.y));
		striped.Blow();
		// along maps a cell to its index on the stripe's line, or -1 off it. Blows run from 4 down
		// to the licorice at 2, then from 5 up to the licorice at 7, and both licorice pieces are
		// cleared too.
		Assert.Equal(new[] { 4, 3, 2, 5, 6, 7 }, order.Distinct());
		Assert.Equal(Shape((i, j) => along(i, j) >= 2 && along(i, j) <= 7), Cleared(before));
	}

	[Fact]
	public void AWrappedPieceBlastsItsEightNeighboursAndAgainAfterTheFall()
	{
		Play(1);
		Do("tap 4 4 ctrl");
		Ball wrapped = At(4, 4);
		Ball[] before = Board();
		List<int> blasts = new List<int>();
		GameEvents.OnBallBlowed += ball => { if (ball.blower == Ball.Type.WRAPPED) blasts.Add(Time.frameCount); };
		wrapped.Blow();
		Assert.Equal(Shape((i, j) => Mathf.Abs(i - 4) <= 1 && Mathf.Abs(j - 4) <= 1 && (i != 4 || j != 4)), Cleared(before));
		Until(() => Gone(wrapped));
		// Grouped by frame, the first two frames with wrapped-blown balls hold eight balls each:
		// one blast, then the second after the fall.
		Assert.Equal(new[] { 8, 8 }, blasts.GroupBy(frame => frame).Take(2).Select(g => g.Count()));
	}

	[Fact]
	public void TwoStripedPiecesClearOneRowAndOneColumn()
	{
		Play(1);
		Ball[] before = Board();
		Pair(3, 4, "ctrl alt", "ctrl alt");
		Until(() => Gone(before[4 * 9]));
		Assert.Equal(Shape((i, j) => i == 4 || j == 4), Cleared(before));
	}

	[Fact]
	public void TwoWrappedPiecesBlastTwoCellsAroundEachLessTheCornersAndLeaveLater()
	{
		Play(1);
		Ball[] before = Board();
		Do("tap 4 4 ctrl");
		Do("tap 5 4 ctrl");
		Ball[] pair = { At(4, 4), At(5, 4) };
		Do("drag 4 4 right");
		Until(() => Gone(before[3 * 9 + 4]));
		// The blast covers a 5 by 5 square around each centre without its four corners. From c =
		// 4, (6,5) gives 2 + 1 = 3 and is hit, while (6,6) gives 2 + 2 = 4 and is not.
		System.Func<int, int, int, bool> blast = (i, j, c) => Mathf.Abs(i - c) <= 2 && Mathf.Abs(j - 4) <= 2 && Mathf.Abs(i - c) + Mathf.Abs(j - 4) < 4;
		Assert.Equal(Shape((i, j) => blast(i, j, 4) || blast(i, j, 5)), Cleared(before));
		Assert.DoesNotContain(pair, Gone);
		Until(() => pair.All(Gone));
	}

	[Fact]
	public void AWrappedAndAStripedPieceSweepThreeRowsThenThreeColumns()
	{
		Play(1);
		Ball[] before = Board();
		Pair(4, 4, "ctrl alt", "ctrl");
		Until(() => Gone(before[3 * 9 + 4]));
		// First every cell with j from 3 to 5 clears, then also every cell with i from 4 to 6.
		Assert.Equal(Shape((i, j) => j >= 3 && j <= 5), Cleared(before));
		Until(() => Gone(before[5 * 9]));
		Assert.Equal(Shape((i, j) => j >= 3 && j <= 5 || i >= 4 && i <= 6), Cleared(before));
		Until(() => !BallWrapped.combinationBlowAnimationPlaying);
		// No OnAllBallsFelldown handler may remain whose target is a destroyed ball.
		Assert.DoesNotContain(GameEvents.OnAllBallsFelldown.GetInvocationList(), handler => handler.Target is Ball ball && ball.destroyed);
	}

	[Fact]
	public void TwoColourBombsClearTheWholeBoard()
	{
		Play(1);
		Ball[] before = Board();
		Pair(4, 4, "alt shift", "alt shift");
		Until(() => before.All(Gone));
	}

	[Fact]
	public void AColourBombTurnsEveryPieceOfAStripedPartnersColourStripedAndFiresThem()
	{
		Play(1);
		Ball[] same = Balls().Where(b => b.colorId == At(5, 4).colorId && b != At(5, 4)).ToArray();
		Pair(4, 4, "alt shift", "ctrl alt");
		Until(() => same.All(Gone));
		// Each original piece of that colour is gone, and its cell now holds an activated striped
		// piece.
		foreach (Ball ball in same)
			Assert.True(Cell.GetBall(ball.position).type == Ball.Type.STRIPPED && Cell.GetBall(ball.position).activated);
		Ball bomb = At(5, 4);
		Until(() => Gone(bomb) && Balls().All(b => b.type != Ball.Type.STRIPPED || !b.activated));
	}

	[Fact]
	public void AColourBombWithAWrappedPartnerClearsItsColourAndTheWrappedBecomesABombThatGoesOff()
	{
		Play(1);
		Ball[] same = Balls().Where(b => b.colorId == At(5, 4).colorId && b != At(5, 4)).ToArray();
		Pair(4, 4, "alt shift", "ctrl");
		Until(() => same.All(Gone));
		Ball bomb = At(4, 4);
		// The wrapped cell (4,4) then holds a BOMB that goes off in turn.
		Assert.Equal(Ball.Type.BOMB, bomb.type);
		Until(() => Gone(bomb));
	}

	[Fact]
	public void ASweptColourBombClearsTheCommonestColourOnItsNextCheck()
	{
		Play(1);
		Do("tap 2 4 alt shift");
		Pair(4, 4, "ctrl alt", "ctrl alt");
		Until(() => BallBomb.spallsCount > 0);
		int[] counts = new int[GameConfig.BALLS_COUNT + 1];
		Balls().Where(b => b.colorId <= GameConfig.BALLS_COUNT).ToList().ForEach(b => counts[b.colorId]++);
		// Last picks the highest colour id among ties: if counts[2] and counts[5] are both at the
		// maximum of 10, colour 5 is taken. The bomb's spallsCount must equal that count.
		int commonest = Enumerable.Range(1, GameConfig.BALLS_COUNT).Last(c => counts[c] == counts.Max());
		Ball[] targets = Balls().Where(b => b.colorId == commonest).ToArray();
		Assert.Equal(counts[commonest], BallBomb.spallsCount);
		Until(() => targets.All(Gone));
	}

	[Fact]
	public void AColourBombWaitingForAWrappedBlastGoesOffAndItsMoveEndsTheLevel()
	{
		Play(1);
		Do("tap 2 4 alt shift");
		Ball bomb = At(2, 4);
		Do("tap 6 4 ctrl");
		Pair(4, 4, "ctrl alt", "ctrl alt");
		// Waits up to 60 for the bomb at (2,4) to go off and for the level ending to start.
		Until(() => Gone(bomb) && Globals.gameEndingStarted, 60);
		Assert.Contains("Flurry: Level_Win level=1", output.ToString());
	}

	[Fact]
	public void ABlownFishSendsThreeCandiesThatBlowPiecesOnGlassFirst()
	{
		Play(2);
		Do("tap 4 8 ctrl shift");
		List<Vector2> onGlass = Balls().Where(b => Cell.GetGlass(b.position) != null).Select(b => b.position).ToList();
		List<Ball> hit = new List<Ball>();
		GameEvents.OnBallBlowed += ball => { if (ball.blower == Ball.Type.FISH) hit.Add(ball); };
		At(4, 8).Blow();
		Until(() => hit.Count == 3);
		// Each of the three candies hits a piece that stood on glass.
		Assert.All(hit, ball => Assert.True(Gone(ball) && onGlass.Contains(ball.position)));
		Do("wait 1");
		Assert.Equal(3, hit.Count);
		Assert.Empty(CandyAnimation.busyCells);
		// With glass under two pieces only, the third candy takes a free cell of its own.
		Settle();
		// Glass is removed from every ball cell after the first two, so only two glass targets
		// remain.
		Balls().Select(b => Cell.GetCell(b.position)).Where(c => c.glass != null).Skip(2).ToList().ForEach(c => c.glass = null);
		Do("tap 4 8 ctrl shift");
		At(4, 8).Blow();
		Until(() => hit.Count == 6);
		// The three new hits land on three different cells.
		Assert.Equal(3, hit.Skip(3).Select(ball => ball.position).Distinct().Count());
	}

	[Fact]
	public void AFishWithAStripedPartnerFiresItAndItsCandiesStripeThreePiecesThatGoOff()
	{
		Play(1);
		Do("tap 5 4 ctrl alt");
		Ball partner = At(5, 4);
		Pair(4, 4, "ctrl shift", "");
		Until(() => Gone(partner));
		System.Func<Ball[]> armed = () => Balls().Where(b => b.type == Ball.Type.STRIPPED && b.activated).ToArray();
		// The partner goes first, then exactly three activated striped pieces appear, and all of
		// them go off.
		Until(() => armed().Length == 3);
		Ball[] three = armed();
		Until(() => three.All(Gone));
	}

	[Fact]
	public void ACoconutRollsAwayFromItsPartnerStripingThreeCells()
	{
		Play(1);
		Do("tap 4 4 ctrl alt shift");
		Ball coconut = At(4, 4), far = At(8, 4);
		Do("drag 4 4 right");
		Until(() => At(7, 4) != null && At(7, 4).type == Ball.Type.STRIPPED);
		// Cells 5, 6 and 7 of row 4 become vertical, activated striped pieces, while the far piece
		// at (8,4) survives.
		Assert.All(new[] { 5, 6, 7 }, i => Assert.True(At(i, 4).type == Ball.Type.STRIPPED && !At(i, 4).horizontal && At(i, 4).activated));
		Until(() => Gone(coconut));
		Assert.False(Gone(far));
	}

	[Fact]
	public void ATimeBombCountsDownToItsWindowWhoseBuyGivesFiveMoreMoves()
	{
		Play(9);
		BallTimeBomb[] bombs = Globals.field.GetComponentsInChildren<BallTimeBomb>();
		Assert.Equal(new[] { "6", "6" }, bombs.Select(b => b.textDiscr.text));
		for (int k = 0; k < 5; k++)
			Move();
		// Five moves bring each remaining bomb's count to 1. The sixth move shows the window,
		// pausing the task and blocking input.
		Assert.All(bombs.Where(b => !Gone(b)), b => Assert.Equal(1, b.countMove));
		Assert.DoesNotContain("TimeBombWindow/", Do("screen"));
		Move();
		Assert.Contains("TimeBombWindow/tf_title = \"The bomb went off!\"", Do("screen"));
		Assert.True(TaskManager.currentTask.paused && Globals.inputBlocked);
		Do("click TimeBombWindow/buttonBuy");
		// Buying resets each remaining bomb to 5 and resumes play, and one more move takes it to
		// 4.
		Assert.All(bombs.Where(b => !Gone(b)), b => Assert.Equal("5", b.textDiscr.text));
		Assert.False(TaskManager.currentTask.paused || Globals.inputBlocked);
		Move();
		Assert.All(bombs.Where(b => !Gone(b)), b => Assert.Equal(4, b.countMove));
		Assert.Equal(18, TaskManager.currentTask.moves);
	}
}

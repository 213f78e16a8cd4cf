/*
 * Blockers, glass and ingredients: ingredients brought down to the removal cells, nets,
 * glass layers, cream, hard blockers, movers, respawn spreading and holes.
 */
using System.Linq;
using Xunit;

public class BoardBlockersTest : PlayTest
{
	/// <summary>
	/// Two striped pieces swapped in row j onto column i: the column i and the row j are swept.
	/// </summary>
	private void Sweep(int i, int j)
	{
		// The partner sits one column to the left, or in column 1 when i is 0, and is dragged onto
		// column i. For i = 4 and j = 1, the taps land on (4,1) and (3,1), and (3,1) is dragged
		// right.
		int from = i == 0 ? 1 : i - 1;
		Do("tap " + i + " " + j + " ctrl alt");
		Do("tap " + from + " " + j + " ctrl alt");
		Do("drag " + from + " " + j + (i == 0 ? " left" : " right"));
		Settle();
	}

	[Fact]
	public void IngredientsComeDownToTheRemovalCellsIntoTheTaskUntilTheLevelIsWon()
	{
		Play(8);
		TaskCollectItems task = (TaskCollectItems)TaskManager.currentTask;
		for (int left = 2; left > 0; left--)
		{
			// Level 8 holds exactly one ingredient at a time. Sweeping its column removes it and
			// lowers allIngridient by one, from 2 down to 0.
			BallIngradient ingredient = Assert.Single(task.ingradientsGenerated);
			int i = (int)ingredient.position.x;
			Sweep(i, 1);
			Assert.True(ingredient.destroyed);
			Assert.Equal(left - 1, task.allIngridient);
		}
		Assert.Empty(task.ingradientsGenerated);
		Until(() => Globals.gameEndingStarted, 120);
		Assert.Contains("Flurry: Level_Win level=8", output.ToString());
	}

	[Fact]
	public void ASweepTakesTheNetOffItsBallAndGlassOneLayerPerBlow()
	{
		Play(5);
		Ball netted = At(4, 0);
		Sweep(4, 1);
		// The ball keeps its cell while its net and the glass under it go. Glass at (4,2) loses
		// one layer and the glass at both ends of row 1 is gone. (3,0), outside the swept row and
		// column, keeps its blocker.
		Assert.Same(netted, At(4, 0));
		Assert.Null(Cell.GetBlocker(4, 0));
		Assert.Null(Cell.GetGlass(4, 0));
		Assert.Equal(1, Cell.GetGlass(4, 2).layers);
		Assert.Null(Cell.GetGlass(0, 1));
		Assert.Null(Cell.GetGlass(8, 1));
		Assert.NotNull(Cell.GetBlocker(3, 0));
		Sweep(4, 5);
		Assert.Null(Cell.GetGlass(4, 2));
	}

	[Fact]
	public void CreamGoesOnlyWhenABallOfALineBlowsBesideIt()
	{
		Play(5);
		Ball beside = At(8, 1);
		beside.Blow();
		Do("wait 0.1");
		Assert.NotNull(Cell.GetBlocker(8, 0));
		beside = At(0, 1);
		beside.inLine = true;
		// Only a ball marked inLine removes the cream beside it: (0,0) clears at once, while the
		// diagonal (1,0) stays.
		beside.Blow();
		Assert.Null(Cell.GetBlocker(0, 0));
		Assert.NotNull(Cell.GetBlocker(1, 0));
		Do("wait 0.1");
		Assert.DoesNotContain(Globals.field.GetComponentsInChildren<Blocker>(), b => b.position.x == 0 && b.position.y == 0);
	}

	[Fact]
	public void SweepsTakeAHardBlockerLayerByLayerAndBlowAMoverOffItsGlass()
	{
		Play(7);
		BlockerHard hard = (BlockerHard)Cell.GetBlocker(4, 0);
		Ball mover = At(4, 8);
		// The first sweep drops the hard blocker from state 2 to 1 and destroys the mover, leaving
		// its glass one layer. The second sweep destroys the blocker, and a ball then fills (4,0).
		Assert.Equal(2, hard.state);
		Sweep(4, 4);
		Assert.Same(hard, Cell.GetBlocker(4, 0));
		Assert.Equal(1, hard.state);
		Assert.True(mover.destroyed);
		Assert.Equal(1, Cell.GetGlass(4, 8).layers);
		Sweep(4, 4);
		Assert.Null(Cell.GetBlocker(4, 0));
		Assert.True(hard.destroyed);
		Assert.NotNull(At(4, 0));
	}

	[Fact]
	public void ARespawnBlockerSpreadsToANeighbourAfterEachMoveFromTheSecond()
	{
		Play(6);
		// Counts only those respawn blockers that their cell currently holds.
		System.Func<UnityEngine.Vector2[]> respawns = () => Globals.field.GetComponentsInChildren<Blocker>().Where(b => b.type == Blocker.Type.RESPAWN && Cell.GetBlocker(b.position) == b).Select(b => b.position).ToArray();
		UnityEngine.Vector2[] before = respawns();
		Assert.Equal(6, before.Length);
		Move();
		Assert.Equal(before, respawns());
		for (int k = 0; k < 2; k++)
		{
			Move();
			UnityEngine.Vector2 spread = Assert.Single(respawns().Except(before));
			// A distance of exactly 1 on the integer grid means a side neighbour, never a
			// diagonal.
			Assert.Contains(before, b => UnityEngine.Vector2.Distance(b, spread) == 1);
			before = respawns();
		}
	}

	[Fact]
	public void AHoleNeverHoldsAPieceAndTheCellUnderAnSHoleMakesNewOnes()
	{
		Play(3);
		Sweep(2, 7);
		Assert.Null(At(2, 6));
		Assert.Equal(Blocker.Type.WHOLE, Cell.GetBlocker(2, 6).type);
		Assert.All(Enumerable.Range(0, GameConfig.FIELD_SIZE).Where(j => j != 6), j => Assert.NotNull(At(2, j)));
		Assert.True(Cell.GetCell(2, 5).isCreationCell);
	}
}

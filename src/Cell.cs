/*
 * One square of the board at grid (i, j), j counted from the bottom row. It holds a ball, the ball
 * on its way in (pretendentBall), a blocker, glass and a portal. Pieces fall towards lower j: Fill,
 * run by the field each frame, pulls the ball of the source cell (the one above, or the entrance of
 * this cell's exit portal) into an empty cell, or makes a new ball at a creation cell. A piece
 * that became the pretendent without travelling (a ball changed in place) takes the cell over.
 */
using UnityEngine;

public class Cell : FieldObject
{
	public Ball ball;
	public Ball pretendentBall;
	public Blocker blocker;
	public Glass glass;
	public Teleport teleport;
	public bool isWhole = false;
	/// <summary>
	/// A gap that no portal bridges.
	/// </summary>
	public bool isBlockingWhole = false;
	public bool isCreationCell = false;
	public bool isRemoveCell = false;

	/// <summary>
	/// A blocker holds the cell: its ball stays and no piece enters or swaps.
	/// </summary>
	public bool isBlocked
	{
		get
		{
			return blocker != null;
		}
	}

	/// <summary>
	/// The cell whose ball falls into this one.
	/// </summary>
	private Cell source
	{
		get
		{
			if (teleport != null && !teleport.isIn && teleport.pair != null)
			{
				return GetCell(teleport.pair.position);
			}
			return GetCell(position.x, position.y + 1);
		}
	}

	private static bool isOpen(Cell cell)
	{
		return cell != null && !cell.isWhole && cell.blocker == null;
	}

	/// <summary>
	/// Settled: a ball, a gap or a blocker is here, or nothing can ever come in.
	/// </summary>
	public bool isFull()
	{
		if ((ball != null && !ball.destroyed) || isWhole || blocker != null) return true;
		if (pretendentBall != null) return false;
		Cell cell = this;
		for (int k = 0; k < GameConfig.FIELD_SIZE * GameConfig.FIELD_SIZE; k++)
		{
			if (cell.isCreationCell) return false;
			Cell from = cell.source;
			if (!isOpen(from)) return true;
			if (from.ball != null || from.pretendentBall != null) return false;
			cell = from;
		}
		return true;
	}

	public void ballArrived(Ball ball)
	{
		this.ball = ball;
		ball.cell = this;
		if (pretendentBall == ball)
		{
			pretendentBall = null;
		}
	}

	private void TakePretendent()
	{
		if (ball == null && pretendentBall != null && pretendentBall.destinationCell == null)
		{
			pretendentBall.SetXandY(new Vector2(x, y));
			ballArrived(pretendentBall);
		}
	}

	public void Fill()
	{
		TakePretendent();
		if (ball != null || pretendentBall != null || isWhole || blocker != null) return;
		Cell from = source;
		Ball fallingBall = isOpen(from) ? from.ball : null;
		if (fallingBall != null)
		{
			if (fallingBall.destroyed) return;
			// A ball coming through a portal enters from just above this cell.
			if (from.position != new Vector2(position.x, position.y + 1))
			{
				fallingBall.SetXandY(new Vector2(x, y - GameConfig.CELL_SIZE_Y));
			}
			fallingBall.setDestinationCell(this);
		}
		else if (isCreationCell && (!isOpen(from) || from.pretendentBall == null))
		{
			Ball.Create(position.x, position.y + 1).setDestinationCell(this);
		}
	}

	public static bool outOfRange(float i, float j)
	{
		return i < 0 || j < 0 || i >= GameConfig.FIELD_SIZE || j >= GameConfig.FIELD_SIZE;
	}

	public static Cell GetCell(float i, float j)
	{
		return outOfRange(i, j) ? null : Globals.field.cells[(int)i][(int)j];
	}

	public static Cell GetCell(Vector2 position)
	{
		return GetCell(position.x, position.y);
	}

	public static Ball GetBall(float i, float j)
	{
		Cell cell = GetCell(i, j);
		if (cell == null) return null;
		cell.TakePretendent();
		return cell.ball;
	}

	public static Ball GetBall(Vector2 position)
	{
		return GetBall(position.x, position.y);
	}

	public static Blocker GetBlocker(float i, float j)
	{
		Cell cell = GetCell(i, j);
		return cell == null ? null : cell.blocker;
	}

	public static Blocker GetBlocker(Vector2 position)
	{
		return GetBlocker(position.x, position.y);
	}

	public static Glass GetGlass(float i, float j)
	{
		Cell cell = GetCell(i, j);
		return cell == null ? null : cell.glass;
	}

	public static Glass GetGlass(Vector2 position)
	{
		return GetGlass(position.x, position.y);
	}

	public static Cell Create(int i, int j)
	{
		return Create<Cell>(i, j, GameConfig.CELL_GRAPHIC, "cell", Globals.field.cellsContainer);
	}
}

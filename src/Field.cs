/*
 * The board of the level being played (Globals.field). Its containers hold the cells, balls,
 * blockers and effects; Filler builds the cells and sets loadingEnded. Each frame the cells fill
 * from above, and a pressed piece puts the settled board in WAITING, when drags are read. A swap
 * of two neighbours is checked by FieldChecker when both pieces arrive: lines make
 * FinishSwapBalls and RemoveBalls blow the marked balls, no line makes CancelSwapBalls swap back.
 * MoveEnd closes a move once the board has settled and no effect is running, raising the move-end
 * events, the user-move ones only after a swap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Field : MonoBehaviour
{
	public List<List<Cell>> cells = new List<List<Cell>>();
	/// <summary>
	/// Marks of the balls to blow, as FieldChecker leaves them; RemoveBalls clears them.
	/// </summary>
	public int[][] matrix;
	/// <summary>
	/// Holds the other containers; Filler moves it aside while it builds the board.
	/// </summary>
	public FieldObject container;
	public GameObject cellsContainer;
	public GameObject ballsContainer;
	public GameObject blockersContainer;
	public GameObject animationsContainer;
	/// <summary>
	/// The two pieces of the swap being played.
	/// </summary>
	public Ball selectedBall1;
	public Ball selectedBall2;

	private bool userMove = false;
	private bool cancelling = false;
	private bool _loadingEnded = false;

	/// <summary>
	/// Set when the board is built: it is brought back into view and the game counts as started.
	/// </summary>
	public bool loadingEnded
	{
		get
		{
			return _loadingEnded;
		}
		set
		{
			_loadingEnded = value;
			if (!value) return;
			container.x -= 10000f;
			Globals.initialized = true;
		}
	}

	/// <summary>
	/// A new empty board; Filler.FillField builds its cells.
	/// </summary>
	public static Field Create()
	{
		return new GameObject("Field").AddComponent<Field>();
	}

	void Awake()
	{
		// The four containers are children of the board, as in its prefab; they move into container.
		container = new GameObject("container").AddComponent<FieldObject>();
		container.transform.SetParent(transform, false);
		foreach (GameObject child in new GameObject[] { cellsContainer, ballsContainer, blockersContainer, animationsContainer })
		{
			child.transform.SetParent(container.transform, false);
		}
		matrix = new int[GameConfig.FIELD_SIZE][];
		for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
		{
			matrix[i] = new int[GameConfig.FIELD_SIZE];
		}
		FieldChecker.matrix = matrix;
		// A new board starts falling, so FieldAnalyzer settles it once it is built.
		Globals.state = GameState.FALLING;
		Globals.activeBallsCount = 0;
		Globals.bombBlowing = false;
		Globals.initialized = false;
		BallBomb.animationPlaying = false;
		BallBomb.spallsCount = 0;
		BallFish.animationPlaying = false;
		BallWrapped.combinationBlowAnimationPlaying = false;
		CandyAnimation.activeCandies = 0;
		CandyAnimation.busyCells.Clear();
		GameEvents.OnBallSwapped += OnBallSwapped;
	}

	void Update()
	{
		if (!loadingEnded) return;
		bool pressed = false;
		for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
		{
			for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
			{
				Cell cell = cells[i][j];
				cell.Fill();
				pressed = pressed || (cell.ball != null && cell.ball.isMouseDown);
			}
		}
		if (pressed && Globals.state == GameState.IDLE)
		{
			Globals.state = GameState.WAITING;
		}
		else if (!pressed && Globals.state == GameState.WAITING)
		{
			Globals.state = GameState.IDLE;
		}
	}

	/// <summary>
	/// Swaps two neighbouring pieces of a settled board; refuses (false) a blocked cell, a piece
	/// that is not a neighbour, or a busy board.
	/// </summary>
	public bool SwapBalls(Ball ball1, Ball ball2)
	{
		if (ball1 == null || ball2 == null || ball1.cell == null || ball2.cell == null) return false;
		if (Globals.state != GameState.IDLE && Globals.state != GameState.WAITING) return false;
		if (ball1.cell.isBlocked || ball2.cell.isBlocked) return false;
		if (Vector2.Distance(ball1.cell.position, ball2.cell.position) != 1) return false;
		selectedBall1 = ball1;
		selectedBall2 = ball2;
		SelectionBall.selectedBall = null;
		userMove = true;
		Globals.state = GameState.SWAPPING;
		Swap(ball1, ball2);
		return true;
	}

	private void Swap(Ball ball1, Ball ball2)
	{
		Cell cell2 = ball2.cell;
		ball1.swapBall(ball2);
		ball2.swapBall(ball1);
		// The second call freed ball2's cell, which ball1 is coming into.
		cell2.pretendentBall = ball1;
	}

	private void OnBallSwapped(Ball ball)
	{
		Globals.activeBallsCount--;
		if (Globals.activeBallsCount > 0) return;
		if (cancelling)
		{
			cancelling = false;
			DeselectBalls();
			Globals.state = GameState.IDLE;
		}
		else
		{
			FieldChecker.checkThreeInLine(true);
		}
	}

	/// <summary>
	/// The swap made no line: the pieces go back and no move is used, unless the swap booster keeps
	/// them where they are and the move ends. A piece already gone ends the swap where it is.
	/// </summary>
	public void CancelSwapBalls()
	{
		if (BoosterSwap.activated)
		{
			DeselectBalls();
			Globals.state = GameState.FALLING;
			return;
		}
		if (selectedBall1 == null || selectedBall2 == null || selectedBall1.destroyed || selectedBall2.destroyed)
		{
			DeselectBalls();
			return;
		}
		userMove = false;
		cancelling = true;
		Globals.state = GameState.SWAPPING;
		Swap(selectedBall1, selectedBall2);
	}

	public void FinishSwapBalls()
	{
		DeselectBalls();
		RemoveBalls();
	}

	public void DeselectBalls()
	{
		selectedBall1 = null;
		selectedBall2 = null;
	}

	/// <summary>
	/// Blows the balls in the marked cells, except pieces made in this check, and clears the marks;
	/// a settled board whose only finds waited for the wrapped blasts checks again without the wait.
	/// </summary>
	public void RemoveBalls()
	{
		bool blown = false;
		for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
		{
			for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
			{
				Ball ball = matrix[i][j] != 0 ? Cell.GetBall(i, j) : null;
				if (ball != null && !ball.destroyed && ball.removeAfterBlow)
				{
					ball.playBlowAnimation = true;
					ball.Blow();
					blown = true;
				}
			}
		}
		for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
		{
			Array.Clear(matrix[i], 0, GameConfig.FIELD_SIZE);
		}
		if (blown && Globals.state != GameState.BUSY)
		{
			Globals.state = GameState.FALLING;
		}
		else if (!blown && Globals.state == GameState.IDLE && BallWrapped.isActivatedOne)
		{
			// The settled board found only colour bombs waiting for the wrapped blasts, which are
			// over: they go off now, within the move.
			BallWrapped.isActivatedOne = false;
			FieldChecker.checkThreeInLine(false);
		}
	}

	/// <summary>
	/// Ends the move when the board has settled and no effect is still flying: raises
	/// BeforeOnMoveEnd and OnMoveEnd, and, when nothing they started keeps the board busy, the
	/// user-move events after a swap; then waits for the player.
	/// </summary>
	public void MoveEnd()
	{
		if (Globals.state == GameState.FALLING) return;
		if (BallBomb.animationPlaying || BallBomb.spallsCount > 0 || BallFish.animationPlaying || BallWrapped.combinationBlowAnimationPlaying)
		{
			Globals.state = GameState.BUSY;
			return;
		}
		Globals.state = GameState.IDLE;
		GameEvents.BeforeOnMoveEnd();
		GameEvents.OnMoveEnd();
		if (Globals.state != GameState.IDLE) return;
		DeselectBalls();
		if (userMove)
		{
			userMove = false;
			GameEvents.OnMoveEndAfterUserMove();
			GameEvents.OnUserMoveFinished();
		}
		Globals.state = GameState.WAITING;
	}

	/// <summary>
	/// Takes the board away: every object on it is destroyed (which drops its event handlers) and
	/// FieldAnalyzer's timer stops.
	/// </summary>
	public void DestroyObject()
	{
		GameEvents.OnBallSwapped -= OnBallSwapped;
		FieldAnalyzer analyzer = GetComponent<FieldAnalyzer>();
		if (analyzer != null)
		{
			analyzer.DestroyObject();
		}
		foreach (FieldObject fieldObject in GetComponentsInChildren<FieldObject>(true))
		{
			fieldObject.DestroyObject();
		}
		Globals.initialized = false;
		Destroy(gameObject);
	}
}

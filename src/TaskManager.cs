/*
 * The goal and the moves of the level being played. Create makes currentTask for Level.current:
 * a TaskManager reaches target scores, a TaskCollectItems brings ingredients down. Each finished
 * user move uses a move and checks the level: with the goal met, every move left becomes an
 * end-game candy and then the level is won; with no move left it is lost.
 * paused holds the check while the time bomb window is open.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TaskManager
{
	public enum Type
	{
		SCORES,
		COLLECT_ITEMS,
	}

	public static TaskManager currentTask;
	public int moves;
	public bool paused = false;

	public static void Create(Level level)
	{
		if (currentTask != null)
		{
			currentTask.Unsubscribe();
		}
		currentTask = level.taskType == Type.COLLECT_ITEMS ? new TaskCollectItems() : new TaskManager();
		currentTask.moves = level.moves;
		currentTask.Subscribe();
		Scores.total = 0;
		Globals.endGameInitialized = false;
		Globals.gameEndingStarted = false;
	}

	protected virtual void Subscribe()
	{
		GameEvents.OnUserMoveFinished += OnUserMoveFinished;
		GameEvents.OnMoveEnd += OnMoveEnd;
	}

	protected virtual void Unsubscribe()
	{
		GameEvents.OnUserMoveFinished -= OnUserMoveFinished;
		GameEvents.OnMoveEnd -= OnMoveEnd;
		GameEvents.EndGameDialogClosed -= ShowEndDialogs;
	}

	public virtual bool IsDone()
	{
		return Scores.total >= Level.current.target;
	}

	/// <summary>
	/// What is left to do, for the in-game panel.
	/// </summary>
	public virtual string GetDescription()
	{
		return Localization.t("task_scores", Level.current.target);
	}

	void OnUserMoveFinished()
	{
		moves--;
		Check();
	}

	public void Check()
	{
		if (paused || Globals.endGameInitialized)
		{
			return;
		}
		if (IsDone())
		{
			Globals.endGameInitialized = true;
			Globals.inputBlocked = true;
			NextCandy();
		}
		else if (moves <= 0)
		{
			Lose();
		}
	}

	/// <summary>
	/// The blows of a wave of candies end in a move end of their own.
	/// </summary>
	void OnMoveEnd()
	{
		if (Globals.endGameInitialized && !Globals.gameEndingStarted && CandyAnimation.activeCandies == 0)
		{
			NextCandy();
		}
	}

	/// <summary>
	/// Sends one candy a move left, each at another piece, all at once; they turn their pieces into
	/// striped ones that blow together.
	/// </summary>
	void NextCandy()
	{
		List<FieldObject> balls = BallFish.getBlowableBalls(-1, false).Distinct().ToList();
		if (moves <= 0 || balls.Count == 0)
		{
			Win();
			return;
		}
		for (int i = 0; i < balls.Count && moves > 0; i++, moves--)
		{
			CandyAnimation.Create(((Ball)balls[i]).colorId, Cell.GetCell(balls[i].position), Random.Range(1, 3), Ball.Type.STRIPPED, true);
		}
	}

	/// <summary>
	/// BoosterUnlocked reads the history before this level is added to it; RateUsWindow (or, once
	/// the player has rated, the connect offer to a player not logged in) leads to LevelCompleted
	/// when every dialog in LevelCompleted.dialogsToClose is closed.
	/// </summary>
	void Win()
	{
		Globals.gameEndingStarted = true;
		Unsubscribe();
		EventAnalysis.flurryController.Events(EventAnalysis._Level_Win, "level", Level.current.id.ToString(), "scores", Scores.total.ToString());
		BoosterUnlocked.Instance.InitInfo();
		List<long> history = Main.user.levelsHistory;
		if (Level.current.id > history.Count)
		{
			history.Add(Scores.total);
		}
		else if (history[Level.current.id - 1] < Scores.total)
		{
			history[Level.current.id - 1] = Scores.total;
		}
		LocalStorage.Save();
		GameEvents.EndGameDialogClosed += ShowEndDialogs;
		ShowEndDialogs();
	}

	void ShowEndDialogs()
	{
		if (LevelCompleted.Instance.dialogsToClose.Count > 0)
		{
			return;
		}
		GameEvents.EndGameDialogClosed -= ShowEndDialogs;
		if (!FB.IsLoggedIn && RateUsWindow.Instance.status != RateUsWindow.Status.Later)
		{
			AskFriendsNotConnect.Instance.InitInfo(-1);
		}
		else
		{
			RateUsWindow.Instance.InitInfo();
		}
	}

	/// <summary>
	/// Back on the map, the player is offered a booster for the next try.
	/// </summary>
	public void Lose()
	{
		Globals.gameEndingStarted = true;
		Unsubscribe();
		Main.user.lives--;
		EventAnalysis.LevelFailed(Level.current.id);
		StatusBar.Instance.ShowMap();
		Globals.gameType = "map";
		SoundCollection.PlayMusic("music_map");
		BoosterHelp.Instance.InitInfo();
	}
}

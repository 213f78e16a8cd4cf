/*
 * Turns a grid of piece types and the current level's layout codes into live cells as a coroutine.
 * A first pass runs over i and then j, building each cell, applying every code in its layout entry
 * and then linking the resulting piece, glass and blocker to that cell. A second pass pairs
 * portals across gaps and marks removal cells. It finishes by raising
 * GameEvents.OnFieldInitialized and setting Globals.field.loadingEnded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Filler : MonoBehaviour
{
	/// <summary>
	/// genearatedField must be at least FIELD_SIZE by FIELD_SIZE, since every [i][j] is read; its
	/// value picks the starting piece, which layout codes may then remove or replace.
	/// </summary>
	public static IEnumerator FillField(int[][] genearatedField)
	{
		Globals.field.cells = new List<List<Cell>>();
		Globals.field.container.x += 10000f;
		Globals.field.cellsContainer.transform.parent = Globals.field.container.gameObject.transform;
		// Teleport.list gets a new empty list, so portals from an earlier field do not carry into
		// this one.
		Teleport.list = new List<Teleport>();
		for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
		{
			Globals.field.cells.Add(new List<Cell>());
			for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
			{
				Ball ball = Ball.Create(i, j, genearatedField[i][j]);
				Cell cell = Cell.Create(i, j);
				cell.isWhole = false;
				Blocker blocker = null;
				Teleport teleport = null;
				Glass glass = null;
				Globals.field.cells[i].Insert(j, cell);
				// Codes run in order and each overwrites the local ball, glass or blocker it sets,
				// so the later code wins; for example "e" followed by "B" still leaves a time
				// bomb.
				for (int k = 0; k < Level.current.levelMap[i][j].Length; k++)
				{
					string code = Level.current.levelMap[i][j][k];
					switch (code)
					{
					case "e":
						if (ball != null)
						{
							ball.DestroyObject();
							ball = null;
						}
						break;
					case "d":
						glass = Glass.Create(i, j, 1);
						if (ball != null)
						{
							ball.DestroyObject();
							ball = null;
						}
						break;
					case "f":
						glass = Glass.Create(i, j, 2);
						if (ball != null)
						{
							ball.DestroyObject();
							ball = null;
						}
						break;
					case "1":
						glass = Glass.Create(i, j, 1);
						break;
					case "2":
						glass = Glass.Create(i, j, 2);
						break;
					case "I":
					case "H":
					case "S":
						if (ball != null)
						{
							UnityEngine.Object.Destroy(ball.gameObject);
							ball = null;
						}
						blocker = BlockerWhole.Create(i, j, -1);
						cell.isWhole = true;
						// Only "I" gaps stay non-blocking, which the second pass needs before it
						// bridges them with a portal pair; "H" and "S" gaps get none.
						cell.isBlockingWhole = (code != "I");
						if (code == "S")
						{
							// The cell just below an "S" gap becomes a place where new pieces
							// enter.
							Cell.GetCell(i, j - 1).isCreationCell = true;
						}
						break;
					case "Q":
					case "Z":
					case "Y":
					case "X":
					case "W":
					case "V":
					case "U":
					case "T":
					case "G":
						teleport = Teleport.Create(i, j, -1);
						teleport.Initialize(true, code, true);
						break;
					case "z":
					case "y":
					case "x":
					case "w":
					case "v":
					case "u":
					case "t":
					case "g":
					case "q":
						teleport = Teleport.Create(i, j, -1);
						teleport.Initialize(false, code, true);
						break;
					case "3":
						blocker = BlockerCream.Create(i, j, -1);
						if (ball != null)
						{
							UnityEngine.Object.Destroy(ball.gameObject);
							ball = null;
						}
						break;
					case "4":
						blocker = BlockerCream.Create(i, j, -1);
						glass = Glass.Create(i, j, 1);
						if (ball != null)
						{
							UnityEngine.Object.Destroy(ball.gameObject);
							ball = null;
						}
						break;
					case "5":
						blocker = BlockerCream.Create(i, j, -1);
						glass = Glass.Create(i, j, 2);
						if (ball != null)
						{
							UnityEngine.Object.Destroy(ball.gameObject);
							ball = null;
						}
						break;
					case "6":
						blocker = BlockerRespawn.Create(i, j, -1);
						if (ball != null)
						{
							UnityEngine.Object.Destroy(ball.gameObject);
							ball = null;
						}
						break;
					case "7":
						blocker = BlockerRespawn.Create(i, j, -1);
						glass = Glass.Create(i, j, 1);
						if (ball != null)
						{
							UnityEngine.Object.Destroy(ball.gameObject);
							ball = null;
						}
						break;
					case "8":
						blocker = BlockerRespawn.Create(i, j, -1);
						glass = Glass.Create(i, j, 2);
						if (ball != null)
						{
							UnityEngine.Object.Destroy(ball.gameObject);
							ball = null;
						}
						break;
					case "9":
						blocker = BlockerNet.Create(i, j, -1);
						break;
					case "a":
						blocker = BlockerNet.Create(i, j, -1);
						glass = Glass.Create(i, j, 1);
						break;
					case "b":
						blocker = BlockerNet.Create(i, j, -1);
						glass = Glass.Create(i, j, 2);
						break;
					case "r":
						cell.isRemoveCell = true;
						break;
					case "B":
						if (ball != null)
						{
							UnityEngine.Object.Destroy(ball.gameObject);
							ball = null;
						}
						ball = BallTimeBomb.Create(i, j, -1);
						break;
					case "k":
						if (ball != null)
						{
							UnityEngine.Object.Destroy(ball.gameObject);
							ball = null;
						}
						ball = BlockerMove.Create(i, j, 0);
						break;
					case "l":
						if (ball != null)
						{
							UnityEngine.Object.Destroy(ball.gameObject);
							ball = null;
						}
						ball = BlockerMove.Create(i, j, 0);
						glass = Glass.Create(i, j, 1);
						break;
					case "m":
						if (ball != null)
						{
							UnityEngine.Object.Destroy(ball.gameObject);
							ball = null;
						}
						ball = BlockerMove.Create(i, j, 0);
						glass = Glass.Create(i, j, 2);
						break;
					case "L":
						if (ball != null)
						{
							UnityEngine.Object.Destroy(ball.gameObject);
							ball = null;
						}
						blocker = BlockerHard.Create(i, j, 2);
						break;
					}
				}
				// Links are set only after all codes are processed, so each object points at the
				// cell that finally holds it.
				if (ball != null)
				{
					ball.cell = cell;
				}
				if (glass != null)
				{
					glass.cell = cell;
				}
				if (blocker != null)
				{
					blocker.cell = cell;
				}
				cell.teleport = teleport;
				cell.blocker = blocker;
				cell.ball = ball;
				cell.glass = glass;
				// The short wait per cell spreads the build over many frames.
				yield return new WaitForSeconds(0.005f);
			}
			Teleport.Initialize();
			// Columns flagged 1 or 3 get their creation cell at the highest j that is not a gap; a
			// column made only of gaps gets none.
			if (Level.current.creationCells[i] == 1 || Level.current.creationCells[i] == 3)
			{
				int j = GameConfig.FIELD_SIZE - 1;
				while (j >= 0)
				{
					Cell cell = Cell.GetCell(i, j);
					if (!cell.isWhole)
					{
						cell.isCreationCell = true;
						break;
					}
					j--;
				}
			}
		}
		Debug.Log("finaly_ended");
		for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
		{
			Teleport exitPortal = null;
			Teleport entrancePortal = null;
			bool removeCellSetted = false;
			for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
			{
				Cell thisCell = Cell.GetCell(i, j);
				Cell bottomCell = Cell.GetCell(i, j - 1);
				// Example: j=2 open, j=3 and j=4 an "I" gap, j=5 open. At j=3 a portal flagged
				// false goes on (i,2), and at j=5 one flagged true goes on (i,5). The two are
				// paired and then cleared, so a later gap in the column starts a new pair.
				if (!thisCell.isBlockingWhole && j > 0 && thisCell.isWhole && !bottomCell.isWhole)
				{
					exitPortal = Teleport.Create(bottomCell.position.x, bottomCell.position.y, -1);
					exitPortal.Initialize(false, string.Empty, false);
				}
				if (exitPortal != null && !thisCell.isWhole)
				{
					entrancePortal = Teleport.Create(thisCell.position.x, thisCell.position.y, -1);
					entrancePortal.Initialize(true, string.Empty, false);
				}
				if (exitPortal != null && entrancePortal != null)
				{
					exitPortal.pair = entrancePortal;
					entrancePortal.pair = exitPortal;
					exitPortal = null;
					entrancePortal = null;
				}
				// Columns flagged 2 or 3 mark only the lowest cell without a whole blocker as a
				// removal cell; removeCellSetted skips the rest.
				if (Level.current.creationCells[i] == 2 || Level.current.creationCells[i] == 3)
				{
					Blocker blocker = Cell.GetBlocker(i, j);
					if ((blocker != null && blocker.type == Blocker.Type.WHOLE) || removeCellSetted)
					{
						continue;
					}
					thisCell.isRemoveCell = true;
					removeCellSetted = true;
				}
			}
		}
		// Raised after both passes, so listeners see the portal pairs and the creation and removal
		// cells already set.
		GameEvents.OnFieldInitialized.Invoke();
		Globals.field.loadingEnded = true;
		yield break;
	}
}

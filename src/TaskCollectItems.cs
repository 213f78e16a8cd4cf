/*
 * The goal of a collect-items level: bring Level.current.target ingredients down to the removal
 * cells. allIngridient counts those not yet brought down and ingradientsGenerated those on the
 * board (both kept by BallIngradient). Once the board is built, and after every move end, a
 * plain piece in a creation cell turns into the next ingredient while none is on the board.
 */
using System.Collections.Generic;
using UnityEngine;

public class TaskCollectItems : TaskManager
{
	public int allIngridient = Level.current.target;
	public List<BallIngradient> ingradientsGenerated = new List<BallIngradient>();

	protected override void Subscribe()
	{
		base.Subscribe();
		GameEvents.OnFieldInitialized += GenerateIngradient;
		GameEvents.OnMoveEnd += GenerateIngradient;
	}

	protected override void Unsubscribe()
	{
		base.Unsubscribe();
		GameEvents.OnFieldInitialized -= GenerateIngradient;
		GameEvents.OnMoveEnd -= GenerateIngradient;
	}

	public override bool IsDone()
	{
		return allIngridient <= 0;
	}

	public override string GetDescription()
	{
		return Localization.t("task_collect_items", allIngridient);
	}

	void GenerateIngradient()
	{
		if (ingradientsGenerated.Count > 0 || allIngridient <= 0)
		{
			return;
		}
		List<Cell> cells = new List<Cell>();
		for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
		{
			for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
			{
				Cell cell = Cell.GetCell(i, j);
				if (cell.isCreationCell && !cell.isBlocked && cell.ball != null && cell.ball.type == Ball.Type.SIMPLE)
				{
					cells.Add(cell);
				}
			}
		}
		if (cells.Count == 0)
		{
			return;
		}
		Cell target = cells[Random.Range(0, cells.Count)];
		target.ball.DestroyObject();
		BallIngradient ingradient = BallIngradient.CreateBallIngradient(target.position.x, target.position.y, Random.Range(0, 2));
		ingradient.cell = target;
		target.ball = ingradient;
	}
}

/*
 * Spreading blocker. After each user move, every respawn blocker that is still in place offers one
 * neighbouring cell that holds an ordinary ball. Once all blockers have checked in, one offered
 * cell is picked at random, gets a new respawn blocker, and loses its ball. The static
 * respawnRemoved flag blocks spreading for a move in which any respawn blocker was blown or
 * destroyed, and Reset clears it when OnUserMoveFinished fires.
 */
using System.Collections.Generic;
using UnityEngine;

internal class BlockerRespawn : Blocker
{
	public bool removed = false;
	/// <summary>
	/// Starts true and is set true again on a new game, so nothing spreads before the first Reset.
	/// </summary>
	public static bool respawnRemoved = true;
	public static bool respawnedOne = false;
	/// <summary>
	/// Counts respawn blockers, including inactive ones, so the handler knows when every blocker
	/// has handled the move end.
	/// </summary>
	public static int respawnCount = 0;
	public static int checkedCount = 0; 

	public static List<Cell> canRespawnPool = new List<Cell>(){};
	/// <summary>
	/// Built once with the statics, which hooks Reset and newGame to game events.
	/// </summary>
	static StaticVariablesReset StaticVariablesResetInstace = new StaticVariablesReset();  

	public override void Awake ()
	{
		type = Blocker.Type.RESPAWN;
		GameEvents.OnMoveEndAfterUserMove +=OnMoveEndHandler;
		animator = this.GetComponent<Animator>();  
		base.Awake();
	}

	void Start ()
	{
		this.transform.localScale = new Vector3(1.4f, 1.4f, 1);

	}
	
	class StaticVariablesReset
	{
		internal StaticVariablesReset()
		{
			GameEvents.OnUserMoveFinished += Reset;
			GameEvents.OnGameInitialized += newGame;
		}
		
		internal static void Reset()
		{
			canRespawnPool = new List<Cell>();
			checkedCount = 0;
			respawnRemoved = false;
			respawnCount = Globals.field.blockersContainer.transform.GetComponentsInChildren<BlockerRespawn>(true).Length;
		}

		internal static void newGame()
		{
			respawnRemoved =true;
		}
	}

	/// <summary>
	/// Does not destroy the object: it frees the cell, scores 20 and triggers Blowing, and
	/// OnBlowAnimationEnd destroys it later. A blocker already blown takes no further blow.
	/// </summary>
	public override void Blow ()
	{
		if (this.removed) return;
		this.removed = true;
		respawnRemoved = true;
		Scores.ShowScore (GameConfig.SCORES_COUNT_FOR_BALL,true,false,this,null, true);
		if(this.cell != null)
		{
			this.cell.blocker = null;
		}
		animator.SetTrigger("Blowing");
	}
	
	public static BlockerRespawn Create (float x, float y, int colorId = -1)
	{
		return FieldObject.Create<BlockerRespawn>( x, y , GameConfig.BLOCKER_RESPAWN_GRAPHIC, "blockerRespawn", Globals.field.blockersContainer);
	}

	public void Respawn ()
	{
		// Neighbours are checked in this order, and only the first that qualifies is added, so
		// each blocker offers at most one cell.
		var offsets = new List<Vector2>(){new Vector2(-1,0), new Vector2(1,0),new Vector2(0,-1),new Vector2(0,1)};
		
		foreach(var offset in offsets)
		{
			var position = new Vector2(this.position.x + offset.x, this.position.y + offset.y);
			
			// A neighbour qualifies when it has no blocker and holds a ball that is not
			// INGRADIENT.
			if(Cell.GetBlocker(position) == null &&    Cell.GetBall(position) != null && Cell.GetBall(position).type != Ball.Type.INGRADIENT)
			{
				canRespawnPool.Add(Cell.GetCell(position));
				return;
			}
		}
	}
	
	public void OnBlowAnimationEnd()
	{
		this.DestroyObject();
	}
	protected void OnMoveEndHandler()
	{
		// Counts even when the state is not IDLE. With three blockers, the first two add
		// candidates and the third reaches 3 and picks among them.
		checkedCount++; 
		if (Globals.state == GameState.IDLE && Globals.initialized && respawnRemoved == false)
		{
			if (respawnedOne == false && removed == false)
			{
				this.Respawn();
			}
			if (checkedCount >= respawnCount)
			{
				checkedCount = 0;
				BlockerRespawn.RespawnOneBlock();
				respawnedOne = false;
			}
		}
	}
	
	public static void RespawnOneBlock()
	{
		// Needs at least one candidate, no bomb blowing, and no respawn blocker removed during
		// this move.
		if (BlockerRespawn.canRespawnPool.Count > 0 && Globals.bombBlowing == false && BlockerRespawn.respawnRemoved == false)
		{
			Debug.Log("Respawned");
			var cell = BlockerRespawn.canRespawnPool[UnityEngine.Random.Range (0, BlockerRespawn.canRespawnPool.Count)];
			var blocker = BlockerRespawn.Create (cell.position.x, cell.position.y);
			// The new blocker is registered first, then the ball and pretendentBall links are
			// cleared so the cell holds only the blocker.
			cell.blocker = blocker;
			if (cell.ball != null)
			{
				cell.ball.DestroyObject();
				cell.ball = null;
				cell.pretendentBall = null;
			}
			blocker.PlayCreationAnimation();
			// The pool is emptied so these candidates are not used again.
			BlockerRespawn.canRespawnPool = new List<Cell>();
			BlockerRespawn.respawnedOne = true;
		}
	}

	

	public void PlayCreationAnimation()
	{
		this.animator.SetTrigger("Spawning");
	}

	protected override void OnBallBlow(Ball ball)
	{
		if(Mathf.Abs(Mathf.Abs(ball.position.x) - Mathf.Abs(this.position.x)) + Mathf.Abs(Mathf.Abs(ball.position.y) - Mathf.Abs(this.position.y)) == 1 && ball.inLine == true)
		{
			this.Blow();
		}
	}

	public override void DestroyObject()
	{
		GameEvents.OnMoveEndAfterUserMove -= this.OnMoveEndHandler;
		respawnRemoved = true;
		base.DestroyObject();
		// Sets FALLING after the blocker is gone.
		Globals.state = GameState.FALLING;
	}
}

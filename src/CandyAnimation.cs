/*
 * Flies a candy from just outside the board to a target cell, then applies an effect that depends
 * on its Ball.Type to the ball, blocker and glass found there. Two statics are shared by every
 * candy: activeCandies counts candies still in flight, and busyCells holds the target cells they
 * have claimed. When the last active candy finishes, it clears BallFish.animationPlaying (except
 * for bombs) and starts a three-in-line check. Initialize must run before move, because move aims
 * at target. The coordinate-based Create only sets an off-board target, and calling move(true) on
 * such a candy makes it send up to three new candies at blowable balls and then destroy itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CandyAnimation : FieldObject
{
	public Vector2 target;
	public Vector2 targetPosition;
	/// <summary>
	/// Raised in Initialize and lowered only when an effect is applied in Update, so it reaches
	/// zero only after every launched candy has landed.
	/// </summary>
	public static int activeCandies = 0;
	/// <summary>
	/// Added to in Initialize; each candy removes its own cell when it lands.
	/// </summary>
	public static List<Cell> busyCells = new List<Cell>();
	public Ball.Type type;
	public int colorId;
	/// <summary>
	/// Passed to GetRandomOutsidePosition: 1 starts left of the board and any other value starts on
	/// the right.
	/// </summary>
	public int side;
	public bool endGame;
	/// <summary>
	/// Set by the tween callback; Update does nothing until it is true.
	/// </summary>
	public bool arrived = false;

	public void move (bool isOut = false)
	{
		// Turns the sprite toward the target using the angle from target to current position, in
		// degrees, offset from 270; a target straight to the right gives atan2(0, negative) = 180
		// and a rotation of 90.
		rotation = 270 - Mathf.Atan2(y - target.y, x - target.x) * 180 / Mathf.PI ;

		SimpleTween.TweenTo(this, target, 1.5f, () =>
		{
			if (isOut == true)
			{
				var balls = BallFish.getBlowableBalls (-1, false);
				// At most three new candies, taken from the start of the blowable list, each
				// keeping this candy's side and type.
				for (var i = 0; i < balls.Count && i < 3; i++)
				{
					CandyAnimation.Create (colorId, Cell.GetCell (balls [i].position), side, type);
				}

				this.DestroyObject ();
			}
			else
			{
				arrived = true;
			}
		});
	}

	public static Vector2 GetRandomOutsidePosition (int side)
	{
		// Column is -1 for side 1 and FIELD_SIZE otherwise, both just off the board; the integer
		// Range gives a row from 0 to FIELD_SIZE - 1.
		return new Vector2 (side == 1 ? -1 : GameConfig.FIELD_SIZE, UnityEngine.Random.Range(0, GameConfig.FIELD_SIZE));
	}

	public override void Update()
	{
		if (arrived)
		{
			var isEffectApplied = false;
			var cell = Cell.GetCell (targetPosition);
			var ball = Cell.GetBall (targetPosition);
			var blocker = Cell.GetBlocker (targetPosition);
            var glass=Cell.GetGlass(targetPosition);
			// A ball of the candy's own colour gets a 1020 popup; in both cases normal ball
			// scoring is turned off and the ball is marked as blown by FISH.
			if (ball != null)
			{
				if (ball.colorId == colorId)
				{
					ball.noScoresForBall = true;
					Scores.ShowScore (1020, true, false, ball);
				} else 
				{
					ball.noScoresForBall = true;
				}
				ball.blower = Ball.Type.FISH;
			}

			switch (type)
			{
			// When there is a blocker, SIMPLE blows it (a wrapper scores 1000 first) and removes
			// anything still registered in the cell. Otherwise it blows and removes the ball. An
			// empty cell still counts as applied, so the candy does not wait forever.
			case Ball.Type.SIMPLE:
				if (blocker != null)
				{
					if(blocker.type ==Blocker.Type.WRAPPER){
						Scores.ShowScore(1000,true,false,blocker,null,true);
					}
					blocker.Blow ();
					// Read again because Blow may already have cleared the cell's blocker.
					blocker = Cell.GetBlocker(targetPosition);
					if(blocker != null){
						blocker.Remove();
					}
					isEffectApplied = true;
				} else if (ball != null)
				{
					ball.activated = false;
					ball.Blow ();
					ball.Remove(false);
					isEffectApplied = true;
				} else {
					isEffectApplied = true;
                }
				break;
			case Ball.Type.STRIPPED:
				if (ball != null)
				{
					// The striped direction follows the parity of activeCandies at the moment of
					// arrival.
					ball = ball.ChangeType(type, CandyAnimation.activeCandies % 2 == 0, 0);
					ball.activate ();
					isEffectApplied = true;
				}

				if (blocker != null)
				{
					blocker.Blow();
    				if(glass != null){
                        glass.Blow();
					}
					isEffectApplied = true;
				}
				break;
			case Ball.Type.WRAPPED:
				if (ball != null)
				{
					ball = ball.ChangeType (type);
					ball.activate ();
					isEffectApplied = true;
				}
				
				if (blocker != null)
				{
					blocker.Blow();
                    
    				if(glass != null){
						glass.Blow();
					}
					isEffectApplied = true;
				}
				break;
			case Ball.Type.BOMB:
				if (ball != null)
				{
					// The ball becomes FISH and is blown; after 0.05 s lines are rechecked and the
					// state is set to FALLING.
					ball = ball.ChangeType (Ball.Type.FISH);
					ball.Blow ();
					isEffectApplied = true;
					SimpleTimer.SetTimeout (() =>
                    {   FieldChecker.checkThreeInLine (false, false, false);
                        Globals.state = GameState.FALLING;
					}, 0.05f);
				}
				
				if (blocker != null)
				{
					blocker.Blow ();
                    
    				if(glass != null){
						glass.Blow();
					}
					isEffectApplied = true;
					// Only the blocker branch clears animationPlaying for a bomb, because the
					// finishing block below skips BOMB; the last candy in flight clears it.
					if (activeCandies == 1)
						BallFish.animationPlaying = false;
				}
				break;
			}
				

			// For STRIPPED, WRAPPED and BOMB, a cell with neither ball nor blocker leaves this
			// false, so the candy stays and tries again every frame.
			if (isEffectApplied)
			{
				activeCandies--;
				if (busyCells.Contains (cell))
				{
					busyCells.Remove (cell);
				}
				if (activeCandies == 0)
				{
					if (type != Ball.Type.BOMB)
					{
						BallFish.animationPlaying = false;
					}

					// End-game candies check lines at once; the others wait 0.05 s.
					if (endGame == true)
					{
						FieldChecker.checkThreeInLine (false, false, false);
					} 
					else
					{
						SimpleTimer.SetTimeout (()=> 
						{
                            FieldChecker.checkThreeInLine (false, false, false);
						}, 0.05f);
					}
				}

				this.DestroyObject ();
			}
		}
	}

	public override void DestroyObject ()
	{
		if(endGame)
		{
			GameEvents.OnCandyBlowed.Invoke ();
		}
		base.DestroyObject ();
	}

	public void Initialize (int colorId, Cell target, int side, Ball.Type type = Ball.Type.SIMPLE, bool endGame = false)
	{
		this.colorId = colorId;
		this.type = type;
		this.endGame = endGame;
		this.side = side;

		if (endGame)
		{
			SoundCollection.PlaySound ("sound_candies_roll");
			Scores.ShowScore (500, false);
		}

		// When the target has no glass or is already claimed, and the first blowable ball has
		// glass, the target becomes the first blowable ball whose cell is not yet in busyCells.
		if (Cell.GetGlass (target.position) == null || busyCells.Contains (target))
		{
			var balls = BallFish.getBlowableBalls (-1, false);
			if (balls.Count > 0)
			{
				var glass = Cell.GetGlass (balls [0].position);
				if (glass != null)
				{
					for (var j = 0; j < balls.Count; j++)
					{
						var ballCell = Cell.GetCell (balls [j].position);
						if (!busyCells.Contains (ballCell))
						{
							target = ballCell;
							break;
						}
					}
				}
			}
		}

		// targetPosition keeps the cell's grid position for the lookups in Update, and target
		// holds its x/y as the tween destination.
		busyCells.Add(Cell.GetCell (target.position));
		this.targetPosition = new Vector2(target.position.x, target.position.y);
		this.target = new Vector2(target.x, target.y);
		CandyAnimation.activeCandies++;
		GetComponent<Animator>().SetInteger("colorId", colorId);
		this.move ();
	}

	public static CandyAnimation Create (int colorId, Cell target, int side,
		Ball.Type type = Ball.Type.SIMPLE, bool endGame = false)
	{ 
		var point = GetRandomOutsidePosition (side);
		var candy = FieldObject.Create<CandyAnimation> (point.x, point.y, GameConfig.CANDY_ANIMATION, "candyAnimation", Globals.field.animationsContainer);
		candy.Initialize (colorId, target, side, type, endGame);
		return candy;

	}

	/// <summary>
	/// Does not call Initialize, so it claims no cell and does not change activeCandies.
	/// </summary>
	public static CandyAnimation Create (float x, float y, int colorId, int side,
		Ball.Type type = Ball.Type.SIMPLE)
	{ 
		SoundControl.playSound ("sound_candies_roll");
		var candy = FieldObject.Create<CandyAnimation> (x, y, GameConfig.CANDY_ANIMATION, "candyAnimation", Globals.field.animationsContainer);

		candy.colorId = colorId;
		candy.type = type;
		candy.side = side;
		candy.endGame = true;
		candy.target = GetRandomOutsidePosition (side);
		// Scales the off-board grid point from cells to pixels and flips y, so row r lands at
		// CELL_SIZE_Y * (FIELD_SIZE - r).
		candy.target.x = candy.target.x * GameConfig.CELL_SIZE_X;
		candy.target.y =  GameConfig.CELL_SIZE_Y *  GameConfig.FIELD_SIZE - candy.target.y * GameConfig.CELL_SIZE_Y;
		candy.GetComponent<Animator> ().SetInteger ("colorId", colorId);
		return candy;
	}
}

/*
 * A collectible ingredient ignores blows and leaves the board only when it rests on a remove cell.
 * It registers with the current TaskCollectItems on Awake, and BeforeOnMoveEndHandler re-checks
 * its cell before each move ends. On a remove cell it becomes removable, unregisters, plays a sound
 * and is removed for 10000 points. The current task must be a TaskCollectItems, or the casts yield null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;


public class BallIngradient : Ball 
{
    public int id;
    
	//---------------------------------------------
	public override void Blow()
	{
	}

    //---------------------------------------------
	public new void Awake()
    {
        mainTransform = transform;
        (TaskManager.currentTask as TaskCollectItems).ingradientsGenerated.Add(this);
    }

	//---------------------------------------------
	public override void Start()
	{	
	    // Until this is set to true, Remove does nothing, so only reaching a remove cell can take
	    // the ingredient off the field.
	    removable = false;
		type = Type.INGRADIENT;
		spriteRenderer = GetComponent<SpriteRenderer> ();
		spriteRenderer.sprite = ballsSprites[id];
		GameEvents.BeforeOnMoveEnd += BeforeOnMoveEndHandler;
		GameEvents.OnIngradientsUpdated(this);
        transform.localScale = Vector3.one;
    }

    public override void Remove(bool onlyFromField = false)
    {
        if (removable)
        {
            Scores.ShowScore(10000, true, false, this);

            base.Remove();
        }
    }


	//---------------------------------------------
    public override void Update()
    {
        base.Update();
    }


	//---------------------------------------------
    private void BeforeOnMoveEndHandler()
	{
        // Skips the check while the piece is not settled in its own cell or is one of the two
        // selected balls in a swap.
        if (cell != null && cell.ball == this && Globals.field.selectedBall1 != this && Globals.field.selectedBall2 != this)
            {
                OnAllBallsFelldownHandler();
            }
	}
	
	internal override void AnimatonUpdate ()
	{
	}


	//---------------------------------------------
	public override void OnAllBallsFelldownHandler()
	{
	    if (Cell.GetCell(position).isRemoveCell)
	    {
	        removable = true;	
			// Unsubscribing before removal keeps later move ends from running this again.
			GameEvents.BeforeOnMoveEnd -= BeforeOnMoveEndHandler;
			(TaskManager.currentTask as TaskCollectItems).ingradientsGenerated.Remove(this);
			GameEvents.OnIngradientsUpdated(this);
			SoundControl.playSound("sound_down_fruit");
			
			Remove();
		}
	}
	
	
	//---------------------------------------------
	public override void initialize (int colorId)
	{
		base.initialize (colorId);
	}

	
	//---------------------------------------------
    public static BallIngradient CreateBallIngradient(float x, float y, int id)
	{ 
		BallIngradient ingradient = Create<BallIngradient> (x, y, GameConfig.BALL_INGRADIENTS_GRAPHIC, "ballBomb", Globals.field.ballsContainer);
		ingradient.id = id;
		// Draws a colorId from 10000 to 999999, far above the 1-based colors of other pieces; the
		// sprite comes from id instead.
		ingradient.initialize (Random.Range (10000, 1000000));
		
		return ingradient;
	}

    public override void DestroyObject()
    {
        (TaskManager.currentTask as TaskCollectItems).ingradientsGenerated.Remove(this);
        (TaskManager.currentTask as TaskCollectItems).allIngridient--;
        base.DestroyObject();
    }
}

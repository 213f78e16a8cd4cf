/*
 * Multi-layer blocker: state counts the remaining layers and picks the sprite and clip for each
 * one. Every blow from an adjacent ball that was in a line removes one layer and plays the clip
 * for the new state. At zero it frees the cell, scores, and destroys itself when the clip ends.
 * AndAnimation restores the static sprite for the remaining layers and turns the animator off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlockerHard : Blocker
{

	int _state = 0;

	public int state
	{
		get { return _state; }
		set
		{
			// Negative values are ignored, so state never drops below 0.
			if (value > -1)
			{
				_state = value;
			}
		}
	}

	public Sprite[] stateSprites;
	public AnimationClip[] stateAnimation;

	public override void Awake ()
	{
		type = Blocker.Type.CREAM;
		base.Awake ();
	}

	public void Initialize()
	{
		animator.enabled = false;
		// Needs state of at least 1; for example, state 3 shows stateSprites[2].
		GetComponent<SpriteRenderer> ().sprite = stateSprites [state - 1];
		this.transform.localScale = new Vector3(1.1f, 1.1f, 1);
	}

	public override void Blow ()
	{
		// For example, state 2 becomes 1 and plays stateAnimation[1], while state 1 becomes 0,
		// which scores and removes the blocker; a blocker already at 0 takes no further blow.
		if (state == 0) return;
		state--;
		SoundControl.playSound ("sound_glass_destroyed");
		if (state > 0)
		{
			if (this != null)
			StartCoroutine(ShowAnim());
		}
		else
		{
			this.cell.blocker = null;
			Scores.ShowScore (GameConfig.SCORES_COUNT_FOR_BALL,true,false,this,null, true);
			StartCoroutine (ShowAnim (() => {
				this.DestroyObject();
			}));
		}
		
	}
	
	protected override void OnBallBlow(Ball ball)
	{
		// Reacts only to a line ball exactly one step away horizontally or vertically (Manhattan
		// distance 1), not to a ball in its own cell.
		if(Mathf.Abs(Mathf.Abs(ball.position.x) - Mathf.Abs(this.position.x)) + Mathf.Abs(Mathf.Abs(ball.position.y) - Mathf.Abs(this.position.y)) == 1 && ball.inLine == true)
		{
			this.Blow();
		}
	}

	public void remove()
	{
		
	}

	IEnumerator ShowAnim (Action callback = null)
	{
		animator.enabled = true;

		// Indexed by the state after the decrement, so stateAnimation needs an entry at index 0.
		animator.Play(stateAnimation[state].name);

		yield return new WaitForSeconds(stateAnimation[state].length);

		if (callback!=null)
		{
			callback ();
		}
	}

	public void AndAnimation()
	{
		if (state > 0)
		{
			GetComponent<SpriteRenderer> ().sprite = stateSprites [state - 1];
		} 
		animator.enabled = false;
	}

	public static BlockerHard Create (float x, float y, int state)
	{
		var blocker = FieldObject.Create<BlockerHard>( x, y , GameConfig.BLOCKER_HARD, "BlockerHard", Globals.field.blockersContainer);
		blocker.state = state;
		blocker.Initialize();
		return blocker;
	}
}

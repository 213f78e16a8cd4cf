/*
 * A blocker built on Ball and placed in the balls container. When it is blown as a SIMPLE piece in
 * an unblocked cell, it plays its clip and may score, and AndAnimation then removes it through
 * Remove(false). A line ball blown next to it blows it too. Start also hooks its inherited
 * move-end and fall handlers.
 */
using System;
using UnityEngine;

public class BlockerMove : Ball
{
	public AnimationClip clip;

	// Use this for initialization
	override public void Start () {
		removable = true;
		blower = Ball.Type.SIMPLE;
		if(!this.gameObject.GetComponent<Animator>())
		{
			animator = this.gameObject.AddComponent<Animator>();
		}
		GameEvents.OnMoveEnd        += this.OnMoveEndHandler;
		GameEvents.OnAllBallsFelldown += this.OnAllBallsFelldownHandler;
		GameEvents.OnBallBlowed += OnBallBlow;
	}

	override public void Blow()
	{
		// The clip and score apply only in that case, but OnBallBlowed is raised every time so
		// that neighbouring blockers can react.
		if(!cell.isBlocked && type == Type.SIMPLE)
		{
			animator.enabled = true;
			animator.Play(clip.name);
			// No score when the piece was in a line, has scoring turned off, or is already blown.
			if(!this.inLine && !this.noScoresForBall && !blowed)
			{
				Scores.ShowScore(GameConfig.SCORES_COUNT_FOR_BALL, true, false, this);
			}
		}
		
		GameEvents.OnBallBlowed.Invoke(this);
	}
	
	override internal void AnimatonUpdate()
	{
	}

	public void AndAnimation()
	{
		Remove(false);
	}

	public override void Hightlight()
	{
		return;
	}

	public override void DestroyObject()
	{
		base.DestroyObject();
		// Only OnBallBlowed is unsubscribed here.
		GameEvents.OnBallBlowed -= OnBallBlow;
	}

	protected void OnBallBlow(Ball ball)
	{
		if(Mathf.Abs(Mathf.Abs(ball.position.x) - Mathf.Abs(this.position.x)) + Mathf.Abs(Mathf.Abs(ball.position.y) - Mathf.Abs(this.position.y)) == 1 && ball.inLine == true)
		{
			this.Blow();
		}
	}
	
	public static BlockerMove Create (float x, float y, int colorId = -1)
	{
		var blocker = FieldObject.Create<BlockerMove>( x, y , GameConfig.BLOCKER_MOVER, "BlockerMove", Globals.field.ballsContainer);
		blocker.initialize(83322);
		return blocker;
	}
	
}

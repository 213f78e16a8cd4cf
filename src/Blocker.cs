/*
 * Base for cell obstacles: each one subscribes to OnBallBlowed in Awake and blows itself when a
 * ball at its own position is blown. On destruction it unsubscribes and clears its cell's blocker
 * link.
 */
using UnityEngine;

public class Blocker : FieldObject
{
	public enum Type
	{
		NET,
		CREAM,
		RESPAWN,
		WHOLE,
		WRAPPER
	}
	
	public Animator animator;

	public Blocker.Type type;
	public Cell cell;
	
	public virtual void Awake()
	{
		base.Awake();
		this.animator = this.GetComponent<Animator>();
		GameEvents.OnBallBlowed += OnBallBlow;
	}

	public override void DestroyObject()
	{
		if(cell != null)
		{
			cell.blocker = null;
		}
		GameEvents.OnBallBlowed -= OnBallBlow;
		base.DestroyObject();
	}

	public override void Update()
	{
		
	}

	public override void Blow()
	{
		base.Blow();
		this.DestroyObject();
	}

	public void Remove()
	{
		this.DestroyObject();
	}

	protected virtual  void OnBallBlow(Ball ball)
	{
		if(ball.position.x == this.position.x && ball.position.y == this.position.y)
		{
			this.Blow();
		}
	}
	
	public void OnMouseUpAsButton()
	{
		// A click on the blocker's collider raises OnBlockerSelected with this blocker.
		GameEvents.OnBlockerSelected.Invoke(this);
	}
}

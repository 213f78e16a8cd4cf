/*
 * A board piece steps towards a target cell each frame, reads drags and clicks, and asks the field
 * to swap it with a neighbour. A piece leaves the board in three ways: it blows for points, it is
 * removed, or it is replaced by a new piece in its place. Reaching a cell is reported through
 * destinationCell.ballArrived, and destinationCell.pretendentBall marks the cell as claimed while
 * the piece travels. Start subscribes to two GameEvents handlers and DestroyObject unsubscribes
 * them, so every piece has to leave the board through DestroyObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ball : FieldObject
{
	/// <summary>
	/// Gives the coordinates as text, e.g. x 3 and y 5 give "3,5".
	/// </summary>
	public string posString
	{
		get
		{
			return string.Format("{0},{1}", x, y);
		}
	}
	public enum State
	{
		IDLE,
		FALLING,
		SWAPPING,
		REMOVING,
		SHUFFELING,
	}
	
	public enum Type
	{
		SIMPLE,
		INGRADIENT,
		STRIPPED,
		WRAPPED,
		BOMB,
		COCONUT,
		FISH,
		LICORICE,
		TIMEBOMB,
	}
	
	
	
	public State state = State.IDLE;
	public new Type type = Type.SIMPLE;
	
	public float swapSpeed = 0;
	public float speed = 0;
	
	
	public static string BREAK_CHECKING = "Ball::BREAK_CHECKING";
	public static string COMBINATED = "Ball::COMBINATED";
	public static string NOT_COMBINATED = "Ball::NOT_COMBINATED";

	public Sprite[] ballsSprites;
	
	
	public int colorId = (0);
	public Cell cell = null;
	private bool _haveTime = false;
	public bool haveTime
	{
		get
		{
			return _haveTime;
		}
		// Setting true shows the TimeChip child and passes it colorId; setting false only stores
		// the flag and leaves the chip visible.
		set 
		{
			_haveTime = value;
			if (_haveTime)
			{
				mainTransform.FindChild ("TimeChip").gameObject.SetActive (true);
				mainTransform.FindChild ("TimeChip").GetComponent<Animator> ().SetInteger ("colorId", colorId);
			}
		}
	}
	
	public bool fromLolipop = false;
	
	public string clipName;
	
	public bool blowed = false;
	public bool blowing = false;
	
	public bool removed = false;
	public bool horizontal = false;
	/// <summary>
	/// Reset to true by both event handlers; ChangeColor and ChangeType set it false on the piece
	/// they create.
	/// </summary>
	public  bool removeAfterBlow = true;
	public bool removable = true;
	
	
	bool _removing = false;
	
	public bool inLine = false;
	
	public bool inVerticalLine;
	
	public bool activated = false;
	
	public bool blowDelay = false;
	public bool isBigBlow = false;
	
	
	public bool isMouseDown = false;

	public Animator animator;
	/// <summary>
	/// Seconds this piece has spent in a cell that holds a different ball and has no incoming
	/// piece; Update destroys the piece at 0.5.
	/// </summary>
	public float bugCounter = 0;
	public bool arrived = false;

	public virtual void Start()
	{
		// Colours start at 1 because Create adds one to the random value, so colorId 1 takes
		// sprite 0.
		removable = true;
		blower = Ball.Type.SIMPLE;
		if (type == Type.SIMPLE)
		{
			
			spriteRenderer.sprite = ballsSprites[colorId - 1];
		}
		// If the object has no Animator yet, one is added before the controller is assigned; the
		// field is then read again from the component.
		if (base.gameObject.GetComponent<Animator>() == null)
			animator = base.gameObject.AddComponent<Animator>();
		animator.runtimeAnimatorController = animationController;
		animator = GetComponent<Animator> ();
		animator.SetInteger ("colorId", colorId);
		animator.SetBool ("initialized", true);
		// DestroyObject removes these subscriptions.
		GameEvents.OnMoveEnd += OnMoveEndHandler;
		GameEvents.OnAllBallsFelldown += OnAllBallsFelldownHandler;
	}
	
	
	public void OnMoveEndHandler()
	{
		removeAfterBlow = true;
	}
	
	
	public virtual void OnAllBallsFelldownHandler()
	{
		removeAfterBlow = true;
		fromSwap = false;
	}
	
	
	public Vector2 mouseDownPosition;
	public Vector2 lastBallPosition;
	
	public bool playBlowAnimation = false;
	
	public bool busy = false;
	public bool noScoresForBall = false;
	
	void OnMouseDown()
	{
		isMouseDown = true;
	}
	
	
	void OnMouseUp()
	{
		isMouseDown = false;
	}
	
	void OnPointerDown()
	{
		isMouseDown = true;
	}
	
	void OnPointerUp()
	{
		isMouseDown = false;
	}
	
	
	
	public override void Update()
	{
		base.Update();
		

		
		if (!removed) 
		{
			// During a shuffle the piece steers straight to destinationPoint, without the cell
			// hand-over that Move does.
			if (Globals.state == GameState.SHUFFELING)
			{
				MoveToDestination ();
			} else {
				Move ();
			}
			AnimatonUpdate ();	
	
		}
		if (Globals.state == GameState.WAITING)
		{
			CheckBallDrag();
		}
		
		// When another ball owns this cell and nothing is arriving, this piece is left over; after
		// half a second of that it destroys itself.
		if (cell != null && cell.ball != null && cell.ball != this && cell.pretendentBall == null)
		{
			if (bugCounter >= 0.5f)
				DestroyObject();
			
			bugCounter += Time.deltaTime;
		} else {
			bugCounter = 0;	
		}
		
	}
	
	public void FinishMimic()
	{
		
	}
	
	
	private void CheckBallDrag()
	{
		
		if (isMouseDown)
		{
			if (Globals.inputBlocked) return;
			int toX = 0;
			int toY = 0;
			Vector3 dragDirection;
			Vector3 dragCenterPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			
			RaycastHit2D hit2D = Physics2D.Raycast((Vector2)dragCenterPosition, -Vector2.up);
			
			if (hit2D) 
			{
				dragDirection = transform.InverseTransformPoint (hit2D.point);
				dragDirection.z = 0;
				
				// With a piece already selected, a drag past the threshold only clears the
				// selection and starts no swap.
				if (SelectionBall.selectedBall != null && dragDirection.magnitude > GameConfig.CELL_SIZE_Y/200f) 
				{
					SelectionBall.remove();
					SelectionBall.selectedBall = null;
				} 
				else if (dragDirection.magnitude > GameConfig.CELL_SIZE_Y/200f) 
				{
					string dragAngle;
					// The larger axis decides the direction, e.g. a local offset of (0.3, -0.1)
					// means right, so toX = x + 1.
					if (Mathf.Abs (dragDirection.x) > Mathf.Abs(dragDirection.y))
					{
						if (dragDirection.x > 0)
						{
							dragAngle = "right";
							toY = (int)(position.y);
							toX = (int)(position.x + 1);
						}
						else
						{
							toY = (int)(position.y);
							toX = (int)(position.x - 1);
							dragAngle = "left";
						}
					}
					else 
					{
						if (dragDirection.y < 0)
						{
							dragAngle = "bottom";
							toY = (int)(position.y - 1);
							toX = (int)(position.x);
						}
						else 
						{
							dragAngle = "top";	
							toY = (int)(position.y + 1);
							toX = (int)(position.x);
						}
					}
					
					
					Ball ball = Cell.GetBall(toX, toY);
					// A swap is only tried when the target cell holds a ball and is not blocked;
					// the drag keeps going until SwapBalls accepts.
					if (ball != null && !Cell.GetCell (toX, toY).isBlocked) 
					{
						if (Globals.field.SwapBalls (this, ball)) 
						{
							isMouseDown = false;
						}
					}
				}
			}
			
		}
		
	}
	
	internal virtual void AnimatonUpdate()
	{
		if (state != State.FALLING)
		{
			// The chance is about one in fps times 100 per frame. At deltaTime 0.02 that is 1 in
			// 5000 over 50 frames a second, so on average one idle mimic every 100 seconds.
			if (Random.Range (0, (int)(1f/Time.deltaTime) * 100) == 1)
			{
				animator.SetTrigger ("mimicPlay");
			}
		}
	}
	
	public Cell destinationCell = null;
	
	public bool swapping = false;
	
	public Vector2 destinationPoint;
	
	public void MoveToDestination()
	{
		// Snaps to the target when it lies within one frame's step, so the piece never overshoots.
		// Otherwise it moves along the angle to the target and speeds up by BALL_ACCELEARATION, up
		// to BALL_MAX_SPEED.
		float distToDestination = Vector2.Distance(new Vector2(x, y), new Vector2(destinationPoint.x, destinationPoint.y));
		if (distToDestination < (speed * Time.deltaTime))
		{
			SetXandY(destinationPoint);
			arrived = true;
		} else {
			float angle = Mathf.Atan2 (destinationPoint.y - y, destinationPoint.x - x);
			SetXandY (new Vector2 (x + speed * Mathf.Cos (angle) * Time.deltaTime, y + speed * Mathf.Sin (angle) * Time.deltaTime));
			speed = Mathf.Clamp (speed + GameConfig.BALL_ACCELEARATION, 0 , GameConfig.BALL_MAX_SPEED);
		}
	}
	
	
	internal void Move()
	{
		if (destinationCell != null)
		{
			MoveToDestination();
			// Arrival is handed to the cell only while cell still differs from destinationCell.
			// Clearing destinationCell here switches Move to its slowing-down branch.
			if (arrived && cell != destinationCell)
			{
				destinationCell.ballArrived(this);
				destinationCell = null;
				// Only a swap ends at once: speed drops to 0 and OnBallSwapped fires. A falling
				// piece slows down in the else branch below instead.
				if (state == State.SWAPPING)
				{
					speed = 0;
					state = State.IDLE;
					GameEvents.OnBallSwapped.Invoke(this);
				}
			} else {
				if (state != State.SWAPPING) state = State.FALLING;
			}
		} else {
			speed = Mathf.Clamp (speed - GameConfig.BALL_ACCELEARATION, 0 , GameConfig.BALL_MAX_SPEED);
			// The fallEnd trigger keeps firing on every frame of a fall while speed is 600 or
			// below.
			if (speed <= 600 && state == State.FALLING && animator != null)
			{
				animator.SetTrigger ("fallEnd");
			}
			if (speed == 0)
			{
				state = State.IDLE;
			}
		}
	}
	
	
	public virtual void initialize(int colorId)
	{
		
		this.colorId = colorId;
		transform.localScale = Vector3.one;
	}
	
	
	public void FallAnimationEnd()
	{
		if (animator == null) return;
		
		animator.SetBool ("falling", false);
		animator.speed = 1;
	}
	
	/// <summary>
	/// Freezes the animator on its current frame; FallAnimationEnd sets the speed back to 1.
	/// </summary>
	public void FallEnd()
	{
		AnimatorStateInfo animationState = animator.GetCurrentAnimatorStateInfo(0);
		
		animator.speed = 0;
	}
	
	public void setDestinationCell(Cell newCell)
	{
		// Frees both slots of the old cell before claiming the new one, so the two cells never
		// point at this piece at the same time.
		if (cell != null)
		{
			cell.pretendentBall = null;
			cell.ball = null;
		}
		destinationCell = newCell;
		destinationCell.pretendentBall = this;
		destinationPoint = new Vector2 (destinationCell.x, destinationCell.y);
		arrived = false;
	}
	
	public RuntimeAnimatorController animationController;
	public RuntimeAnimatorController blowAnimation;
	
	public override void Blow()
	{
		// A piece on a blocked cell is not removed, but OnBallBlowed still fires.
		if (cell.isBlocked == false) 
		{
			
			if (type == Type.SIMPLE)
			{
				if (playBlowAnimation)
				{
					CustomAnimation blow = CustomAnimation.Create (x, y, blowAnimation);
					blow.transform.localScale = new Vector2 (2, 2);
					blow.animator.SetInteger ("colorId", colorId);
				}
				
				// Scores are skipped for pieces in a line, pieces marked noScoresForBall, and
				// pieces already blowed.
				if (!inLine && !noScoresForBall && !blowed)
				{
					Scores.ShowScore (GameConfig.SCORES_COUNT_FOR_BALL, true, false, this);
				}
			}
			Remove ();
		}
		
		GameEvents.OnBallBlowed.Invoke (this);
	}
	
	public virtual void Remove(bool onlyFromField = false)
	{
		
		// Non-removable pieces return before any event or state change.
		if (removable  == false) return;
		GameEvents.OnBallRemoved.Invoke (this);
		removed = true;
		
		// onlyFromField detaches the piece from its cell but keeps the object alive.
		if (onlyFromField)
		{
			cell.pretendentBall = null;
			cell.ball = null;
		} else {
			DestroyObject ();
		}
		
		// Every removal puts the global game state into FALLING.
		Globals.state = GameState.FALLING;
	}
	
	internal bool fromSwap = false;
	
	/// <summary>
	/// The SWAPPING state makes Move zero the speed and fire OnBallSwapped when this piece reaches
	/// the other ball's cell.
	/// </summary>
	internal void swapBall(Ball ball)
	{
		setDestinationCell (ball.cell);
		Globals.activeBallsCount ++;
		state = State.SWAPPING;
	}
	
	
	public void OnMouseUpAsButton()
	{
		if (Globals.inputBlocked) return;
		
		// The three-key combination is checked first because Ctrl+Alt alone would match the next
		// branch. Each conversion clears the selection.
		if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift))
		{
			ChangeType (Ball.Type.COCONUT);
			SelectionBall.selectedBall = null;
		} else if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt)) {
			ChangeType (Ball.Type.STRIPPED, Random.Range (0, 100) < 50);
			SelectionBall.selectedBall = null;
		}else if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift)) {
			ChangeType (Ball.Type.FISH);
			SelectionBall.selectedBall = null;
		}else if (Input.GetKey(KeyCode.LeftControl)) {
			ChangeType (Ball.Type.WRAPPED);
			SelectionBall.selectedBall = null;
		}else if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.LeftShift)) { 
			ChangeType (Ball.Type.BOMB);
			SelectionBall.selectedBall = null;
		}
		
		
		// The first click only selects; a click on another piece then tries a swap with the
		// selected one.
		if (SelectionBall.selectedBall == null) 
		{
			SelectionBall.selectedBall = this;
		} else if (SelectionBall.selectedBall != this) {
			
			
			string swapAngle = string.Empty;
			
			SelectionBall.hide();
			
			if (Mathf.Abs (position.x - SelectionBall.selectedBall.position.x) > 
			    Mathf.Abs (position.y - SelectionBall.selectedBall.position.y)) 
			{
				
				if (position.x < SelectionBall.selectedBall.position.x)
				{
					swapAngle = "right";
				}
				else 
				{
					swapAngle = "left";
				}
			} else {
				
				if (position.y > SelectionBall.selectedBall.position.y) 
				{
					swapAngle = "bottom";
				} else {
					swapAngle = "top";
				}
			}
		}
		
		
		// If the field refuses the swap, the selection moves to this piece.
		if (!Globals.field.SwapBalls (SelectionBall.selectedBall, this))
		{
			
			SelectionBall.remove();
			SelectionBall.selectedBall = this;
		}
		GameEvents.OnBallSelected.Invoke (this);
	}
	
	public virtual void Hightlight()
	{
		animator.SetTrigger ("hightlight");
	}
	
	public void activate()
	{
		activated = true;
	}	

	public override void DestroyObject ()
	{
		// The handlers are removed on every call; the base destroy runs only once, because of the
		// destroyed flag.
		GameEvents.OnMoveEnd -= OnMoveEndHandler;
		GameEvents.OnAllBallsFelldown -= OnAllBallsFelldownHandler;
		
		if (destroyed) return;
		
		base.DestroyObject ();
	}
	
	/// <summary>
	/// Base pieces never combine; special types override this and return one of the static result
	/// strings.
	/// </summary>
	public virtual string checkCombination(Ball selectedBall)
	{
		return NOT_COMBINATED;
	}
	
	public static Ball Create (float x, float y, int colorId = -1)
	{
		Ball ball = Create<Ball> (x, y, GameConfig.BALL_SIMPlE_GRAPHIC, "ball", Globals.field.ballsContainer);
		
		// colorId -1 picks a random colour from the level's ballsCount, shifted to start at 1.
		if (colorId == -1)
			ball.initialize (Globals.rand.next (Level.current.ballsCount) + 1);
		else 
			ball.initialize (colorId);
		return ball;
	}
	
	
	public Ball ChangeColor(int id)
	{
		Ball newBall = null;
		Glass glass = Cell.GetGlass(position);
		
		// A piece that is part of a line first breaks the glass under it and any adjacent blockers
		// that have no ball.
		if (inLine == true) 
		{
			
			if (glass != null) 
			{
				glass.Blow ();
			}
			CheckBlockerBlow ();
		}
		newBall = Ball.Create (position.x, position.y, id);
		
		newBall.x = x;
		newBall.y = y;
		

		// The new piece is set as the cell's pretendentBall, so it takes over the cell when it
		// arrives. A piece still on its way instead passes its destination on to the new piece.
		if (cell != null) 			
		{
			if (base.gameObject.GetComponent<Animator>() == null)
				animator = base.gameObject.AddComponent<Animator>();
			cell.ball = null;
			cell.pretendentBall = newBall;
			

		}
		else
		{
			newBall.setDestinationCell (destinationCell);
		}
		newBall.removeAfterBlow = false;
		DestroyObject ();
		
		
		return newBall;
	}
	
	/// <summary>
	/// Works like ChangeColor, but builds a special piece of newType that keeps this piece's
	/// colour. Only INGRADIENT uses id, and only STRIPPED uses horizontal.
	/// </summary>
	public Ball ChangeType (Type newType, bool horizontal = false, int id = 0)
	{
		Ball newBall = null;
		Glass glass = Cell.GetGlass(position);
		if (inLine == true) 
		{
			
			if (glass != null) glass.Blow ();
			CheckBlockerBlow ();
		}
		
		switch(newType)
		{
		case Type.BOMB: 
			
			SoundControl.playSound ("sound_create_color");
			newBall = BallBomb.CreateBallBomb (position.x, position.y, colorId);
			break;
		case Type.STRIPPED: 
			
			SoundControl.playSound ("sound_create_stripes"); 
			newBall = BallStripped.CreateBallStripped (position.x, position.y, colorId, horizontal);
			break;
		case Type.WRAPPED: 
			
			SoundControl.playSound ("sound_create_ninja");
			newBall = BallWrapped.CreateBallWrapped (position.x, position.y, colorId); 
			break;
		case Type.FISH: 
			
			newBall = BallFish.CreateBallFish (position.x, position.y, colorId); 
			break;	
		case Type.INGRADIENT: 
			
			newBall = BallIngradient.CreateBallIngradient (position.x, position.y, id); 
			break;
		case Type.COCONUT:
			
			newBall = BallCoconut.CreateBallCoconut(position.x, position.y, colorId);
			
			break;
			
		}
		
		type = newType;
		newBall.type = newType;
		
		newBall.x = x;
		newBall.y = y;
		
		
		
		if (cell != null) 			
		{
			if (base.gameObject.GetComponent<Animator>() == null)
				animator = base.gameObject.AddComponent<Animator>();
			cell.ball = null;
			cell.pretendentBall = newBall;
		}
		else
		{
			newBall.setDestinationCell (destinationCell);
		}
		newBall.removeAfterBlow = false;
		DestroyObject ();
		
		return newBall;
		
	}
	
	
	private void CheckBlockerBlow()
	{
		// Looks only at the four orthogonal neighbours. A blocker blows only when no ball shares
		// its cell.
		List<Vector2> neighbourOffsets = new List<Vector2> ();
		
		neighbourOffsets.Add (new Vector2(-1, 0));
		neighbourOffsets.Add (new Vector2(1, 0));
		neighbourOffsets.Add (new Vector2(0, -1));
		neighbourOffsets.Add (new Vector2(0, 1));
		
		for (int i = 0; i < neighbourOffsets.Count; i ++)
		{
			Vector2 pos = new Vector2 (position.x + neighbourOffsets [i].x, position.y + neighbourOffsets [i].y);
			if (Cell.GetBlocker (pos) != null && Cell.GetBall (pos) == null)
			{
				Cell.GetBlocker (pos).Blow ();	
			}
		}
		
	}
	
}

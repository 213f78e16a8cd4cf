/*
 * Implements the coconut piece, which rolls in a straight line across the board and turns the
 * pieces it passes into striped or wrapped pieces. Blow (alone) and checkCombination (when
 * swapped) take the coconut off the field, start a turn animation and subscribe
 * CombinationContinue to GameEvents.OnMoveEnd. When the move ends, CombinationContinue picks the
 * run length, wrap-through and target type from the activator's type, then calls moveCoconut.
 * moveCoconut probes one cell per step, converts pieces, tweens the sprite and calls itself from
 * the tween callback until the run ends. The static flags animationPlaying and
 * combinationContinued are shared by all coconuts, and the end of a run resets them, destroys the
 * coconut and reruns FieldChecker.checkThreeInLine.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class BallCoconut : Ball 
{
    public bool blowedInCombination;
    public static bool blowedAlready;
    public static bool animationPlaying = false;
    public static int scoresForCombination = GameConfig.SCORES_COUNT_FOR_BALL / 3 * 10;
    public static string RIGHT = "Right";
    public static string LEFT = "Left";
    public static string TOP = "Top";
    public static string DOWN = "Down";
    /// <summary>
    /// The piece that set the coconut off: the coconut itself when blown alone, otherwise the swap
    /// partner. CombinationContinue reads its type.
    /// </summary>
    private Ball _activator;
    public CustomAnimation currentAnimation = null;
    /// <summary>
    /// Step vector in grid units. moveCoconut probes position - ballOffset * k, so the coconut
    /// travels opposite to this vector.
    /// </summary>
    public Vector2 ballOffset;
    /// <summary>
    /// Maps animation trigger names to unit grid vectors; getDirection and GetRandomDirection look
    /// keys up by value.
    /// </summary>
    private Dictionary<string, Vector2> directions = new Dictionary<string, Vector2>()
    {
        {LEFT, new Vector2(-1, 0)},
        {RIGHT, new Vector2(1, 0)},
        {DOWN, new Vector2(0, -1)},
        {TOP, new Vector2(0, 1)}
    };

    /// <summary>
    /// Shared guard so only one CombinationContinue starts a run; moveCoconut clears it when the
    /// run ends.
    /// </summary>
    private static bool combinationContinued;

    /// <summary>
    /// Number of steps taken so far. It starts at 0, so the first probe is the coconut's own cell.
    /// </summary>
    public int currentOffset;
    /// <summary>
    /// Becomes true the first time a probe wraps around an edge and stays true for the rest of the
    /// run.
    /// </summary>
    public bool fromAnotherSide = false;
    public List<Ball> activatedBalls = new List<Ball>();

    public void Awake()
    {
        mainTransform = transform;
        type = Type.COCONUT;
    }

    public override void Start()
    {
        type = Type.COCONUT;
        spriteRenderer = GetComponent<SpriteRenderer>();
        base.Start();

        transform.localScale = new Vector3(1.4f, 1.4f, 1);
    }

    public override void Update()
    {
        base.Update();

        // Keeps the shared flag raised every frame while this coconut is blown.
        if (this.blowed == true)
        {
            animationPlaying = true;
        }
    }

    /// <summary>
    /// When blown alone, the piece leaves the field but stays alive as the animation source, sets
    /// itself as activator and picks a random direction. Unsubscribing before subscribing stops a
    /// repeated Blow from adding the handler twice.
    /// </summary>
    public override void Blow()
    {
        animationPlaying = true;
        if (!blowed && !removed)
        {
            base.Blow();
            Remove();
            _activator = this;
            currentAnimation = GetDirectionAnimation(GetRandomDirection());
            GameEvents.OnMoveEnd -= CombinationContinue;
            GameEvents.OnMoveEnd += CombinationContinue;
        }
    }

    private CustomAnimation GetDirectionAnimation(string direction)
    {
        CustomAnimation animation = CustomAnimation.Create(x, y, animationController);
        // The trigger is "Turn" followed by a direction key, such as "TurnLeft".
        animation.animator.SetTrigger("Turn" + direction);
        return animation;
    }

    /// <summary>
    /// Returns the key whose vector equals this position minus the partner's. Own (3,4) with
    /// partner (2,4) gives (1,0), which is RIGHT. A partner that is not adjacent matches nothing
    /// and falls back to LEFT.
    /// </summary>
    public string getDirection(Ball ball)
    {
        string direction = LEFT;
        foreach (var dir in directions)
        {
            if (dir.Value.x == (position.x - ball.position.x))
            {
                if (dir.Value.y == (position.y - ball.position.y))
                {
                    direction = dir.Key;
                    break;
                }
            }
        }
        return direction;
    }

    /// <summary>
    /// Keeps only offsets whose cell two steps along the travel direction (position - 2 * offset)
    /// lies within 0..FIELD_SIZE. It picks one at random and returns the key of its negation. At x
    /// = 0, offset (1,0) tests x = -2 and is dropped, while (-1,0) tests x = 2 and stays, so the
    /// coconut rolls right.
    /// </summary>
    public string GetRandomDirection()
    {
        string direction = LEFT;
        List<Vector2> offsetVariants = new List<Vector2>()
        {
            new Vector2(-1, 0),
            new Vector2(1, 0),
            new Vector2(0, -1),
            new Vector2(0, 1)
        };
        for (var i = 0; i < offsetVariants.Count; i++)
        {
            Vector2 testedPosition = new Vector2(
                this.position.x - (offsetVariants[i].x * 2),
                this.position.y - (offsetVariants[i].y * 2)
                );
            if ((Mathf.Clamp(testedPosition.x, 0, GameConfig.FIELD_SIZE) != testedPosition.x) || (Mathf.Clamp(testedPosition.y, 0, GameConfig.FIELD_SIZE) != testedPosition.y))
            {
                offsetVariants.RemoveAt(i);
                // Stepping i back after RemoveAt keeps the next candidate from being skipped.
                i--;
            }
        }

        // Random.Range with ints excludes the upper bound, so any remaining offset can be chosen.
        ballOffset = offsetVariants[UnityEngine.Random.Range(0, offsetVariants.Count)];
        foreach (var dir in directions)
        {
            if (dir.Value.x == -ballOffset.x)
            {
                if (dir.Value.y == -ballOffset.y)
                {
                    direction = dir.Key;
                    break;
                }
            }
        }
        return direction;
    }

    /// <summary>
    /// Every swap combination returns COMBINATED, records the partner as activator, plays the turn
    /// animation from getDirection and subscribes CombinationContinue. The cases differ in how the
    /// partner is handled: with another coconut this coconut also runs base.Blow, and every other
    /// partner is blown, with bombs and striped balls activated first.
    /// </summary>
    public override string checkCombination(Ball ball)
    {
        string combined = Ball.NOT_COMBINATED;
        _activator = ball;
        string direction = getDirection (ball);
        switch (ball.type)
        {
            case Ball.Type.COCONUT:
                this.currentAnimation = GetDirectionAnimation(direction);
                GameEvents.OnMoveEnd += CombinationContinue;
                animationPlaying = true;
                base.Blow();
                Remove(true);
                combined = Ball.COMBINATED;
                break;
            case Ball.Type.BOMB:
                animationPlaying = true;
                Remove(true);
                ball.activate();
                ball.Blow();
                // For a bomb partner, the animation and subscription wait 0.01 s so they come
                // after the bomb's Blow.
                SimpleTimer.SetTimeout(() =>
                {
                    currentAnimation = GetDirectionAnimation(direction);
                    GameEvents.OnMoveEnd += CombinationContinue;
                }, 0.01f);
                combined = Ball.COMBINATED;
                break;
            case Ball.Type.WRAPPED:
                animationPlaying = true;
                this.currentAnimation = GetDirectionAnimation(direction);
                GameEvents.OnMoveEnd += CombinationContinue;
                Remove(true);
                ball.Blow();
                combined = Ball.COMBINATED;
                break;
            case Ball.Type.STRIPPED:
                animationPlaying = true;
                Remove(true);
                ball.activate();
                ball.Blow();
                this.currentAnimation = GetDirectionAnimation(direction);
                GameEvents.OnMoveEnd += CombinationContinue;
                combined = Ball.COMBINATED;
                break;
            default:
                animationPlaying = true;
                Remove(true);
                ball.Blow();
                currentAnimation = GetDirectionAnimation(direction);
                GameEvents.OnMoveEnd += CombinationContinue;
                combined = Ball.COMBINATED;
                break;
        }
        // Partner position minus own position. Since moveCoconut steps against this vector, the
        // coconut rolls away from the partner: own (3,3) with partner (4,3) gives (1,0), so the
        // probes go (3,3), (2,3), (1,3).
        ballOffset = new Vector2(ball.position.x - position.x, ball.position.y - position.y);
        return combined;
    }

    /// <summary>
    /// Starts the run once per move end. Self-blown and plain-partner runs convert 3 cells and do
    /// not wrap. Coconut and bomb partners run FIELD_SIZE cells with wrapping, and a wrapped
    /// partner does the same but produces wrapped pieces. A striped partner converts 3 cells with
    /// wrapping. A bomb partner starts only once no bomb spalls are in flight; until then the guard
    /// stays down, so the next move end tries again.
    /// </summary>
    private void CombinationContinue()
    {
        if (!combinationContinued)
        {
            combinationContinued = true;

            if (this._activator == this)
            {
                Debug.Log(0);
				moveCoconut(3, ballOffset, false, Ball.Type.STRIPPED);
            } else
            switch (_activator.type)
            {
                case Type.COCONUT:
					moveCoconut(GameConfig.FIELD_SIZE, ballOffset, true, Ball.Type.STRIPPED);
                    break;
                case Ball.Type.BOMB:
                    if (BallBomb.spallsCount <= 0)
                    {
						moveCoconut(GameConfig.FIELD_SIZE, ballOffset, true, Ball.Type.STRIPPED);
                    }
                    else
                    {
                        // No run started: a later move end starts it.
                        combinationContinued = false;
                    }
                    break;
                case Ball.Type.STRIPPED:
					moveCoconut(3, ballOffset, true, Ball.Type.STRIPPED, true);
                    break;
                case Type.WRAPPED:
					moveCoconut(GameConfig.FIELD_SIZE, ballOffset, true, Ball.Type.WRAPPED);
                    break;
                default:
					moveCoconut(3, ballOffset, false, Ball.Type.STRIPPED);
                    break;
            }
            Globals.state = GameState.BUSY;
            activatedBalls = new List<Ball>();
        }
    }

	/// <summary>
	/// Probes one cell per step, then either tweens the sprite one cell and calls itself from the
	/// tween callback, or ends the run. counter limits how many cells are converted, and through
	/// lets the run cross the edge onto the far side.
	/// </summary>
	public void moveCoconut(int counter, Vector2 offset, bool through = false, Ball.Type ballType = Ball.Type.STRIPPED, bool withStripped = false)
    {
        Globals.state = GameState.BUSY;
        counter--;
        bool countUsedUp = false;
        Vector2 ballPosition = new Vector2(position.x - offset.x * currentOffset, position.y - offset.y * currentOffset);
        bool outOfRange = false;

        // Coordinates two or more cells off the board wrap by FIELD_SIZE + 1. With FIELD_SIZE 9, x
        // = -2 becomes 8 and x = 10 becomes 0, while -1 and 9 remain as a one-cell margin.
        if (ballPosition.x <= -2)
        {
            ballPosition.x += GameConfig.FIELD_SIZE + 1;
            this.fromAnotherSide = true;
        }
        if (ballPosition.y <= -2)
        {
            ballPosition.y += GameConfig.FIELD_SIZE + 1;
            this.fromAnotherSide = true;
        }
        if (ballPosition.x >= GameConfig.FIELD_SIZE + 1)
        {
            ballPosition.x -= GameConfig.FIELD_SIZE + 1;
            this.fromAnotherSide = true;
        }
        if (ballPosition.y >= GameConfig.FIELD_SIZE + 1)
        {
            ballPosition.y -= GameConfig.FIELD_SIZE + 1;
            this.fromAnotherSide = true;
        }

        // Once the count is used up, later cells are passed without conversion.
        if (counter < 0)
        {
            countUsedUp = true;
        }
        Ball ballTo = Cell.GetBall(ballPosition.x, ballPosition.y);
        Blocker blockerTo = Cell.GetBlocker(ballPosition.x, ballPosition.y);
        if (ballTo != null || !Cell.outOfRange(ballPosition.x, ballPosition.y))
        {
            if (this.fromAnotherSide)
            {
                if (blockerTo != null)
                {
                    // On the far side, a whole blocker gives back one step of the count.
                    if (blockerTo.type == Blocker.Type.WHOLE)
                    {
                        counter += 1;
                    }
                }
            }
            if (ballTo != null)
            {
                if (ballTo.GetType() != typeof(BlockerMove))
                {
                    // Only plain, wrapped, timed and striped balls are converted. The orientation
                    // flag is true when the run is vertical (offset.x == 0).
                    if (ballTo.type == Type.SIMPLE || ballTo.type == Type.WRAPPED ||
                        ballTo.type == Type.TIMEBOMB || ballTo.type == Type.STRIPPED)
                    {
                        if (counter >= 0 && !countUsedUp)
                        {
                            Ball convertedBall = ballTo.ChangeType(ballType, offset.x == 0);
                            activatedBalls.Add(convertedBall);
                            convertedBall.activate();
                        }
                    }
                }
            }
        }
        else
        {
            // A step off the board is not charged against the count.
            if (Cell.outOfRange(ballPosition.x, ballPosition.y))
            {
                counter += 1;
                outOfRange = true;
            }
        }

        if (fromAnotherSide)
        {
            // Zeroing the count after a wrap makes every later step go negative, so the far side
            // is crossed without converting.
            counter = 0;
        }
        currentOffset++;
        // && binds tighter than ||, so the run continues while the probed cell is on the board or
        // counter is positive. A through run that has not wrapped yet also continues across the
        // margin; anything else ends the run.
        if (counter > 0 || (!fromAnotherSide && through || !outOfRange))
        {
            // The sprite moves against offset.x and with offset.y, so screen y changes in the
            // opposite direction to the grid y step.
            SimpleTweenOld.TweenTo(currentAnimation, new Vector2(currentAnimation.x - offset.x * GameConfig.CELL_SIZE_X, currentAnimation.y + offset.y * GameConfig.CELL_SIZE_Y), 0.25f, () =>
            {
                // A sprite that has left the board is moved half a cell beyond the opposite edge,
                // so the next tween rolls it back onto the board.
                if (currentAnimation.x < 0)
                {
                    currentAnimation.x = GameConfig.FIELD_SIZE * GameConfig.CELL_SIZE_X + GameConfig.CELL_SIZE_X / 2;
                }
                else if (currentAnimation.x > GameConfig.FIELD_SIZE * GameConfig.CELL_SIZE_X)
                {
                    currentAnimation.x = -GameConfig.CELL_SIZE_X / 2;
                }
                if (currentAnimation.y < 0)
                {
                    currentAnimation.y = GameConfig.FIELD_SIZE * GameConfig.CELL_SIZE_Y + GameConfig.CELL_SIZE_Y / 2;
                }
                else if (currentAnimation.y > GameConfig.FIELD_SIZE * GameConfig.CELL_SIZE_Y)
                {
                    currentAnimation.y = -GameConfig.CELL_SIZE_Y / 2;
                }

                // The closure passes on counter as adjusted in this step.
                moveCoconut(counter, offset, through, ballType, withStripped);
            });
        }
        else
        {
            // End of run: frees the animation and the coconut, resets the shared flags, returns
            // the board to IDLE and rechecks matches.
            currentAnimation.DestroyObject();
            currentAnimation = null;
            GameEvents.OnMoveEnd -= CombinationContinue;
            DestroyObject();
            animationPlaying = false;
            combinationContinued = false;
            Globals.state = GameState.IDLE;
            FieldChecker.checkThreeInLine(false, false, false);
        }
    }

    /// <summary>
    /// Always removes only from the field and hides the object, whatever the argument, so the
    /// coconut stays alive to drive its animation until DestroyObject.
    /// </summary>
    public override void Remove(bool onlyFromField = false)
    {
        base.Remove(true); 
        gameObject.SetActive(false);
    }

    public override void DestroyObject()
    {
        GameEvents.OnMoveEnd -= OnMoveEndHandler;
        GameEvents.OnAllBallsFelldown -= OnAllBallsFelldownHandler;
        base.DestroyObject();
    }

    /// <summary>
    /// The colorId argument is replaced by a random id from 100 to 99999.
    /// </summary>
    public static BallCoconut CreateBallCoconut(float x, float y, int colorId)
    {
        BallCoconut newBall = FieldObject.Create<BallCoconut>(x, y, GameConfig.BALL_COCONUT_GRAPHIC, "ballCoconut", Globals.field.ballsContainer);
        colorId = UnityEngine.Random.Range(100, 100000);
        newBall.initialize(colorId);
        return newBall;
    }
}

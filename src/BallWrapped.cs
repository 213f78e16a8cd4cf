/*
 * A wrapped piece explodes twice, each blast clearing the cells around it. The first leaves it
 * glowing and delayed on the board, and after the field settles a second blast removes it. Two
 * swapped wrapped pieces give a larger blast. Swapped with a striped piece, it enlarges that
 * piece, sweeps three rows after half a second, then three columns once balls have fallen.
 * CheckCreation turns any ball shared by two matches into a wrapped piece. Static flags track the
 * striped combination and whether a piece was activated this turn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Action = System.Action;
using Object = UnityEngine.Object;

public class BallWrapped : Ball 
{
    public static bool combinationBlowAnimationPlaying = false;
	/// <summary>
	/// The division happens first, so a per-ball score of 20 gives 6 times 10, which is 60.
	/// </summary>
	public static int scoresForCombination = GameConfig.SCORES_COUNT_FOR_BALL / 3 * 10;
    /// <summary>
    /// Nine times the per-ball score for each blast.
    /// </summary>
    public static int scoresForBlow = GameConfig.SCORES_COUNT_FOR_BALL * 9;

    /// <summary>
    /// Raised after a first blast once balls have fallen, and cleared when the state returns to
    /// WAITING.
    /// </summary>
    public static bool isActivatedOne = false;
    
    public RuntimeAnimatorController bigBlowAnimation;
    
    /// <summary>
    /// The number of blasts so far; the piece goes off at most twice.
    /// </summary>
    public int blowsCount;
    
    /// <summary>
    /// Gates the next blast: a blast clears it and OnAllBallsFelldownHandler restores it, so two
    /// blasts can't happen in one fall cycle.
    /// </summary>
    public bool fallAfterBlowComplete = true;
    
	//---------------------------------------------
	public override void Start()
	{
		type = Type.WRAPPED;
		spriteRenderer = GetComponent<SpriteRenderer>();
		spriteRenderer.sprite = ballsSprites[colorId - 1];
				
		base.Start();
		// Removing before adding keeps a single subscription of the static handler, however many
		// pieces start.
		GameEvents.OnStateChange -= OnStateChangeHandler;
        GameEvents.OnStateChange += OnStateChangeHandler;
	}

    public static void OnStateChangeHandler()
    {
        if (Globals.state == GameState.WAITING)
        {
            isActivatedOne = false;
        }
    }
    
    
    //---------------------------------------------
    public override void OnAllBallsFelldownHandler()
    {
        // True exactly when one blast has happened.
        if (blowsCount > 0 && blowsCount <= 1)
        {
            isActivatedOne = true;
        }

        base.OnAllBallsFelldownHandler();
        fallAfterBlowComplete = true;
    }
    
    
	//---------------------------------------------
	public override void Blow()
	{

        // A blast needs the previous fall to have finished and fewer than two blasts so far.
        if ((fallAfterBlowComplete) && (blowsCount <= 1))
        {
            SoundControl.playSound("sound_explosion_ninja");

            blowsCount++;
            startGlowAnimation();
            blowDelay = true;
            fallAfterBlowComplete = false;

            activated = true;

            // Clears the piece's cell in FieldChecker.matrix while the blast runs.
            FieldChecker.matrix[(int)position.x][(int)position.y] = 0;

            int blowSize;

            // A big blow reaches two cells out instead of one.
            if (isBigBlow)
                blowSize = 2;
            else
                blowSize = 1;
            
            var animation = CustomAnimation.Create(x, y, blowAnimation);
            animation.transform.localScale = new Vector2(2f, 2f);

            Scores.ShowScore(scoresForBlow, true, false, this);

            // Glass under the piece itself is broken too.
            if ((Cell.GetGlass(position) != null))
            {
                Cell.GetGlass(position).Blow();
            }

            for (int x = -blowSize; x <= blowSize; x++)
            {
            	for (int y = -blowSize; y <= blowSize; y++)
            	{
                	if ((x != 0) || (y != 0))
                    {
                        // This only removes the four corners of the 5x5 range: blowSize 1 covers 8
                        // cells, and blowSize 2 covers 25 minus the center and corners, 20 cells.
                        if (Mathf.Abs(x) + Mathf.Abs(y) != 4)
                        {
                            Ball ball = Cell.GetBall(x + position.x, y + position.y);
                            Blocker blocker = Cell.GetBlocker(x + position.x, y + position.y);

                            if (ball != null)
                            {
                                // An already-blown wrapped neighbor is not blown again; instead
                                // this piece's colorId is written into its own matrix cell.
                                if (ball.blowed && ball.type == type)
                                {
                                    FieldChecker.matrix[(int)position.x][(int)position.y] = colorId;
                                }
                                else
                                {
                                    // Wrapped neighbors waiting for their second blast are left
                                    // alone.
                                    if (ball.type == type && ball.blowDelay)
                                        continue;
                                    ball.playBlowAnimation = false;
                                    // Balls that are not in a match give no score of their own.
                                    if (!ball.inLine)
                                    {
                                        ball.noScoresForBall = true;
                                    }
                                    ball.blower = type;
                                    ball.Blow(); 
                                }
                            }
                            else if (blocker != null)
                            {
                                blocker.blower = type;
                                blocker.Blow();
                            }
                        }
                    }
            	}
            }
            
            // After the second blast the cell is marked 1 in the matrix and the piece leaves.
            if (blowsCount >= 2)
			{
			    FieldChecker.matrix[(int)position.x][(int)position.y] = 1;
                Remove();
            }
        }
        else
        {
            // A blast arriving before the fall has finished, or after two blasts, only clears the
            // matrix cell.
            FieldChecker.matrix[(int)position.x][(int)position.y] = 0;
        }
    }


    //---------------------------------------------
    public override void Remove(bool onlyFromField = false)
	{
		base.Remove();
	}
	
	
	//---------------------------------------------
	public void startGlowAnimation()
	{
	    // Adds an Animator only when none exists, then sets the glowing state.
	    if (!gameObject.GetComponent<Animator>())
	    {
	        animator = gameObject.AddComponent<Animator>();
	    }

	    animator.SetBool("blowedOnce", true);
	}
	
	
	//---------------------------------------------
	public override string checkCombination(Ball selectedBall)
	{
		string returnValue = Ball.NOT_COMBINATED;
        
		switch (selectedBall.type)
		{
		    case Type.WRAPPED:
		        SoundCollection.PlaySound("sound_mix_ninja_ninja");
		        // Both pieces are marked big, but only this one blows here.
		        isBigBlow = true;
                selectedBall.isBigBlow = true;
                Blow();
		        returnValue = Ball.COMBINATED;
		        break;
		    case Type.STRIPPED:
                combinationBlowAnimationPlaying = true;
                SoundCollection.PlaySound("sound_mix_ninja_stripes");
                // The striped partner is kept for the delayed sweeps after both pieces are
                // removed.
                lastSelectedBall = selectedBall;
                Globals.field.DeselectBalls();
                selectedBall.blowed = true;
                blowed = true;

                (lastSelectedBall as BallStripped).SetBigSprite();
                selectedBall.GetComponent<Animator>().SetTrigger("enlarge");
		        // After 0.5 seconds it sweeps three rows, subscribes the column sweep to the next
		        // fall, leaves a still big-sprite image at the striped piece and removes both
		        // pieces.
		        SimpleTimer.SetTimeout(() =>
		            {
		                TrippleBlow(false);
		                GameEvents.OnAllBallsFelldown += this.NextBlow;
		                bigStrippedAnim = CustomAnimation.Create(selectedBall.x, selectedBall.y, null);
		                bigStrippedAnim.spriteRenderer.sprite = (lastSelectedBall as BallStripped).GetBigSprite();
                        bigStrippedAnim.transform.localScale = lastSelectedBall.transform.localScale;
                        selectedBall.Remove();
                        Remove();
		            }, 0.5f);
                // Returns BREAK_CHECKING rather than COMBINATED while the effect runs on the
                // timer.
                returnValue = Ball.BREAK_CHECKING;
		        break;				
		}
		
		return returnValue;
	}

    public void CombinationFinish()
    {
        GameEvents.OnAllBallsFelldown -= CombinationFinish;
        combinationBlowAnimationPlaying = false;
    }

    public CustomAnimation bigStrippedAnim;
    public Ball lastSelectedBall;
    public void NextBlow()
    {
        TrippleBlow(true);
    }

    /// <summary>
    /// Sweeps three adjacent lines across the whole field around the striped piece, rows y-1 to y+1
    /// when horizontal and columns x-1 to x+1 when vertical, skipping the two combining pieces.
    /// </summary>
    public void TrippleBlow(bool vertical)
    {
        SoundControl.playSound("sound_explosion_stripes");
        var animation = CustomAnimation.Create(lastSelectedBall.x, lastSelectedBall.y, bigBlowAnimation);
        animation.transform.localScale = new Vector2(2f, 2f);
        animation.animator.SetInteger("colorId", lastSelectedBall.colorId);
        animation.animator.SetTrigger("play");
        if (vertical)
        {
            // The still image stays through the row sweep and is dropped with the column sweep.
            bigStrippedAnim.DestroyObject();
            animation.transform.rotation = Quaternion.Euler(0, 0, 90);
        }
        for (int i = -1; i <= 1; i++)
        {
            for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
            {
                Vector2 pos = vertical ? new Vector2(lastSelectedBall.position.x + i, j) : new Vector2(j, lastSelectedBall.position.y + i);
                var ball = Cell.GetBall(pos);
                var blocker = Cell.GetBlocker(pos);
                // Blockers are blown only where no ball stands, or on the two combining pieces'
                // cells.
                if (ball != null && ball != this && ball != lastSelectedBall)
                {
                    ball.playBlowAnimation = false;
                    ball.blower = Type.STRIPPED;
                    ball.Blow();
                }
                else if (blocker != null)
                {
                    blocker.Blow();
                }
                
                blowing = true;
                lastSelectedBall.blowing = true;
            }
        }
        FieldChecker.checkThreeInLine(false, false, true);
        // After the column sweep, NextBlow is swapped for CombinationFinish, so the next fall
        // clears combinationBlowAnimationPlaying once.
        if (vertical)
        {
            GameEvents.OnAllBallsFelldown -= this.NextBlow;
            GameEvents.OnAllBallsFelldown += CombinationFinish;
        }
    }
	
    
	//---------------------------------------------
	public static void CheckCreation(List<List<Ball>> combinations, Ball selectedBall1, Ball selectedBall2)
	{		
        // Counts how many matches cover each cell; a count above 1 marks a crossing, as where a
        // horizontal and a vertical three-match share a corner.
        int[][] matchesPerCell = new int[GameConfig.FIELD_SIZE][];
        for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
        {
            matchesPerCell[i] = new int[GameConfig.FIELD_SIZE];
            for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
            {
                matchesPerCell[i][j] = 0;
            }
        }
        List<Ball> inCombination = new List<Ball>();
        for (int i = 0; i < combinations.Count; i++)
        {
            for (int j = 0; j < combinations[i].Count; j++)
            {
                Ball ball = combinations[i][j];
                matchesPerCell[(int)ball.position.x][(int)ball.position.y]++;
                // Each shared ball is listed once, however many matches cross it.
                if (matchesPerCell[(int)ball.position.x][(int)ball.position.y] > 1 && !inCombination.Contains(ball))
                {
                    inCombination.Add(ball);
                }
            }
        }
        for (int i = 0; i < inCombination.Count; i++)
        {
            Ball ball = inCombination[i];
            // A special piece other than a wrapped one fires first; an existing wrapped piece is
            // converted without blowing.
            if (ball.type != Type.SIMPLE && ball.type != Type.WRAPPED)
                ball.Blow();
            ball = ball.ChangeType(Type.WRAPPED);

            // Scoring gathers every match through the original ball, since ball now refers to the
            // converted piece.
            List<Ball> currentCombination = new List<Ball>();
            for (int j = combinations.Count - 1; j >= 0; j--)
            {
                if (combinations[j].Contains(inCombination[i]))
                {
                    currentCombination.AddRange(combinations[j]);
                }
            }
            Scores.ShowScore(scoresForCombination, true, true, inCombination[i], currentCombination);
        }
        // Walking backwards lets RemoveAt drop every match that touched a crossing without
        // shifting entries not yet visited.
        for (int i = combinations.Count - 1; i >= 0; i--)
        {
            for (int j = 0; j < inCombination.Count; j++)
            {
                if (combinations[i].Contains(inCombination[j]))
                {
                    combinations.RemoveAt(i);
                    break;
                }
            }
        }
    }
	

    public override void DestroyObject()
    {
        base.DestroyObject();
    }
	
    
	//---------------------------------------------
	public static BallWrapped CreateBallWrapped(float x, float y, int colorId)
	{ 						
		BallWrapped wrapped = Create<BallWrapped> (x, y, GameConfig.BALL_WRAPPED_GRAPHIC, "ballWrapped", Globals.field.ballsContainer);
		wrapped.initialize(colorId);
		return wrapped;
		
	}
}

/*
 * A striped piece clears every cell of its row when horizontal, or of its column otherwise, and
 * licorice stops the sweep. Its sprite table holds the horizontal variants after the vertical
 * ones. CheckCreation turns a four-in-a-line match into a striped piece, and checkCombination
 * makes two swapped striped pieces fire one row and one column. SetBigSprite and GetBigSprite give
 * the enlarged look used when a wrapped piece combines with this one.
 */
using System.Collections.Generic;
using UnityEngine;


/**
* Class of ball which blow all balls in vertical or horizontal line
*/
class BallStripped : Ball
{
    /// <summary>
    /// Twice the per-ball score, shown when a four-match creates a striped piece.
    /// </summary>
    public static int scoresForCombination = GameConfig.SCORES_COUNT_FOR_BALL * 2;
    public Sprite[] bigSprites;

    //---------------------------------------------
    public override void Start()
	{
		type = Type.STRIPPED;
		spriteRenderer = GetComponent<SpriteRenderer> ();
        // Horizontal sprites follow the vertical ones; e.g. with 6 colors, a horizontal piece with
        // colorId 2 uses index 7.
        spriteRenderer.sprite = ballsSprites[colorId - 1 + (horizontal ? GameConfig.COLORS_COUNT : 0)];
		base.Start ();
		
		animator.SetBool ("horizontal", horizontal);
	}
    
    
	//---------------------------------------------
    public void SetBigSprite()
    {
        // The old Animator is destroyed at once so a fresh one using animationController is
        // attached in the same call.
        DestroyImmediate(animator);
        spriteRenderer.sprite = GetBigSprite();
        transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        animator = gameObject.AddComponent<Animator>();
        animator.runtimeAnimatorController = animationController;
    }
    
    
	//---------------------------------------------
    public Sprite GetBigSprite()
    {
        return bigSprites[colorId - 1 + (horizontal ? GameConfig.COLORS_COUNT : 0)];
    }

	//---------------------------------------------
	public override void Blow()
	{	        
		if (!blowed)
		{
		    blowed = true;
		    var licoriceLock = false;
		    var sweptItself = false;
            SoundControl.playSound("sound_explosion_stripes");
		    for (var step = 0; step < GameConfig.FIELD_SIZE; step ++)
		    {
		        int cellIndex;
		        
                Ball ball;
		        Blocker blocker;
		        
		        // The sweep runs from the piece's own coordinate down to 0, then from own+1 to the
		        // end; with FIELD_SIZE 9 and x 4 that is 4,3,2,1,0,5,6,7,8. step 0 reaches the
		        // piece's own cell, and its nested Blow skips the sweep because blowed is already
		        // set and plays the effect, which this call then does not play again.
		        var currentPosition = horizontal ? (int)this.position.x : (int)this.position.y;
		        
		        if (step <= currentPosition)
		        {
		            cellIndex = currentPosition - step;
		            
		            // Licorice found on the lower side skips the rest of that side.
		            if (licoriceLock)
		                continue;
		        }
		        else
		        {
		            // Entering the upper side clears the lock so licorice on the lower side
		            // doesn't stop it; licorice found on this side ends the sweep.
		            if (step - currentPosition == 1)
		            {
		                licoriceLock = false;
		            }
		            
		            if (licoriceLock) break;
		            cellIndex = step;
		        }
		        
		        if (horizontal)
		        {
		            ball = Cell.GetBall(cellIndex, this.position.y);
		            blocker = Cell.GetBlocker(cellIndex, this.position.y);
		        }
		        else
		        {
		            ball = Cell.GetBall(this.position.x, cellIndex);
		            blocker = Cell.GetBlocker(this.position.x, cellIndex);
		        }
		        
		        if (ball != null)
		        {
		            if (ball.type == Type.LICORICE)
		            {
		                // The licorice itself is still blown; only the cells beyond it are spared.
		                licoriceLock = true;
		            }
		            ball.blower = Type.STRIPPED;
		            ball.playBlowAnimation = false;
		            sweptItself = sweptItself || ball == this;
                    ball.Blow();
		        }
		        else if (blocker != null)
		        {
		            // A blocker is blown only when its cell holds no ball.
		            blocker.Blow();
		        }
		    }
		    if (sweptItself) return;
        }

        // The effect plays even when the piece was already blown, rotated 90 degrees for a column.
        var animation = CustomAnimation.Create(x, y, blowAnimation);
		animation.transform.localScale = new Vector2 (2f, 2f);
		animation.animator.SetInteger("colorId", colorId);
		if (!horizontal)
            animation.transform.rotation = Quaternion.Euler(0, 0, 90);

        base.Blow();
    }
	
	
	//---------------------------------------------
	public override string checkCombination(Ball selectedBall)
	{
		string returnValue = Ball.NOT_COMBINATED;
        
		switch (selectedBall.type)
		{
		case Type.STRIPPED:
		    SoundCollection.PlaySound("sound_mix_stripes_stripes");
            // Only the first selected piece handles the combination, so the pair fires once.
            if (Globals.field.selectedBall1 == this)
			{                    
                // If the two pieces share y, this one turns vertical and the partner horizontal;
                // otherwise the reverse, so together they clear one row and one column.
                if (selectedBall.position.y == position.y)
				{
					horizontal = false;
					selectedBall.horizontal = true;
				}
				else
				{
					horizontal = true;
					selectedBall.horizontal = false;
				}
                
                Blow();
				selectedBall.Blow();
				
				returnValue = Ball.COMBINATED;
			}
			break;				
		}
		
		return returnValue;
	}
	
    
	//---------------------------------------------
	public static void CheckCreation(List<List<Ball>> combinations, Ball selectedBall1, Ball selectedBall2)
	{
	    BallStripped ball;
        Ball changedBall = null;
		for (var i = 0; i < combinations.Count; i++)
		{
			// Only matches of exactly four make a striped piece.
			if (combinations[i].Count == 4)
			{
			    // Looks for the first selected ball, then the second; -1 means neither took part,
			    // and the piece at index 2 is converted.
			    var index = combinations[i].IndexOf(selectedBall1) != -1 ? combinations[i].IndexOf(selectedBall1) : combinations[i].IndexOf(selectedBall2);
			    
				if (index != -1)
				{
				    if (combinations[i][index].type == Type.SIMPLE)
                        changedBall = combinations[i][index];
				    else if (combinations[i][index].type == Type.STRIPPED)
				    {
				        // A striped ball whose stripe runs along the match line hands the role to
				        // its inner neighbor (0 to 1, 1 to 2, 2 to 1, 3 to 2). Otherwise, and for
				        // other special types, the far end is used (0 and 1 to 3, 2 and 3 to 0).
				        if (combinations[i][index].horizontal == !combinations[i][index].inVerticalLine)
				        {
                            if (index < 2)
                                changedBall = combinations[i][index + 1];
                            else
                                changedBall = combinations[i][index - 1];
                        }
                        else if (index < 2)
                            changedBall = combinations[i][3];
                        else
                            changedBall = combinations[i][0];
                    }
                    else if (index < 2)
                        changedBall = combinations[i][3];
                    else
                        changedBall = combinations[i][0];
                }
                else
                    changedBall = combinations[i][2];

                // A special piece chosen for conversion fires its own effect first.
                if (changedBall.type != Type.SIMPLE)
                    changedBall.Blow();
                
				// The match line's inVerticalLine flag is passed through to ChangeType.
				ball = (BallStripped) changedBall.ChangeType(Type.STRIPPED, changedBall.inVerticalLine, 0);
                
				Scores.ShowScore(scoresForCombination, true, true, ball, combinations[i]);
				
				// Removing the handled match and stepping i back keeps the next match from being
				// skipped.
				combinations.RemoveAt(i);
                --i;
			}
		}
        
    }
	
	
	//---------------------------------------------
	public static BallStripped CreateBallStripped(float x, float y, int colorId, bool horizontal = false)
	{
		BallStripped stripped = Create<BallStripped> (x, y, GameConfig.BALL_STRIPPED_GRAPHIC, "ballStrippped", Globals.field.ballsContainer);
		stripped.horizontal = horizontal;
		stripped.initialize(colorId);
		
		return stripped;
	}
}

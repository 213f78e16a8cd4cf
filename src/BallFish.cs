/*
 * A fish piece that, when it is blown or swapped with a wrapped, striped or bomb piece, removes
 * itself and launches a CandyAnimation that swims off left or right at random, carrying the
 * partner's type. The static selectors build a shuffled target list in priority order. Balls on
 * glass come first, then either non-whole blockers and all balls for getBlowableObjects, or simple
 * balls of an optional color for getBlowableBalls. Each stops early once fishCount candidates are
 * gathered. Launching raises the shared animationPlaying flag, and blowing switches the game to
 * BUSY.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class BallFish : Ball 
{
	/// <summary>
	/// Shared by every fish; moveOut sets it to true whenever a fish launches.
	/// </summary>
	public static bool animationPlaying;
	public List<GameObject> animations;
	public bool superBlow;
	
	/// <summary>
	/// The number of targets the selectors aim for; each stage returns as soon as the list reaches
	/// this count, e.g. 3 glass balls end the search before blockers or plain balls are added.
	/// </summary>
	public static int fishCount = 3;
	
	//---------------------------------------------
	public new void Awake()
	{
		mainTransform = transform;
		// Set here as well as in Start so the piece already reports FISH before Start runs.
		type = Type.FISH;
	}
	
	
	//---------------------------------------------
	public override void Start()
	{
		type = Type.FISH;
		spriteRenderer = GetComponent<SpriteRenderer>();
		// Color ids are 1-based, so colorId 1 picks the first sprite; colorId must be at least 1
		// here.
		spriteRenderer.sprite = ballsSprites [colorId - 1];
		base.Start();
		transform.localScale = new Vector3(1.1f, 1.1f, 1f);
	}
	
	
	//---------------------------------------------
	public override void Blow()
	{
		var ballsToBlow = new List<FieldObject>();
		int delay = 0;
		// A fish in its delay or already blown ignores further blows, so it launches at most once.
		if (blowDelay) return;
		if (blowed) return;
		
		// With superBlow set, nothing is launched or removed, but the state below still switches
		// to BUSY.
		if (!superBlow)
		{
		    blowed = true;
		    ballsToBlow = getBlowableBalls();
		    moveOut(Type.SIMPLE, ballsToBlow);
		    Remove();
		}
		
		Globals.state = GameState.BUSY;
	}
	
	
	//---------------------------------------------
	public void moveOut(Type type, List<FieldObject> objectsToBlow)
	{
		animationPlaying = true;

		// Random.Range with int bounds excludes the max, so this yields 0 or 1, mapped to a
		// side of +1 or -1.
		var side = Random.Range(0, 2) == 1 ? 1 : -1;
		var animation = CandyAnimation.Create(position.x, position.y, colorId, side, type);
		animation.move (true);
	}
	
	
	//---------------------------------------------
	public override string checkCombination(Ball ball)
	{
		string returnValue = Ball.NOT_COMBINATED;
		
		switch (ball.type)
		{
	    case Type.WRAPPED:
            List<FieldObject> blowableBalls = getBlowableBalls();
            // The partner is blown directly, so it is dropped from the target list.
            if (blowableBalls.Contains(ball))
                blowableBalls.Remove(ball);
            blowed = true;
            ball.Blow();
            Remove();

            // Passing the partner's type lets the launched animation carry that type instead of
            // SIMPLE.
            moveOut(ball.type, blowableBalls);
            returnValue = Ball.COMBINATED;
            break;

        case Type.STRIPPED:
            blowableBalls = getBlowableBalls();
            if (blowableBalls.Contains(ball))
                blowableBalls.Remove(ball);
            blowed = true;
            ball.Blow();
            Remove();

            moveOut(ball.type, blowableBalls);

            returnValue = Ball.COMBINATED;
            break;

        // Unlike the other cases, the bomb is activated and then removed rather than blown, and
        // the fish also takes itself out of the list.
        case Type.BOMB:
            blowed = true;

            blowableBalls = getBlowableBalls();
            if (blowableBalls.Contains(ball))
                blowableBalls.Remove(ball);

            if (blowableBalls.Contains(this))
                blowableBalls.Remove(this);

            ball.activate();
            ball.Remove();
            Remove();

            moveOut(ball.type, blowableBalls);

            returnValue = Ball.COMBINATED;
            break;
		}
		
		return returnValue;
	}

    public static List<FieldObject> getBlowableObjects()
    {
        List<FieldObject> objectsToBlow = new List<FieldObject>();

        List<FieldObject> glassBalls = new List<FieldObject>();
        for (int x = 0; x < GameConfig.FIELD_SIZE; x++)
        {
            for (int y = 0; y < GameConfig.FIELD_SIZE; y++)
            {
                var ball = Cell.GetBall(x, y);
                // Only balls standing on glass count in this first stage, whatever their type.
                if (Cell.GetGlass(x, y) != null && ball != null)
                    glassBalls.Add(ball);
            }
        }

        ArrayUtils.shuffle(glassBalls);
        objectsToBlow.AddRange(glassBalls);

        if (objectsToBlow.Count >= fishCount)
            return objectsToBlow;

        List<FieldObject> randomBlockers = new List<FieldObject>();
        for (int x = 0; x < GameConfig.FIELD_SIZE; x++)
        {
            for (int y = 0; y < GameConfig.FIELD_SIZE; y++)
            {
                var blocker = Cell.GetBlocker(x, y);
                // Blockers of type WHOLE are never chosen.
                if (blocker != null && blocker.type != Blocker.Type.WHOLE)
                    randomBlockers.Add(blocker);
            }
        }
        ArrayUtils.shuffle(randomBlockers);
        objectsToBlow.AddRange(randomBlockers);
        
        if (objectsToBlow.Count >= fishCount)
            return objectsToBlow;

        List<FieldObject> randomBalls = new List<FieldObject>();
        for (int x = 0; x < GameConfig.FIELD_SIZE; x++)
        {
            for (int y = 0; y < GameConfig.FIELD_SIZE; y++)
            {
                var ball = Cell.GetBall(x, y);
                if (ball != null)
                    randomBalls.Add(ball);
            }
        }
        ArrayUtils.shuffle(randomBalls);
        objectsToBlow.AddRange(randomBalls);
        
        return objectsToBlow;
    }

    //---------------------------------------------
    public static List<FieldObject> getBlowableBalls(int color = -1, bool useStripped = false)
    {
        List<FieldObject> ballsToBlow = new List<FieldObject>();
        
        List<FieldObject> glassBalls = new List<FieldObject>();
        for (int x = 0; x < GameConfig.FIELD_SIZE; x++)
        {
            for (int y = 0; y < GameConfig.FIELD_SIZE; y++)
            {
                var ball = Cell.GetBall(x, y);
                // A color of -1 accepts every color; on glass only SIMPLE balls qualify.
                if (Cell.GetGlass(x, y) != null && ball != null)
                    if (color == -1 || ball.colorId == color)
                        if (ball.type == Type.SIMPLE)
                            glassBalls.Add(ball);
            }
        }
        
        ArrayUtils.shuffle(glassBalls);
        ballsToBlow.AddRange(glassBalls);
        
        if (ballsToBlow.Count >= fishCount)
            return ballsToBlow;

        
        // This pass scans the whole field again, so a simple ball on glass can appear in the
        // result twice; striped balls join only when useStripped is set.
        List<FieldObject> allBalls = new List<FieldObject>();
        for (int x = 0; x < GameConfig.FIELD_SIZE; x++)
        {
            for (int y = 0; y < GameConfig.FIELD_SIZE; y++)
            {
                var ball = Cell.GetBall(x, y);
                if (ball != null)
                    if (color == -1 || ball.colorId == color)
                        if (ball.type == Type.SIMPLE || (useStripped && ball.type == Type.STRIPPED)) 
                            allBalls.Add(ball);
            }
        }
        
        ArrayUtils.shuffle(allBalls);
        ballsToBlow.AddRange(allBalls);
        
        return ballsToBlow;
    }
	
	
	//---------------------------------------------
	public static BallFish CreateBallFish(float x, float y, int colorId = -1)
	{						
		BallFish fish = Create<BallFish> (x, y, GameConfig.BALL_FISH_GRAPHIC, "ballFish", Globals.field.ballsContainer);
		
		// A colorId of -1 picks a random color from the level's count; the +1 keeps it 1-based, as
		// the sprite lookup in Start needs.
		if (colorId == -1)
		    fish.initialize(Globals.rand.next(Level.current.ballsCount) + 1);
		else
		    fish.initialize(colorId);

		return fish;
	}
}

/*
 * A countdown bomb loses one turn after each user move and opens the TimeBombWindow when its count
 * runs out; a boost adds five turns.
 */
using UnityEngine;

public class BallTimeBomb : Ball
{
    public int countMove;
    public TextMesh textDiscr;
    
    public override void Start () 
    {
        base.Start();
        GameEvents.OnMoveEndAfterUserMove += EndMove;
        GameEvents.AddTimeBombMovies += UseBoost;
        // The starting count comes from the level; e.g. 3 shows 3, then 2 and 1, and the next move
        // opens the window.
        countMove = Level.current.timebombExplosionTurns;
        textDiscr.text = countMove.ToString();
    }
    
    public override void DestroyObject ()
    {
        // Unsubscribing here keeps a destroyed bomb from receiving move and boost events.
        GameEvents.OnMoveEnd -= OnMoveEndHandler;
        GameEvents.OnMoveEndAfterUserMove -= EndMove;
        GameEvents.AddTimeBombMovies -= UseBoost;
        base.DestroyObject();
    }
    
    void EndMove()
    {
        // On the last turn the text isn't updated; the window opens and the count rests at 0,
        // after which moves change nothing.
        if (countMove == 1)
        {
            countMove--;    
            TimeBombWindow.Instance.InitInfo(false, false);
        }
        else if (countMove > 0)
        {
            countMove--;    
            textDiscr.text = countMove.ToString();
        }
    }
    
    void UseBoost()
    {
        countMove += 5;
        textDiscr.text = countMove.ToString();
    }
    
    public override void Blow()
    {
        // On a blocked cell the bomb stays, but OnBallBlowed still fires.
        if (!cell.isBlocked)
        {
            // The animation and score apply only while the piece's type is SIMPLE.
            if (type == Type.SIMPLE)
            {
                if (playBlowAnimation)
                {
                    var animation = CustomAnimation.Create(x, y, blowAnimation);
                    animation.transform.localScale = new Vector2(2f, 2f);
                    animation.animator.SetInteger("colorId", colorId);
                }

                Scores.ShowScore(GameConfig.SCORES_TIME_BOMB, true, false, this);
            }
            Remove();
        }
        GameEvents.OnBallBlowed(this);
    }
    
    internal override void AnimatonUpdate()
    {
    }
    
    public static BallTimeBomb Create(float x, float y, int colorId = -1)
    {                                              
        BallTimeBomb bomb = Create<BallTimeBomb>(x, y, GameConfig.BALL_TIMEBOMB_GRAPHIC, "BallTimeBomb", Globals.field.ballsContainer);
        
        if (colorId == -1)
            bomb.initialize(Globals.rand.next(Level.current.ballsCount) + 1);
        else
            bomb.initialize (colorId);

        return bomb;
    }
}

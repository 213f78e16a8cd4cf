/*
 * Implements the colour bomb piece. On its own it clears every ball of the most common colour.
 * When swapped with another piece, checkCombination picks a reaction from the partner's type. Each
 * effect launches spall sprites through createAnimation, which fly from the bomb to their targets
 * over 0.5 s. SimpleTimer callbacks then blow or convert the targets, remove the bomb, write
 * FieldChecker.matrix and rerun FieldChecker.checkThreeInLine. The static flags blowedAlready,
 * animationPlaying and spallsCount are shared by every bomb, so one bomb's effect gates the
 * others, and CheckCreation turns any match line of five or more into a new bomb.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BallBomb : Ball
{
    /// <summary>
    /// Shared by all bombs: once any bomb's effect has run, Blow returns early for every bomb, and
    /// nothing in this class sets it back to false.
    /// </summary>
    public static bool blowedAlready = false;

    /// <summary>
    /// True while spalls are in flight; createAnimation clears it when spallsCount drops back to
    /// zero.
    /// </summary>
    public static bool animationPlaying = false;

    /// <summary>
    /// The integer division runs before the multiplication, so a SCORES_COUNT_FOR_BALL of 20 gives
    /// 20 / 3 = 6, then 60.
    /// </summary>
    public static int scoresForCombination = GameConfig.SCORES_COUNT_FOR_BALL / 3 * 10;

    /// <summary>
    /// Number of spall animations currently flying; each createAnimation adds one and its tween
    /// callback removes one.
    /// </summary>
    public static int spallsCount = 0;

    /// <summary>
    /// Set once this bomb has started an effect; Blow checks it so the same bomb cannot start its
    /// solo sweep again.
    /// </summary>
    public bool blowedInCombination;

    public override void Start()
    {
        type = Type.BOMB;
        spriteRenderer = GetComponent<SpriteRenderer>();
        base.Start();
    }

    /// <summary>
    /// Blow works in two stages. A call that fails the guard only sets activated, unless blowDelay
    /// is set; a later call with activated true runs the sweep. The sweep is skipped while a
    /// wrapped combination is animating, or after any bomb has set blowedAlready.
    /// </summary>
    public override void Blow()
    {
        if (activated && !blowDelay && !blowedInCombination && !BallWrapped.isActivatedOne && !blowed && !BallWrapped.combinationBlowAnimationPlaying)
        {
            // One counter per colour id 1..BALLS_COUNT, stored at index colorId - 1.
            int[] colorCounts = new int[GameConfig.BALLS_COUNT];
            int maxColorsId = 0;

            if (blowedAlready)
            {
                return;
            }

            for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
            {
                for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
                {
                    Ball ball = Cell.GetBall(i, j);
                    if (ball != null)
                    {
                        // Ids above BALLS_COUNT are never counted, so pieces carrying larger ids
                        // never decide the colour.
                        if (ball.colorId <= GameConfig.BALLS_COUNT)
                        {
                            // Both branches add one: a zero counter becomes 1 and any other
                            // counter grows by 1.
                            if (colorCounts[ball.colorId - 1] == 0)
                            {
                                colorCounts[ball.colorId - 1] = 1;
                            }
                            else
                            {
                                colorCounts[ball.colorId - 1] += 1;
                            }
                        }
                    }
                }
            }

            // The <= comparison lets a later colour win a tie. Counts 3, 5, 5, 2 end with
            // maxColorsId 2, so colour id 3 is cleared.
            for (int i = 0; i < colorCounts.Length; i++)
            {
                if (colorCounts[maxColorsId] <= colorCounts[i])
                {
                    maxColorsId = i;
                }
            }

            // This pass only launches spalls toward the chosen colour; the balls themselves are
            // blown after the 0.5 s the spalls take to arrive.
            for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
            {
                for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
                {
                    Ball ball = Cell.GetBall(i, j);
                    if (ball != null)
                    {
                        if (ball.colorId == maxColorsId + 1)
                        {
                            createAnimation(ball);
                        }
                    }
                }
            }

            // Set before the delay so a chained Blow on this bomb during the wait fails the guard
            // and cannot start a second sweep.
            blowedInCombination = true;
            // The board is scanned again when the spalls land, so it blows whatever balls of that
            // colour are on the board at that moment.
            SimpleTimer.SetTimeout(() =>
            {
                for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
                {
                    for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
                    {
                        Ball ball = Cell.GetBall(i, j);
                        if (ball != null)
                        {
                            if (ball.colorId == maxColorsId + 1)
                            {
                                ball.Blow();
                            }
                        }
                    }
                }
                Remove();
                // Marks the bomb's own cell with 1 in FieldChecker.matrix before the recheck runs.
                FieldChecker.matrix[(int)position.x][(int)position.y] = 1;
                FieldChecker.checkThreeInLine(false, false, true);
            }, 0.5f);
            // Set right away rather than inside the timer, so FieldChecker is already in
            // BREAK_CHECKING during the 0.5 s wait.
            FieldChecker.currentState = BREAK_CHECKING;
            blowedAlready = true;
        }
        else if (!blowDelay)
        {
            activated = true;
        }
    }

    /// <summary>
    /// Picks the reaction to a swap from the partner's type and returns NOT_COMBINATED, COMBINATED
    /// or BREAK_CHECKING. Nothing happens when this bomb is already activated or the partner is a
    /// BlockerMove, and any other partner type also yields NOT_COMBINATED.
    /// </summary>
    public override string checkCombination(Ball selectedBall)
    {
        string combined = NOT_COMBINATED;

        if (selectedBall.GetType() == typeof(BlockerMove))
        {
            return combined;
        }

        if (!activated)
        {
            switch (selectedBall.type)
            {
                // With a plain or timed ball the bomb clears that ball's colour. The fromBomb flag
                // makes each spall blow its own target on arrival.
                case Type.SIMPLE:
                case Type.TIMEBOMB:
                    activated = true;
                    blowed = true;
                    animationPlaying = true;
                    SoundCollection.PlaySound("sound_explosion_color");
                    for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
                    {
                        for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
                        {
                            Ball ball = Cell.GetBall(i, j);
                            if (ball != null)
                            {
                                if (ball.colorId == selectedBall.colorId)
                                {
                                    createAnimation(ball, true);
                                }
                            }
                        }
                    }
                    blowedInCombination = true;
                    // This callback only removes the bomb and rechecks, because the spalls have
                    // already destroyed the targets.
                    SimpleTimer.SetTimeout(() =>
                        {
                            Remove();
                            FieldChecker.matrix[(int) position.x][(int) position.y] = 1;
                            FieldChecker.checkThreeInLine(true, false, true);
                        },
                        0.5f);
                    combined = BREAK_CHECKING;
                    break;
                // With a wrapped ball the colour is cleared, then the wrapped ball is changed into
                // this piece's type (BOMB) and activated.
                case Type.WRAPPED:
                    activated = true;
                    blowed = true;
                    animationPlaying = true;
                    SoundCollection.PlaySound("sound_explosion_color");
                    for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
                    {
                        for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
                        {
                            Ball ball = Cell.GetBall(i, j);
                            if (ball != null)
                            {
                                if (ball.colorId == selectedBall.colorId)
                                {
                                    // No fromBomb flag is passed here, so these spalls are only
                                    // visual and the timer below does the blowing.
                                    createAnimation(ball);
                                }
                            }
                        }
                    }
                    blowedInCombination = true;
                    SimpleTimer.SetTimeout(() =>
                        {
                            for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
                            {
                                for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
                                {
                                    Ball ball = Cell.GetBall(i, j);
                                    if (ball != null)
                                    {
                                        // The wrapped partner is skipped so it survives to be
                                        // converted.
                                        if (selectedBall.colorId == ball.colorId && selectedBall != ball)
                                        {
                                            ball.Blow();
                                        }
                                    }
                                }
                            }
                            // Clears the partner's matrix entry to 0 before it changes type.
                            FieldChecker.matrix[(int) selectedBall.position.x][(int) selectedBall.position.y] = 0;
                            selectedBall = selectedBall.ChangeType(type);
                            FieldChecker.checkThreeInLine(true, false, false);
                            // blowedAlready is set before the pair is activated, so neither bomb's
                            // Blow can run a solo sweep afterwards.
                            blowedAlready = true;
                            selectedBall.activate();
                            activate();
                            Remove();
                        },
                        0.5f);
                    combined = BREAK_CHECKING;
                    break;
                // Two bombs sweep the whole board. Every cell gets a staggered spall, and the
                // spall hits the blocker instead of the ball when the cell has a blocker and is
                // not whole.
                case Type.BOMB:
                    blowed = true;
                    activated = true;
                    animationPlaying = true;
                    // The board state stays SWAPPING during the sweep, and each spall sets it to
                    // FALLING when it lands.
                    Globals.state = GameState.SWAPPING;
                    Globals.bombBlowing = true;
                    SoundCollection.PlaySound("sound_mix_color_color");
                    
                    // Grows by one per target, so spall n leaves at n * 0.05 s. With 64 targets
                    // the last one leaves at 3.2 s and cleanup runs at 3.7 s.
                    float delay = 0;
                    
                    for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
                    {
                        // Inside each column the rows are walked from the highest index down, so
                        // the sweep moves column by column.
                        for (int j = GameConfig.FIELD_SIZE - 1; j >= 0; j--)
                        {
							FieldObject target = null;
                            Ball ball = Cell.GetBall(i, j);
                            if (ball != null)
                            {
                                if (ball != this)
                                {
									target = ball;
                                }
                            }
                            Blocker blocker = Cell.GetBlocker(i, j);
                            if (blocker != null)
                            {
                                if (!Cell.GetCell(i, j).isWhole)
                                {
									target = blocker;
                                }
                            }
							
							// Cells with neither a ball nor an eligible blocker add no delay.
							if (target != null) {
                                delay += 1;
								SimpleTimer.SetTimeout<FieldObject, bool>(createAnimation, delay*0.05f, target, true);
							}
						}
                    }

                    selectedBall.activate();
                    ((BallBomb) selectedBall).blowedInCombination = true;
                    blowedInCombination = true;
                    // Waits for the last spall to leave (delay * 0.05 s) plus its 0.5 s flight,
                    // then removes both bombs and clears Globals.bombBlowing.
                    SimpleTimer.SetTimeout(() =>
                        {
                            activate();
                            Remove();
                            selectedBall.activate();
                            selectedBall.Remove();
                            blowedAlready = true;
                            Globals.bombBlowing = false;
                        },
                        delay*0.05f +0.5f);
                    combined = COMBINATED;
                    break;
                // With a striped ball, every other ball of that colour becomes striped and is
                // activated.
                case Type.STRIPPED:
                    blowed = true;
                    activated = true;
                    animationPlaying = true;
                    SoundCollection.PlaySound("sound_mix_color_stripes");
                    // Captured by the timer below and flipped for each matching ball, so matches
                    // alternate between the two stripe directions in scan order.
                    bool isHorizontal = false;
                    // This pass only launches spalls toward matching balls that are not already of
                    // the partner's type.
                    for (int j = GameConfig.FIELD_SIZE - 1; j >= 0; j--)
                    {
                        for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
                        {
                            Ball ball = Cell.GetBall(i, j);
                            if (ball != null)
                            {
                                if (ball != selectedBall)
                                {
                                    if (ball.colorId == selectedBall.colorId)
                                    {
                                        if (ball.type != selectedBall.type)
                                        {
                                            createAnimation(ball);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    blowedInCombination = true;
                    SimpleTimer.SetTimeout(() =>
                        {
                            for (int j = GameConfig.FIELD_SIZE - 1; j >= 0; j--)
                            {
                                for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
                                {
                                    Ball ball = Cell.GetBall(i, j);
                                    if (ball != null)
                                    {
                                        if (ball != selectedBall && ball.colorId == selectedBall.colorId)
                                        {
                                            // Flips even for balls that already have the partner's
                                            // type, so the alternation follows scan order over all
                                            // matches.
                                            isHorizontal = !isHorizontal;
                                            if (ball.type != selectedBall.type)
                                            {
                                                // A blocker on the cell is blown before the ball
                                                // underneath changes type.
                                                if (Cell.GetCell(i, j).isBlocked)
                                                {
                                                    Cell.GetBlocker(i, j).Blow();
                                                }
                                                ball = ball.ChangeType(Type.STRIPPED, isHorizontal);
                                            }
                                            ball.activate();
                                        }
                                    }
                                }
                            }
                            // Both the bomb's cell and the partner's cell are marked 1 before
                            // activation.
                            FieldChecker.matrix[(int) position.x][(int) position.y] = 1;
                            FieldChecker.matrix[(int) selectedBall.position.x][(int) selectedBall.position.y] = 1;
                            activate();
                            selectedBall.activate();
                            blowedAlready = true;
                            Globals.field.DeselectBalls();
                            // Removal of both pieces and the recheck wait another 1 s after
                            // activation.
                            SimpleTimer.SetTimeout(() =>
                                {
                                    Remove();
                                    selectedBall.Remove();
                                    FieldChecker.checkThreeInLine(true, false, false);
                                },
                                1f);
                        },
                        0.5f);
                    combined = BREAK_CHECKING;
                    break;
            }
        }
        return combined;
    }

    /// <summary>
    /// Turns each match of five or more into a bomb, then drops that match from the list. The bomb
    /// goes on the swapped ball if it is in the line and plain. If the swapped ball in the line is
    /// special, the bomb goes on index 4; a line with neither swapped ball gets it on index 2.
    /// </summary>
    public static void CheckCreation(List<List<Ball>> combinations, Ball selectedBall1, Ball selectedBall2)
    {
        Ball ball = null;
        for (int i = 0; i < combinations.Count; i++)
        {
            if (combinations[i].Count >= 5)
            {
                int index = combinations[i].IndexOf(selectedBall1) != -1
                    ? combinations[i].IndexOf(selectedBall1)
                    : combinations[i].IndexOf(selectedBall2);
                if (index != -1)
                {
                    if (combinations[i][index].type == Type.SIMPLE)
                    {
                        ball = combinations[i][index];
                    }
                    else
                    {
                        ball = combinations[i][4];
                    }
                }
                else
                {
                    ball = combinations[i][2];
                }
                // A special piece chosen as the bomb spot fires its own effect before it is
                // replaced.
                if (ball.type != Type.SIMPLE)
                {
                    ball.Blow();
                }
                BallBomb bomb = (BallBomb)ball.ChangeType(Type.BOMB);
                Scores.ShowScore(scoresForCombination, true, true, bomb, combinations[i]);
                // Stepping i back keeps the loop from skipping the entry that slides into slot i.
                // With matches of 4, 5 and 3, removing the 5 at i = 1 moves the 3 to index 1,
                // which the next pass reads.
                combinations.RemoveAt(i);
                i -= 1;
            }
        }
    }

    /// <summary>
    /// Launches one spall sprite from the bomb to objectTo over 0.5 s, rotated to 180 minus the
    /// Atan2 angle in degrees. On arrival the target gets BOMB as its blower. With fromBomb set,
    /// the target is also blown and, unless it is a bomb or wrapped ball, removed.
    /// </summary>
    private void createAnimation(FieldObject objectTo, bool fromBomb = false)
    {
        spallsCount += 1;
        CustomAnimation anim = CustomAnimation.Create(x, y, blowAnimation);
        float angle = Mathf.Atan2((objectTo.y - anim.y), (objectTo.x - anim.x)) * Mathf.Rad2Deg;
        anim.rotation = 180f - angle;
        SimpleTween.TweenTo(anim, new Vector2(objectTo.x, objectTo.y), 0.5f, () => {
			objectTo.blower = Ball.Type.BOMB;
			
            if (fromBomb && !objectTo.destroyed)
            {
                objectTo.Blow();
				if (objectTo is Ball)
				{
					Ball objectToBall = (Ball)objectTo;
					if (objectToBall != null) {
						if (objectToBall.type != Ball.Type.BOMB && objectToBall.type != Ball.Type.WRAPPED) {
							objectToBall.Remove();
						}
					}
				}
                // Set only by spalls that destroy their target, so the board moves to FALLING
                // after each hit.
                Globals.state = GameState.FALLING;
            }
            spallsCount--;
            // The last spall to land clears the shared animationPlaying flag.
            if(spallsCount == 0)
            {
                animationPlaying = false;
            }
            anim.DestroyObject();

        }, null);
    }

    /// <summary>
    /// The colorId argument is replaced by a random id from 100 to 99999, since Random.Range with
    /// ints excludes its upper bound.
    /// </summary>
    public static BallBomb CreateBallBomb(float x, float y, int colorId)
    {
        BallBomb newBall = FieldObject.Create<BallBomb>(x, y, GameConfig.BALL_BOMB_GRAPHIC, "ballBomb", Globals.field.ballsContainer);
        colorId = UnityEngine.Random.Range(100, 100000);
        newBall.initialize(colorId);
        return newBall;
    }
}

/*
 * Runs the board-watching loop for the match-three field: every 0.3 s it checks whether the
 * falling pieces have filled every cell, and when they have it switches the game to IDLE and hands
 * the board to FieldChecker.checkThreeInLine. It also keeps a 3 s timer that repeatedly looks for
 * a legal move, highlighting the first one found as a hint. When no move exists it runs a timed
 * shuffle: balls fly to random points, then after 1 s they are swapped among unblocked cells, and
 * after another 2 s they land and the board is checked again. The shuffeling flag and
 * Globals.state keep the move search idle while a shuffle is under way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FieldAnalyzer : MonoBehaviour
{

    /// <summary>
    /// Pending hint-search timer; validateField only schedules a new one when this is null or
    /// already complete, and DestroyObject cancels it.
    /// </summary>
    public SimpleTimer timer;

    public bool sss = false;

    /// <summary>
    /// True from shuffleField until NoMovesFinish, so checkPossibleMoves returns at once during the
    /// shuffle animation.
    /// </summary>
    private bool shuffeling = false;

    /// <summary>
    /// Balls highlighted as the current hint; a new list is made at the start of each
    /// checkPossibleMoves pass.
    /// </summary>
    public List<Ball> hintingBalls = new List<Ball>();
    void Start()
    {
        StartCoroutine(StartValidate());

    }
    /// <summary>
    /// Polls for the object's whole lifetime; the loop never ends on its own.
    /// </summary>
    IEnumerator StartValidate()
    {
        while (true)
        {
            validateField();
            yield return new WaitForSeconds(.3f);
        }
    }

    /// <summary>
    /// Only while the state is FALLING does it test whether the board has settled; the hint timer
    /// check below runs on every poll, whatever the state.
    /// </summary>
    public void validateField()
    {
        if (Globals.state == GameState.FALLING)
        {
            // A grid that is not yet FIELD_SIZE by FIELD_SIZE is treated as unsettled, and the
            // check is retried on the next poll.
            if (Globals.field.cells.Count != GameConfig.FIELD_SIZE)
            {
                return;
            }
            for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
            {
                if (Globals.field.cells[i].Count != GameConfig.FIELD_SIZE)
                {
                    return;
                }
                for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
                {
                    // Any cell that is not full means pieces are still falling, so the state stays
                    // FALLING.
                    if (!Globals.field.cells[i][j].isFull())
                    {
                        return;
                    }
                }
            }

            Globals.state = GameState.IDLE;
            GameEvents.OnAllBallsFelldown();
            // Random.Range with int arguments excludes the upper bound, so this plays one of
            // sound_land1 to sound_land4.
            SoundControl.playSound("sound_land" + Random.Range(1, 5));
            // Must come after the switch to IDLE; checkThreeInLine then decides whether balls are
            // removed or the move ends.
            FieldChecker.checkThreeInLine(false);
        }
        if (timer == null || timer.complete)
        {
            timer = SimpleTimer.SetTimeout(checkPossibleMoves, 3f);
        }
    }

    /// <summary>
    /// Tests whether moving ball into cell (i, j) would give three in a row along one line:
    /// vertical false scans the second index, true scans the first. On success it adds the three
    /// balls to hintingBalls and highlights them.
    /// </summary>
    private bool checkMatching(int i, int j, Ball ball, bool vertical = false)
    {
        List<Cell> cells = new List<Cell>();
        if (ball == null)
        {
            return false;
        }
        if (Cell.GetCell(i, j).isBlocked == true)
        {
            return false;
        }
        if (Cell.GetBall(i, j) == null)
        {
            return false;
        }
        if (Cell.GetCell(ball.position.x, ball.position.y).isBlocked == true)
        {
            return false;
        }
        Cell c2 = null;
        // Looks for two neighbours in a row at offsets -2, -1, +1, +2, skipping the target itself.
        // Offsets -1 and +1 therefore count as adjacent, e.g. same colours at -1 and +1 give a
        // count of 2 at n = +1. Colours at -2 and -1 stop the loop at n = -1.
        for (int n = -2; n <= 2; n++)
        {
            if (n == 0) continue;
            if (vertical == false)
            {
                c2 = Cell.GetCell(i, j + n);
            }
            else
            {
                c2 = Cell.GetCell(i + n, j);
            }
            if (c2 != null)
            {
                // An empty cell breaks the run, so the count starts again.
                if (c2.ball == null)
                {
                    cells = new List<Cell>();
                    continue;
                }
                // Only ordinary colours (colorId up to BALLS_COUNT) can match. The moving ball's
                // own cell resets the run, so it cannot be counted as its own partner.
                if (ball.colorId <= GameConfig.BALLS_COUNT && c2.ball.colorId == ball.colorId && c2.ball != ball && c2.isBlocked == false)
                {
                    cells.Add(c2);
                }
                else
                {
                    cells = new List<Cell>();
                }
            }

            if (cells.Count == 2)
            {
                break;
            }
        }
        if (cells.Count == 2)
        {
            hintingBalls.Add(ball);
            hintingBalls.Add(cells[0].ball);
            hintingBalls.Add(cells[1].ball);
            for (int g = 0; g < hintingBalls.Count; g++)
            {
                hintingBalls[g].Hightlight();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Hint search for special pieces: the ball at (i, j) forms a move with an unblocked direct
    /// neighbour when either one is a COCONUT or BOMB, or when both are WRAPPED or STRIPPED in any
    /// mix.
    /// </summary>
    private bool checkMatchingSpecial(int i, int j, bool vertical)
    {
        List<Cell> cells = new List<Cell>();
        Ball b = Cell.GetCell(i, j).ball;
        if (b == null)
        {
            return false;
        }
        if (Cell.GetCell(i, j).isBlocked == true)
        {
            return false;
        }
        if (Cell.GetBall(i, j) == null)
        {
            return false;
        }
        Cell c2 = null;
        for (int n = -1; n <= 1; n++)
        {
            if (n == 0) continue;
            if (vertical == false)
            {
                c2 = Cell.GetCell(i, j + n);
            }
            else
            {
                c2 = Cell.GetCell(i + n, j);
            }
            if (c2 != null)
            {
                if (c2.ball == null)
                {
                    cells = new List<Cell>();
                    continue;
                }
                // A coconut or bomb on either side pairs with any neighbouring ball, whatever its
                // colour or type.
                if (b.type == Ball.Type.COCONUT || b.type == Ball.Type.BOMB || c2.ball.type == Ball.Type.COCONUT || c2.ball.type == Ball.Type.BOMB)
                {
                    if (c2.ball != b && c2.isBlocked == false)
                    {
                        cells.Add(c2);
                    }
                    else
                    {
                        cells = new List<Cell>();
                    }
                }
                else
                {
                    if ((b.type == Ball.Type.WRAPPED && c2.ball.type == Ball.Type.WRAPPED) ||
                        (b.type == Ball.Type.WRAPPED && c2.ball.type == Ball.Type.STRIPPED) ||
                        (b.type == Ball.Type.STRIPPED && c2.ball.type == Ball.Type.WRAPPED) ||
                        (b.type == Ball.Type.STRIPPED && c2.ball.type == Ball.Type.STRIPPED))
                    {
                        if (c2.ball != b && c2.isBlocked == false)
                        {
                            cells.Add(c2);
                        }
                    }
                    else
                    {
                        cells = new List<Cell>();
                    }
                }
            }

            if (cells.Count == 1)
            {
                break;
            }
        }
        if (cells.Count == 1)
        {
            hintingBalls.Add(b);
            hintingBalls.Add(cells[0].ball);
            for (int g = 0; g < hintingBalls.Count; g++)
            {
                hintingBalls[g].Hightlight();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Searches cells in row-major order and stops at the first possible move. Each cell is tried
    /// with every neighbour moved into it, scanning both lines, and then with the special-piece
    /// pairs. If none is found it shuffles.
    /// </summary>
    public void checkPossibleMoves()
    {
        // Rescheduled before the early return, so the search keeps repeating every 3 s even while
        // the board is busy or the game is ending.
        timer = SimpleTimer.SetTimeout(checkPossibleMoves, 3f);
        if (Globals.state != GameState.IDLE || shuffeling || Globals.endGameInitialized || Globals.gameEndingStarted)
        {
            return;
        }
        int i = 0;
        int j = 0;
        hintingBalls = new List<Ball>();
        for (i = 0; i < GameConfig.FIELD_SIZE; i++)
        {
            for (j = 0; j < GameConfig.FIELD_SIZE; j++)
            {
                // These first four tries scan across the direction of the move, e.g. the ball from
                // (i+1, j) is tested against the second-index line through (i, j).
                if (checkMatching(i, j, Cell.GetBall(i + 1, j)) == true)
                {
                    return;
                }
                if (checkMatching(i, j, Cell.GetBall(i - 1, j)) == true)
                {
                    return;
                }
                if (checkMatching(i, j, Cell.GetBall(i, j + 1), true) == true)
                {
                    return;
                }
                if (checkMatching(i, j, Cell.GetBall(i, j - 1), true) == true)
                {
                    return;
                }
                // These four scan along the direction of the move, so only the two cells beyond
                // the target on the far side can complete the line.
                if (checkMatching(i, j, Cell.GetBall(i + 1, j), true) == true)
                {
                    return;
                }
                if (checkMatching(i, j, Cell.GetBall(i - 1, j), true) == true)
                {
                    return;
                }
                if (checkMatching(i, j, Cell.GetBall(i, j + 1)) == true)
                {
                    return;
                }
                if (checkMatching(i, j, Cell.GetBall(i, j - 1)) == true)
                {
                    return;
                }
                if (checkMatchingSpecial(i, j, true) == true)
                {
                    return;
                }
                if (checkMatchingSpecial(i, j, false) == true)
                {
                    return;
                }
            }
        }
        shuffleField();
    }

    /// <summary>
    /// Starts the shuffle: only unblocked cells that hold a ball take part. Those balls are sent to
    /// random points and raised to z -5 so they draw in front while moving.
    /// </summary>
    private void shuffleField()
    {
        shuffeling = true;
        Globals.state = GameState.SHUFFELING;
        for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
        {
            for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
            {
                Ball b = Cell.GetBall(i, j);
                Cell c = Cell.GetCell(i, j);
                if (b != null && !c.isBlocked)
                {
                    // Random point within radius 50 of a centre worked out from the field's total
                    // width and height in cell sizes.
                    b.destinationPoint = GeometryUtils.GetRandommPointInCircle(50, GameConfig.FIELD_SIZE * GameConfig.CELL_SIZE_X / 2f - GameConfig.CELL_SIZE_X / 2, GameConfig.FIELD_SIZE * GameConfig.CELL_SIZE_Y / 2f + GameConfig.CELL_SIZE_Y / 2);
                    b.state = Ball.State.SHUFFELING;
                    b.z = -5;
                }
            }
        }
        SimpleTimer.SetTimeout(setRandomPositions, 1f);
    }

    /// <summary>
    /// Swaps balls between random pairs of occupied, unblocked cells until 81 swaps have succeeded.
    /// Draws that hit an empty or blocked cell are retried and do not count, and a cell drawn twice
    /// counts as a swap with itself.
    /// </summary>
    public void setRandomPositions()
    {
        int n = 81;
        while (n > 0)
        {
            int x1 = Random.Range(0, GameConfig.FIELD_SIZE);
            int y1 = Random.Range(0, GameConfig.FIELD_SIZE);
            int x2 = Random.Range(0, GameConfig.FIELD_SIZE);
            int y2 = Random.Range(0, GameConfig.FIELD_SIZE);
            Cell c1 = Cell.GetCell(x1, y1);
            Cell c2 = Cell.GetCell(x2, y2);
            if (c1.ball != null && c2.ball != null && !c1.isBlocked && !c2.isBlocked)
            {
                Ball b = c1.ball;
                c1.ball = c2.ball;
                c2.ball = b;
                n--;
            }
        }
        // Swapping only changed cell.ball, so each ball's back reference and its target position
        // are rebuilt from the cell that now holds it.
        for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
        {
            for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
            {
                Cell c = Cell.GetCell(i, j);
                if (c.ball != null)
                {
                    c.ball.cell = c;
                    c.ball.destinationPoint = new Vector2(c.x, c.y);
                }
            }
        }
        SimpleTimer.SetTimeout(NoMovesFinish, 2f);
    }

    /// <summary>
    /// Ends the shuffle by putting balls back to z 0 and returning to IDLE. It then resolves any
    /// lines the shuffle created and searches for a move again, which shuffles once more if there
    /// is still none; the pending search is cancelled first, so one search chain goes on.
    /// </summary>
    public void NoMovesFinish()
    {
        for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
        {
            for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
            {
                Cell c = Cell.GetCell(i, j);
                if (c.ball != null)
                {
                    c.ball.z = 0;
                }
            }
        }
        shuffeling = false;
        Globals.state = GameState.IDLE;
        FieldChecker.checkThreeInLine(false);
        SimpleTimer.RemoveTimer(timer);
        checkPossibleMoves();
    }
    /// <summary>
    /// Cancels the pending hint search so it does not fire after this object is gone.
    /// </summary>
    internal void DestroyObject()
    {
        SimpleTimer.RemoveTimer(timer);
    }
}

/*
 * Resolves the board after pieces settle or after a swap by calling checkThreeInLine. That method
 * first fires any activated balls and special-pair combinations. It then scans for runs of three
 * or more balls of one ordinary colour, first along the second index and then along the first.
 * Found runs are marked in the static matrix and flagged on the balls, passed to the special-piece
 * creation checks and scored. The result decides the field's next step: finish or cancel a swap,
 * or remove balls or end the move. checkCell measures a run and setMatrix marks it; the print
 * methods log the board for debugging.
 */
using System;
using System.Collections.Generic;

public class FieldChecker
{

    /// <summary>
    /// Cleared at the start of every checkThreeInLine; if it reads Ball.BREAK_CHECKING after the
    /// activated balls blow, the check stops and the game goes BUSY.
    /// </summary>
    public static string currentState;

    private static int linesCount = 0;

    /// <summary>
    /// Per-cell marks where 1 means the ball is part of a found line. It is shared between calls
    /// and copied back to Globals.field.matrix at the end.
    /// </summary>
    public static int[][] matrix = null;
    /// <summary>
    /// fromSwapBalls picks the outcome calls (swap finish or cancel versus remove or move end).
    /// With updateMatrix false, marks left from an earlier call are kept and count as a find.
    /// ignoreActivated skips blowing activated balls.
    /// </summary>
    public static void checkThreeInLine(bool fromSwapBalls, bool updateMatrix = true, bool ignoreActivated = false)
    {
        bool found = false;
        if (matrix == null)
        {
            matrix = Globals.field.matrix;
        }
        if (updateMatrix)
        {
            matrix = new int[GameConfig.FIELD_SIZE][];
            for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
            {
                matrix[i] = new int[GameConfig.FIELD_SIZE];
                for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
                {
                    matrix[i][j] = 0;
                }
            }
        }
        else
        {
            // Existing marks mean balls are already queued for removal, so the call must not end
            // as "nothing found".
            for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
            {
                for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
                {

                    if (matrix[i][j] != 0)
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    break;
                }
            }
        }
        Ball ball1 = Globals.field.selectedBall1;
        Ball ball2 = Globals.field.selectedBall2;
        int result = 0;
        int colorId = 0;

        currentState = string.Empty;

        BallBomb.blowedAlready = false;

        // Each activated ball blows immediately, with no delay, and counts as a find.
        if (!ignoreActivated)
        {
            for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
            {
                for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
                {
                    Ball b = Cell.GetBall(i, j);
                    if (b != null && b.activated == true)
                    {
                        b.blowDelay = false;
                        found = true;
                        b.Blow();
                    }
                }
            }
        }
        if (currentState == Ball.BREAK_CHECKING)
        {
            Globals.state = GameState.BUSY;
            return;
        }

        // A swapped pair is checked in both orders; either direction can report a combination or
        // stop the check.
        if (ball1 != null && ball2 != null && !BoosterSwap.activated)
        {
            string s = ball1.checkCombination(ball2);
            if (s == Ball.COMBINATED)
            {
                found = true;
            }
            if (s == Ball.BREAK_CHECKING)
            {
                Globals.state = GameState.BUSY;
                return;
            }
            s = ball2.checkCombination(ball1);
            if (s == Ball.COMBINATED)
            {
                found = true;
            }
            if (s == Ball.BREAK_CHECKING)
            {
                Globals.state = GameState.BUSY;
                return;
            }
        }

        List<List<Ball>> specialBalls = new List<List<Ball>>();
        for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
        {
            int j = 0;
            // Jumps ahead by the run length so a run is only counted once from its first ball. For
            // example, colours A A A B starting at j 0 give a result of 3, and the scan resumes at
            // j 3. Empty or non-ordinary cells advance by one.
            while (j < GameConfig.FIELD_SIZE)
            {
                Ball ball = Cell.GetBall(i, j);
                if (ball != null && ball.colorId <= GameConfig.BALLS_COUNT)
                {
                    colorId = ball.colorId;
                    result = checkCell(i, j, colorId, true);
                    if (result >= 3)
                    {
                        found = true;
                        linesCount++;

                        // The run length from checkCell is passed on, so setMatrix marks exactly the
                        // run that checkCell measured.
                        specialBalls.Add(setMatrix(i, j, colorId, result, true));

                    }
                }
                else
                {
                    result = 1;
                }
                j = j + result;
            }
        }

        // The same scan along the first index; a ball at a crossing ends up in two run lists.
        for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
        {
            int i = 0;
            while (i < GameConfig.FIELD_SIZE)
            {
                Ball ball = Cell.GetBall(i, j);
                if (ball != null && ball.colorId <= GameConfig.BALLS_COUNT)
                {
                    colorId = ball.colorId;
                    result = checkCell(i, j, colorId, false);
                    if (result >= 3)
                    {
                        found = true;
                        linesCount++;

                        specialBalls.Add(setMatrix(i, j, colorId, result, false));
                    }
                }
                else
                {
                    result = 1;
                }
                i = i + result;
            }
        }


        //mark all special balls
        BallBomb.CheckCreation(specialBalls, ball1, ball2);
        BallWrapped.CheckCreation(specialBalls, ball1, ball2);
        BallStripped.CheckCreation(specialBalls, ball1, ball2);

        // Scores runs that still hold exactly three balls after the creation checks, showing the
        // score at the middle ball unless it has already blown.
        for (int i = 0; i < specialBalls.Count; i++)
        {
            if (specialBalls[i].Count == 3)
            {
                if (!specialBalls[i][1].blowed)
                {
                    Scores.ShowScore(GameConfig.SCORES_COUNT_FOR_BALL, true, true, specialBalls[i][1], specialBalls[i], false);
                }
            }
        }


        Globals.field.matrix = matrix;
        // No line, combination or pending mark found: a swap is undone, otherwise the move ends.
        if (!found)
        {
            if (fromSwapBalls)
            {
                Globals.field.CancelSwapBalls();
            }
            else
            {
                Globals.field.MoveEnd();
            }
        }
        else
        {
            if (fromSwapBalls)
            {
                Globals.field.FinishSwapBalls();
            }
            else
            {
                Globals.field.RemoveBalls();
            }
        }
    }

    /// <summary>
    /// Counts consecutive balls of colour colorId starting at (ipos, jpos) and moving forward.
    /// vertical true walks the second index and false walks the first. The start ball counts, so a
    /// matching start gives at least 1. The count stops at an empty cell, a different colour or the
    /// board edge.
    /// </summary>
    static int checkCell(int ipos, int jpos, int colorId, bool vertical = false)
    {
        int counter = 0;
        if (vertical == false)
        {
            for (int i = 0; ipos + i < GameConfig.FIELD_SIZE; i++)
            {
                Ball ball = Cell.GetBall(ipos + i, jpos);
                if (ball == null || ball.colorId != colorId)
                {
                    return counter;
                }
                else
                {
                    counter++;
                }
            }
        }
        else
        {
            for (int j = 0; jpos + j < GameConfig.FIELD_SIZE; j++)
            {
                Ball ball = Cell.GetBall(ipos, jpos + j);
                if (ball == null || ball.colorId != colorId)
                {
                    return counter;
                }
                else
                {
                    counter++;
                }
            }
        }

        return counter;
    }

    /// <summary>
    /// Marks count cells from (ipos, jpos) in the same direction as checkCell. Each ball is flagged
    /// inLine and given its direction, and the balls are returned in order from the start.
    /// </summary>
    static List<Ball> setMatrix(int ipos, int jpos, int colorId, int count, bool vertical = false)
    {
        List<Ball> balls = new List<Ball>();
        for (int i = 0; i < count; i++)
        {
            if (vertical == false)
            {
                Ball ball = Cell.GetBall(ipos + i, jpos);
                matrix[ipos + i][jpos] = 1;
                ball.inLine = true;
                ball.inVerticalLine = false;
                balls.Add(ball);
            }
            else
            {
                Ball ball = Cell.GetBall(ipos, jpos + i);
                matrix[ipos][jpos + i] = 1;
                ball.inLine = true;
                ball.inVerticalLine = true;
                balls.Add(ball);
            }

        }
        return balls;
    }

    /// <summary>
    /// Logs colour ids row by row; empty cells are skipped, so rows with gaps print shorter.
    /// </summary>
    public static void printField()
    {
        string text = string.Empty;
        for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
        {
            text += "\r\n";
            for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
            {
                if (Cell.GetBall(i, j) != null)
                {
                    text += Cell.GetBall(i, j).colorId;
                }
            }
        }
        UnityEngine.Debug.Log(text);
    }

    /// <summary>
    /// Logs the given matrix, or the shared one when none is passed, one row per line.
    /// </summary>
    public static void printMatrix(int[][] mat = null)
    {
        string text = string.Empty;
        if (mat == null)
        {
            mat = matrix;
        }
        for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
        {
            text += "\r\n";
            for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
            {
                text += mat[i][j];
            }
        }

        UnityEngine.Debug.Log(text);
    }
}

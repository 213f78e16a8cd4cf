/*
 * What the board is doing. FALLING: pieces are moving into empty cells (FieldAnalyzer waits for
 * every cell to fill); IDLE: the board has settled; WAITING: the player is pressing a piece or the
 * move has just ended; SWAPPING: two pieces are changing places; BUSY: a special effect runs on
 * timers; SHUFFELING: the pieces are being mixed because no move is left.
 */
public enum GameState
{
	IDLE,
	FALLING,
	WAITING,
	SWAPPING,
	BUSY,
	SHUFFELING,
}

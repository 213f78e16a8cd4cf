/*
 * Board and game constants. Pieces stand CELL_SIZE_X by CELL_SIZE_Y pixels apart; cell (i, j) sits
 * at pixel x = i * CELL_SIZE_X, y = (FIELD_SIZE - j) * CELL_SIZE_Y, y growing downwards. Graphics
 * are paths under Resources. BALLS_COUNT is set from the level by Generator.
 */
public class GameConfig
{
	public const int FIELD_SIZE = 9;
	public const int CELL_SIZE_X = 80;
	public const int CELL_SIZE_Y = 80;
	public static int BALLS_COUNT = 6;
	/// <summary>
	/// Colours in the piece sprite tables.
	/// </summary>
	public const int COLORS_COUNT = 6;
	/// <summary>
	/// Speeds in pixels a second; a moving piece gains BALL_ACCELEARATION each frame.
	/// </summary>
	public const float BALL_ACCELEARATION = 100f;
	public const float BALL_MAX_SPEED = 1500f;
	public const int SCORES_COUNT_FOR_BALL = 20;
	public const int SCORES_TIME_BOMB = 100;
	public const int LEVELS_COUNT = 10;
	/// <summary>
	/// Seconds to get one life back.
	/// </summary>
	public const int LIFE_RESTORE_TIME = 1800;

	public const string BALL_SIMPlE_GRAPHIC = "Field/Ball";
	public const string BALL_STRIPPED_GRAPHIC = "Field/BallStripped";
	public const string BALL_WRAPPED_GRAPHIC = "Field/BallWrapped";
	public const string BALL_BOMB_GRAPHIC = "Field/BallBomb";
	public const string BALL_FISH_GRAPHIC = "Field/BallFish";
	public const string BALL_COCONUT_GRAPHIC = "Field/BallCoconut";
	public const string BALL_INGRADIENTS_GRAPHIC = "Field/BallIngradient";
	public const string BALL_TIMEBOMB_GRAPHIC = "Field/BallTimeBomb";
	public const string BLOCKER_CREAM_GRAPHIC = "Field/BlockerCream";
	public const string BLOCKER_HARD = "Field/BlockerHard";
	public const string BLOCKER_MOVER = "Field/BlockerMove";
	public const string BLOCKER_NET_GRAPHIC = "Field/BlockerNet";
	public const string BLOCKER_RESPAWN_GRAPHIC = "Field/BlockerRespawn";
	public const string BLOCKER_WHOLE_GRAPHIC = "Field/BlockerWhole";
	public const string CANDY_ANIMATION = "Field/CandyAnimation";
	public const string CELL_GRAPHIC = "Field/Cell";
	public const string GLASS_GRAPHIC = "Field/Glass";
	public const string TELEPORT_GRAPHIC = "Field/Teleport";
	public const string CUSTOM_ANIMATION = "Field/CustomAnimation";
	public const string SELECTION_GRAPHIC = "Field/Selection";
}

/*
 * Game-wide state shared by the board and the screens. Setting state raises
 * GameEvents.OnStateChange when the value changes.
 */
public class Globals
{
	public static Field field;
	/// <summary>
	/// Seeded by Generator.GenerateField, so the same key gives the same board and new pieces.
	/// </summary>
	public static MTRandom rand;
	public static bool inputBlocked = false;
	public static bool bombBlowing = false;
	public static bool endGameInitialized = false;
	public static bool gameEndingStarted = false;
	/// <summary>
	/// True once the board of the level being played is built.
	/// </summary>
	public static bool initialized = false;
	/// <summary>
	/// Pieces still travelling in a swap.
	/// </summary>
	public static int activeBallsCount = 0;
	/// <summary>
	/// The place reported with analytics events.
	/// </summary>
	public static string gameType = "map";

	private static GameState _state = GameState.IDLE;
	public static GameState state
	{
		get
		{
			return _state;
		}
		set
		{
			if (_state == value) return;
			_state = value;
			GameEvents.OnStateChange();
		}
	}
}

/*
 * The in-game panel of the portrait layout; it works as MainGame does.
 */
public class MainGameVertical : MainGame
{
	private static MainGameVertical _instance;

	public static new MainGameVertical Instance
	{
		get { return _instance; }
	}

	protected override bool landscape
	{
		get { return false; }
	}

	protected override void Awake()
	{
		_instance = this;
		GameEvents.OnScreenSizeChanged += OnScreenSizeChanged;
		foreach (Booster booster in Booster.list)
			if (!booster.beforeGame)
				booster.item2 = BoosterItem.Find(transform, booster);
	}
}

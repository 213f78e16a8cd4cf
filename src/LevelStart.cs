/*
 * The dialog before a level: InitInfo makes the level Level.current and shows its number, goal
 * and moves, with the best score in the HighScores panel beside it. Play, with a life left, hides
 * the dialog and the map and starts the level: the goal, a new field filled from
 * Generator.GenerateField(Level.current.key) by Filler.FillField, and the FieldAnalyzer that
 * watches it. Without lives GetMoreLives opens instead. Its booster menu holds a BoosterItem for
 * each kind taken before a level; Play activates the chosen ones.
 */
using UnityEngine.UI;

public class LevelStart : Dialog
{
	private static LevelStart _instance;
	public Text tf_title;
	public Text tf_task;
	public Text tf_moves;
	public Button buttonPlay;
	public Text tf_buttonPlay;

	public static LevelStart Instance
	{
		get
		{
			if (_instance == null) SetInstance(out _instance);
			return _instance;
		}
	}

	public override void Awake()
	{
		_instance = this;
		buttonClose = transform.FindChild("buttonClose").GetComponent<Button>();
		buttonPlay.onClick.AddListener(Play);
		base.Awake();
		// The booster menu: a button for each kind taken before a level.
		foreach (Booster booster in Booster.list)
			if (booster.beforeGame)
				booster.item = BoosterItem.Find(transform, booster);

		GameEvents.OnLocanizationChanged += UpdateLocalization;
		UpdateLocalization();
	}

	public void UpdateLocalization()
	{
		tf_buttonPlay.text = Localization.t("button_play");
	}

	public void InitInfo(int level)
	{
		Level.current = Level.Load(level);
		tf_title.text = Localization.t("level_start_title", level);
		tf_task.text = Localization.t(Level.current.taskType == TaskManager.Type.SCORES ? "task_scores" : "task_collect_items", Level.current.target);
		tf_moves.text = Localization.t("moves", Level.current.moves);
		foreach (Booster booster in Booster.list)
			booster.ShowCount();
		DialogManager.ShowDialog(this);
		HighScores.Instance.InitInfo();
	}

	void Play()
	{
		SoundCollection.PlaySound("sound_click_button");
		if (Main.user.lives <= 0)
		{
			EventAnalysis.NoLives();
			GetMoreLives.Instance.InitInfo();
			return;
		}
		DialogManager.HideDialog(this);
		foreach (Booster booster in Booster.list)
			if (booster.beforeGame && booster.item.chosen)
			{
				booster.item.chosen = false;
				booster.activate();
			}
		EventAnalysis.flurryController.Events(EventAnalysis._Play_Level, "level", Level.current.id.ToString());
		TaskManager.Create(Level.current);
		Globals.inputBlocked = false;
		Globals.gameType = "game";
		Globals.field = Field.Create();
		Globals.field.StartCoroutine(Filler.FillField(Generator.GenerateField(Level.current.key)));
		StatusBar.Instance.HideMap();
		Globals.field.gameObject.AddComponent<FieldAnalyzer>();
		GameEvents.OnGameInitialized();
		SoundCollection.PlayMusic("music_game");
	}

	public override void OnHide()
	{
		HighScores.Instance.HideThis();
	}
}

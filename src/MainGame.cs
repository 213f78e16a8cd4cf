/*
 * The in-game panel of the landscape layout: level, moves left, score and what is left of the
 * goal, and a button for each booster kind used during a level. It shows only while a level is
 * being played on a landscape screen; MainGameVertical is the portrait one.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainGame : MonoBehaviour
{
	private static MainGame _instance;
	public Text tf_level;
	public Text tf_moves;
	public Text tf_score;
	public Text tf_task;

	public static MainGame Instance
	{
		get { return _instance; }
	}

	protected virtual bool landscape
	{
		get { return true; }
	}

	protected virtual void Awake()
	{
		_instance = this;
		GameEvents.OnScreenSizeChanged += OnScreenSizeChanged;
		foreach (Booster booster in Booster.list)
			if (!booster.beforeGame)
				booster.item = BoosterItem.Find(transform, booster);
	}

	protected void Start()
	{
		OnScreenSizeChanged();
	}

	public void OnScreenSizeChanged()
	{
		gameObject.SetActive(StatusBar.Instance.isGameStarted && (Screen.width > Screen.height) == landscape);
	}

	protected void Update()
	{
		tf_level.text = Localization.t("level_start_title", Level.current.id);
		tf_moves.text = Localization.t("moves", TaskManager.currentTask.moves);
		tf_score.text = Localization.t("score", Scores.total);
		tf_task.text = TaskManager.currentTask.GetDescription();
	}
}

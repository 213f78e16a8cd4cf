/*
 * The last dialog of a won level: its number and score. It comes after every dialog listed in
 * dialogsToClose (BoosterUnlocked) has been closed; closing it leads back to the map.
 */
using System.Collections.Generic;
using UnityEngine.UI;

public class LevelCompleted : Dialog
{
	private static LevelCompleted _instance;
	public Text tf_title;
	public Text tf_score;
	public Button buttonContinue;
	public Text tf_buttonContinue;
	public List<Dialog> dialogsToClose = new List<Dialog>();

	public static LevelCompleted Instance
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
		buttonContinue.onClick.AddListener(Continue);
		base.Awake();

		GameEvents.OnLocanizationChanged += UpdateLocalization;
		UpdateLocalization();
	}

	public void UpdateLocalization()
	{
		tf_buttonContinue.text = Localization.t("button_continue");
	}

	void Continue()
	{
		SoundCollection.PlaySound("sound_click_button");
		DialogManager.HideDialog(this);
	}

	public void InitInfo()
	{
		tf_title.text = Localization.t("level_completed_title", Level.current.id);
		tf_score.text = Localization.t("score", Scores.total);
		DialogManager.ShowDialog(this);
	}

	public override void OnHide()
	{
		StatusBar.Instance.ShowMap();
		Globals.gameType = "map";
		SoundCollection.PlayMusic("music_map");
		EventAnalysis.LevelComplite();
	}
}

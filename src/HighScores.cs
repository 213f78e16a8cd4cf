/*
 * A panel beside the level start screen with the player's best score on the current level (0
 * before the first win). It is not stacked by DialogManager: InitInfo and HideThis switch it on
 * and off, so BoosterOffer can tell from activeSelf whether it was showing.
 */
using UnityEngine.UI;

public class HighScores : Dialog
{
	private static HighScores _instance;
	public Text tf_title;
	public Text tf_score;

	public static HighScores Instance
	{
		get
		{
			if (_instance == null)
			{
				SetInstance(out _instance);
			}
			return _instance;
		}
	}

	public override void Awake()
	{
		_instance = this;

		buttonClose = transform.FindChild("buttonClose").GetComponent<Button>();
		buttonClose.onClick.AddListener(HideThis);
		base.Awake();

		GameEvents.OnLocanizationChanged += UpdateLocalization;
		UpdateLocalization();
	}

	public void UpdateLocalization()
	{
		tf_title.text = Localization.t("popup_high_scores_title");
	}

	public void InitInfo()
	{
		gameObject.SetActive(true);
		int level = Level.current.id;
		tf_score.text = (level <= Main.user.levelsHistory.Count ? Main.user.levelsHistory[level - 1] : 0).ToString();
	}

	public void HideThis()
	{
		gameObject.SetActive(false);
	}
}

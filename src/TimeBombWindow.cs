/*
 * Opens when a time bomb's count runs out: for price coins the bombs get five more moves
 * (GameEvents.AddTimeBombMovies) and the level goes on; closing the window loses the level. While
 * it is open the board takes no input and the level's end check waits.
 */
using UnityEngine.UI;

public class TimeBombWindow : Dialog
{
	private static TimeBombWindow _instance;
	public Text tf_title;
	public Text tf_hint;
	public Text tf_price;
	public Button buttonBuy;
	public Text tf_buttonBuy;
	public int price = 90;
	private bool bought = false;

	public static TimeBombWindow Instance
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
		buttonBuy.onClick.AddListener(Buy);
		base.Awake();

		GameEvents.OnLocanizationChanged += UpdateLocalization;
		UpdateLocalization();
	}

	public void UpdateLocalization()
	{
		tf_hint.text = Localization.t("time_bomb_hint");
		tf_buttonBuy.text = Localization.t("button_buy");
	}

	/// <summary>
	/// Its one caller, the time bomb, passes false for both flags: the bomb went off.
	/// </summary>
	public void InitInfo(bool movesEnded, bool timeEnded)
	{
		tf_title.text = Localization.t("time_bomb_ended_title");
		tf_price.text = price.ToString();
		bought = false;
		TaskManager.currentTask.paused = true;
		Globals.inputBlocked = true;
		EventAnalysis.flurryController.Events(EventAnalysis._PreLoose, "level", Level.current.id.ToString(), "type", "time_bomb");
		DialogManager.ShowDialog(this);
	}

	void Buy()
	{
		SoundCollection.PlaySound("sound_click_button");
		if (Main.user.coins < price)
		{
			Bank.Instance.InitInfo();
			return;
		}
		Main.user.coins -= price;
		bought = true;
		GameEvents.AddTimeBombMovies();
		EventAnalysis.flurryController.Events(EventAnalysis._PlayOn, "level", Level.current.id.ToString());
		DialogManager.HideDialog(this);
	}

	public override void OnHide()
	{
		TaskManager.currentTask.paused = false;
		Globals.inputBlocked = false;
		if (bought)
		{
			TaskManager.currentTask.Check();
		}
		else
		{
			TaskManager.currentTask.Lose();
		}
	}
}

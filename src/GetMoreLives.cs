/*
 * Shows the player's lives and the time to the next one, and gets more: friends are asked for a
 * life (AskForHelp when logged in, the connect prompt otherwise), or, for a player who has never
 * paid, a video gives one life.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A singleton dialog: Instance falls back to SetInstance when Awake has not stored it yet, and
/// InitInfo hides the video button for paying players, fills the labels once through Update and
/// shows the dialog. Update then refreshes the lives and timer every frame while it is active.
/// </summary>
public class GetMoreLives : Dialog
{
	private static GetMoreLives _instance;
	public Text tf_title;
	public Text tf_lives;
	public Text tf_timer;
	public Button buttonAsk;
	public Text tf_buttonAsk;
	public Button buttonAds;
	public Text tf_Ads;

	public static GetMoreLives Instance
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
		buttonAsk.onClick.AddListener(Ask);
		buttonAds.onClick.AddListener(ClickAds);
		base.Awake();

		GameEvents.OnLocanizationChanged += UpdateLocalization;
		UpdateLocalization();
		tf_Ads.text = "Free";
	}

	void Ask()
	{
		SoundCollection.PlaySound("sound_click_button");
		DialogManager.HideDialog(this);
		if (Main.user.isLoggedOn)
			AskForHelp.Instance.InitInfo(Booster.ITEM_GIFT_LIFE);
		else
			AskFriendsNotConnect.Instance.InitInfo(Booster.ITEM_GIFT_LIFE);
	}

	void ClickAds()
	{
		// The last argument is 1 minus the stored "lives_ads" count over COUNT_LIVES_REVIEW, the
		// count defaulting to the full value, so it starts at 0. The float cast keeps the division
		// from truncating: a stored 2 of 3 gives about 0.33.
		EventAnalysis.videoAdsManager.ShowVideo("lives_ads", FreeEditionConfig.COUNT_LIVES_REVIEW, Reward,
			1f - PlayerPrefs.GetInt("lives_ads", FreeEditionConfig.COUNT_LIVES_REVIEW) / (float)FreeEditionConfig.COUNT_LIVES_REVIEW, TypeAds.Test);
	}

	void Reward()
	{
		EventAnalysis.flurryController.Events(EventAnalysis._SHOW_ADS, "type_ads", EventAnalysis.videoAdsManager.currentAds.ToString(),
			"prize", "Lives", "ios", SystemInfo.deviceUniqueIdentifier, "level", (Main.user.levelsHistory.Count + 1).ToString());
		Main.user.lives += 1;
		DialogManager.HideDialog(this);
	}

	void Update()
	{
		tf_lives.text = Main.user.lives.ToString();
		// A null timer shows the max-lives text instead of a countdown.
		tf_timer.text = Main.user.livesTimer != null ? Main.user.livesTimer.GetTimeString("MM:SS") : Localization.t("lives_max");
	}

	public void UpdateLocalization()
	{
		tf_title.text = Localization.t("popup_lives_title");
		tf_buttonAsk.text = Localization.t("button_ask");
	}

	public void InitInfo()
	{
		SoundCollection.PlaySound("sound_click_button");
		buttonAds.gameObject.SetActive(!Main.user.Pays);
		Update();
		DialogManager.ShowDialog(this);
	}
}

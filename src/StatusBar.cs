/*
 * Top bar on the lobby map that shows lives, the lives timer, coins and messages. Its buttons open
 * the related dialogs. Awake finds every child by a fixed name and scales the bar to the screen.
 * Start wires the clicks. Each frame, Update refreshes the counters from Main.user, closes the
 * settings panel when a click lands on other UI, and plays the shop highlight at random intervals.
 * HideMap and ShowMap switch between the map with this bar and the game field.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StatusBar : MonoBehaviour
{
	private static StatusBar _instance;
	public float width;
	public float height;
	public Button buttonDaiilyBonusIdle;

	public Button livesBlock;
	public Button coinsBlock;
	public Button messagesBlock;

	public 	Image settings;
	public 	Button buttonShop;
	public 	Button buttonAddLives;
	public 	Button buttonAddCoins;
	public 	Button buttonMessages;

	public 	GameObject buttonMoreGame;
	public 	Button buttonSettings;

	public 	Text textFieldLivesCount;
	public 	Text textFieldTimer;
	public 	Text textFieldCoins;
	public 	Text textFieldMessages;

	public 	Image soundSettingsOff;
	public SoundSettings soundSettings;
	public 	Button buttonOff;
	public Button buttonHelp;
	public 	Button buttonFacebook;

	float timeShow;
	float currentTime = 0;
	public static StatusBar Instance {
		get {
			return _instance;
		}
	}

	public bool isGameStarted = false;

	/// <summary>
	/// Every lookup depends on exact child names, so renaming a child in the hierarchy leaves a
	/// null reference here.
	/// </summary>
	void Awake ()
	{
		_instance = this;

		livesBlock = gameObject.transform.FindChild ("livesBlock").gameObject.GetComponent<Button> ();
		coinsBlock = gameObject.transform.FindChild ("coinsBlock").gameObject.GetComponent<Button> ();
		messagesBlock = gameObject.transform.FindChild ("messagesBlock").gameObject.GetComponent<Button> ();

		textFieldLivesCount = livesBlock.transform.FindChild ("textFieldLivesCount").gameObject.GetComponent<Text> ();
		textFieldTimer = livesBlock.transform.FindChild ("textFieldValue").gameObject.GetComponent<Text> ();
		textFieldCoins = coinsBlock.transform.FindChild ("textFieldValue").gameObject.GetComponent<Text> ();
		textFieldMessages = messagesBlock.transform.FindChild ("textFieldValue").gameObject.GetComponent<Text> ();

		buttonShop = transform.FindChild ("buttonShop").gameObject.GetComponent<Button> ();

		buttonAddLives = livesBlock.transform.FindChild ("buttonBuy").gameObject.GetComponent<Button> ();
		buttonAddCoins = coinsBlock.transform.FindChild ("buttonBuy").gameObject.GetComponent<Button> ();
		buttonMessages = messagesBlock.transform.FindChild ("buttonMessages").gameObject.GetComponent<Button> ();

		settings = gameObject.transform.FindChild ("settings").gameObject.GetComponent<Image> ();
		buttonSettings = settings.transform.FindChild ("buttonSettings").gameObject.GetComponent<Button> ();

		soundSettingsOff = settings.transform.FindChild ("settingsOff").gameObject.GetComponent<Image> ();
		soundSettings = settings.transform.FindChild ("settingsOn").gameObject.GetComponent<SoundSettings> ();
		buttonHelp = soundSettings.transform.FindChild ("buttonHelp").gameObject.GetComponent<Button> ();
		buttonFacebook = soundSettings.transform.FindChild ("buttonFacebook").gameObject.GetComponent<Button> ();

		// SoundSettings.Awake is called directly before its object is turned off at the end of
		// this method.
		soundSettings.Awake ();

		setScale ();

		GameEvents.OnScreenSizeChanged += OnScreenSizeChanged;

		GameEvents.OnLocanizationChanged += UpdateLocalization;

		UpdateLocalization ();

		this.soundSettings.gameObject.SetActive (false);
	}

	void Start ()
	{
		this.buttonSettings.onClick.AddListener (OnSettingsShowClick);

		buttonMoreGame.GetComponent<Button> ().onClick.AddListener (ChartboostManager.CM.ShowMoreGames);
		buttonMoreGame.SetActive (false);

		buttonAddLives.onClick.AddListener (ShowGetMoreLives);
		livesBlock.onClick.AddListener (ShowGetMoreLives);
		buttonAddCoins.onClick.AddListener (ShowBank);
		coinsBlock.onClick.AddListener (ShowBank);
		messagesBlock.onClick.AddListener (ShowMessages);
		buttonMessages.onClick.AddListener (ShowMessages);
		buttonShop.onClick.AddListener (ShowShop);
		buttonHelp.onClick.AddListener (ShowHelp);
		buttonFacebook.onClick.AddListener (ShowFacebook);
		buttonDaiilyBonusIdle.onClick.AddListener (Main.ShowDailyBonus);

		// The integer overload gives 10 to 29 seconds until the next shop highlight.
		timeShow = UnityEngine.Random.Range (10, 30);

		// The more-games button stays hidden until the more-games content reports it has loaded.
		ChartboostManager.CM.eventLoadMoreGames += delegate {
			buttonMoreGame.SetActive (true);
		};
	}

	public void ShowGetMoreLives ()
	{
		GetMoreLives.Instance.InitInfo ();
	}

	public void ShowFacebook ()
	{
		// The level sent is one more than the number of levels in the history.
		EventAnalysis.flurryController.Events (EventAnalysis._FBConnect_Click, new string[]{"level", (Main.user.levelsHistory.Count + 1).ToString ()});

		if (FB.IsLoggedIn) {
			FacebookLogout.Instance.InitInfo ();
		} else {
			FacebookInterface.Instance.Login ();
		}
	}

	public void ShowBank ()
	{
		Bank.Instance.InitInfo ();
		EventAnalysis.flurryController.Events (EventAnalysis._Coins_bank_open, new string[]{"level", (Main.user.levelsHistory.Count + 1).ToString (), "place", Globals.gameType.ToString ()});
	}

	public void ShowMessages ()
	{
		Messages.Instance.InitInfo ();
	}

	public void ShowShop ()
	{
		Shop.Instance.InitInfo ();
	}

	public void ShowHelp ()
	{
		Help.Instance.InitInfo ();
	}

	private void OnScreenSizeChanged ()
	{
		setScale ();
	}

	private void Update ()
	{
		UpdateTimer ();

		// On a UI click, the settings panel closes unless the selected object is inside the
		// settings block. With nothing selected, it closes as well.
		if (Input.GetMouseButtonDown (0) && EventSystem.current.IsPointerOverGameObject ()) {
			if (EventSystem.current.currentSelectedGameObject == null || 
			    (EventSystem.current.currentSelectedGameObject != null && !EventSystem.current.currentSelectedGameObject.transform.IsChildOf (settings.transform))) {
				soundSettings.gameObject.SetActive (false);
				soundSettingsOff.gameObject.SetActive (true);
			}
		}

		// Accumulates frame time. Once it reaches the random target, the shop button highlight
		// plays and a new target of 10 to 29 seconds is drawn.
		if (timeShow > currentTime) {
			currentTime += Time.deltaTime;
		} else {
			currentTime = 0;
			timeShow = UnityEngine.Random.Range (10, 30);
			buttonShop.animator.Play ("highlighte");
		}
	}

	private void OnSettingsShowClick ()
	{
		SoundCollection.PlaySound ("sound_click_button");
		soundSettings.gameObject.SetActive (!soundSettings.gameObject.activeSelf);
		soundSettingsOff.gameObject.SetActive (!soundSettingsOff.gameObject.activeSelf);
	}

	private void UpdateTimer ()
	{
		// A running timer shows its countdown. Full lives hide the buy button and show the max
		// label. In any other state the timer text is left as it was.
		if (Main.user.livesTimer != null) {
			textFieldTimer.text = Main.user.livesTimer.GetTimeString ("MM:SS");
			buttonAddLives.gameObject.SetActive (true);
		} else if (Main.user.lives == Main.user.maxLives) {
			buttonAddLives.gameObject.SetActive (false);
			textFieldTimer.text = Localization.t ("lives_max");
		}

		textFieldCoins.text = Main.user.coins.ToString ();
		textFieldMessages.text = Main.user.messages.ToString ();
		textFieldLivesCount.text = Main.user.lives.ToString ();
	}

	/// <summary>
	/// Scale is the longer screen side divided by width. sizeDelta is the screen divided by that
	/// scale, so the bar spans the whole screen in its own units. For example, with width 1280 on a
	/// 1920x1080 screen the scale is 1.5 and the size is 1280x720.
	/// </summary>
	protected void setScale ()
	{
		float factor;
		if (Screen.width > Screen.height) {
			factor = Screen.width / width;
		} else {
			factor = Screen.height / width;
		}

		RectTransform rect = gameObject.GetComponent<RectTransform> ();
		rect.localScale = new Vector3 (factor, factor, 1);
		rect.anchoredPosition = Vector3.zero;
		rect.sizeDelta = new Vector2 (Screen.width / factor, Screen.height / factor);
	}

	/// <summary>
	/// Hides the map, this bar and the offer lobby button, then lets both game layouts re-layout.
	/// Reading OfferPopup.Instance may create that dialog through SetInstance.
	/// </summary>
	public void HideMap ()
	{
		Map.Instance.SetVisible (false);
		Instance.gameObject.SetActive (false);
		OfferPopup.Instance.LobbyButton.gameObject.SetActive (false);
		isGameStarted = true;
		MainGame.Instance.OnScreenSizeChanged ();
		MainGameVertical.Instance.OnScreenSizeChanged ();
	}

	public void ShowMap ()
	{
		// The current field is destroyed before the map and this bar come back.
		Globals.field.DestroyObject ();
		Map.Instance.SetVisible (true);
		Instance.gameObject.SetActive (true);
		OfferPopup.Instance.LobbyButton.gameObject.SetActive (true);
		isGameStarted = false;
		MainGame.Instance.OnScreenSizeChanged ();
		MainGameVertical.Instance.OnScreenSizeChanged ();
		EventAnalysis.MainMenu ();
	}

	public void UpdateLocalization ()
	{
		buttonShop.transform.Find ("tf_shop").GetComponent<Text>().text = Localization.t ("info_statusbar_shop");
	}
}

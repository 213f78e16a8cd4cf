/*
 * Welcome screen with separate portrait and landscape layouts, each offering Play and social
 * Connect plus a More Games button. The More Games button appears only after Chartboost reports
 * loaded content. Awake wires the buttons and event subscriptions. Play, or a successful connect,
 * destroys the dialog and routes the player to a locked-episode screen or to the next level's
 * start. DestroyDialog removes every subscription and, on its first run only, records the game
 * entry. showOfferOnDestroy separates a close through Play, which handles the daily offer itself,
 * from any other close.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Welcome : Dialog
{
	private static Welcome _instance;
	public Image popupBG;
	public Image vertical;
	public Button btnPlayVerical;
	public Text tf_btnPlayVerical;
	public Button btnFBVerical;
	public Text tf_btnFBVerical;
	
	public Button btnPlayHoriz;
	public Text tf_btnPlayHoriz;
	public Button btnFBHoriz;
	public Text tf_btnFBHoriz;

    public bool Open;
    public GameObject btnMoreHoriz;
    public GameObject btnMoreVertical;

    public GameObject mainMoreGameV;
    public GameObject mainMoreGameH;
    

    public bool adShowed = false;

    /// <summary>
    /// Cleared by Play so DestroyDialog does not show the daily coin offer a second time.
    /// </summary>
    private bool showOfferOnDestroy = true;

    public static Welcome Instance
	{
		get { return _instance; }

	}

	public override void Awake()
	{
		_instance = this;
		
		// Animated showing is switched off before base.Awake runs.
		animatedShow = false;
		btnPlayVerical.onClick.AddListener(Play);
		btnFBVerical.onClick.AddListener(Connect);
		btnFBHoriz.onClick.AddListener(Connect);
		btnPlayHoriz.onClick.AddListener(Play);
		base.Awake();

		btnMoreHoriz.GetComponent<Button>().onClick.AddListener(ChartboostManager.CM.ShowMoreGames);
		btnMoreVertical.GetComponent<Button>().onClick.AddListener(ChartboostManager.CM.ShowMoreGames);
		

		// Hidden until ChartboostManager raises eventLoadMoreGames, which calls MoreAppsShow.
		btnMoreVertical.SetActive(false);
		btnMoreHoriz.SetActive(false);
		FacebookController.onConnectSuccess += onConnectSuccess;
		GameEvents.OnLocanizationChanged += UpdateLocalization;
		UpdateLocalization();
		GameEvents.OnScreenSizeChanged += OnScreenSizeChanged;
		OnScreenSizeChanged();
		destroyable = true;
		// The connect buttons' animators are enabled half a second after creation.
		SimpleTimer.SetTimeout(StartAnimator,0.5f);

		ChartboostManager.CM.eventLoadMoreGames += MoreAppsShow;
	}

    void MoreAppsShow()
    {
		
        btnMoreHoriz.SetActive(true);
        btnMoreVertical.SetActive(true);
    }

    /// <summary>
    /// Centers the dialog instead of using the base positioning.
    /// </summary>
    protected override void setCenterPos()
	{
		RectTransform rect = base.gameObject.GetComponent<RectTransform>();
		rect.anchoredPosition = new Vector3 (0, 0, 0);
	}

	/// <summary>
	/// Landscape fits the screen height to popupBG and portrait fits the screen width to the
	/// vertical panel. For example, a 1080-pixel-high screen with a 720-unit background gives a
	/// scale of 1.5.
	/// </summary>
	protected override void setScale()
	{
		float scale = 1;
		if (Screen.width >= Screen.height)
		{
			scale = (Screen.height) / popupBG.rectTransform.sizeDelta.y;
		}
		else
		{
			scale = (Screen.width) / vertical.rectTransform.sizeDelta.x;
		}
		RectTransform rect = base.gameObject.GetComponent<RectTransform>();
		rect.localScale = new Vector3 (scale, scale, 1);
	}

	/// <summary>
	/// Each reference is null-checked because the buttons may already be gone when this is called.
	/// </summary>
	public void HideButton(bool state)
	{
		if(btnFBHoriz != null)
			btnFBHoriz.gameObject.SetActive(state);
		if(btnFBVerical != null)		
			btnFBVerical.gameObject.SetActive(state);
		if(btnPlayVerical != null)
			btnPlayVerical.gameObject.SetActive(state);
		if(btnPlayHoriz != null)
			btnPlayHoriz.gameObject.SetActive(state);
		if(mainMoreGameV != null)
			mainMoreGameV.SetActive(state);
        if(mainMoreGameH != null)
			mainMoreGameH.SetActive(state);
	}

	public void UpdateLocalization()
	{
		tf_btnFBVerical.text = Localization.t("button_connect");
		tf_btnPlayVerical.text = Localization.t("button_play");
		tf_btnPlayHoriz.text = Localization.t("button_play");
		tf_btnFBHoriz.text = Localization.t("button_connect");
	}

    public void onConnectSuccess()
    {
        Play(); 
    }

    public void onInitFbFail()
    {
        Debug.Log("Init Fb fail");
        Alert.Instance.ShowMessage("Error", "Fail connect to Facebook", Connect);
    }

	private void Play()
	{
		// Set before DestroyDialog runs so that its daily-offer branch is skipped; Play shows that
		// offer below.
		showOfferOnDestroy = false;
		SoundCollection.PlaySound("sound_click_button");
		DialogManager.HideDialog(this);
		DestroyDialog();
		// With nothing unlocked, reaching the end level of episodeEndLevels[1] opens the first
		// episode's lock.
		if (Main.user.unlockedEpisodes.Count == 0 && Main.user.levelsHistory.Count == Map.Instance.episodeEndLevels[1])
		{
			Map.Instance.episodes[0].InitInfo();
			
		}
		else
		{
			// Reaching the end level of the last unlocked episode opens the lock of the next
			// episode, unless every level is done.
			if (Main.user.unlockedEpisodes.Count != 0 &&
			    Main.user.levelsHistory.Count ==
			    Map.Instance.episodeEndLevels[Main.user.unlockedEpisodes[Main.user.unlockedEpisodes.Count - 1]] &&
			    Main.user.levelsHistory.Count != GameConfig.LEVELS_COUNT)
			{
				Debug.LogError(Map.Instance.episodeEndLevels[Main.user.unlockedEpisodes[Main.user.unlockedEpisodes.Count - 1]]);
				Map.Instance.episodes[Main.user.unlockedEpisodes.Count].InitInfo();
			}
			else
			{
				// Otherwise the next level starts, capped at LEVELS_COUNT: with 20 levels done
				// this opens level 21.
				LevelStart.Instance.InitInfo(Main.user.levelsHistory.Count + 1 < GameConfig.LEVELS_COUNT
					? Main.user.levelsHistory.Count + 1
					: GameConfig.LEVELS_COUNT);
			}
		}


		
		// The daily coin offer appears once per day of the year, and the stored day is updated
		// with it.
		if (Main.user.LastEnterGame != DateTime.Now.DayOfYear)
		{
			OfferPopup.Instance.InitInfo(OfferPopup.TypeOffer.Coins);
			Main.user.LastEnterGame = DateTime.Now.DayOfYear;
		}
        
		NotificationGift.Instance.ShowGift();
		
		LocalStorage.Save();
        
	}

	private void Connect()
	{
		SoundCollection.PlaySound("sound_click_button");

		// Login is attempted, and the click counted, only when some network is reachable; offline
		// taps only play the click sound.
		if(Application.internetReachability!= NetworkReachability.NotReachable)
		{
			FacebookInterface.Instance.Login();
			EventAnalysis.flurryController.Events(EventAnalysis._FBConnect_Click, "level",
				(Main.user.levelsHistory.Count + 1).ToString());	
		}
    	
	}

	protected override void Start()
	{
		base.Start();
		base.gameObject.SetActive(true);

	}

    /// <summary>
    /// Acts only when already logged in to Facebook: it connects if the server is reachable and
    /// otherwise just plays.
    /// </summary>
    public void OnInitialize()
    {
        if (FB.IsLoggedIn)
        {
            if (FacebookInterface.Instance.facebookController.IsConnectionToServerOk())
            {

                Connect();
            }
            else
            {
                Play();
            }
        }
    }

	void StartAnimator()
	{
		// Null checks cover the dialog having been destroyed during the delay.
		if(btnFBHoriz != null)
			btnFBHoriz.GetComponent<Animator>().enabled = true;
		if(btnFBVerical != null)
			btnFBVerical.GetComponent<Animator>().enabled = true;
	}

	public void InitInfo()
	{
		Open = true;
		
		// The connect buttons show only while firstConnect is still set.
		if (btnFBHoriz != null)
			btnFBHoriz.gameObject.SetActive(Main.user.firstConnect);
		if (btnFBVerical != null)	
			btnFBVerical.gameObject.SetActive(Main.user.firstConnect);

		DialogManager.ShowDialog(this);
	}

	public override void OnScreenSizeChanged()
	{
		// True for portrait or square screens, which show the vertical panel.
		bool portrait = Screen.width <= Screen.height;
        if(popupBG != null)
		    popupBG.gameObject.SetActive(!portrait);
		if (vertical != null)
			vertical.gameObject.SetActive(portrait);
		setScale();
	}

	public override void DestroyDialog()
	{
		Open = false;
        // adShowed makes the entry event and daily offer run at most once per instance, even if
        // DestroyDialog is called again.
        if(!adShowed)
        {

            adShowed = true;
            EventAnalysis.EnterGame();

            if (showOfferOnDestroy)
            {
                if (Main.user.LastEnterGame != DateTime.Now.DayOfYear)
                {
                    OfferPopup.Instance.InitInfo(OfferPopup.TypeOffer.Coins);
                    Main.user.LastEnterGame = DateTime.Now.DayOfYear;
                    LocalStorage.Save();
                }
            }
		}


        // Lets whichever game layout exists re-layout now that the welcome screen is gone.
        if(MainGame.Instance != null)
            MainGame.Instance.OnScreenSizeChanged();

		if(MainGameVertical.Instance != null)
			MainGameVertical.Instance.OnScreenSizeChanged();

		btnPlayHoriz.onClick.RemoveListener(Play);
		btnFBHoriz.onClick.RemoveListener(Connect);
		btnFBVerical.onClick.RemoveListener(Connect);
		btnPlayVerical.onClick.RemoveListener(Play);

		ChartboostManager.CM.eventLoadMoreGames -= MoreAppsShow;

        FacebookController.onConnectSuccess -= onConnectSuccess;
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
		GameEvents.OnScreenSizeChanged -= OnScreenSizeChanged;
		base.DestroyDialog();	
	}
}

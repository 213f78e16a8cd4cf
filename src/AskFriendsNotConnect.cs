/*
 * Shows the prompt to connect to Facebook when the player is not logged in. InitInfo stores the
 * ask code. The connect button starts a login and listens for success or cancel. A successful
 * login either reopens AskForHelp with the same code or, when the code is -1, opens LevelCompleted
 * instead. The close button follows the same -1 check.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class AskFriendsNotConnect : Dialog
{
	public Image popupBG;
	public Text tf_title;
	public Text tf_hint;
	public Button buttonConnect;
	public Text tf_buttonConnect;
	public Text tf_buttonClose;

	/// <summary>
	/// -1 means the dialog was opened without a pending ask; InitInfo then logs a connect-show
	/// event, and Check opens LevelCompleted.
	/// </summary>
	int whatAsk;

	bool needShowAsk;

	private static AskFriendsNotConnect _instance;
	public static AskFriendsNotConnect Instance
	{
		get
		{
			if(_instance == null)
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

		buttonConnect.onClick.AddListener(Connect);

		base.Awake();

		GameEvents.OnLocanizationChanged += UpdateLocalization;

		UpdateLocalization ();

		// Added after base.Awake, so closing also runs Check and returns to LevelCompleted for the
		// -1 case.
		buttonClose.onClick.AddListener(Check);
	}

	void Connect()
	{
		// Both buttons stay disabled until one of the two handlers below runs. Each handler
		// re-enables them and unsubscribes both, so a later login does not call back into this
		// dialog.
		buttonConnect.interactable = false;
		buttonClose.interactable = false;
		FacebookController.onConnectSuccess += onConnectSuccess;
		FacebookController.onConnectCanceled += FailConnect;
		needShowAsk = true;
		FacebookInterface.Instance.Login();
		SoundCollection.PlaySound("sound_click_button");
	}


	public void UpdateLocalization()
	{
		tf_title.text = Localization.t("button_ask");
		tf_hint.text = Localization.t("hint_ask_friends_not_connect");
		tf_buttonConnect.text = Localization.t("button_connect");
		tf_buttonClose.text = Localization.t("");
	}


	public void onConnectSuccess()
	{
		buttonConnect.interactable = true;
		buttonClose.interactable = true;
		FacebookController.onConnectSuccess -= onConnectSuccess;
		FacebookController.onConnectCanceled -= FailConnect;
		// A real ask code hands over to AskForHelp; otherwise the dialog just closes and Check
		// decides whether LevelCompleted follows.
		if (needShowAsk && whatAsk != -1)
		{
			DialogManager.HideDialog(this);
			AskForHelp.Instance.InitInfo(whatAsk);
		} 
		else
		{
			DialogManager.HideDialog(this);
			Check();
		}
	}

	public void FailConnect()
	{
		buttonConnect.interactable = true;
		buttonClose.interactable = true;
		FacebookController.onConnectSuccess -= onConnectSuccess;
		FacebookController.onConnectCanceled -= FailConnect;
	}

	void Update()
	{
	}

	private void Check()
	{
		if (whatAsk == -1) 
		{
			LevelCompleted.Instance.InitInfo();
		}
	}

	public void InitInfo(int WhatAsk) {
		// Buttons are re-enabled here in case an earlier login never called back.
		buttonConnect.interactable = true;
		buttonClose.interactable = true;
		whatAsk = WhatAsk;
		if (whatAsk == -1) {
			EventAnalysis.flurryController.Events(EventAnalysis._FBConnect_Show, new string[]{"level", Main.user.levelsHistory.Count.ToString(), "place", Globals.gameType.ToString()});
		}
		DialogManager.ShowDialog(this);
	}

	public override void DestroyDialog ()
	{
		GameEvents.OnLocanizationChanged -= UpdateLocalization;
		_instance = null;
		base.DestroyDialog();
	}
}

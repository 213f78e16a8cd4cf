/*
 * A message with a title, a text and an OK button. ShowMessage fills and shows it; OK hides it
 * and then runs the action given with the message, if any (Welcome passes a retry of the connect).
 */
using System;
using UnityEngine.UI;

public class Alert : Dialog
{
	private static Alert _instance;
	public Text tf_title;
	public Text tf_message;
	public Button buttonOk;
	public Text tf_buttonOk;

	private Action callback;

	public static Alert Instance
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
		buttonOk.onClick.AddListener(Ok);
		base.Awake();

		GameEvents.OnLocanizationChanged += UpdateLocalization;
		UpdateLocalization();
	}

	void Ok()
	{
		SoundCollection.PlaySound("sound_click_button");
		DialogManager.HideDialog(this);
		if (callback != null)
			callback();
	}

	public void UpdateLocalization()
	{
		tf_buttonOk.text = Localization.t("button_ok");
	}

	public void ShowMessage(string title, string text, Action callback)
	{
		tf_title.text = title;
		tf_message.text = text;
		this.callback = callback;
		DialogManager.ShowDialog(this);
	}
}

/*
 * Asks a logged-in player whether to log out of Facebook. Logging out ends the Facebook session,
 * forgets the friends, their messages and the server login, saves, and raises OnChangeUser so
 * friend lists reload on the next login.
 */
using UnityEngine.UI;

public class FacebookLogout : Dialog
{
	private static FacebookLogout _instance;
	public Text tf_title;
	public Button buttonLogout;
	public Text tf_buttonLogout;

	public static FacebookLogout Instance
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
		buttonLogout.onClick.AddListener(Logout);
		base.Awake();

		GameEvents.OnLocanizationChanged += UpdateLocalization;
		UpdateLocalization();
	}

	void Logout()
	{
		SoundCollection.PlaySound("sound_click_button");
		FB.Logout();
		FacebookInterface.Instance.friends.Clear();
		ServerData.messages.Clear();
		Main.user.messages = 0;
		Main.user.isLoggedOn = false;
		Main.user.lastLoginId = string.Empty;
		LocalStorage.Save();
		GameEvents.OnChangeUser();
		DialogManager.HideDialog(this);
	}

	public void UpdateLocalization()
	{
		tf_title.text = Localization.t("popup_logout_title");
		tf_buttonLogout.text = Localization.t("button_logout");
	}

	public void InitInfo()
	{
		SoundCollection.PlaySound("sound_click_button");
		DialogManager.ShowDialog(this);
	}
}

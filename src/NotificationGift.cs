/*
 * Tells the player, on entering the game, that friends' messages are waiting; its button opens
 * Messages. ShowGift does nothing when there are none.
 */
using UnityEngine.UI;

public class NotificationGift : Dialog
{
	private static NotificationGift _instance;
	public Text tf_title;
	public Text tf_hint;
	public Button buttonOpen;
	public Text tf_buttonOpen;

	public static NotificationGift Instance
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
		buttonOpen.onClick.AddListener(Open);
		base.Awake();

		GameEvents.OnLocanizationChanged += UpdateLocalization;
		UpdateLocalization();
	}

	void Open()
	{
		DialogManager.HideDialog(this);
		Messages.Instance.InitInfo();
	}

	public void UpdateLocalization()
	{
		tf_title.text = Localization.t("popup_gift_title");
		tf_buttonOpen.text = Localization.t("button_open");
	}

	public void ShowGift()
	{
		if (Main.user.messages == 0)
			return;
		tf_hint.text = Localization.t("popup_gift_hint", Main.user.messages);
		DialogManager.ShowDialog(this);
	}
}

/*
 * The rules of the game, opened from the status bar's settings.
 */
using UnityEngine.UI;

/// <summary>
/// A singleton dialog with a title and hint, both set from Localization; InitInfo plays the click
/// sound and shows it through DialogManager.
/// </summary>
public class Help : Dialog
{
	private static Help _instance;
	public Text tf_title;
	public Text tf_hint;

	public static Help Instance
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
		base.Awake();

		// The texts follow later language changes, not only the one set now.
		GameEvents.OnLocanizationChanged += UpdateLocalization;
		UpdateLocalization();
	}

	public void UpdateLocalization()
	{
		tf_title.text = Localization.t("popup_help_title");
		tf_hint.text = Localization.t("popup_help_hint");
	}

	public void InitInfo()
	{
		SoundCollection.PlaySound("sound_click_button");
		DialogManager.ShowDialog(this);
	}
}

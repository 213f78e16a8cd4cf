/*
 * Shows a simple booster-blocked popup by toggling its own GameObject rather than going through
 * DialogManager. InitInfo stores whether the booster is locked and the level that unlocks it,
 * refreshes the texts and activates the popup. The close button deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BoosterBlocked : MonoBehaviour
{
	private static BoosterBlocked _instance;

	public Image popupBG;
	public Text tf_hint;

	public Button buttonClose;
	public Text tf_title;

	private bool locked;
	private int levelID;

	public static BoosterBlocked Instance 
	{
		get
		{
			// Filled only by Awake, so this is null until the popup object has been awakened.
			return _instance;
		}
	}



	public void Awake()
	{

		_instance = this;

		buttonClose.onClick.AddListener (Hide);

		GameEvents.OnLocanizationChanged += UpdateLocalization;

		UpdateLocalization ();
	}

	public void Hide ()
	{
		gameObject.SetActive (false);

	}

	void OnDestroy ()
	{
		GameEvents.OnLocanizationChanged -= UpdateLocalization;
	}

	public void InitInfo(bool locked, int levelID)
	{
		this.locked = locked;
		this.levelID = levelID;
		// Refreshed before activation so the hint matches the new locked state and level.
		UpdateLocalization ();
		base.gameObject.SetActive (true);
	}

	public void UpdateLocalization()
	{
		tf_title.text = Localization.t ("boosterBlocked_title");
		// The locked hint takes levelID as a format argument; the other hint takes none.
		tf_hint.text = locked ? Localization.t ("boosterBlocked_hint_locked", levelID) : Localization.t ("boosterBlocked_hint");
	}
}

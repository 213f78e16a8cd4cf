/*
 * Shop dialog holding three ShopItem entries found under popupBG. Awake marks it as
 * non-destroyable and initializes the items. InitInfo plays a click sound, reinitializes each item
 * with its 1-based slot number, and shows the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop : Dialog {

	static Shop _instance;
	public Image popupBG;
	public Text tf_title;

	public ShopItem[] items;

	public static Shop Instance {
		get{ 
			if (_instance == null) {
				SetInstance (out _instance);
			}

			return _instance;
		}
	}

	public override void Awake ()
	{
		_instance = this;

		buttonClose = gameObject.transform.FindChild("buttonClose").gameObject.GetComponent<Button>();
		// The children must be named item1, item2 and item3; their order here becomes the slot
		// numbers 1 to 3 used by fillShopItems.
		items = new ShopItem[3]{popupBG.transform.FindChild ("item1").gameObject.GetComponent<ShopItem>(),
								popupBG.transform.FindChild ("item2").gameObject.GetComponent<ShopItem>(),
								popupBG.transform.FindChild ("item3").gameObject.GetComponent<ShopItem>()};



		GameEvents.OnLocanizationChanged += UpdateLocalization;

		UpdateLocalization ();

		// Set before base.Awake runs.
		destroyable = false;
		base.Awake ();

		for (int i = 0; i < items.Length; ++i) {
			items [i].Initialize ();
		}
	}

	public void UpdateLocalization ()
	{
		tf_title.text = Localization.t ("popup_shop_title");
	}

	public void InitInfo ()
	{
		SoundCollection.PlaySound ("sound_click_button");

		fillShopItems ();
		
		DialogManager.ShowDialog (Shop.Instance);
	}

	void Update ()
	{
	}

	/// <summary>
	/// Item at index i-1 is initialized with slot number i, so the items get 1, 2 and 3.
	/// </summary>
	public void fillShopItems ()
	{

		for (int i = 1; i <= 3; i++) {

			items [i - 1].Initialize (i);
		}
	}

	public override void DestroyDialog ()
	{
		GameEvents.OnLocanizationChanged -= UpdateLocalization;
		_instance = null;

		base.DestroyDialog ();
	}
}

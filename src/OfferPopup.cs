/*
 * Shows a discounted coin or booster pack: InitInfo picks an offer ID from how many days have
 * passed since install or the first purchase, and InitCash shows it. On first use, InitOffers
 * parses the offer list from the JSON asset; later calls reuse that list. UpdateOffer fills the
 * popup for the chosen ID and logs a show event. ClickBuy hands the ID to Payments. BuyOffer
 * grants the boosters and coins for an ID, then records the purchase day so later picks take the
 * paying-user branch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OfferPopup : Dialog {

	/// <summary>
	/// Cleared in DestroyDialog, so the next Instance read resolves a fresh dialog through
	/// SetInstance.
	/// </summary>
	static OfferPopup _instance;
	public Image popupBG;
	public GameObject coinsOffer;
	public GameObject boosterOffer;
	public TextAsset OfferJson;

	public Text text_old_priceCoins;
	public Text text_old_priceBooster;
	public Text text_new_price;
	public Text text_discont;
	public Text text_title;

	public Button btnBuy;

	public Text text_count_coins;
	public Text text_count_boosterCoins;
	public GameObject[] boosts;

	/// <summary>
	/// False until InitOffers has filled offers from OfferJson; InitCash uses it to parse the JSON
	/// only once.
	/// </summary>
	bool initOffers = false;

	public TypeOffer typeOffer;

	/// <summary>
	/// One entry per element of the JSON "currency" array; GetItem searches it by ID.
	/// </summary>
	public List<OfferItem> offers = new List<OfferItem>();

	/// <summary>
	/// Chosen by InitInfo from ManagerOffer and matched against each offer's JSON "id", so the
	/// ordinal of every ManagerOffer member must equal an ID in OfferJson.
	/// </summary>
	int currentId;
	OfferItem currentItem;

	public RectTransform light_1;
	public RectTransform light_2;

	public int countLoose = 0;

	public RectTransform LobbyButton;

	/// <summary>
	/// True only when a paying user takes a coin offer; BuyOffer then stores "BuyPayOffer" so
	/// InitInfo never shows paid coin offers to that user again.
	/// </summary>
	bool buyPayOffer = false;

	public Sprite icobbBoosterBtn;

	public enum TypeOffer
	{
		Coins,
		Boosters
	}

	/// <summary>
	/// The numeric values 0 to 6 act as offer IDs, so reordering or inserting members changes which
	/// JSON entry is shown.
	/// </summary>
	public enum ManagerOffer
	{
		FreeCoins_1, 
		FreeCoins_2,
		FreeCoins_3,
		PayCoins_1,
		PayCoins_2,
		FreeBooster,
		PayBoosters

	}

	public static OfferPopup Instance
	{
		get
		{
			if (_instance == null){
				SetInstance(out _instance);
			}

			return _instance;
		}
	}

	public bool ShowBank = true;
	public bool ShowLevelLoose = true;
	public bool ShowUnlocker = true;
	public override void Awake ()
	{
		_instance = this;
		ShowBank = true;
		ShowLevelLoose = true;
		ShowUnlocker = true;
		buttonClose = transform.Find ("buttonClose").GetComponent<Button> ();

		base.Awake ();

		GameEvents.OnLocanizationChanged += UpdateLocalization;



		btnBuy.onClick.AddListener (ClickBuy);
	}

	/// <summary>
	/// Logs a click event, with the coin amount for coin offers or the ManagerOffer name for
	/// booster offers, then starts the store purchase for the current offer's ID.
	/// </summary>
	void ClickBuy ()
	{
		Debug.LogError (EventAnalysis._Offer_Click);
		SoundControl.playSound ("sound_buy");
		if (typeOffer == TypeOffer.Coins) {
			EventAnalysis.flurryController.Events (EventAnalysis._Offer_Click, new string[]{ "level", (Main.user.levelsHistory.Count).ToString (),
				"place", Globals.gameType.ToString (),
				"type", typeOffer.ToString () + "_" + currentItem.value + "_" + currentItem.currentPrice});
		} else {
			EventAnalysis.flurryController.Events (EventAnalysis._Offer_Click, new string[]{ "level", (Main.user.levelsHistory.Count).ToString (),
				"place", Globals.gameType.ToString (),
				"type", typeOffer.ToString () + "_" + (ManagerOffer)currentItem.ID + "_" + currentItem.currentPrice});
		}
		
		Payments.Instance.BuyOffer (currentItem.ID);
	}

	public void UpdateLocalization ()
	{
		
	}

	public void InitButton ()
	{
		// Within one day of the install day, the lobby button is pushed 10000 units to the right,
		// out of view. Otherwise it opens the booster offer and gets the booster icon at its
		// native size.
		if (Mathf.Abs (Main.user.DayInstall - DateTime.Now.DayOfYear) < 2) {
			LobbyButton.anchoredPosition += new Vector2 (10000, 0);
		} else {
            LobbyButton.transform.FindChild("Button").GetComponent<Button>().onClick.AddListener(InitBoosterButton);
			LobbyButton.transform.FindChild ("Button").GetComponent<Image> ().sprite = icobbBoosterBtn;
			LobbyButton.transform.FindChild ("Button").GetComponent<Image> ().SetNativeSize ();
		}
	}

	/// <summary>
	/// The first call goes through InitOffers, which parses, fills and shows. Later calls only
	/// refill and show.
	/// </summary>
	public void InitCash ()
	{
		UpdateLocalization ();
		if (initOffers) {
			UpdateOffer ();
			DialogManager.ShowDialog (this);

		} else {
			InitOffers ();
		}
	}

	void InitBoosterButton ()
	{
		InitInfo (TypeOffer.Boosters);
	}

	void InitCoinsButton ()
	{
		InitInfo (TypeOffer.Coins);
	}

	/// <summary>
	/// Scales the dialog so the background fits within 90% of the screen on both axes. For an
	/// 800x600 background on a 1920x1080 screen: 2.4*0.9=2.16 and 1.8*0.9=1.62, so the scale is
	/// 1.62.
	/// </summary>
	protected override void setScale ()
	{
		Transform window = gameObject.transform.FindChild ("popupBG");
		RectTransform windowPos = window.gameObject.GetComponent<RectTransform> ();
		float normalWidth = windowPos.sizeDelta.x;
		float normalHeight = windowPos.sizeDelta.y;

		float factorX = Screen.width / normalWidth;
		float factorY = Screen.height / normalHeight;
		float factor = Mathf.Min (factorX * 0.9f, factorY * 0.9f);

		RectTransform rect = gameObject.GetComponent<RectTransform> ();
		rect.localScale = new Vector3 (factor, factor, 1);
	}

	private void UpdateOffer ()
	{
		// GetItem returns null when no parsed offer has currentId.
		currentItem = GetItem (currentId);

		if (typeOffer == TypeOffer.Coins) {
			coinsOffer.SetActive (true);
			boosterOffer.SetActive (false);
			text_title.text = Localization.t ("popup_summer_sale");
			text_old_priceCoins.text = currentItem.oldPrice.ToString () + " USD";
			text_count_coins.text = currentItem.value.ToString () + "\nCoins";
			EventAnalysis.flurryController.Events (EventAnalysis._Offer_Show, new string[]{ "level", (Main.user.levelsHistory.Count).ToString (),
				"place", Globals.gameType.ToString (),
				"type", typeOffer.ToString () + "_" + currentItem.value + "_" + currentItem.currentPrice});
		} else {
			coinsOffer.SetActive (false);
			boosterOffer.SetActive (true);
			text_title.text = Localization.t ("popup_booster_pack");
			text_old_priceBooster.text = currentItem.oldPrice.ToString () + " USD";
			text_count_boosterCoins.text = currentItem.value.ToString () + "\nCoins";

			// boosts must have at least as many slots as the offer has booster rewards, and
			// boosteCount is read in parallel by index.
			for (int i = 0; i < currentItem.boosterIdReward.Length; i++) {
				Booster b = Booster.GetBoosterByType (currentItem.boosterIdReward [i]);
				b.SetIcon (boosts [i].transform.Find ("ico").GetComponent<Image> ());
				boosts [i].transform.Find ("textCount").GetComponent<Text> ().text = "x" + currentItem.boosteCount [i];
			}

			EventAnalysis.flurryController.Events (EventAnalysis._Offer_Show, new string[]{ "level", (Main.user.levelsHistory.Count).ToString (), 
				"place", Globals.gameType.ToString (),
				"type", typeOffer.ToString () + "_" + (ManagerOffer)currentItem.ID + "_" + currentItem.currentPrice});
		}
		text_new_price.text = currentItem.currentPrice.ToString () + " USD";
		// The percentage saved is truncated. For example, price 2.99 and old price 9.99 give
		// 29.93, truncated to 29, so proc is 71.
		int proc = 100 - (int)(currentItem.currentPrice / currentItem.oldPrice * 100);
		// Rounds to a multiple of 5, where remainders of 3 or 4 go up and 0 to 2 go down: 71
		// becomes 70 and 73 becomes 75.
		proc = 5 * (proc / 5) + ((proc % 5 > 2) ? 5 : 0);
		text_discont.text = "-" + proc.ToString () + "%";
	}

	private void InitOffers ()
	{
		offers = new List<OfferItem> ();

		JSONObject data = new JSONObject (OfferJson.ToString ());
		int countl = data ["currency"].list.Count;
		int i, j = 0;
		for (i = 0; i < data["currency"].list.Count; i++) {
			JSONObject obj = data ["currency"] [i];
			OfferItem offer = new OfferItem ();
			offer.ID = (int)obj ["id"].n;
			offer.oldPrice = (float)obj ["oldCost"].n;
			offer.tier = (int)obj ["tier"].n;

			offer.currentPrice = (float)obj ["cost"].n;


			// Offers without "booster_id" keep boosterIdReward null, and BuyOffer checks for that
			// before granting boosters. Both arrays are sized from "booster_id", so
			// "booster_count" may not list more entries.
			if (obj.HasField ("booster_id")) {
				offer.boosterIdReward = new int[obj ["booster_id"].list.Count];
				offer.boosteCount = new int[obj ["booster_id"].list.Count];

				j = 0;
				foreach (var it in obj ["booster_id"].list) {
					offer.boosterIdReward [j] = (int)it.n;
					j++;
				}

				j = 0;
				foreach (var it in obj ["booster_count"].list) {
					offer.boosteCount [j] = (int)it.n;
					j++;
				}
			}

			offer.value = (int)obj ["value"].n;
			offer.tier = (int)obj ["tier"].n;

			offers.Add (offer);
		}

		initOffers = true;
		UpdateOffer ();
		DialogManager.ShowDialog (this);
	}

	internal void InitInfo (TypeOffer type)
	{
		typeOffer = type;

		// Paying users count days from the "FirstPay" day stored by BuyOffer; others count from
		// the install day.
		if (Main.user.Pays) {
			int number = DateTime.Now.DayOfYear;
			int install = PlayerPrefs.GetInt ("FirstPay");
			int dif = Mathf.Abs (number - install);

			if (type == TypeOffer.Coins) {
				if (PlayerPrefs.GetInt ("BuyPayOffer", 0) != 0) {
					return;
				}


				// For coins, an offer needs at least two days: 2–4 days give PayCoins_1, 5–7 give
				// PayCoins_2, and 8 or more give FreeCoins_2. A booster purchase by a paying user
				// always gives PayBoosters, whatever the day gap.
				if (dif < 2) {
					return;
				} else if (dif > 1 && dif < 5) {
					currentId = (int)ManagerOffer.PayCoins_1;
				} else if (dif >= 5 && dif < 8) {
					currentId = (int)ManagerOffer.PayCoins_2;
				} else {
					currentId = (int)ManagerOffer.FreeCoins_2;
				}
				buyPayOffer = true;
			} else{
				buyPayOffer = false;
				currentId = (int)ManagerOffer.PayBoosters;
			}
		} else {
			int number = DateTime.Now.DayOfYear;
			int install = Main.user.DayInstall;
			int dif = Mathf.Abs (number - install);

			// Non-paying users see nothing during the first two days, whichever type is asked. For
			// coins, 2–4 days give FreeCoins_1, 5–7 give FreeCoins_2 and later days give
			// FreeCoins_3. For example, installed on day 100 and opened on day 106, the gap is 6,
			// so FreeCoins_2.
			if (dif < 2) {
				return;
			}

			if (type == TypeOffer.Coins) {
				if (dif > 1 && dif < 5) {
					currentId = (int)ManagerOffer.FreeCoins_1;
				} else if (dif >= 5 && dif < 8) {
					currentId = (int)ManagerOffer.FreeCoins_2;
				} else {
					currentId = (int)ManagerOffer.FreeCoins_3;
				}
				buyPayOffer = false;
			} else{
				buyPayOffer = false;
				currentId = (int)ManagerOffer.FreeBooster;
			}
		}

		InitCash ();

	}

	/// <summary>
	/// Grants the offer with the given ID: it plays a sound, logs a buy event, adds each booster
	/// count to its Booster and refreshes that booster's UI items, then credits the coins.
	/// </summary>
	public void BuyOffer (int number)
	{
		SoundControl.playSound ("sound_buy");
		OfferItem item = GetItem (number);

		Debug.LogError (EventAnalysis._Offer_Buy);
		if (typeOffer == TypeOffer.Coins) {
			EventAnalysis.flurryController.Events (EventAnalysis._Offer_Buy, new string[]{ "level", (Main.user.levelsHistory.Count).ToString (), 
				"place", Globals.gameType.ToString (),
				"type", typeOffer.ToString () + "_" + item.value + "_" + item.currentPrice});
		} else {
			EventAnalysis.flurryController.Events (EventAnalysis._Offer_Buy, new string[]{ "level", (Main.user.levelsHistory.Count).ToString (),
				"place", Globals.gameType.ToString (),
				"type", typeOffer.ToString () + "_" + (ManagerOffer)item.ID + "_" + item.currentPrice});
		}

		if (item.boosterIdReward != null) {
			for (int i = 0; i < item.boosterIdReward.Length; i++) {
				Booster b = Booster.GetBoosterByType (item.boosterIdReward [i]);

				b.count += item.boosteCount [i];
				b.UpdateCount ();
				if (b.item != null)
					b.item.UpdateCount ();
				if (b.item2 != null)
					b.item2.UpdateCount ();
			}
		}

		if (buyPayOffer) {
			PlayerPrefs.SetInt ("BuyPayOffer", 1);
		}

		// When lastLoginId is empty, the coins are added locally. Otherwise the server balance is
		// saved and the response is passed to ServerData.StartGame.
		if (Main.user.lastLoginId == string.Empty) {
			Main.user.coins += item.value;
		} else {
			ServerAPI.SaveBalance ((JSONObject obj) => {
                ServerData.StartGame(obj);
			}, item.value);
		}

		// Marking the user as paying and storing today's day makes later InitInfo calls measure
		// days from this purchase.
		PlayerPrefs.SetInt ("FirstPay", DateTime.Now.DayOfYear);
		Main.user.Pays = true;
		LocalStorage.Save ();

		DialogManager.HideDialog (this);
	}

	void Update ()
	{
		// The two light rays turn at 15 degrees per second in opposite directions.
		light_1.Rotate (0, 0, 15 * Time.deltaTime);
		light_2.Rotate (0, 0, -15 * Time.deltaTime);
	}

	public OfferItem GetItem (int id)
	{
		foreach (var it in offers) {
			if (it.ID == id)
				return it;
		}
		return null;
	}

	public override void DestroyDialog ()
	{
		GameEvents.OnLocanizationChanged -= UpdateLocalization;

		_instance = null;
		base.DestroyDialog ();
	}
}

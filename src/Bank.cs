/*
 * Runs the coin shop dialog, including a rewarded video that grants free coins. The first InitInfo
 * builds one BankItem per entry of the "currency" array in the JSON asset, in reverse order, and
 * later openings reuse them. A purchase adds coins locally when no login id is set. Otherwise it
 * saves the balance on the server and shows the confirmation only after ServerData accepts the
 * reply. External callers pass zero-based entry positions, which BuyItemFinish, CanselBuy and
 * GetBankItem map back onto the reversed list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class Bank : Dialog
{
	public BankItem currentItem;
	public CoinsBought coinsBought;
	public Image popupBG;
	public GameObject bankItem;
	public ScrollRect scrollContainer;
	public Image itemsContainer;
	public Text tf_title;
	public Text tf_SecPayments;
	public TextAsset jsonData;
	public Button VideoButton;
	public GameObject go_Ads;
	public Text tf_Ads;

	/// <summary>
	/// Cached in Awake so DesableFreeAds can shift the list.
	/// </summary>
	RectTransform scrollContainerRect;

	public List<BankItem> bankItems = new List<BankItem>();
	public int ITEMS_COUNT = 1;
	/// <summary>
	/// Set once initPrices has built the items; InitCash then only shows the dialog.
	/// </summary>
	public bool initializedBank;
	public static string openedFrom;
	public List<int> currency = new List<int>();
	public string[] roundExclude = new string[]{"COP","CLP","CRC","HUF","ISK","IDR","KRW","PYG","TWD","VND",};
	public Dictionary<string, string> currencySymbols = new Dictionary<string, string>();
	/// <summary>
	/// Marks whether coins were bought or rewarded during the current opening; InitInfo resets it
	/// and CloseBank reads it.
	/// </summary>
	private bool UseBank;

	private static Bank _instance;
	public static Bank Instance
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

		// Cleared so that the dialog is kept instead of destroyed when closed.
		destroyable = false;

		buttonClose = gameObject.transform.FindChild("buttonClose").gameObject.GetComponent<Button>();
		VideoButton.onClick.AddListener(ClickVideoAds);

		base.Initialize();

		currencySymbols["USD"] = "$";
		currencySymbols["EUR"] = "€";
		currencySymbols["BRL"] = "R$";
		currencySymbols["JPY"] = "¥";


		currencySymbols["GBP"] = "£";
		currencySymbols["GIP"] = "£";
		currencySymbols["EGP"] = "£";
		currencySymbols["LBP"] = "£";
		currencySymbols["SHP"] = "£";
		currencySymbols["SYP"] = "£";
		currencySymbols["SDG"] = "£";
		currencySymbols["FKP"] = "£";

		GameEvents.OnLocanizationChanged += UpdateLocalization;
		GameEvents.ChangePay += DesableFreeAds;
		UpdateLocalization ();
		coinsBought.Hide ();

		base.Awake();
		buttonClose.onClick.AddListener(CloseBank);
		scrollContainerRect = scrollContainer.GetComponent<RectTransform> ();
		tf_Ads.text = "Free";
	}


	void CloseBank ()
	{
		// The coins offer follows every other close, since ShowBank is flipped on each close. The
		// close analytics event is sent only when nothing was gained during this opening.
		if(OfferPopup.Instance.ShowBank)
			OfferPopup.Instance.InitInfo(OfferPopup.TypeOffer.Coins);
		if (!UseBank)
			EventAnalysis.BankClose ();
		OfferPopup.Instance.ShowBank = !OfferPopup.Instance.ShowBank;
	}

	void DesableFreeAds()
	{
		go_Ads.SetActive (false);
		// Moves the list up 30 units into the space left by the hidden ad block.
		scrollContainerRect.anchoredPosition += new Vector2 (0, 30);
	}

	void ClickVideoAds()
	{
		// The last argument is 1 minus remaining/total. Example: with a total of 5 and 2 stored
		// under "bank_ads", it is 1 - 0.4 = 0.6; with nothing stored the default equals the total
		// and gives 0.
		EventAnalysis.videoAdsManager.ShowVideo ("bank_ads", FreeEditionConfig.COUNT_BANK_REVIEW, Reward, 
			1f - ((float)PlayerPrefs.GetInt ("bank_ads", FreeEditionConfig.COUNT_BANK_REVIEW) / (float)FreeEditionConfig.COUNT_BANK_REVIEW));
	}

	void Reward()
	{
		EventAnalysis.flurryController.Events (EventAnalysis._SHOW_ADS, new string[]{"type_ads", ((TypeAds)EventAnalysis.videoAdsManager.currentAds).ToString(), "prize", "Bank", "ios", SystemInfo.deviceUniqueIdentifier, "level", (Main.user.levelsHistory.Count + 1).ToString()});
		UseBank = true;
		// An empty login id means an offline player: coins are added locally instead of going
		// through the server.
		if (Main.user.lastLoginId == string.Empty)
		{
			Main.user.coins += FreeEditionConfig.COUNT_COINS;
		} 
		else 
		{
			ServerAPI.SaveBalance (ServerData.StartGame, FreeEditionConfig.COUNT_COINS);
		}
	}

	public void UpdateLocalization() {
		tf_title.text = Localization.t("popup_bank_title");
	}

	internal void InitInfo()
	{
		SoundCollection.PlaySound("sound_click_button");
		UseBank = false;
		coinsBought.Hide();
		InitCash();
	}

	public void InitCash()
	{
		if (this.initializedBank)
		{
			DialogManager.ShowDialog(Bank.Instance);
		}
		else 
		{
			initPrices();
		}
	}

	void initPrices()
	{
		bankItems = new List<BankItem>();
		JSONObject arr = new JSONObject (this.jsonData.ToString (), -2, false, false);
		int j = arr ["currency"].list.Count;
		// Walks the JSON entries from last to first, so bankItems[0] is the last entry and each
		// item's id is its one-based JSON position.
		for (int i = arr ["currency"].list.Count; i >= 1; i--) 
		{
			JSONObject json = arr ["currency"] [i - 1];

			int value = (int)json ["value"].n;
			this.currency.Add (value);

			BankItem bi = ((GameObject)Instantiate(bankItem.gameObject, bankItem.transform.position, bankItem.transform.rotation)).GetComponent<BankItem>();
			bi.transform.SetParent (itemsContainer.transform);

			// With j entries the y position is 18 + 40 * (j + 1) - (j - i) * 70. Example with j =
			// 3: i = 3 gives 178, i = 2 gives 108 and i = 1 gives 38.
			bi.rect.anchoredPosition = new Vector2 (0, 18 + ((-(j - i) * 70 + 40 * (arr ["currency"].list.Count + 1))));
			// Entries past the fifth reuse the fifth sprite.
			bi.mainIco.sprite = bi.coins [Mathf.Clamp (i - 1, 0, 4)];
			bi.mainIco.SetNativeSize ();
			bi.transform.localScale = bankItem.transform.localScale;
			bi.value = value;
			bi.discount = (float)json ["discount"].n;
			bi.tf_count.text = value.ToString ();
			if (json.HasField ("bonus"))
			{
				bi.SetFreeGold (json ["bonus"].ToString ());
				// The bonus is added to the granted value, while tf_count keeps showing the base
				// value.
				bi.value += (int)json ["bonus"].n;
			}
			float price = (float)json ["cost"].n;
			bi.tier = (int)json ["tier"].n;
			bi.price = price;
			bi.tf_price.text = "$" + price.ToString ();
			bi.type = (int)json ["type"].n;
			bi.id = i;
			bankItems.Add (bi);
		}
		// The first built item (the last JSON entry) starts selected. This requires at least one
		// currency entry.
		currentItem = bankItems[0];
		currentItem.checkBuy.isOn = true;
		RectTransform rect = itemsContainer.GetComponent<RectTransform> ();
		// Height is (j + 2) * 80 + 20. Example: 3 entries give 420.
		rect.sizeDelta = new Vector2(rect.sizeDelta.x, (((j + 2) * 80) + 20));
		initializedBank = true;
		DialogManager.ShowDialog(Bank.Instance);

	}

	public void BuyItem(BankItem item)
	{
		SoundControl.playSound("sound_buy");
		UseBank = true;
		if (Main.user.lastLoginId == string.Empty)
		{
			Main.user.coins += item.value;
			Debug.Log (item.value + " coins bought successfully");
			// Item ids are one-based, hence the - 1 for the confirmation.
			coinsBought.Show (item.id - 1);
		}
		else
		{
				if(bankItems.Count > 0)
				ServerAPI.SaveBalance(delegate(JSONObject json) {
					if(ServerData.BuyItemRespond(json)) {
						Debug.Log (item.value + " coins bought successfully");
						coinsBought.Show (item.id - 1);
					}
				}, item.value);
		}
	}

	internal void BuyItemFinish(int index, string receipt)
	{
	// Maps a zero-based JSON position onto the reversed list. With n items, bankItems[n - 1 -
	// index] has id index + 1. Example: with n = 3, index 0 reads bankItems[2], which has id 1.
	int i = bankItems.Count - 1;

	if (Main.user.lastLoginId == string.Empty) 
	{
		Main.user.coins += bankItems [i - index].value;
		Debug.Log (bankItems [i - index].value + " coins bought successfully");
		coinsBought.Show (bankItems [i - index].id - 1);
	}
	else 
	{
		Debug.Log ("index = " + index);
		Debug.LogError("bankItems.Count = " + bankItems.Count);
		if(bankItems.Count > 0) {
			Debug.Log(bankItems [i - index].value + " coins bought");
			// Online purchases show the confirmation only when ServerData.BuyItemRespond accepts
			// the reply. The buy button below is re-enabled right away, without waiting for the
			// reply.
			ServerAPI.SaveBalance(delegate(JSONObject json) {
				if(ServerData.BuyItemRespond(json)) {
					Debug.Log (bankItems [i - index].value + " coins bought successfully");
					coinsBought.Show (bankItems [i - index].id - 1);
				}
			}, bankItems [i - index].value);
		}
	}
	(bankItems [i - index].buttonBuy).interactable = true;
	
	}

	public void CanselBuy(int index)
	{
		int i = bankItems.Count - 1;
		(bankItems [i - index].buttonBuy).interactable = true;
	}


	public BankItem GetBankItem(int index)
	{
		int i = bankItems.Count - 1;
		return bankItems [i - index];
	}

	public override void DestroyDialog ()
	{
		GameEvents.OnLocanizationChanged -= UpdateLocalization;
		GameEvents.ChangePay -= DesableFreeAds;
		buttonClose.onClick.RemoveListener(CloseBank);
		_instance = null;
		base.DestroyDialog();
	}
}

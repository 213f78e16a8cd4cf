/*
 * One coin pack of the Bank, filled by Bank.initPrices from the price list: value coins (bonus
 * included) for price dollars, the store's price tier, and id counting from 1. Its buy button
 * starts the store purchase through Payments and stays off until the store answers
 * (Bank.BuyItemFinish or Bank.CanselBuy turn it back on).
 */
using UnityEngine;
using UnityEngine.UI;

public class BankItem : MonoBehaviour
{
	public RectTransform rect;
	public Image mainIco;
	public Sprite[] coins;
	public Text tf_count;
	public Text tf_price;
	public Text tf_freeGold;
	public Toggle checkBuy;
	public Button buttonBuy;

	public int id;
	public int value;
	public float discount;
	public float price;
	public int tier;
	public int type;

	void Awake()
	{
		buttonBuy.onClick.AddListener(Buy);
	}

	/// <summary>
	/// Named after its pack once Bank has filled it, so each pack has its own path.
	/// </summary>
	void Start()
	{
		name = "bankItem" + id;
	}

	public void SetFreeGold(string bonus)
	{
		tf_freeGold.text = "+" + bonus;
	}

	void Buy()
	{
		buttonBuy.interactable = false;
		Payments.Instance.BuyCoins(id - 1);
	}
}

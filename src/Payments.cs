/*
 * Store purchases for real money, over the platform store: the Bank's coin packs and the
 * OfferPopup's offers, each bought as the product of its price tier. A paid coin pack is credited
 * by Bank.BuyItemFinish and marks the player as paying; a cancelled one gives the button back
 * (Bank.CanselBuy). A paid offer is granted by OfferPopup.BuyOffer; a cancelled one grants nothing.
 */
public class Payments
{
	public static Payments Instance = new Payments();

	/// <summary>
	/// index is the pack's place in the price list (BankItem.id - 1), as Bank.GetBankItem takes it.
	/// </summary>
	public void BuyCoins(int index)
	{
		BankItem item = Bank.Instance.GetBankItem(index);
		InAppStore.Purchase("coins_tier" + item.tier, (receipt) =>
		{
			Bank.Instance.BuyItemFinish(index, receipt);
			EventAnalysis.flurryController.Events(EventAnalysis._Coins_buy_Success, "coins", item.value.ToString(), "price", item.price.ToString());
			Main.user.Pays = true;
		}, () => Bank.Instance.CanselBuy(index));
	}

	public void BuyOffer(int id)
	{
		InAppStore.Purchase("offer_tier" + OfferPopup.Instance.GetItem(id).tier, (receipt) => OfferPopup.Instance.BuyOffer(id), () => { });
	}
}

/*
 * A booster's button, in LevelStart's booster menu or on a game panel, showing the stock;
 * Booster.item points at it and UpdateCount refreshes the number after the stock changed. A kind
 * not unlocked yet tells at which level it opens, and one out of stock is offered for coins. One
 * in stock is chosen for the level by a click and unchosen by another, when it is taken before a
 * level, else used at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterItem : MonoBehaviour
{
	public Booster booster;
	public Text tf_count;
	/// <summary>
	/// A kind taken before a level that LevelStart's Play activates.
	/// </summary>
	public bool chosen;

	/// <summary>
	/// The button of a kind among panel's children (named booster and the kind's type).
	/// </summary>
	public static BoosterItem Find(Transform panel, Booster booster)
	{
		BoosterItem item = panel.FindChild("booster" + booster.type).GetComponent<BoosterItem>();
		item.booster = booster;
		return item;
	}

	void Awake()
	{
		GetComponent<Button>().onClick.AddListener(OnClick);
	}

	void OnClick()
	{
		SoundCollection.PlaySound("sound_click_button");
		if (Main.user.levelsHistory.Count < booster.levelNeed)
			BoosterBlocked.Instance.InitInfo(true, booster.levelNeed);
		else if (booster.count == 0)
			BoosterOffer.Instance.InitInfo(booster, true);
		else if (booster.beforeGame)
			chosen = !chosen;
		else
			booster.activate();
	}

	public void UpdateCount()
	{
		tf_count.text = booster.count.ToString();
	}
}

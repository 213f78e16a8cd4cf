/*
 * A booster's button in LevelStart's booster menu, showing the stock; Booster.item points at it
 * and UpdateCount refreshes the number after the stock changed. A kind not unlocked yet tells at
 * which level it opens, and one out of stock is offered for coins.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterItem : MonoBehaviour
{
	public Booster booster;
	public Text tf_count;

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
	}

	public void UpdateCount()
	{
		tf_count.text = booster.count.ToString();
	}
}

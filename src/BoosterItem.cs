/*
 * A booster's button on a game screen, showing the stock. Booster.item and item2 point at the
 * landscape and portrait ones; UpdateCount refreshes the number after the stock changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterItem : MonoBehaviour
{
	public Booster booster;
	public Text tf_count;

	public void UpdateCount()
	{
		tf_count.text = booster.count.ToString();
	}
}

/*
 * A friend's row in AskForHelp: names, picture and the friend's id. The row starts checked (tick
 * shown, plus hidden); the tick and plus toggles mirror each other, and each change of the tick
 * counts into AskForHelp.nChecked, which enables the send button.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendItem : MonoBehaviour
{
	public Text tf_firstName;
	public Text tf_lastName;
	public Image icon;
	public Toggle toggleTickIdle;
	public Toggle togglePlusIdle;
	public RectTransform rect;
	public string id;
	public bool isActive = true;

	void Awake()
	{
		toggleTickIdle.isOn = true;
		togglePlusIdle.isOn = false;
		toggleTickIdle.onValueChanged.AddListener(OnTick);
		togglePlusIdle.onValueChanged.AddListener(OnPlus);
	}

	void OnTick(bool on)
	{
		togglePlusIdle.isOn = !on;
		AskForHelp.Instance.nChecked += on ? 1 : -1;
		AskForHelp.Instance.UpdateInteractable();
	}

	void OnPlus(bool on)
	{
		toggleTickIdle.isOn = !on;
	}
}

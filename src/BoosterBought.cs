/*
 * Shows the purchase result for boosters in up to three icon slots. Awake finds the three holders
 * and their icons by child name. One InitInfo fills the slots from a bought group, the other shows
 * a single booster with its count. Both close paths play a click sound, and the continue button
 * also runs the base close handler.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class BoosterBought : Dialog
{
	public Image popupBG;
	public Text tf_title;
	public Text tf_hint;
	public Button buttonContinue;
	public Text tf_buttonContinue;
	public Image[] boosterHolders = new Image[3];
	public Image[] icons = new Image[3];

	private static BoosterBought _instance;

	public static BoosterBought Instance 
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

		buttonClose = transform.FindChild ("buttonClose").GetComponent<Button> ();
		// The holders and icons are looked up by fixed child names, so the prefab must contain
		// boosterHolder1 to boosterHolder3, each with an icon child.
		boosterHolders[0] = transform.FindChild("boosterHolder1").GetComponent<Image>();
		icons[0] = boosterHolders[0].gameObject.transform.FindChild ("icon").GetComponent<Image>();
		boosterHolders[1] = transform.FindChild("boosterHolder2").GetComponent<Image>();
		icons[1] = boosterHolders[1].gameObject.transform.FindChild ("icon").GetComponent<Image>();
		boosterHolders[2] = transform.FindChild("boosterHolder3").GetComponent<Image>();
		icons[2] = boosterHolders[2].gameObject.transform.FindChild ("icon").GetComponent<Image>();
		buttonClose.onClick.AddListener (Close);
		// Close only plays the sound; closing the dialog itself is left to OnBtnCloseClick on
		// continue and to the base setup for buttonClose.
		buttonContinue.onClick.AddListener (Close);
		buttonContinue.onClick.AddListener (OnBtnCloseClick);
		base.Awake();

		GameEvents.OnLocanizationChanged += UpdateLocalization;
		UpdateLocalization ();
	}

	private void Close()
	{
		SoundCollection.PlaySound ("sound_click_button");
	}

	public void UpdateLocalization()
	{
		tf_title.text = Localization.t ("title_booster_bought");
		tf_buttonContinue.text = Localization.t ("button_continue");
	}

	void Update()
	{
	}

	public void InitInfo(List<Booster> boosters, GoodsGroupEntity group)
	{
		// The group count fills all three format arguments of the group description.
		tf_hint.text = Localization.t ("shop_group_desc" + group.groupId, group.count, group.count, group.count);
		foreach (Image holder in boosterHolders)
			holder.gameObject.SetActive (false);
		// One slot is shown per booster in list order. The list must hold at most three boosters,
		// the number of holders.
		for(int i = 0; i < boosters.Count; i++)
		{
			boosterHolders [i].gameObject.SetActive (true);
			boosters [i].SetIcon (icons [i]);
		}
		DialogManager.ShowDialog(this);
	}

	public void InitInfo(Booster booster)
	{
		foreach (Image holder in boosterHolders)
			holder.gameObject.SetActive (false);
		booster.SetIcon (icons [0]);
		boosterHolders [0].gameObject.SetActive (true);
		// The count is prefixed only when more than one booster was bought.
		if (booster.count > 1)
			tf_hint.text = booster.count + " " + booster.title;
		else
			tf_hint.text = booster.title;
		
		DialogManager.ShowDialog(this);
	}

	public override void DestroyDialog ()
	{
		GameEvents.OnLocanizationChanged -= UpdateLocalization;
		_instance = null;
		base.DestroyDialog();
	}
}

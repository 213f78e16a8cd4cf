/*
 * Builds and runs the dialog that asks friends for a life or an episode unlock. InitInfo stores
 * what is being asked, sets the title and, the first time or after a user change, builds one
 * FriendItem per FacebookInterface friend from a template. Each frame Update filters those items
 * by the search text and ShowFriends lays them out. Send gathers the ticked visible friends,
 * notifies the server and FacebookInterface, and logs analytics. The friends list, the initialized
 * flag and nChecked are shared by all these steps.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class AskForHelp : Dialog
{
	public Image popupBG;
	public Button buttonSend;
	public Text tf_buttonSend;
	public Button buttonCheckAll;
	public Text tf_buttonCheckAll;
	public Text tf_title;
	public Image searchBG;
	public Text tf_search;
	public Text tf_search_placeholder;
	public ScrollRect scrollContainer;
	public Image itemsContainer;
	public GameObject friendItem;

	/// <summary>
	/// False until InitializeFriends runs; ChangeUser and ClearFrients reset it so that the next
	/// InitInfo rebuilds the list.
	/// </summary>
	bool initializedFriends;
	string searchString;

	/// <summary>
	/// Booster code passed to InitInfo; it picks the title in InitInfo and the analytics event and
	/// notification payload in Send.
	/// </summary>
	int whatAsk;

	/// <summary>
	/// Drives whether the send button is enabled: UpdateInteractable disables it only when this is
	/// zero.
	/// </summary>
	public int nChecked;

	List<FriendItem> friends = new List<FriendItem>();
	List<string> idFriendsToSend = new List<string>();
	List<FriendItem> friendsToShow = new List<FriendItem>();

	private static AskForHelp _instance;
	public static AskForHelp Instance {
		get
		{
			// Lazy access: when no dialog has registered itself yet, SetInstance is asked to fill
			// the field.
			if(_instance == null) {
				SetInstance(out _instance);
			}
			return _instance;
		}
	}

	public override void Awake() {
		// Registered before base.Awake so Instance already returns this object during base setup.
		_instance = this;

		buttonClose = transform.FindChild("buttonClose").GetComponent<Button>();
		tf_title = transform.FindChild("tf_title").GetComponent<Text>();
		
		buttonSend.onClick.AddListener(Send);
		buttonCheckAll.onClick.AddListener(ToggleCheckAll);

		base.Awake();

		// These subscriptions are removed in DestroyDialog; without that, a destroyed dialog would
		// still receive the events.
		GameEvents.OnLocanizationChanged += UpdateLocalization;
		GameEvents.OnChangeUser += ChangeUser;
		UpdateLocalization ();
	}

	private void APPTest(FBResult res)
	{
		Debug.LogError(res.Text);
	}

	void ChangeUser() {
		// Only marks the list stale; the old items stay until the next InitInfo clears and
		// rebuilds them.
		initializedFriends = false;
	}

	void Send() {
		SoundCollection.PlaySound("sound_click_button");

		string friendIds = string.Empty;

		string strIDUser = string.Empty;

		int askedCount = 0;
		// Only items that are both ticked and visible under the current search are sent. Example:
		// ticked ids "12", "ab", "34" give friendIds "12,ab,34,", but only the numeric ones go to
		// strIDUser as "12,34,".
		foreach (FriendItem item in friends) {
			if (item.toggleTickIdle.isOn && item.isActive) {
				friendIds = friendIds + item.id + ",";
				long numericId = 0;
				if (long.TryParse (item.id, out numericId)) {
					
					strIDUser = strIDUser + numericId + ",";
				}
				askedCount++;
				
				// Sent items are unticked so they are not sent again on the next press.
				item.toggleTickIdle.isOn = false;
			}
		}
		// Nothing ticked: return before any notification or analytics event.
		if (friendIds == string.Empty)
			return;
		// Drops the trailing comma left by the loop.
		friendIds = friendIds.Remove(friendIds.Length - 1, 1);
		// The server call is skipped when no selected id parses as a number, but the
		// FacebookInterface notification still goes out.
		if (strIDUser != string.Empty) {
			strIDUser = strIDUser.Remove (strIDUser.Length - 1, 1);
			ServerAPI.SendNotified(ServerData.LogAnswer, strIDUser, Messages.ASK, whatAsk, string.Empty, 0, string.Empty);
		}


		FacebookInterface.Instance.SendNotifications(friendIds);
		idFriendsToSend.Clear();
		UpdateInteractable();
		if(whatAsk == Booster.ITEM_GIFT_LIFE)
			EventAnalysis.flurryController.Events(EventAnalysis._Ask_life, new string[]{"level", (Main.user.levelsHistory.Count + 1).ToString(), "count", askedCount.ToString()});

		if(whatAsk == Booster.ITEM_OPEN_EPISODE)
			EventAnalysis.flurryController.Events(EventAnalysis._Ask_unlock, new string[]{"level", (Main.user.levelsHistory.Count + 1).ToString(), "count", askedCount.ToString()});
	}

	void ToggleCheckAll() {
		// If any visible friend is unticked, all visible friends get ticked; only when every
		// visible one is already ticked are they all unticked. The plus toggle always takes the
		// opposite state.
		bool tick = false;
		foreach (FriendItem item in friends) {
			if(!item.toggleTickIdle.isOn && item.isActive) {
				tick = true;
				break;
			}
		}

		foreach (FriendItem item in friends) {
			if(item.isActive) {
				item.togglePlusIdle.isOn = !tick;
				item.toggleTickIdle.isOn = tick;
			}
			nChecked = tick ? FacebookInterface.Instance.friends.Count : 0;
			UpdateInteractable();
		}
	}

	public void UpdateLocalization() {
		tf_search_placeholder.text = Localization.t("search_field_default");
		tf_buttonCheckAll.text = Localization.t("button_check_all");
		tf_buttonSend.text = Localization.t("popup_messages_button_send");
	}

	void InitializeFriends() {
		Debug.LogError(FacebookInterface.Instance.friends.Count);
		foreach (FacebookEntity entity in FacebookInterface.Instance.friends) {
			// Each item is a clone of the template friendItem, placed at the template's position
			// and rotation.
			FriendItem fi = ((GameObject)Instantiate(friendItem.gameObject, friendItem.transform.position, friendItem.transform.rotation)).GetComponent<FriendItem>();
			fi.transform.parent = itemsContainer.transform;
			// Scale is copied again after re-parenting, because assigning transform.parent keeps
			// the world transform and can change the local scale.
			fi.transform.localScale = friendItem.transform.localScale;
			fi.tf_lastName.text = entity.LastName;
			fi.tf_firstName.text = entity.FirstName;
			fi.id = entity.Id;
			FacebookInterface.Instance.LoadImage(fi.id, fi.icon);
			friends.Add (fi);
		}
		// All friends start counted as checked, so the send button starts enabled whenever there
		// is at least one friend.
		nChecked = FacebookInterface.Instance.friends.Count;
		initializedFriends = true;
	}

	void ClearFrients() {
		foreach (FriendItem fri in friends) {
			Destroy(fri.gameObject);
		}
		friends.Clear ();
		initializedFriends = false;
	}

	void ShowFriends() {
		// Two items per row: i / 2 is the row and i % 2 the column, starting at 2 so the first row
		// sits one step (100) below the template. Example: i = 2 gives the template position plus
		// (10, -100); i = 3 gives plus (220, -100). The container height (i / 2 + 1) * 100 + 25 is
		// 225 for i = 2. It is set before the increment, so it fits the last placed row, and it is
		// left unchanged when no item is visible.
		int i = 2;
		foreach (FriendItem fItem in friends) {
			if(fItem.isActive) {
				itemsContainer.rectTransform.sizeDelta = new Vector2(588, (i / 2 + 1) * 100 + 25);
				fItem.rect.anchoredPosition = friendItem.GetComponent<RectTransform>().anchoredPosition - new Vector2(-10 + (i % 2) * -210, (i / 2) * 100);
				i++;
			}
			// Items filtered out by the search are deactivated rather than destroyed.
			fItem.gameObject.SetActive(fItem.isActive);
		}
		UpdateInteractable();
	}
		
	public void UpdateInteractable() {
		buttonSend.interactable = nChecked == 0 ? false : true;
	}

	public void InitInfo(int liveOrLevel) {
		whatAsk = liveOrLevel;
		// Any code other than the life one gets the episode title.
		tf_title.text = whatAsk == Booster.ITEM_GIFT_LIFE ? Localization.t("popup_ask_for_help_title_life") : Localization.t("popup_ask_for_help_title_episode");

		if(!initializedFriends) {
			ClearFrients();
			InitializeFriends();
			ShowFriends();
		}
		
		DialogManager.ShowDialog(this);
	}

	void Update() {
		// The filter is case-insensitive: a friend stays visible when the lowercased search is a
		// substring of "first last". An empty search keeps everyone.
		if(searchString != tf_search.text) {
			searchString = tf_search.text.ToLower();
			foreach (FriendItem fi in friends) {
				fi.isActive = (fi.tf_firstName.text.ToLower() + " " + fi.tf_lastName.text.ToLower()).Contains(searchString);
			}
			ShowFriends();
		}
	}

	public override void DestroyDialog ()
	{
		GameEvents.OnLocanizationChanged -= UpdateLocalization;
		GameEvents.OnChangeUser -= ChangeUser;
		_instance = null;
		base.DestroyDialog();
	}
}

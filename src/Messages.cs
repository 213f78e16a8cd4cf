/*
 * Friends' messages kept by the server: requests (ASK) for a life or for help with an episode
 * lock, and the gifts (GIFT) sent back. InitInfo syncs with the server when logged in and lists
 * ServerData.messages, a row each. A row's button answers a request by sending the gift back, or
 * takes a gift: a life, or the friend's help counted on the next episode lock. Either way the
 * message is then deleted on the server.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Messages : Dialog
{
	public const int GIFT = 1;
	public const int ASK = 2;

	private static Messages _instance;
	public Text tf_title;
	public Text tf_empty;
	public Image itemsContainer;
	public GameObject messageItem;

	List<GameObject> rows = new List<GameObject>();

	public static Messages Instance
	{
		get
		{
			if (_instance == null)
			{
				SetInstance(out _instance);
			}
			return _instance;
		}
	}

	public override void Awake()
	{
		_instance = this;

		buttonClose = transform.FindChild("buttonClose").GetComponent<Button>();
		// The row template stays hidden; each message gets a copy of it.
		messageItem.SetActive(false);
		base.Awake();

		GameEvents.OnLocanizationChanged += UpdateLocalization;
		UpdateLocalization();
	}

	public void UpdateLocalization()
	{
		tf_title.text = Localization.t("popup_messages_title");
		tf_empty.text = Localization.t("popup_messages_empty");
	}

	public void InitInfo()
	{
		SoundCollection.PlaySound("sound_click_button");
		if (Main.user.lastLoginId != string.Empty)
		{
			ServerAPI.SyncCoin((json) =>
			{
				ServerData.StartGame(json);
				ShowMessages();
			});
		}
		else
		{
			ShowMessages();
		}
		DialogManager.ShowDialog(this);
	}

	/// <summary>
	/// Rows are named message1, message2, ... from the top, 100 units apart.
	/// </summary>
	void ShowMessages()
	{
		foreach (GameObject row in rows)
		{
			row.SetActive(false);
			Destroy(row);
		}
		rows.Clear();
		tf_empty.gameObject.SetActive(ServerData.messages.Count == 0);
		foreach (MessageEntity message in ServerData.messages)
		{
			GameObject row = (GameObject)Instantiate(messageItem);
			row.name = "message" + (rows.Count + 1);
			row.transform.SetParent(itemsContainer.transform);
			row.GetComponent<RectTransform>().anchoredPosition = messageItem.GetComponent<RectTransform>().anchoredPosition - new Vector2(0, rows.Count * 100);
			row.SetActive(true);
			string what = message.item == Booster.ITEM_GIFT_LIFE ? "life" : "episode";
			// The sender's first name when a Facebook friend, its id otherwise.
			string sender = message.sid;
			foreach (FacebookEntity friend in FacebookInterface.Instance.friends)
			{
				if (friend.Id == message.sid)
					sender = friend.FirstName;
			}
			row.transform.FindChild("tf_text").GetComponent<Text>().text = sender + " " + Localization.t((message.type == ASK ? "message_ask_" : "message_gift_") + what);
			Button button = row.transform.FindChild("buttonAccept").GetComponent<Button>();
			button.transform.FindChild("textField").GetComponent<Text>().text = Localization.t(message.type == ASK ? "button_send" : "button_accept");
			button.onClick.AddListener(() => Accept(message));
			rows.Add(row);
		}
	}

	void Accept(MessageEntity message)
	{
		SoundCollection.PlaySound("sound_click_button");
		bool life = message.item == Booster.ITEM_GIFT_LIFE;
		string level = (Main.user.levelsHistory.Count + 1).ToString();
		if (message.type == ASK)
		{
			ServerAPI.SendNotified(ServerData.LogAnswer, message.sid, GIFT, message.item, string.Empty, 0, string.Empty);
			EventAnalysis.flurryController.Events(life ? EventAnalysis._Ask_life_send : EventAnalysis._Ask_unlock_send, "level", level);
		}
		else
		{
			if (life)
			{
				Main.user.lives += 1;
			}
			else if (Main.user.unlockedEpisodes.Count < Map.Instance.episodes.Count)
			{
				// The lock after the last opened episode is the one the friend helps with; a friend
				// counts once.
				List<string> sids = Map.Instance.episodes[Main.user.unlockedEpisodes.Count].sids;
				if (!sids.Contains(message.sid))
					sids.Add(message.sid);
			}
			EventAnalysis.flurryController.Events(life ? EventAnalysis._Ask_life_received : EventAnalysis._Ask_unlock_received, "level", level);
		}
		ServerAPI.DeleteMessage(ServerData.LogAnswer, message.id);
		ServerData.messages.Remove(message);
		Main.user.messages = ServerData.messages.Count;
		ShowMessages();
	}
}

/*
 * A lock on the map between two episodes. sids are the friends whose help counts toward opening
 * it, shown in its avatars; clicking it, like InitInfo, opens the episode lock dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EpisodeUnlockItem : MonoBehaviour
{
	public Button buttonLock;
	public Image[] avatars;
	public List<string> sids = new List<string>();

	void Awake()
	{
		buttonLock.onClick.AddListener(InitInfo);
	}

	public void InitInfo()
	{
		UnlockMoreLevelsAskFriends.Instance.InitInfo();
	}
}

/*
 * The lobby map: one chip per level and one lock item between episodes, laid out from the episode
 * list in jsonData. Episode n ends at level episodeEndLevels[n] (index 0 holds 0). The lock after
 * episode n + 1 is episodes[n]: it stands at blockers[n] completed levels, SwapContentLocker[n]
 * lets it open without its dialog, and AppUser.unlockedEpisodes records it as n + 2 once opened.
 * A chip opens its level's start screen; the next lock opens when the player reaches it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Map : MonoBehaviour
{
	private static Map _instance;
	public TextAsset jsonData;
	public Animator animator;

	public List<int> episodeEndLevels = new List<int>();
	public List<int> blockers = new List<int>();
	public List<bool> SwapContentLocker = new List<bool>();
	public List<EpisodeUnlockItem> episodes = new List<EpisodeUnlockItem>();
	/// <summary>
	/// Set by UnlockMoreLevelsAskFriends.InitInfo to the lock it shows.
	/// </summary>
	public EpisodeUnlockItem currentEpisode;
	public List<Button> levelChips = new List<Button>();

	public static Map Instance
	{
		get
		{
			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;

		JSONObject data = new JSONObject(jsonData.text);
		episodeEndLevels.Add(0);
		foreach (JSONObject end in data["episodeEndLevels"].list)
			episodeEndLevels.Add((int)end.n);
		foreach (JSONObject swap in data["swapContentLocker"].list)
			SwapContentLocker.Add(swap.n != 0);

		// Every episode but the last ends at a lock, named after the episode it opens.
		for (int i = 1; i < episodeEndLevels.Count - 1; i++)
		{
			blockers.Add(episodeEndLevels[i]);
			episodes.Add(transform.FindChild("episode" + (i + 1)).GetComponent<EpisodeUnlockItem>());
		}

		for (int level = 1; level <= GameConfig.LEVELS_COUNT; level++)
		{
			Button chip = transform.FindChild("level" + level).GetComponent<Button>();
			int id = level;
			chip.onClick.AddListener(() => OpenLevel(id));
			levelChips.Add(chip);
		}
	}

	void Start()
	{
		UpdateEpisodes();
		UpdateLevelChips();
	}

	void OpenLevel(int level)
	{
		SoundCollection.PlaySound("sound_click_button");
		LevelStart.Instance.InitInfo(level);
	}

	/// <summary>
	/// Coming back to the map shows the progress made meanwhile.
	/// </summary>
	public void SetVisible(bool visible)
	{
		gameObject.SetActive(visible);
		if (visible)
		{
			UpdateEpisodes();
			UpdateLevelChips();
		}
	}

	public void BlowCoins()
	{
		animator.Play("blow_coins");
	}

	/// <summary>
	/// Only the lock after the last opened episode shows, and it opens once the player stands at
	/// it: with nothing unlocked and blockers[0] = 15, episodes[0] is clickable after 15 levels.
	/// </summary>
	public void UpdateEpisodes()
	{
		for (int i = 0; i < episodes.Count; i++)
		{
			episodes[i].gameObject.SetActive(i == Main.user.unlockedEpisodes.Count);
			episodes[i].buttonLock.interactable = Main.user.levelsHistory.Count == blockers[i];
		}
	}

	/// <summary>
	/// Shows the chips up to the next level, but not past the end of the last opened episode.
	/// </summary>
	public void UpdateLevelChips()
	{
		int open = Mathf.Min(Main.user.levelsHistory.Count + 1, episodeEndLevels[Main.user.unlockedEpisodes.Count + 1]);
		for (int i = 0; i < levelChips.Count; i++)
			levelChips[i].gameObject.SetActive(i < open);
	}
}

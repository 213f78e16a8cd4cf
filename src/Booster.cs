/*
 * A booster kind the player keeps in stock. Each kind has one instance (BoosterSwap.instance ...);
 * Booster.list holds the kinds a level can unlock, in type order. The stock is kept in the profile
 * (Main.user.boostersData[type]); price and pack sizes are the ShopGoods item of the booster's id.
 * A kind unlocks once the level levelNeed is won, where BoosterUnlocked announces it. beforeGame
 * kinds are taken before a level starts, the others are used during it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Booster
{
	/// <summary>
	/// Shop goods and request items that are not boosters.
	/// </summary>
	public const int ITEM_GIFT_LIFE = 9;
	public const int ITEM_OPEN_EPISODE = 10;

	public static Booster[] list = new Booster[] {
		BoosterSwap.instance,
		BoosterLolipop.instance,
		BoosterCoconut.instance,
		BoosterBomb.instance,
		BoosterCandy.instance,
		BoosterSweetTeeth.instance,
		BoosterSpecial.instance
	};

	public int type;
	/// <summary>
	/// The booster's ShopGoods item; goods ids start at 1.
	/// </summary>
	public int id;
	public int levelNeed;
	public bool beforeGame;
	/// <summary>
	/// Its buttons: in LevelStart's booster menu for a kind taken before a level; on the landscape
	/// (item) and portrait (item2) game panels for one used during it.
	/// </summary>
	public BoosterItem item;
	public BoosterItem item2;
	/// <summary>
	/// What a kind taken before a level puts on the board.
	/// </summary>
	public Ball.Type[] pieces;

	protected Booster(int type, int levelNeed, bool beforeGame, params Ball.Type[] pieces)
	{
		this.type = type;
		id = type + 1;
		this.levelNeed = levelNeed;
		this.beforeGame = beforeGame;
		this.pieces = pieces;
	}

	public int count
	{
		get { return Main.user.boostersData[type]; }
		set { Main.user.boostersData[type] = value; }
	}

	public string title
	{
		get { return Localization.t(GetType().Name); }
	}

	public string hintText
	{
		get { return Localization.t(GetType().Name + "_hint"); }
	}

	public void SetIcon(Image icon)
	{
		icon.sprite = Resources.Load<Sprite>("Boosters/" + GetType().Name);
	}

	/// <summary>
	/// Saves the stock after it changed and shows it on the kind's buttons.
	/// </summary>
	public void UpdateCount()
	{
		LocalStorage.Save();
		ShowCount();
	}

	/// <summary>
	/// Shows the stock on the kind's buttons.
	/// </summary>
	public void ShowCount()
	{
		if (item != null)
			item.UpdateCount();
		if (item2 != null)
			item2.UpdateCount();
	}

	/// <summary>
	/// Uses one from the stock; a kind taken before a level puts its pieces on the board once the
	/// board is built.
	/// </summary>
	public virtual void activate()
	{
		count--;
		UpdateCount();
		if (beforeGame)
			GameEvents.OnFieldInitialized += PutPieces;
	}

	/// <summary>
	/// Turns random plain pieces of the new board into the kind's pieces.
	/// </summary>
	void PutPieces()
	{
		GameEvents.OnFieldInitialized -= PutPieces;
		List<Ball> simple = new List<Ball>();
		for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
			for (int j = 0; j < GameConfig.FIELD_SIZE; j++)
			{
				Cell cell = Cell.GetCell(i, j);
				if (!cell.isBlocked && cell.ball != null && cell.ball.GetType() == typeof(Ball))
					simple.Add(cell.ball);
			}
		foreach (Ball.Type piece in pieces)
		{
			Ball ball = simple[Random.Range(0, simple.Count)];
			simple.Remove(ball);
			ball.ChangeType(piece, Random.Range(0, 2) == 0);
		}
	}

	public static Booster GetBoosterByType(int type)
	{
		return list[type];
	}

	/// <summary>
	/// The kinds unlocked so far that are taken before a level (beforeGame) or used during it.
	/// Every kind suits both task types.
	/// </summary>
	public static List<Booster> GetUnlockedBoosters(TaskManager.Type taskType, bool beforeGame)
	{
		List<Booster> unlocked = new List<Booster>();
		foreach (Booster booster in list)
		{
			if (booster.beforeGame == beforeGame && Main.user.levelsHistory.Count >= booster.levelNeed)
				unlocked.Add(booster);
		}
		return unlocked;
	}
}

/*
 * A portal: balls that reach an entrance (isIn) leave through its pair, the exit, and fall on from
 * there. Level portals are paired by letter, the entrance in capitals; the field builder pairs the
 * hidden portals that bridge a gap in a column itself. An exit becomes its cell's portal.
 */
using System.Collections.Generic;

public class Teleport : FieldObject
{
	public static List<Teleport> list = new List<Teleport>();
	public Teleport pair;
	public bool isIn;
	public string key;

	public void Initialize(bool isIn, string key, bool visible)
	{
		this.isIn = isIn;
		this.key = key.ToUpper();
		spriteRenderer.enabled = visible;
		list.Add(this);
		Cell cell = Cell.GetCell(position);
		if (!isIn || cell.teleport == null)
		{
			cell.teleport = this;
		}
	}

	/// <summary>
	/// Pairs the lettered portals built so far.
	/// </summary>
	public static void Initialize()
	{
		foreach (Teleport teleport in list)
		{
			if (teleport.pair != null || teleport.key == string.Empty) continue;
			teleport.pair = list.Find(t => t.pair == null && t.isIn != teleport.isIn && t.key == teleport.key);
			if (teleport.pair != null)
			{
				teleport.pair.pair = teleport;
			}
		}
	}

	public static Teleport Create(float i, float j, int colorId)
	{
		return Create<Teleport>(i, j, GameConfig.TELEPORT_GRAPHIC, "teleport", Globals.field.cellsContainer);
	}
}

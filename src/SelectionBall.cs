/*
 * The marker over the piece the player clicked first. Setting selectedBall shows the marker on that
 * piece (or hides it for null); hide only hides it, remove takes it away.
 */
using UnityEngine;

public class SelectionBall : FieldObject
{
	private static SelectionBall instance;
	private static Ball _selectedBall;

	public static Ball selectedBall
	{
		get
		{
			return _selectedBall;
		}
		set
		{
			_selectedBall = value;
			if (value == null)
			{
				hide();
				return;
			}
			if (instance == null)
			{
				instance = Create<SelectionBall>(0, 0, GameConfig.SELECTION_GRAPHIC, "selection", Globals.field.animationsContainer);
			}
			instance.gameObject.SetActive(true);
			instance.SetXandY(new Vector2(value.x, value.y));
		}
	}

	public override void Update()
	{
		if (_selectedBall == null)
		{
			hide();
			return;
		}
		SetXandY(new Vector2(_selectedBall.x, _selectedBall.y));
	}

	public static void hide()
	{
		if (instance != null)
		{
			instance.gameObject.SetActive(false);
		}
	}

	public static void remove()
	{
		if (instance != null)
		{
			instance.DestroyObject();
		}
		instance = null;
	}
}

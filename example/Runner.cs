/*
 * The start program's engine part: it builds the scene's root objects that the game reaches
 * through an Instance only Awake sets, wires what only a scene would wire, runs frames and carries
 * out the typed commands (wait, click, tap, drag, type, board, screen, quit), printing what the
 * screen shows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Runner
{
	private readonly TextWriter output;

	public Runner(TextWriter output)
	{
		this.output = output;
	}

	/// <summary>
	/// Creates the scene as the game's scene would hold it and runs the first frames.
	/// </summary>
	public void Start()
	{
		Create<Main>("Main");
		// Scene objects that the bank's and the offer's prefabs point at.
		((GameObject)Resources.Load("Dialogs/Bank")).GetComponent<Bank>().coinsBought = Create<CoinsBought>("CoinsBought");
		((GameObject)Resources.Load("Dialogs/OfferPopup")).GetComponent<OfferPopup>().LobbyButton = Create<RectTransform>("LobbyButton");
		Create<Transform>("DialogShadow");
		DialogManager dialogManager = Create<DialogManager>("DialogManager");
		dialogManager.list = new Dialog[0];
		Create<ChartboostManager>("ChartboostManager");
		Create<ApplovinListener>("ApplovinListener");
		Create<Map>("Map");
		Create<MainGame>("MainGame");
		Create<MainGameVertical>("MainGameVertical");
		Create<BoosterBlocked>("BoosterBlocked").gameObject.SetActive(false);
		Create<StatusBar>("StatusBar", bar => bar.width = 720);
		Create<Welcome>("Welcome");
		PlayerLoop.Run(1f);
	}

	/// <summary>
	/// A blank scene object carrying T; setup runs before Awake, as serialized values would.
	/// </summary>
	private static T Create<T>(string name, Action<T> setup = null) where T : Component
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(name));
		go.name = name;
		go.SetActive(false);
		T component = go.GetComponent<T>();
		if (setup != null)
			setup(component);
		go.SetActive(true);
		return component;
	}

	/// <summary>
	/// Carries out one command line; returns false on quit.
	/// </summary>
	public bool Execute(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;
		try
		{
			switch (words[0])
			{
			case "quit":
				return false;
			case "wait":
				PlayerLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "click":
				Click(Find(words[1]));
				break;
			case "tap":
				Tap(int.Parse(words[1]), int.Parse(words[2]), words.Skip(3).ToArray());
				break;
			case "drag":
				Drag(int.Parse(words[1]), int.Parse(words[2]), words[3]);
				break;
			case "type":
				Find(words[1]).GetComponent<Text>().text = string.Join(" ", words.Skip(2));
				break;
			case "board":
				output.Write(Board());
				return true;
			case "screen":
				break;
			default:
				output.WriteLine("unknown command: " + words[0]);
				return true;
			}
			PlayerLoop.Step();
		}
		catch (Exception e)
		{
			output.WriteLine("error: " + e.Message);
		}
		output.Write(Screen());
		return true;
	}

	public static GameObject Find(string path)
	{
		string[] names = path.Split('/');
		GameObject found = GameObject.SceneObjects().FirstOrDefault(go => go.activeInHierarchy && go.transform.parent == null && Name(go) == names[0]);
		for (int k = 1; found != null && k < names.Length; k++)
		{
			GameObject parent = found;
			found = null;
			foreach (Transform child in parent.transform)
			{
				if (child.gameObject.activeSelf && Name(child.gameObject) == names[k])
				{
					found = child.gameObject;
					break;
				}
			}
		}
		if (found == null)
			throw new ArgumentException("nothing active at " + path);
		return found;
	}

	private static string Name(GameObject go)
	{
		return go.name.Replace("(Clone)", "");
	}

	/// <summary>
	/// A Button's onClick, a Toggle's switch, else the mouse messages.
	/// </summary>
	public static void Click(GameObject target)
	{
		Button button = target.GetComponentInSelf<Button>();
		Toggle toggle = target.GetComponentInSelf<Toggle>();
		if (button != null)
		{
			if (button.interactable)
				button.onClick.Invoke();
		}
		else if (toggle != null)
		{
			toggle.isOn = !toggle.isOn;
		}
		else
		{
			target.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			target.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
			target.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
		}
	}

	private static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>
	{
		{ "ctrl", KeyCode.LeftControl }, { "alt", KeyCode.LeftAlt }, { "shift", KeyCode.LeftShift }
	};

	/// <summary>
	/// Clicks the piece in cell (I, J), else the blocker there.
	/// </summary>
	public static void Tap(int i, int j, params string[] held)
	{
		FieldObject target = Cell.GetBall(i, j);
		if (target == null)
			target = Cell.GetBlocker(i, j);
		if (target == null)
			throw new ArgumentException("no piece at " + i + " " + j);
		foreach (string key in held)
			Input.SetKey(keys[key], true);
		Click(target.gameObject);
		foreach (string key in held)
			Input.SetKey(keys[key], false);
	}

	public static void Drag(int i, int j, string direction)
	{
		Ball ball = Cell.GetBall(i, j);
		if (ball == null)
			throw new ArgumentException("no piece at " + i + " " + j);
		int di = direction == "left" ? -1 : direction == "right" ? 1 : 0;
		int dj = direction == "bottom" ? -1 : direction == "top" ? 1 : 0;
		Vector3 from = ball.transform.position;
		Vector3 step = Cell.GetCell(1, 1).transform.position - Cell.GetCell(0, 0).transform.position;
		Input.mousePosition = new Vector3(from.x + di * step.x, from.y + dj * step.y, 0);
		ball.SendMessage("OnMouseDown");
		for (int frame = 0; frame < 10 && ball != null && ball.isMouseDown; frame++)
			PlayerLoop.Step();
		if (ball != null)
			ball.SendMessage("OnMouseUp");
	}

	/// <summary>
	/// Every active root object of the scene: every active Text with its path and every active
	/// Button's path.
	/// </summary>
	public static string Screen()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject root in GameObject.SceneObjects().Where(go => go.transform.parent == null && go.activeInHierarchy).ToList())
			Describe(root.transform, Name(root), sb);
		return sb.ToString();
	}

	private static void Describe(Transform t, string path, StringBuilder sb)
	{
		Text text = t.gameObject.GetComponentInSelf<Text>();
		if (text != null && text.enabled)
			sb.AppendLine(path + " = \"" + text.text + "\"");
		Button button = t.gameObject.GetComponentInSelf<Button>();
		if (button != null && button.enabled)
			sb.AppendLine("[" + path + "]" + (button.interactable ? "" : " (disabled)"));
		foreach (Transform child in t)
			if (child.gameObject.activeSelf)
				Describe(child, path + "/" + Name(child.gameObject), sb);
	}

	/// <summary>
	/// Each cell, top row first: the piece (type letter and colour), the blocker and the glass.
	/// Pieces: s simple, i ingredient, h/v striped, w wrapped, b colour bomb, c coconut, f fish,
	/// t time bomb, m mover. Blockers: n net, c cream, r respawn, o hole, l hard. Glass: layers.
	/// </summary>
	public static string Board()
	{
		StringBuilder sb = new StringBuilder();
		if (Globals.field == null || Globals.field.cells == null || Globals.field.cells.Count < GameConfig.FIELD_SIZE || Globals.field.cells.Any(column => column.Count < GameConfig.FIELD_SIZE))
			return "no board\n";
		for (int j = GameConfig.FIELD_SIZE - 1; j >= 0; j--)
		{
			for (int i = 0; i < GameConfig.FIELD_SIZE; i++)
				sb.Append(CellCode(Cell.GetCell(i, j))).Append(i + 1 < GameConfig.FIELD_SIZE ? " " : "\n");
		}
		return sb.ToString();
	}

	public static string CellCode(Cell cell)
	{
		string piece = "..";
		Ball ball = cell.ball;
		if (ball != null)
		{
			if (ball is BlockerMove)
				piece = "m.";
			else if (ball is BallTimeBomb)
				piece = "t" + ball.colorId;
			else
				piece = PieceLetter(ball) + (ball is BallIngradient ? 0 : ball.colorId);
		}
		string blocker = ".";
		if (cell.blocker != null)
			blocker = cell.blocker is BlockerHard ? "l" : "ncro?"[(int)cell.blocker.type].ToString();
		string glass = cell.glass != null ? cell.glass.layers.ToString() : ".";
		return piece + blocker + glass;
	}

	private static string PieceLetter(Ball ball)
	{
		switch (ball.type)
		{
		case Ball.Type.INGRADIENT: return "i";
		case Ball.Type.STRIPPED: return ball.horizontal ? "h" : "v";
		case Ball.Type.WRAPPED: return "w";
		case Ball.Type.BOMB: return "b";
		case Ball.Type.COCONUT: return "c";
		case Ball.Type.FISH: return "f";
		default: return "s";
		}
	}
}

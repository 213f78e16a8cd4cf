/*
 * The game's texts in the current language, read by Init from Resources/Localization/<lang>.txt,
 * one "key=value" line each. t gives the text of a key, formatted with its arguments ({0}, {1}...),
 * or the key itself when the language has no text for it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Localization
{
	public static string currentLang = "en";

	static Dictionary<string, string> texts = new Dictionary<string, string>();

	public static void Init()
	{
		texts.Clear();
		foreach (string line in Resources.Load<TextAsset>("Localization/" + currentLang).text.Split('\n'))
		{
			int eq = line.IndexOf('=');
			if (eq > 0)
				texts[line.Substring(0, eq)] = line.Substring(eq + 1).TrimEnd('\r');
		}
		GameEvents.OnLocanizationChanged();
	}

	public static string t(string key, params object[] args)
	{
		string text;
		if (!texts.TryGetValue(key, out text))
			return key;
		return string.Format(text, args);
	}
}

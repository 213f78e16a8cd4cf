/*
 * The base of the tests: each test starts the program afresh, as the start program does, with
 * its own saved-profile folder, and drives it with the start program's typed commands.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly StringWriter output = new StringWriter();
	protected readonly Runner runner;
	private readonly TextWriter console = Console.Out;

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", Directory.CreateTempSubdirectory().FullName);
		Console.SetOut(output);
		PlayerLoop.Reset();
		ResetStatics();
		runner = new Runner(output);
		runner.Start();
	}

	private static List<Action> restore;

	/// <summary>
	/// The tests' game server stand-in listens on a port of its own, and the game calls it there.
	/// </summary>
	[ModuleInitializer]
	internal static void Settings()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", "18089");
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:18089/");
	}

	/// <summary>
	/// The game's and the stand-ins' static state as a new process has it: the first test records
	/// each static field as its initializer left it (with the contents of its lists, dictionaries,
	/// arrays and plain objects), and every later test puts that back. The server stand-in is
	/// started and stopped by the tests that use it.
	/// </summary>
	private static void ResetStatics()
	{
		if (restore != null)
		{
			restore.ForEach(action => action());
			return;
		}
		restore = new List<Action>();
		Type[] types = new[] { typeof(Main).Assembly, typeof(JSONObject).Assembly }.SelectMany(a => a.GetTypes())
			.Where(t => !t.IsGenericTypeDefinition && !(t.Namespace ?? "").StartsWith("UnityEngine") && t != typeof(GameServerStandIn)).ToArray();
		foreach (Type type in types)
			RuntimeHelpers.RunClassConstructor(type.TypeHandle);
		foreach (FieldInfo field in types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)).Where(f => !f.IsLiteral && !f.IsInitOnly))
		{
			object value = field.GetValue(null);
			restore.Add(() => field.SetValue(null, value));
			restore.Add(Contents(value));
		}
	}

	private static Action Contents(object value)
	{
		if (value is IList list)
		{
			object[] items = list.Cast<object>().ToArray();
			if (list.IsFixedSize)
				return () => items.CopyTo((Array)list, 0);
			return () => { list.Clear(); foreach (object item in items) list.Add(item); };
		}
		if (value is IDictionary dictionary)
		{
			DictionaryEntry[] entries = dictionary.Cast<DictionaryEntry>().ToArray();
			return () => { dictionary.Clear(); foreach (DictionaryEntry entry in entries) dictionary[entry.Key] = entry.Value; };
		}
		if (value == null || value is string || value is Delegate || value is UnityEngine.Object || value.GetType().IsValueType || value.GetType().Assembly != typeof(Main).Assembly)
			return () => { };
		FieldInfo[] fields = value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		object[] values = fields.Select(f => f.GetValue(value)).ToArray();
		return () => { for (int k = 0; k < fields.Length; k++) fields[k].SetValue(value, values[k]); };
	}

	/// <summary>
	/// Ends the program and starts it again on the saved profile, with what the test set in it.
	/// </summary>
	internal static void NextStart(TextWriter output)
	{
		LocalStorage.Save();
		PlayerLoop.Reset();
		ResetStatics();
		new Runner(output).Start();
	}

	/// <summary>
	/// Runs one typed command and gives what it printed.
	/// </summary>
	protected string Do(string command)
	{
		output.GetStringBuilder().Clear();
		runner.Execute(command);
		return output.ToString();
	}

	public void Dispose()
	{
		Console.SetOut(console);
	}
}

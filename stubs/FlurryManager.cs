/*
 * Stands in for the Flurry analytics plugin: each logged event is printed to standard output as
 * one line, "Flurry: <event>" followed by its parameters as key=value, sorted by key.
 */
using System;
using System.Collections;
using System.Linq;

public class FlurryManager
{
	public static void logEvent(string eventName)
	{
		logEvent(eventName, new Hashtable());
	}

	public static void logEvent(string eventName, Hashtable parameters)
	{
		Console.WriteLine("Flurry: " + eventName + string.Concat(parameters.Keys.Cast<object>().Select(k => " " + k + "=" + parameters[k]).OrderBy(p => p, StringComparer.Ordinal)));
	}
}

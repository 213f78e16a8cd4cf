/*
 * The start: builds the scene, then reads commands from standard input, one a line.
 */
using System;

public static class Program
{
	public static void Main()
	{
		try
		{
			GameServerStandIn.Start();
		}
		catch (System.Net.HttpListenerException e)
		{
			Console.Error.WriteLine("game server stand-in not started: " + e.Message);
		}
		Runner runner = new Runner(Console.Out);
		runner.Start();
		Console.Write(Runner.Screen());
		string line;
		while ((line = Console.ReadLine()) != null && runner.Execute(line))
		{
		}
		GameServerStandIn.Stop();
	}
}

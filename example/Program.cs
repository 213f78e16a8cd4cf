/*
 * The start: builds the scene, then reads commands from standard input, one a line.
 */
using System;

public static class Program
{
	public static void Main()
	{
		Runner runner = new Runner(Console.Out);
		runner.Start();
		Console.Write(Runner.Screen());
		string line;
		while ((line = Console.ReadLine()) != null && runner.Execute(line))
		{
		}
	}
}

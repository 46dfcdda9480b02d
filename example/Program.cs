using System;
using UnityEngine;

// Starts one of the two games and feeds it the user's commands, one a line, until the input ends or
// the game quits: dotnet run --project example -- runner|barrels [--seed N]
public static class Program
{
	public static void Main(string[] args)
	{
		int seed = Array.IndexOf(args, "--seed");
		if (seed >= 0)
			UnityEngine.Random.InitState(int.Parse(args[seed + 1]));
		Host host = Array.IndexOf(args, "barrels") >= 0 ? Scenes.Barrels() : Scenes.Runner();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			host.Execute(line);
		}
	}
}

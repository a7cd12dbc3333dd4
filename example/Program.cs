using System;

/// <summary>The example: `dotnet run --project example -- parkit|fallingball|bricks|shader`, then commands on standard input.</summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0].ToLowerInvariant() : "parkit";
		if (Array.IndexOf(Player.Scenes, scene) < 0)
		{
			Console.Error.WriteLine("usage: dotnet run --project example -- " + string.Join("|", Player.Scenes) + " < commands");
			return 1;
		}
		Player.Load(scene);
		string line;
		while ((line = Console.ReadLine()) != null) if (!Player.Run(line)) break;
		return 0;
	}
}

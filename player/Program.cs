// The host's part: starts the game as the engine would and reads one move a line from standard input.
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		PlayerOptions options;
		try
		{
			options = PlayerOptions.Parse(args);
		}
		catch (ArgumentException e)
		{
			Console.Error.WriteLine(e.Message);
			Console.Error.WriteLine("usage: Player [--data DIR] [--server URL] [--editor] [--cohort NAME] [--region CC] [--scene Main|LevelPicker] < moves");
			return 2;
		}
		Player player = Player.Launch(options);
		string line;
		while ((line = Console.In.ReadLine()) != null)
		{
			if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
				continue;
			Console.WriteLine("> " + line.Trim());
			try
			{
				player.Move(line);
			}
			catch (ArgumentException e)
			{
				Console.WriteLine("move refused: " + e.Message);
			}
		}
		return 0;
	}
}

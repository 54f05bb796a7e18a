// The host's part: what the app shell, the services and the device would set, from the command line.
using System;
using System.IO;

/// <summary>
/// Settings with defaults; Parse fills them from the command line left to right, so a repeated
/// option keeps its last value, and it refuses unknown options or any scene other than Main or
/// LevelPicker.
/// </summary>
public class PlayerOptions
{
	public string Data = Path.Combine(Path.GetTempPath(), "dig-player");
	public string Server = "http://127.0.0.1:8086/";
	public bool Editor;
	public string Cohort;
	public string Region = "";
	public string Scene = "Main";

	public static PlayerOptions Parse(string[] args)
	{
		PlayerOptions options = new PlayerOptions();
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				// The ++i steps past the value, so the loop never reads it as an option.
				case "--data": options.Data = Value(args, ++i); break;
				case "--server": options.Server = Value(args, ++i); break;
				case "--editor": options.Editor = true; break;
				case "--cohort": options.Cohort = Value(args, ++i); break;
				case "--region": options.Region = Value(args, ++i); break;
				case "--scene": options.Scene = Value(args, ++i); break;
				default: throw new ArgumentException("unknown option: " + args[i]);
			}
		}
		if (options.Scene != "Main" && options.Scene != "LevelPicker")
			throw new ArgumentException("no scene named " + options.Scene);
		return options;
	}

	static string Value(string[] args, int i)
	{
		// Past the end means args[i - 1] is the option that asked for a value, as with a trailing
		// --data.
		if (i >= args.Length)
			throw new ArgumentException(args[i - 1] + " needs a value");
		return args[i];
	}
}

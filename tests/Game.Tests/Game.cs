using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DigIt;
using UnityEngine;
using Xunit;

// The engine stand-in is one per process: tests that load a scene run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game through the player's own code, in a fresh data folder, and reads the scene.
static class Game
{
	public static Player Launch(params string[] options)
	{
		string data = Path.Combine(Path.GetTempPath(), "dig-tests", Guid.NewGuid().ToString("N"));
		return Player.Launch(PlayerOptions.Parse(new[] { "--data", data }.Concat(options).ToArray()));
	}

	public static LocalDB DB { get { return GameManager.instance.localDB; } }

	public static List<Poly> Soil()
	{
		return Player.Scene<Poly>().Where(p => p.gameObject.activeInHierarchy).ToList();
	}

	public static float SoilArea()
	{
		return Soil().Sum(p => p.area);
	}

	// Where a world point is on the screen, in pixels
	public static Vector2 OnScreen(Vector2 world)
	{
		return Camera.main.WorldToScreenPoint(new Vector3(world.x, world.y, 0f));
	}

	// A finger along the world points
	public static void Stroke(Player player, params Vector2[] world)
	{
		player.Touch(world.Select(OnScreen).ToList());
	}

	public static bool Showing(ViewScript view)
	{
		return view.container.activeInHierarchy;
	}

	// What the game logs while the action runs
	public static string Logged(Action action)
	{
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return log.ToString();
	}
}

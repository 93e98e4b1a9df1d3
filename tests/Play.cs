/*
 * Runs the game in this process for the tests. Start and Do pass commands to Program through
 * Capture, which swaps Console.Out for a StringWriter, restores it even when a command throws, and
 * returns what was printed. Line, All, Count and Spawn then query that output and the scene. The
 * assembly attribute makes tests run one at a time, as they share the console swap and the static
 * player.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the start in this process: its scenes, prefabs and commands, with what it prints caught.
/// </summary>
public static class Play
{
	public static string Start(string options, params string[] commands)
	{
		return Capture(() =>
		{
			// Options are split on spaces with empty entries dropped, so "--seed 1  --mobile"
			// gives three arguments.
			Program.Start(options.Split(' ', StringSplitOptions.RemoveEmptyEntries));
			Array.ForEach(commands, Program.Execute);
		});
	}

	public static string Do(params string[] commands)
	{
		return Capture(() => Array.ForEach(commands, Program.Execute));
	}

	public static string Capture(Action action)
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	public static string Line(string output, string prefix)
	{
		// Takes the last line that starts with prefix and strips a trailing carriage return. Last
		// throws InvalidOperationException when no line matches.
		return output.Split('\n').Last(line => line.StartsWith(prefix)).TrimEnd('\r');
	}

	public static GameObject[] All(string name)
	{
		// A name matches exactly or with the "(Clone)" suffix that Unity's Instantiate adds, so
		// spawned prefabs are counted too.
		return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(go => go.name == name || go.name == name + "(Clone)").ToArray();
	}

	public static int Count(string name)
	{
		return All(name).Length;
	}

	public static GameObject Spawn(string prefab, float x, float y)
	{
		return (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefab), new Vector3(x, y, 0f), Quaternion.identity);
	}

	public static PlayerController Player
	{
		get { return PlayerController.localPlayerController; }
	}

	public static PlayerWeapon Weapon
	{
		get { return Player.playerWeapon; }
	}
}

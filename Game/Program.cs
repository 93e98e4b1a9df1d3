/*
 * Runs the game without the editor, driven by text. Start reads the options, resets the network
 * and Host, builds the content, loads MainMenu and can jump straight to a level. Run then passes
 * each input line to Execute until input ends or a line reads "quit", and disconnects at the end.
 * Frames advance only through the "wait" command. The other commands set input state, press
 * buttons by reflection or print the scene.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the host's part for the game's scripts. It builds the scenes and prefabs, opens
/// the main menu, then reads one command a line (see README) and runs frames.
/// Options: --scene LevelMain|Level01, --offline, --seed N, --name NAME, --mobile, --server HOST:PORT.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Run(args, Console.In);
	}

	public static void Run(string[] args, TextReader input)
	{
		Start(args);
		string line;
		// A line of "quit" surrounded by spaces also stops the loop.
		while ((line = input.ReadLine()) != null && line.Trim() != "quit")
		{
			Execute(line);
		}
		PhotonNetwork.Disconnect();
	}

	/// <summary>
	/// Builds everything anew, opens the main menu and applies the options.
	/// </summary>
	public static void Start(string[] args)
	{
		Dictionary<string, string> options = new Dictionary<string, string>();
		for (int i = 0; i < args.Length; i++)
		{
			// Every argument except --offline and --mobile takes the next one as its value. For
			// example, "--scene Level01 --offline" gives {--scene: Level01, --offline: ""}. A
			// repeated option keeps its last value.
			bool flag = args[i] == "--offline" || args[i] == "--mobile";
			options[args[i]] = flag ? "" : args[++i];
		}

		// Disconnecting and resetting first lets Start be called again in the same process.
		PhotonNetwork.Disconnect();
		Host.Reset();
		if (options.ContainsKey("--seed"))
		{
			UnityEngine.Random.InitState(int.Parse(options["--seed"]));
		}
		PhotonNetwork.playerName = options.ContainsKey("--name") ? options["--name"] : "Player";
		PhotonNetwork.serverAddress = options.ContainsKey("--server") ? options["--server"] : "localhost:5055";
		Content.Build();
		Host.LoadScene("MainMenu");
		// GameManager.Instance comes from the GameManager that the MainMenu scene creates, so
		// these lines must follow LoadScene.
		GameManager.Instance.isMobileVersion = options.ContainsKey("--mobile");
		if (options.ContainsKey("--scene"))
		{
			// What a menu button does.
			GameManager.Instance.offlineMode = options.ContainsKey("--offline");
			// offlineMode is set before loading, because GameManager.OnLevelWasLoaded reads it to
			// decide whether to connect.
			PhotonNetwork.LoadLevel(options["--scene"]);
		}
	}

	public static void Execute(string line)
	{
		// Spaces and tabs both separate words, and a blank line runs nothing.
		string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length > 0)
		{
			Command(words);
		}
	}

	private static float Number(string word)
	{
		// The invariant culture makes "0.5" parse the same in every locale.
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	private static void Command(string[] w)
	{
		switch (w[0])
		{
			case "click":
				Click(w[1]);
				break;
			case "axis":
				Input.SetAxis("Horizontal", Number(w[1]));
				Input.SetAxis("Vertical", Number(w[2]));
				break;
			case "mouse":
				Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0f);
				break;
			case "fire":
				// "fire 1" holds the left button down; any other word releases it.
				Input.SetMouseButton(0, w[1] == "1");
				break;
			case "key":
				// The key name must match a KeyCode member exactly; an unknown name throws.
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
				break;
			case "stick":
			case "tap":
				TouchController touch = UnityEngine.Object.FindObjectOfType<TouchController>();
				if (touch == null)
				{
					Console.WriteLine("no touch controls");
				}
				else if (w[0] == "tap")
				{
					touch.GetZone(int.Parse(w[1])).Tap();
				}
				else
				{
					touch.GetStick(int.Parse(w[1])).Hold(new Vector2(Number(w[2]), Number(w[3])));
				}
				break;
			case "wait":
				// "wait N" runs N frames; 0 or a negative number runs none.
				for (int i = int.Parse(w[1]); i > 0; i--)
				{
					Host.Frame();
					// When online, each frame sleeps 20 ms, so "wait 50" takes at least a second.
					if (PhotonNetwork.connected && !PhotonNetwork.offlineMode)
					{
						// Online, frames keep real time so the other clients' messages arrive.
						Thread.Sleep(20);
					}
				}
				break;
			case "show":
				if (w.Length > 1)
				{
					ShowObjects(w[1]);
				}
				else
				{
					Show();
				}
				break;
			default:
				Console.WriteLine("unknown command: " + w[0]);
				break;
		}
	}

	/// <summary>
	/// A UI button: the scene's script that has this public method.
	/// </summary>
	private static void Click(string method)
	{
		// Only the first script found with a public, parameterless instance method of that name is
		// invoked.
		foreach (MonoBehaviour script in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
		{
			MethodInfo m = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
			if (m != null)
			{
				m.Invoke(script, null);
				return;
			}
		}
		Console.WriteLine("no button " + method);
	}

	private static string BaseName(string name)
	{
		// 7 is the length of "(Clone)", so "Enemy(Clone)" gives "Enemy".
		return name.EndsWith("(Clone)") ? name.Substring(0, name.Length - 7) : name;
	}

	private static string At(Vector3 v)
	{
		// The cast to Vector2 drops z.
		return ((Vector2)v).ToString();
	}

	private static IEnumerable<GameObject> Active()
	{
		return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject);
	}

	private static void ShowObjects(string name)
	{
		foreach (GameObject go in Active().Where(g => BaseName(g.name) == name))
		{
			Console.WriteLine(name + " at " + At(go.transform.position));
		}
	}

	private static void Show()
	{
		Console.WriteLine("scene: " + Host.sceneName);
		foreach (PlayerController p in UnityEngine.Object.FindObjectsOfType<PlayerController>())
		{
			PlayerWeapon weapon = p.playerWeapon;
			// Prints, for example, "player Player: mine=true pos=(0.00, 0.00) health=...
			// weapon=Revolver ammo=12 power=...".
			Console.WriteLine("player " + p.photonView.owner.NickName + ": mine=" + (p.photonView.isMine ? "true" : "false") + " pos=" + At(p.transform.position)
				+ " health=" + p.health + " weapon=" + weapon.weaponType + " ammo=" + weapon.currentAmmo + " power=" + weapon.powerUpLevel);
		}
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
		{
			Console.WriteLine("text " + BaseName(text.name) + ": " + text.text);
		}
		foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>())
		{
			Console.WriteLine("image " + BaseName(image.name) + ": " + (image.sprite == null ? "none" : image.sprite.name));
		}
		if (Camera.main != null)
		{
			Console.WriteLine("camera: " + At(Camera.main.transform.position));
		}
		GameObject crosshair = GameObject.Find("Crosshair");
		if (crosshair != null)
		{
			Console.WriteLine("crosshair: " + At(crosshair.transform.position));
		}
		// Names are sorted ordinally, so capitals come before lowercase. Each entry reads like
		// "Enemy x3".
		IEnumerable<string> counts = Active().GroupBy(g => BaseName(g.name)).OrderBy(g => g.Key, StringComparer.Ordinal).Select(g => g.Key + " x" + g.Count());
		Console.WriteLine("objects: " + string.Join(", ", counts));
	}
}

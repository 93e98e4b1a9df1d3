using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

/// <summary>
/// Online through the stand-in server: Alice plays in this process, Bob in a second start.
/// </summary>
public class OnlineJobs
{
	private static Process Launch(string dll, string args)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + args);
		info.RedirectStandardInput = true;
		info.RedirectStandardOutput = true;
		return Process.Start(info);
	}

	/// <summary>
	/// Sends Bob's commands and a show; returns what he printed up to the show's last line.
	/// </summary>
	private static string Bob(Process bob, params string[] commands)
	{
		foreach (string command in commands)
		{
			bob.StandardInput.WriteLine(command);
		}
		bob.StandardInput.WriteLine("show");
		StringBuilder shown = new StringBuilder();
		string line;
		// Reading stops at the `objects:` line that ends a `show`. A null line means Bob's output
		// has closed.
		while ((line = bob.StandardOutput.ReadLine()) != null)
		{
			shown.AppendLine(line);
			if (line.StartsWith("objects:"))
			{
				break;
			}
		}
		return shown.ToString();
	}

	[Fact]
	public void TwoStartsShareTheMapPlayersShotsDropsAndPickups()
	{
		// Binding port 0 lets the OS pick a free port, which is read and released for the server
		// to use.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		string bin = AppContext.BaseDirectory;
		// The server dll is found by replacing tests/bin with stubs/PhotonServer/bin in the test's
		// own output path.
		Process server = Launch(bin.Replace(Path.Combine("tests", "bin"), Path.Combine("stubs", "PhotonServer", "bin")) + "PhotonServer.dll", port.ToString());
		Process bob = null;
		try
		{
			// Waiting for the "listening" line makes sure the server is ready before either client
			// connects.
			Assert.StartsWith("listening", server.StandardOutput.ReadLine());
			string online = " --server 127.0.0.1:" + port;
			string alice = Play.Start("--seed 1 --name Alice" + online, "click BtnPlayOnline", "wait 10", "show");
			Assert.Contains("player Alice: mine=true", alice);
			bob = Launch(bin + "Game.dll", "--seed 2 --name Bob" + online);
			string joined = Bob(bob, "click BtnPlayOnline", "wait 50");
			Assert.Contains("player Bob: mine=true", joined);
			Assert.Contains("player Alice: mine=false", joined);
			Assert.Contains("text PlayerNameFollow: Alice", joined);
			Assert.Contains("PointLightFollow x2", joined);
			// The trailing comma keeps, for example, "x12" from matching "x123". Equal counts mean
			// both seeds produced the same shared map.
			Assert.Contains("TileGround x" + Play.Count("TileGround") + ",", joined);
			Assert.Contains("Obstacle x" + Play.Count("Obstacle") + ",", joined);
			Assert.Contains("player Bob: mine=false", Play.Do("wait 10", "show"));

			Play.Player.DealDamage(3);
			// Damage is also dealt to Alice's copy of Bob, yet her HUD shows only her own 10 − 3 =
			// 7.
			UnityEngine.Object.FindObjectsOfType<PlayerController>().Single(copy => !copy.photonView.isMine).DealDamage(1);
			Assert.Contains("text HudHealthText0: 7", Play.Do("show"));
			Play.Do("mouse 1280 360", "fire 1", "wait 1", "fire 0", "wait 10");
			string shot = Bob(bob, "wait 10");
			// Bob is expected to see Alice's health of 7 and her bullet.
			Assert.Contains("health=7", Play.Line(shot, "player Alice"));
			Assert.Contains("BulletRevolverLevel01 x1", shot);

			Assert.Contains("PickupWeaponRevolver x1,", Play.Do("key Space", "wait 10", "show"));
			// Bob waits 70 frames before pressing E, so the pickup Alice dropped is past its wait.
			string armed = Bob(bob, "wait 70", "key E", "wait 10");
			Assert.Contains("weapon=Disarmed", Play.Line(armed, "player Alice"));
			Assert.Contains("weapon=Revolver", Play.Line(armed, "player Bob"));
			Assert.Contains("PickupWeaponRevolver x1,", armed);

			Bob(bob, "key Space", "wait 5");
			// Alice is expected to see both the pickup left earlier and the one Bob dropped.
			Assert.Contains("PickupWeaponRevolver x2,", Play.Do("wait 10", "show"));
			string taken = Bob(bob, "wait 70", "key E", "wait 10");
			Assert.Contains("weapon=Revolver", Play.Line(taken, "player Bob"));
			Assert.Contains("PickupWeaponRevolver x1,", taken);
			Assert.Contains("PickupWeaponRevolver x1,", Play.Do("wait 10", "show"));
		}
		finally
		{
			// The processes are killed after Alice disconnects. Bob is null if the test failed
			// before he was launched.
			PhotonNetwork.Disconnect();
			foreach (Process p in new Process[] { bob, server })
			{
				if (p != null)
				{
					p.Kill();
				}
			}
		}
	}
}

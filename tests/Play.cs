// Drives the game as the host does: scene "proto" from the start, keys held over frames.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	static Play()
	{
		// A free port of this machine for the room server, so a running game is left alone.
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		Environment.SetEnvironmentVariable("PHOTON_SERVER", "localhost:" + ((IPEndPoint)l.LocalEndpoint).Port);
		l.Stop();
		Environment.SetEnvironmentVariable("UNITY_RANDOM_SEED", "1");
	}

	/// <summary>Starts a player from a clean slate through the restart scene (which resets the game's statics), and returns it once spawned.</summary>
	public static PlayerScript Start(bool debugTextFile = false, bool exhibitionMode = false, bool censored = false)
	{
		PhotonNetwork.Shutdown();
		EngineHost.Reset();
		UnityEngine.Random.InitState(1);	// the same world in every test, whatever ran before
		EngineHost.Exceptions.Clear();
		Release(held);	// no key left down by a test that failed
		Game.DebugTextFile = debugTextFile; Game.ExhibitionMode = exhibitionMode; Game.Censored = censored;
		Game.Register();
		GameManager.localPlayer = null;
		SceneManager.LoadScene("restart");
		Tap(KeyCode.Space);
		for (int i = 0; i < 600 && GameManager.localPlayer == null; i++) EngineHost.Frame();
		Assert.NotNull(GameManager.localPlayer);
		EngineHost.Frame();
		return GameManager.localPlayer.GetComponent<PlayerScript>();
	}

	public static void Hold(params KeyCode[] keys) => EngineHost.SetHeldKeys(held = held.Union(keys).ToArray());
	public static void Release(params KeyCode[] keys) => EngineHost.SetHeldKeys(held = held.Except(keys).ToArray());
	static KeyCode[] held = new KeyCode[0];

	/// <summary>Holds the keys for one frame.</summary>
	public static void Tap(params KeyCode[] keys) { Hold(keys); EngineHost.Frame(); Release(keys); EngineHost.Frame(); }

	public static void Wait(float seconds) => EngineHost.Run(seconds);

	public static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
}

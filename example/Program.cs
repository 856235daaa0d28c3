// The console host: loads scene "proto" and runs frames, turning typed lines into held keys.
// Commands: hold K.., release K.., tap K.., wait SECONDS, where NAME.., state, drop (DropMessage), noise I INTENSITY (WhiteNoise), restart (the restart scene; then any key reloads "proto"), quit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static void Main()
	{
		// BUILD_SETTINGS=debugTextFile,exhibitionMode,censored sets the inspector flags of "BUILD_SETTINGS".
		string settings = Environment.GetEnvironmentVariable("BUILD_SETTINGS") ?? "";
		Game.DebugTextFile = settings.Contains("debugTextFile");
		Game.ExhibitionMode = settings.Contains("exhibitionMode");
		Game.Censored = settings.Contains("censored");
		Game.Register();
		SceneManager.LoadScene("proto");

		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();

		HashSet<KeyCode> held = new HashSet<KeyCode>();
		Stopwatch clock = Stopwatch.StartNew();
		double nextFrame = 0;
		while (true)
		{
			// Idle: frames in real time at 60 fps until a line comes in.
			if (!lines.TryTake(out string line, Math.Max(0, (int)(nextFrame - clock.Elapsed.TotalMilliseconds))))
			{
				if (lines.IsCompleted) break;
				if (clock.Elapsed.TotalMilliseconds >= nextFrame) { EngineHost.Frame(); nextFrame = clock.Elapsed.TotalMilliseconds + 1000.0 / 60; }
				continue;
			}
			string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			try
			{
				if (w[0] == "quit") break;
				if (!Command(w, held)) Console.WriteLine("? " + line);
			}
			catch (Exception e) { Console.WriteLine("! " + e.Message); }
		}
		PhotonNetwork.Shutdown();
	}

	static bool Command(string[] w, HashSet<KeyCode> held)
	{
		float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
		switch (w[0])
		{
			case "hold": case "release": case "tap":
				List<KeyCode> keys = new List<KeyCode>();
				for (int i = 1; i < w.Length; i++) keys.Add(Enum.Parse<KeyCode>(w[i], true));
				if (w[0] == "release") held.ExceptWith(keys); else held.UnionWith(keys);
				EngineHost.SetHeldKeys(held);
				if (w[0] != "tap") return true;
				EngineHost.Frame();
				held.ExceptWith(keys);
				EngineHost.SetHeldKeys(held);
				EngineHost.Frame();	// the frame in which the keys come up (GetKeyUp)
				return true;
			case "wait":
				// In real time, as a player waits: the other players and the room server keep theirs.
				float end = Time.time + F(1) - 0.0001f;
				Stopwatch clock = Stopwatch.StartNew();
				for (int frames = 1; Time.time < end; frames++)
				{
					EngineHost.Frame();
					int ahead = (int)(frames * 1000.0 / 60 - clock.Elapsed.TotalMilliseconds);
					if (ahead > 0) Thread.Sleep(ahead);
				}
				return true;
			case "where":
				// Shows where named objects are (e.g. where HostPlayer OverheadCam FrogHole PlayerCenter).
				for (int i = 1; i < w.Length; i++)
				{
					GameObject go = GameObject.Find(w[i]);
					Console.WriteLine(go == null ? w[i] + ": not found" : w[i] + ": at " + go.transform.position + " facing " + go.transform.eulerAngles.y.ToString("0") + (go.activeSelf ? "" : " (inactive)"));
				}
				return true;
			case "state":
				Console.WriteLine(State());
				return true;
			case "restart":
				// As a fresh launch into the restart scene: this client leaves the room first (tests/Play.Start does the same).
				PhotonNetwork.Shutdown();
				SceneManager.LoadScene("restart");
				return true;
			case "drop":
				GameObject.Find("EnvObjCamHolder").GetComponent<DropMessage>().DropMyMessage();
				return true;
			case "noise":
				WhiteNoise noise = GameObject.Find("WhiteNoise").GetComponent<WhiteNoise>();
				int n = int.Parse(w[1]);
				noise.isSounding[n] = F(2) > 0;
				noise.intensity[n] = F(2);
				return true;
		}
		return false;
	}

	/// <summary>One line for the `state` command: the local player, the mood, the gaze, a checksum of the terrain's vertices and the shared (Mutual*) objects.</summary>
	public static string State()
	{
		GameObject p = GameManager.localPlayer;
		GameObject grid = GameObject.Find("ProceduralGrid");
		uint hash = 2166136261;
		foreach (Vector3 v in GenerateTerrain.vertices ?? new Vector3[0])
			foreach (float f in new[] { v.x, v.y, v.z }) hash = (hash ^ (uint)BitConverter.SingleToInt32Bits(f)) * 16777619;
		string line = "state: " + (p == null ? "no player" : p.name + " mood " + grid.GetComponent<EnvironmentAI>().CurrentState.name + " gaze " + p.GetComponent<MutualGaze>().gazeState) + " terrain " + hash.ToString("X8");
		// What the player's gaze ray hits (inside a building: the interior object in view).
		if (p != null) line += EnvObjCamActions.playerInsideBuilding ? " inside, sees " + (GameObject.Find("EnvObjCamHolder").GetComponent<EnvObjCamActions>().hits?.Select(h => h.collider.gameObject).FirstOrDefault(g => g.CompareTag("interiorObject"))?.name ?? "nothing")
			: " sees " + (p.GetComponent<PlayerScript>().hit.collider?.name ?? "nothing");
		foreach (string tag in new[] { "gazeCreation", "gazeCreationRemote" })
			foreach (GameObject o in GameObject.FindGameObjectsWithTag(tag)) line += " " + o.name + "(" + tag + ")";
		return line;
	}
}

// The console host: loads scene "proto" and runs frames, turning typed lines into held keys.
// Commands: hold K.., release K.., tap K.., wait SECONDS, where NAME.., drop (DropMessage), noise I INTENSITY (WhiteNoise), quit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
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
					Console.WriteLine(go == null ? w[i] + ": not found" : w[i] + ": at " + go.transform.position + (go.activeSelf ? "" : " (inactive)"));
				}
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
}

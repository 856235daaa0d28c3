// Two players: the test process is the host (player 1) and a second copy of the program, run as a
// child process on the same room server, is player 2. Both run their frames in real time.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class NetworkTests : IDisposable
{
	readonly List<Process> copies = new List<Process>();
	Process other => copies[0];
	readonly List<string> dirs = new List<string>();
	readonly Dictionary<Process, BlockingCollection<string>> output = new Dictionary<Process, BlockingCollection<string>>();
	readonly ConcurrentQueue<string> errors = new ConcurrentQueue<string>();

	/// <summary>Starts another copy (Example.dll beside the test's build) in a scratch folder, and waits until its player is seen here;
	/// the first one started is `other`.</summary>
	Process StartOther()
	{
		string bin = Path.GetDirectoryName(typeof(Game).Assembly.Location);
		string dir = Path.Combine(Path.GetTempPath(), "network-test-" + Environment.ProcessId + "-" + copies.Count);
		dirs.Add(dir);
		Directory.CreateDirectory(dir);
		ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(bin, "Example.dll"))
		{ WorkingDirectory = dir, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
		info.Environment.Remove("BUILD_SETTINGS");
		Process p = Process.Start(info);
		BlockingCollection<string> lines = output[p] = new BlockingCollection<string>();
		copies.Add(p);
		p.OutputDataReceived += (s, e) => { if (e.Data != null) lines.Add(e.Data); };
		p.ErrorDataReceived += (s, e) => { if (e.Data != null) errors.Enqueue(e.Data); };
		p.BeginOutputReadLine();
		p.BeginErrorReadLine();
		// Its copy here settles once the first streams have come (NetTransformLerp starts from zero).
		bool shown = false;
		Assert.True(RunUntil(() => { while (lines.TryTake(out string l)) shown |= l.StartsWith("Instructions shown"); return shown && GameObject.Find("Player" + (copies.Count + 1)) != null; }, 30));
		Run(1);
		return p;
	}

	public void Dispose()
	{
		foreach (Process p in copies)
			if (!p.HasExited) { p.Kill(); p.WaitForExit(); }
		foreach (string dir in dirs) Directory.Delete(dir, true);
	}

	void Send(string command, Process to = null) => (to ?? other).StandardInput.WriteLine(command);

	/// <summary>A copy's answer to a command, split into words (e.g. state: NAME mood STATE gaze GAZE terrain HASH ...).</summary>
	string[] Ask(string command, string answer, Process to = null)
	{
		BlockingCollection<string> lines = output[to ?? other];
		while (lines.TryTake(out _)) { }
		Send(command, to);
		string line = null;
		Assert.True(RunUntil(() => lines.TryTake(out line) && line.StartsWith(answer), 5));
		return line.Split(' ');
	}

	string[] OtherState(Process to = null) => Ask("state", "state:", to);

	static float Turn(float from, float to) => Math.Abs(((to - from) % 360 + 540) % 360 - 180);

	static string Word(string[] words, string key) => words[Array.IndexOf(words, key) + 1];

	/// <summary>Runs this player's frames at 60 a second until the condition holds or the time is up.</summary>
	static bool RunUntil(Func<bool> condition, float seconds)
	{
		Stopwatch clock = Stopwatch.StartNew();
		for (int frames = 1; !condition(); frames++)
		{
			if (clock.Elapsed.TotalSeconds > seconds) return false;
			EngineHost.Frame();
			int ahead = (int)(frames * 1000.0 / 60 - clock.Elapsed.TotalMilliseconds);
			if (ahead > 0) Thread.Sleep(ahead);
		}
		return true;
	}

	static void Run(float seconds) => RunUntil(() => false, seconds);

	[Fact]
	public void SecondPlayerSharesWorldMoodSoundsAndIsClearedOnLeaving()
	{
		PlayerScript host = Play.Start();
		string[] mine = Program.State().Split(' ');
		StartOther();

		// The joining copy builds the same ground from the host's random states; names are UpdateName's, synced to the copies.
		string[] theirs = OtherState();
		Assert.Equal("Player2", theirs[1]);
		Assert.Equal(Word(mine, "terrain"), Word(theirs, "terrain"));
		Assert.Equal("HostPlayer", host.name);

		// Tab there turns player 2, and its copy here follows (NetTransformLerp).
		GameObject remote = GameObject.Find("Player2");
		float before = remote.transform.eulerAngles.y;
		Send("tap LeftShift");
		Send("tap Tab");
		float facing = float.Parse(Word(Ask("where Player2", "Player2:"), "facing"), System.Globalization.CultureInfo.InvariantCulture);
		Assert.True(Turn(before, facing) > 10);
		Assert.True(RunUntil(() => Turn(remote.transform.eulerAngles.y, facing) < 1, 3));

		// A raspberry there plays on its copy here (AudioCall's RPC through the sound's own PhotonView).
		Send("tap Backspace");
		AudioSource raspberries = remote.transform.Find("PlayerSoundsNetworked/Raspberries").GetComponent<AudioSource>();
		Assert.True(RunUntil(() => raspberries.isPlaying, 3));

		// Once both are bored, player 2's actions change its mood, and the host's world takes that mood (EmotionNetwork) while its own AI stays bored.
		EnvironmentAI ai = GameObject.Find("ProceduralGrid").GetComponent<EnvironmentAI>();
		Assert.True(RunUntil(() => EnvironmentAI.currentAIEmotions == ETypes.EmotionState.bored && ai.CurrentState.name == "State_bored", 12));
		Assert.True(RunUntil(() => { Send("tap X"); Send("tap C"); Run(0.3f); return ai.CurrentState.name != "State_bored"; }, 15));
		Assert.Equal(ETypes.EmotionState.bored, EnvironmentAI.currentAIEmotions);
		Assert.True(RunUntil(() => Word(OtherState(), "mood") == ai.CurrentState.name, 5));

		// When player 2 quits, everything it owned goes, and the host is alone: Equals shows NewPlayerCam's glimpse.
		Send("quit");
		Assert.True(RunUntil(() => other.HasExited && GameObject.Find("Player2") == null, 10));
		EngineHost.Frame();
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<PhotonView>(), v => v.ownerId == 2);
		Assert.Single(PhotonNetwork.playerList);
		Play.Tap(KeyCode.LeftShift);
		Play.Tap(KeyCode.Equals);
		NewPlayerCam cam = Play.Find<NewPlayerCam>("NewPlayerCam");
		Assert.True(cam.newPlayerGlimpse.activeSelf && cam.GetComponent<Camera>().enabled);
		Assert.Empty(EngineHost.Exceptions);
		Assert.Empty(errors);
	}

	[Fact]
	public void MutualGazeGoesOneWayTwoWayAndMakesASharedObjectThatShrinksAway()
	{
		PlayerScript host = Play.Start();
		StartOther();
		// Bored lasts while the host does no more than interestQuantity actions in a window, so its mood
		// is the same when player 2 makes the object as when the object is checked here.
		Assert.True(RunUntil(() => EnvironmentAI.currentAIEmotions == ETypes.EmotionState.bored, 8));
		MutualGaze gaze = host.GetComponent<MutualGaze>();
		Renderer oneWay = host.transform.Find("GazeEffects/MyActionVisuals").GetComponent<MeshRenderer>();
		Renderer twoWay = host.transform.Find("GazeEffects/MutualActionVisuals").GetComponent<MeshRenderer>();
		Play.Tap(KeyCode.LeftShift);
		Send("tap LeftShift");
		Assert.Equal(ETypes.GazeState.averted, gaze.gazeState);

		// The host turns to player 2: one-way; player 2 turns back: two-way.
		Play.Tap(KeyCode.Equals);
		Assert.True(RunUntil(() => gaze.gazeState == ETypes.GazeState.oneWay, 2));
		Assert.True(oneWay.enabled);
		Assert.Equal("oneWayGaze", host.transform.Find("GazeEffects").GetComponent<AudioSource>().clip.name);
		Send("tap Equals");
		Assert.True(RunUntil(() => gaze.gazeState == ETypes.GazeState.twoWay, 3));
		Assert.True(twoWay.enabled && !oneWay.enabled);

		// Z here, then Z there: player 2 makes the Mutual* object of the host's mood (bored) between them; here it is
		// transparent and gazeCreationRemote. It blocks the gaze, so both look away.
		Play.Tap(KeyCode.Z);
		Run(0.5f);
		Send("tap Z");
		GameObject[] made = null;
		Assert.True(RunUntil(() => (made = GameObject.FindGameObjectsWithTag("gazeCreationRemote")).Length == 1, 3));
		Assert.Equal("MutualBored(Clone)", made[0].name);
		Assert.Equal("MutualMatTransparent", made[0].GetComponent<MeshRenderer>().material.name);
		Assert.True(RunUntil(() => gaze.gazeState == ETypes.GazeState.averted, 2));
		Assert.False(twoWay.enabled);

		// Z held there shrinks it away (long before its time), and then both gaze at each other again.
		Send("hold Z");
		Assert.True(RunUntil(() => made[0] == null, 8));
		Send("release Z");
		Assert.True(RunUntil(() => gaze.gazeState == ETypes.GazeState.twoWay, 3));
		Assert.True(RunUntil(() => Word(OtherState(), "gaze") == "twoWay", 3));

		// The other way round: Z there first, then here; the host's own object, shrunk away by holding Z on it,
		// frees the pair for a new two-way gaze.
		Send("tap Z");
		Assert.True(RunUntil(() => gaze.otherButtonHit, 2));
		Play.Tap(KeyCode.Z);
		GameObject own = GameObject.FindGameObjectsWithTag("gazeCreation").Single();
		Assert.StartsWith("Mutual", own.name);
		Assert.Contains(GameObject.Find("Player2"), gaze.OPWMO);
		Assert.True(RunUntil(() => OtherState().Contains(own.name + "(gazeCreationRemote)"), 3));
		Play.Hold(KeyCode.Z);
		Assert.True(RunUntil(() => own == null, 8));
		Play.Release(KeyCode.Z);
		Assert.Empty(gaze.OPWMO);
		Assert.True(RunUntil(() => gaze.gazeState == ETypes.GazeState.twoWay, 3));
		Assert.Empty(EngineHost.Exceptions);
		Assert.Empty(errors);
	}

	[Fact]
	public void WithAThirdPlayerTheGazeFollowsWhoLooksBack()
	{
		PlayerScript host = Play.Start();
		Process p2 = StartOther(), p3 = StartOther();
		MutualGaze gaze = host.GetComponent<MutualGaze>();
		Play.Tap(KeyCode.LeftShift);
		Send("tap LeftShift", p2);
		Send("tap LeftShift", p3);

		// Player 2 starts out looking at the host. The host turns to player 2 (two-way), then straight on to player 3, who
		// does not look back: one-way, although player 2 still gazes at the host.
		Assert.True(RunUntil(() => gaze.gazedUpon, 2));
		Play.Tap(KeyCode.Equals);
		Assert.True(RunUntil(() => gaze.gazeState == ETypes.GazeState.twoWay, 2));
		Play.Tap(KeyCode.Equals);
		Assert.True(RunUntil(() => gaze.gazeState == ETypes.GazeState.oneWay, 2));
		Assert.Equal("Player3", gaze.lastPlayerGazedUpon.name);
		// Looking up ends it, though player 2 still gazes; looking down again, one-way again.
		Play.Tap(KeyCode.V);
		Assert.True(RunUntil(() => gaze.gazeState == ETypes.GazeState.averted, 2));
		Play.Tap(KeyCode.V);
		Assert.True(RunUntil(() => gaze.gazeState == ETypes.GazeState.oneWay, 2));

		// Player 3 turns to player 2, then straight on to the host: two-way. It stays so when player 2 looks up, and
		// ends when player 3 does.
		Send("tap Equals", p3);
		Send("tap Equals", p3);
		Assert.True(RunUntil(() => gaze.gazeState == ETypes.GazeState.twoWay, 3));
		Send("tap V", p2);
		Assert.True(RunUntil(() => Word(OtherState(p2), "sees") != "HostPlayer", 3));
		Run(1);
		Assert.Equal(ETypes.GazeState.twoWay, gaze.gazeState);
		Send("tap V", p3);
		Assert.True(RunUntil(() => gaze.gazeState == ETypes.GazeState.oneWay, 3));
		Assert.Empty(EngineHost.Exceptions);
		Assert.Empty(errors);
	}
}

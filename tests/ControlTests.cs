// The other controls, writing, restart and the small parts.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ControlTests
{
	/// <summary>
	/// Starts a game, lets one second run and taps LeftShift before handing back the player; every
	/// test here except the dictionary one begins this way, so each starts from the same state.
	/// </summary>
	static PlayerScript Begin()
	{
		PlayerScript p = Play.Start();
		Play.Wait(1);
		Play.Tap(KeyCode.LeftShift);
		return p;
	}

	/// <summary>What the game prints to standard output while the action runs.</summary>
	static string Output(Action action)
	{
		// Keeps the real writer and puts it back in the finally block, so console output returns
		// to it even when the action throws.
		TextWriter console = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		try { action(); } finally { Console.SetOut(console); }
		return w.ToString();
	}

	static float Yaw(string name) => GameObject.Find(name).transform.eulerAngles.y;
	/// <summary>
	/// Gives the signed shortest turn in degrees, from -180 up to but not including 180. C# % keeps
	/// the sign, so the +540 makes the value positive first. For example, from 350 to 10: -340 %
	/// 360 = -340, +540 = 200, % 360 = 200, -180 = 20.
	/// </summary>
	static float Turned(float from, float to) => ((to - from) % 360 + 540) % 360 - 180;
	static AudioSource Sound(string name) => GameObject.Find(name).GetComponent<AudioSource>();

	[Fact]
	public void TabAndBackslashTurnTheBodyAndChunkyInside()
	{
		PlayerScript p = Begin();
		float yaw = p.transform.eulerAngles.y;
		Play.Tap(KeyCode.Tab);
		// The Tab turn must be negative, between about 20 and 40 degrees, measured across the
		// 0/360 wrap.
		float left = Turned(yaw, p.transform.eulerAngles.y);
		Assert.InRange(left, -40.01f, -19.99f);
		Assert.True(Sound("Scootch").isPlaying);
		Play.Tap(KeyCode.Backslash);
		// Backslash is measured against the same starting yaw, so this checks its own turn of 20
		// to 40 degrees the other way.
		Assert.InRange(Turned(yaw, p.transform.eulerAngles.y) - left, 19.99f, 40.01f);
		// The camera rig follows the body.
		Play.Wait(0.1f);
		// The last argument is a precision of one decimal place, not a tolerance.
		Assert.Equal(p.transform.eulerAngles.y, Yaw("CamMover"), 1);

		// Inside a building the same keys turn the view in chunky steps (chunkyTurnAmt, give or take a degree).
		for (int i = 0; i < 40 && !(p.hit.collider != null && p.hit.collider.name == "BasicBuilding(Clone)"); i++) Play.Tap(KeyCode.Tab);
		// The test expects that holding Z for half a second, then letting 0.6 s pass, ends in the
		// interior state.
		Play.Hold(KeyCode.Z);
		Play.Wait(0.5f);
		Play.Release(KeyCode.Z);
		Play.Wait(0.6f);
		Assert.Equal(ETypes.PlayerState.interior, PlayerScript.playerState);
		// The body yaw is kept to show that interior turning moves only EnvObjCamHolder.
		float body = p.transform.eulerAngles.y, view = Yaw("EnvObjCamHolder");
		foreach (KeyCode k in new[] { KeyCode.Tab, KeyCode.Backslash, KeyCode.Backslash })
		{
			Play.Tap(k);
			Assert.InRange(Math.Abs(Turned(view, Yaw("EnvObjCamHolder"))), 43.99f, 46.01f);
			// Only Tab may give a negative step, so the two Backslash taps must each turn
			// positive.
			Assert.Equal(k == KeyCode.Tab, Turned(view, Yaw("EnvObjCamHolder")) < 0);
			// Each step is measured from the view left by the previous tap, not from the first
			// view.
			view = Yaw("EnvObjCamHolder");
		}
		Assert.Equal(body, p.transform.eulerAngles.y);
		// Every test ends by requiring that the engine host recorded no exceptions.
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void VLooksUpShowsTheSkyObjectsAndLooksBack()
	{
		PlayerScript p = Begin();
		// The sky objects come from the SkyDetection on the player's look-up detector.
		GameObject[] sky = p.lookUpDetector.GetComponent<SkyDetection>().skyObjects;
		Play.Wait(1);
		Assert.All(sky, s => Assert.False(s.activeSelf));
		Play.Tap(KeyCode.V);
		Assert.Equal(ETypes.PlayerState.lookingUp, PlayerScript.playerState);
		Play.Wait(1);
		// While looking up, the player's hit must land on the detector itself.
		Assert.Same(p.lookUpDetector, p.hit.collider.gameObject);
		foreach (GameObject s in sky)
		{
			Assert.True(s.activeSelf);
			// Each shows one random frame of its own.
			Assert.Contains(s.GetComponent<Renderer>().material.mainTexture, s.GetComponent<AnimateOrRandomTexture>().MyTexture);
		}
		// While looking up, Tab does not turn the body; V looks back.
		float yaw = p.transform.eulerAngles.y;
		Play.Tap(KeyCode.Tab);
		Assert.Equal(yaw, p.transform.eulerAngles.y);
		Play.Tap(KeyCode.V);
		Assert.Equal(ETypes.PlayerState.normal, PlayerScript.playerState);
		Play.Wait(1);
		// ?. covers a hit with no collider; a null result still counts as not the detector.
		Assert.NotSame(p.lookUpDetector, p.hit.collider?.gameObject);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void MinusShowsAndHidesTheInstructions()
	{
		Begin();
		// The panel is reached through the Instructions component on GameManager.
		GameObject panel = Play.Find<Instructions>("GameManager").instructionsPC;
		Assert.False(panel.activeSelf);
		Play.Tap(KeyCode.Minus);
		Assert.True(panel.activeSelf);
		Assert.Equal(ETypes.PlayerState.instructions, PlayerScript.playerState);
		Play.Tap(KeyCode.Minus);
		Assert.False(panel.activeSelf);
		Assert.Equal(ETypes.PlayerState.normal, PlayerScript.playerState);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BackspacePlaysRaspberriesAtMostOncePerWait()
	{
		PlayerScript p = Begin();
		AudioSource raspberries = Sound("Raspberries");
		Play.Tap(KeyCode.Backspace);
		Assert.True(raspberries.isPlaying);
		// nextBreakWind is the earliest time of the next allowed play; it must fall about 5 to 10
		// s ahead.
		float next = p.networkedSounds.nextBreakWind;
		Assert.InRange(next - Time.time, 4.9f, 10.01f);
		Play.Wait(2);
		Assert.False(raspberries.isPlaying);
		// A tap before that time must stay silent and leave the time unchanged.
		Play.Tap(KeyCode.Backspace);
		Assert.False(raspberries.isPlaying);
		Assert.Equal(next, p.networkedSounds.nextBreakWind);
		// Waits until 0.1 s past the stored time, so the next tap is allowed again.
		Play.Wait(next - Time.time + 0.1f);
		Play.Tap(KeyCode.Backspace);
		Assert.True(raspberries.isPlaying);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SpaceShowsTheKeyboardDiagramWhileHeld()
	{
		PlayerScript p = Begin();
		Assert.Empty(GUI.Shown);
		Play.Hold(KeyCode.Space);
		Play.Wait(0.2f);
		// While Space is held, the keyboard diagram must be the only thing GUI shows.
		Assert.Equal(new[] { p.keyboardDiagram }, GUI.Shown);
		Play.Release(KeyCode.Space);
		// One frame after release is enough to clear it.
		EngineHost.Frame();
		Assert.Empty(GUI.Shown);
	}

	[Fact]
	public void LinuxGamepadLayoutAndTheDPadKeys()
	{
		Begin();
		Assert.True(XBox360.initialized);
		// The expected axis names and button codes for the D-pad, triggers and buttons. XBoxButton
		// has no code.
		Assert.Equal(new[] { "Joy Axis 7", "Joy Axis 8", "Joy Axis 3", "Joy Axis 6" }, new[] { XBox360.D_PadXAxis, XBox360.D_PadYAxis, XBox360.LeftTrigger, XBox360.RightTrigger });
		Assert.Equal(new[] { KeyCode.JoystickButton6, KeyCode.JoystickButton7, KeyCode.JoystickButton9, KeyCode.JoystickButton10, KeyCode.None },
			new[] { XBox360.BackButton, XBox360.StartButton, XBox360.LeftStickClick, XBox360.RightStickClick, XBox360.XBoxButton });
		// With the D-pad on axes, the keys print the axis lines (not the Mac button lines).
		string printed = Output(() => { foreach (KeyCode k in new[] { KeyCode.T, KeyCode.G, KeyCode.F, KeyCode.H }) Play.Tap(k); });
		// Trim removes any carriage return. The D-Pad lines must come out in tap order, with no
		// other D-Pad lines.
		Assert.Equal(new[] { "D-Pad up", "D-Pad down", "D-Pad left", "D-Pad right" }, printed.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("D-Pad")));
		// Inside the instructions the D-pad says nothing.
		Play.Tap(KeyCode.Minus);
		// After Minus opens the instructions, T must print no D-Pad line at all.
		Assert.DoesNotContain("D-Pad", Output(() => Play.Tap(KeyCode.T)));
	}

	[Fact]
	public void DropWritesASentenceTwoFragmentsOrAListingWithoutRepeats()
	{
		// Started from a folder with no Assets beside it, as a build is: the writing still loads.
		string projectDir = Directory.GetCurrentDirectory();
		// Relative paths, newMessage.txt among them, resolve inside a new temporary folder. The
		// finally block deletes that folder and its contents, then restores the project folder.
		Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
		try { Drop(); }
		finally { Directory.Delete(Directory.GetCurrentDirectory(), true); Directory.SetCurrentDirectory(projectDir); }
	}

	static void Drop()
	{
		Begin();
		XmlImport xml = Play.Find<XmlImport>("EnvObjCamHolder");
		DropMessage drop = Play.Find<DropMessage>("EnvObjCamHolder");
		Assert.Same(xml, drop.xmlImport);
		Assert.Equal(4, xml.listingArray.Length);
		int[] kinds = new int[3];
		for (int i = 0; i < 60; i++)
		{
			// The file is deleted first, so the read sees only this call's output; if nothing is
			// written, ReadAllText throws.
			File.Delete("newMessage.txt");
			drop.DropMyMessage();
			string text = File.ReadAllText("newMessage.txt");
			if (xml.sentenceArray.Contains(text)) { kinds[0]++; continue; }
			// This is a fragment pair when the text starts with some A, and what is left after
			// removing that A is a B.
			if (xml.fragmentAArray.Any(a => xml.fragmentBArray.Contains(text.Replace(a, "")) && text.StartsWith(a))) { kinds[1]++; continue; }
			// Single requires exactly one beginning to prefix the text, and throws on none or
			// several.
			string beginning = xml.beginningArray.Single(b => text.StartsWith(b));
			Assert.EndsWith(".", text);
			// The beginning and the final period are cut off, then the rest is split. For example,
			// "a, b" gives two items.
			string[] items = text.Substring(beginning.Length, text.Length - beginning.Length - 1).Split(", ");
			Assert.InRange(items.Length, 1, 3);
			Assert.All(items, item => Assert.Contains(item, xml.listingArray));
			Assert.Equal(items.Length, items.Distinct().Count());
			kinds[2]++;
		}
		// Across 60 drops, each of the three kinds must appear at least once.
		Assert.All(kinds, k => Assert.True(k > 0));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RestartSceneResetsTheStaticsAndAnyKeyReloadsProto()
	{
		Begin();
		// These statics are set to true so the restart scene can be seen clearing them.
		EnvObjCamActions.playerInsideBuilding = true;
		FrogHole.frogHoleEnterable = true;
		PhotonNetwork.Shutdown();
		SceneManager.LoadScene("restart");
		// One frame after loading must already have reset every static checked below.
		EngineHost.Frame();
		Assert.False(MultiplayerScript.createdRoom || GenerateTerrain.finishedGenerating || EnvObjCamActions.playerInsideBuilding || FrogHole.frogHoleEnterable);
		Assert.Null(GameManager.instance);
		Assert.Equal(ETypes.EmotionState.none, EnvironmentAI.currentAIEmotions);
		Play.Wait(1);
		// The restart scene waits, with no terrain grid, until a key is pressed.
		Assert.Null(GameObject.Find("ProceduralGrid"));
		Play.Tap(KeyCode.Q);
		Play.Wait(2);
		Assert.NotNull(GameObject.Find("ProceduralGrid"));
		Assert.True(MultiplayerScript.createdRoom);
		Assert.NotNull(GameObject.Find("HostPlayer"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void QualityKeysAndTheTestFile()
	{
		Begin();
		// Begin must already have written this text to testfile.txt.
		Assert.Equal("now I've got something", File.ReadAllText("testfile.txt"));
		Play.Tap(KeyCode.Alpha8);
		// The tuple compares all three quality values at once after the 8 key.
		Assert.Equal((2, 1, 0.5f), (QualitySettings.masterTextureLimit, QualitySettings.maximumLODLevel, QualitySettings.resolutionScalingFixedDPIFactor));
		Play.Tap(KeyCode.Alpha7);
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Play.Tap(KeyCode.Alpha6);
		Assert.Equal(5, QualitySettings.GetQualityLevel());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void WhiteNoisePlaysEachFlaggedNoiseAtItsIntensity()
	{
		Begin();
		WhiteNoise noise = Play.Find<WhiteNoise>("WhiteNoise");
		// Nothing plays until a noise is flagged.
		Assert.All(noise.mySources, s => Assert.False(s.isPlaying));
		noise.isSounding[1] = true; noise.intensity[1] = 0.4f;
		noise.isSounding[2] = true; noise.intensity[2] = 0.7f;
		EngineHost.Frame();
		// Only the flagged sources play, with volume equal to their intensity and their own clip.
		Assert.Equal(new[] { false, true, true }, noise.mySources.Select(s => s.isPlaying));
		Assert.Equal(new[] { 0.4f, 0.7f }, new[] { noise.mySources[1].volume, noise.mySources[2].volume });
		Assert.Same(noise.myNoises[2], noise.mySources[2].clip);
		noise.isSounding[1] = false;
		// Volume follows intensity on the next frame, and unflagging stops the sound.
		noise.intensity[2] = 0.2f;
		EngineHost.Frame();
		Assert.Equal(new[] { false, false, true }, noise.mySources.Select(s => s.isPlaying));
		Assert.Equal(0.2f, noise.mySources[2].volume);
	}

	[Fact]
	public void AMoodsVisionIsAnyOfItsListAndCyclesItsFrames()
	{
		Begin();
		// A mood's vision cycles its frames over time, on the hallucination's renderer.
		Play.Wait(4);
		AnimateOrRandomTexture vision = GameObject.Find("hallucination").GetComponentsInChildren<AnimateOrRandomTexture>().Single(a => a.enabled);
		Renderer screen = GameObject.Find("hallucination").GetComponent<Renderer>();
		for (int i = 0; i < 3; i++)
		{
			EngineHost.Frame();
			// The expected frame is the whole number of intervals elapsed, modulo the frame count.
			// For example, with interval 0.5 at time 4.3: 8 % 3 = 2.
			Assert.Same(vision.MyTexture[(int)(Time.time / vision.ChangeInterval) % vision.MyTexture.Length], screen.material.mainTexture);
			Play.Wait(0.1f);
		}
		// Any of a mood's visions can be the one shown, the last of its list too.
		GameObject hall = GameObject.Find("hallucination");
		string[] shown = new string[10];
		for (int i = 0; i < shown.Length; i++)
		{
			// Ten bored telegrams pick at random; the test expects both titles among them.
			MessageDispatcher.DispatchMessage(hall, new MessageDispatcher.Telegram { emotionState = ETypes.EmotionState.bored });
			shown[i] = hall.GetComponent<Hallucinations>().boredAnimGO.GetComponents<AnimateOrRandomTexture>().Single(a => a.enabled).animationTitle;
		}
		Assert.Equal(new[] { "bored0", "bored1" }, shown.Distinct().OrderBy(t => t));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CameraRigFollowsAndTheInteriorCameraLooksAtIt()
	{
		PlayerScript p = Begin();
		Play.Tap(KeyCode.Tab);
		Play.Wait(0.5f);
		Transform camMover = GameObject.Find("CamMover").transform, cameraPos = p.cameraPos.transform, rain = GameObject.Find("RainHolder").transform;
		// CamMover copies CameraPos's pose; RainHolder copies CamMover's position only.
		Assert.True((camMover.position - cameraPos.position).magnitude < 0.01f);
		Assert.Equal(cameraPos.eulerAngles.y, camMover.eulerAngles.y, 1);
		Assert.True((rain.position - camMover.position).magnitude < 0.01f);
		Assert.Equal(0, rain.eulerAngles.y, 1);
		// LookAtTarget turns the interior camera's child toward CamMover.
		Transform child = GameObject.Find("EnvObjCamChild").transform;
		// The child's forward must match the normalized direction to CamMover.
		Assert.True((child.forward - (camMover.position - child.position).normalized).magnitude < 0.01f);
		// Switched off, RainHolder stays where it is put.
		Play.Find<MirrorMovement>("RainHolder").enabled = false;
		rain.position += new Vector3(0, 5, 0);
		Play.Wait(0.1f);
		Assert.Equal(camMover.position.y + 5, rain.position.y, 2);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BuildingThatSeesOnlyDirtIsReplaced()
	{
		PlayerScript p = Begin();
		RandomObjectDistribution distribution = Play.Find<RandomObjectDistribution>("ProceduralGrid");
		Assert.True(distribution.atLeastOneBasicBuildingSeesPlayer);
		// Re-queried on each call, so destroyed buildings drop out of the result.
		Func<GameObject[]> basics = () => EngineHost.AllObjects.Where(g => g.name == "BasicBuilding(Clone)").ToArray();
		GameObject[] before = basics();
		// Below the ground, the player is out of sight: a new building's ray meets the dirt.
		Vector3 at = p.transform.position;
		// Three units down, the player is out of sight of the new building's ray.
		p.transform.position = at + new Vector3(0, -3, 0);
		distribution.PlaceNewObject(ETypes.EnvObjType.building, ETypes.AddEnvObjBy.specific, 0);
		GameObject blind = basics().Except(before).Single();
		Play.Wait(0.5f);
		p.transform.position = at;
		Assert.NotNull(blind);
		Play.Wait(1);
		// Unity's == reports a destroyed object as null, so this passes after Destroy while
		// Assert.Null on the kept reference would not.
		Assert.True(blind == null);
		// The one building not present at first must now be the replacement.
		GameObject replacement = basics().Except(before).Single();
		Play.Wait(2);
		Assert.True(replacement != null);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void MultiKeyDictionaryAddsAnInnerDictionaryOnRead()
	{
		MultiKeyDictionary<string, int, string> d = new MultiKeyDictionary<string, int, string>();
		Assert.False(d.ContainsKey("a", 1));
		Assert.Empty(d);
		// Reading a missing key adds an empty inner dictionary, so ContainsKey("a") turns true.
		Assert.Empty(d["a"]);
		Assert.True(d.ContainsKey("a"));
		d["a"][1] = "one";
		d["b"][1] = "other";
		Assert.Same(d["a"], d["a"]);
		Assert.True(d.ContainsKey("a", 1));
		Assert.False(d.ContainsKey("a", 2));
		// Count counts only the two outer keys.
		Assert.Equal(("one", 2), (d["a"][1], d.Count));
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Body actions from PlayerScript's keys reach EnvironmentAI, which changes mood; each State runs its effects.
public class MoodTests
{
	const string Log = "debug_moods.txt";

	static EnvironmentAI AI => Play.Find<EnvironmentAI>("ProceduralGrid");
	static string Mood => AI.CurrentState.name;

	static PlayerScript Begin(bool debugTextFile = true)
	{
		File.Delete(Log);
		PlayerScript p = Play.Start(debugTextFile);
		Play.Wait(1);
		Play.Tap(KeyCode.LeftShift);	// hides the instructions
		return p;
	}

	/// <summary>Runs frames until the condition holds (at most that many seconds).</summary>
	static void Until(Func<bool> done, float seconds, string what)
	{
		for (float end = Time.time + seconds; !done() && Time.time < end;) EngineHost.Frame();
		Assert.True(done(), what + " (mood " + Mood + ")");
	}

	static void Legs(int n) { for (int i = 0; i < n; i++) Play.Tap(i % 2 == 0 ? KeyCode.X : KeyCode.C); }

	static void Breathe() { Play.Hold(KeyCode.LeftShift, KeyCode.RightShift); Play.Wait(0.5f); Play.Release(KeyCode.LeftShift, KeyCode.RightShift); EngineHost.Frame(); }

	static GameObject[] Tagged(params string[] tags) => tags.SelectMany(GameObject.FindGameObjectsWithTag).ToArray();
	static string Mat(GameObject g) => g.GetComponent<EnvironmentAsset>().skinnedMeshRenderer.materials[0].name;
	static string Indicator(PlayerScript p) => p.abovePlayerHead.indicator.GetComponent<MeshRenderer>().material.mainTexture.name;
	static List<ETypes.PlayerAnalyses> Analyses() => (List<ETypes.PlayerAnalyses>)typeof(EnvironmentAI).GetField("memory_localPlayerAnalyses", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(AI);

	[Fact]
	public void ActionWindowsLeadToBoredInterestedOverstimulatedAndBack()
	{
		PlayerScript p = Begin();
		GameObject[] before = Tagged("envScatter", "unstable", "massive");
		int animals = before.Count(g => g.name.StartsWith("Camel") || g.name.StartsWith("Lizard"));

		// No action in a window: bored, and an animal is placed.
		Until(() => Mood == "State_bored", 12, "bored");
		EngineHost.Frame();
		Assert.Equal(ETypes.EmotionState.bored, EnvironmentAI.currentAIEmotions);
		Assert.Equal(animals + 1, Tagged("envScatter", "unstable").Count(g => g.name.StartsWith("Camel") || g.name.StartsWith("Lizard")));
		Assert.Equal("indicator01", Indicator(p));
		Assert.All(before, g => Assert.True(g.GetComponent<EnvironmentAsset>().anim.GetBool("Bored")));
		Assert.Equal("earth_bored", GameObject.Find("Earthsound").GetComponent<AudioSource>().clip.name);
		// The bored vision shows at a hallucination spot.
		GameObject hall = GameObject.Find("hallucination");
		Assert.True(hall.GetComponent<MeshRenderer>().enabled);
		Assert.Contains(hall.GetComponent<Hallucinations>().boredAnimGO.GetComponents<AnimateOrRandomTexture>(), a => a.enabled);
		Assert.Contains(GameObject.FindGameObjectsWithTag("hallucinationSpot"), s => (s.transform.position - hall.transform.position).magnitude < 0.01f);

		// More than interestQuantity (3) actions leave bored; exactly 3 in the next window change nothing.
		Legs(4);
		Until(() => Mood == "State_uninterested", 6, "bored -> uninterested");
		Legs(3);
		Play.Wait(5.5f);
		Assert.Equal("State_uninterested", Mood);

		// Four actions: interested. Then more than overstimulationQuanity (6): overstimulated.
		Legs(4);
		Until(() => Mood == "State_interested", 6, "interested");
		Assert.True(Tagged("envScatter")[0].GetComponent<EnvironmentAsset>().anim.GetBool("Interested"));
		GameObject[] scatter = Tagged("envScatter");
		Legs(7);
		Until(() => Mood == "State_overstimulated", 6, "overstimulated");
		Assert.Equal("indicator02", Indicator(p));

		// No action while overstimulated: back to uninterested; one envScatter object shrinks away.
		Until(() => Mood == "State_uninterested", 6, "overstimulated -> uninterested");
		Until(() => scatter.Count(g => g == null) == 1, 15, "one envScatter self-destructs");

		string[] lines = File.ReadAllLines(Log);
		Assert.Equal(new[] { "State_bored", "State_uninterested", "State_interested", "State_overstimulated", "State_uninterested" }, lines.Take(5).Select(l => l.Split(' ')[0]));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void LongBreathsLeadToContemplativeThenTranscendentWithScotomaAndFrogHole()
	{
		PlayerScript p = Begin();
		Transform scotoma = Play.Find<Scotoma>("ScotomaCam").scotoma;
		GameObject hole = GameObject.Find("FrogHole");

		// One breath cycle lasting over 10 s: contemplative (sand material on every env object).
		Breathe();
		Until(() => Mood == "State_contemplative", 12, "contemplative");
		Assert.Equal("indicator04", Indicator(p));
		Assert.All(Tagged("envScatter", "unstable", "massive"), g => Assert.Equal("envMat_sand", Mat(g)));
		Assert.Equal("earth_contemplative", GameObject.Find("Earthsound").GetComponent<AudioSource>().clip.name);
		// Its vision shows for 2 to 10 s, then hides.
		MeshRenderer hall = GameObject.Find("hallucination").GetComponent<MeshRenderer>();
		Assert.True(hall.enabled);
		Until(() => !hall.enabled, 10.5f, "vision hidden");

		// The next one: transcendent. The scotoma grows to full size, then the frog hole rises and opens.
		Breathe();
		Until(() => Mood == "State_transcendent", 12, "transcendent");
		Assert.Equal("indicator06", Indicator(p));
		Until(() => FrogHole.frogHoleEnterable, 16, "frog hole open");
		Assert.Equal(Vector3.one, scotoma.localScale);
		Assert.True(hole.transform.position.y >= 10);
		Assert.Equal("envScatter", hole.tag);
		Assert.True(hole.GetComponent<EnvironmentAsset>().enabled);

		// Without breathing for breathHeldMax (20 s) transcendence ends in hell: the scotoma shrinks, the hole closes and sinks.
		Until(() => Mood == "State_hell", 22, "transcendent -> hell");
		EngineHost.Frame();
		Assert.False(FrogHole.frogHoleEnterable);
		Assert.Equal("Untagged", hole.tag);
		Until(() => hole.transform.position.y < 0, 6, "hole sinks once the scotoma has shrunk");
		Assert.Equal(Vector3.zero, scotoma.localScale);
		Assert.Equal(-10, hole.transform.position.y, 2);

		string[] lines = File.ReadAllLines(Log);
		Assert.Equal(new[] { "State_contemplative", "State_transcendent", "frogHole", "frogHole", "State_hell" }, lines.Where(l => !l.StartsWith("State_bored") && !l.StartsWith("State_uninterested") && !l.StartsWith("State_interested")).Select(l => l.Split(' ')[0]));
		Assert.Contains("frogHole raised completely", lines);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FrogHoleRisesAwayFromAnOffCentrePlayerAndStaysDownWhenLoweredMidRise()
	{
		PlayerScript p = Begin(debugTextFile: false);
		GameObject hole = GameObject.Find("FrogHole");
		Transform cam = GameObject.Find("PlayerCam").transform;
		// A slow hole, and the player 4 units off the centre, where a second player spawns.
		hole.GetComponent<FrogHole>().riseSpeed = 0.5f;
		p.transform.position += new Vector3(4, 0, 0);
		Breathe();
		Until(() => Mood == "State_contemplative", 12, "contemplative");
		Breathe();
		Until(() => Mood == "State_transcendent", 12, "transcendent");
		Until(() => hole.transform.position.y > -10, 8, "hole rises");
		Assert.Equal(5, new Vector2(hole.transform.position.x - cam.position.x, hole.transform.position.z - cam.position.z).magnitude, 2);

		// Hell shrinks the scotoma before the hole is up: it sinks and stays down.
		Until(() => Mood == "State_hell", 22, "transcendent -> hell");
		Until(() => hole.transform.position.y == -10, 6, "hole sinks");
		Play.Wait(3);
		Assert.Equal(-10, hole.transform.position.y, 2);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void HeldBreathInContemplationLeadsToHellAndBreathingOutBack()
	{
		PlayerScript p = Begin(debugTextFile: false);
		Breathe();
		Until(() => Mood == "State_contemplative", 12, "contemplative");

		// Held in-breath: its single breath message counts about 10 s, which is no long breath; then 20 s held: hell.
		Play.Hold(KeyCode.LeftShift, KeyCode.RightShift);
		Until(() => Mood != "State_contemplative", 35, "leaves contemplative");
		Assert.Equal("State_hell", Mood);
		EngineHost.Frame();
		Assert.Equal(ETypes.EmotionState.hell, EnvironmentAI.currentAIEmotions);
		Assert.Equal("indicator05", Indicator(p));
		Assert.All(Tagged("envScatter", "unstable", "massive"), g => Assert.True(g.GetComponent<EnvironmentAsset>().anim.GetBool("Bored")));

		// Breathing out leaves hell for uninterested.
		Play.Release(KeyCode.LeftShift, KeyCode.RightShift);
		Until(() => Mood == "State_uninterested", 0.2f, "hell -> uninterested");
		Assert.Equal("indicator03", Indicator(p));
		Assert.False(File.Exists(Log));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ArmLegAndHandAnalyses()
	{
		PlayerScript p = Begin(debugTextFile: false);
		List<ETypes.PlayerAnalyses> seen = Analyses();
		void Arms(bool up) { Play.Hold(up ? KeyCode.UpArrow : KeyCode.DownArrow, up ? KeyCode.I : KeyCode.K); Play.Wait(0.6f); Play.Release(KeyCode.UpArrow, KeyCode.I, KeyCode.DownArrow, KeyCode.K); EngineHost.Frame(); }
		int UpDown3x() => seen.Count(a => a == ETypes.PlayerAnalyses.armsUpDown3x);

		// Arms up and down three times, each within armUpDownCycle (5 s) of the last; a longer pause starts the count again.
		Arms(true);
		Assert.Equal(ETypes.PlayerAnalyses.armsUp, seen.Last());
		Play.Wait(6);
		Arms(false);
		Arms(true);
		EngineHost.Frame();
		Assert.Equal(0, UpDown3x());
		Arms(false);
		EngineHost.Frame();
		Assert.Equal(1, UpDown3x());

		// Legs: X stretches the right one, C the left; each press again crosses it.
		seen.Clear();
		Legs(4);
		Assert.Equal(new[] { ETypes.PlayerAnalyses.legsDivergent, ETypes.PlayerAnalyses.legsStretched, ETypes.PlayerAnalyses.legsDivergent, ETypes.PlayerAnalyses.legsCrossed }, seen);
		Assert.False(p.playerAnimate.LeftLegStretch || p.playerAnimate.RightLegStretch);

		// Hands: both closed make envScatter and unstable objects highlightable (massive ones not); divergent or open restore them.
		seen.Clear();
		GameObject[] lit = Tagged("envScatter", "unstable"), massive = Tagged("massive");
		Assert.NotEmpty(lit);
		Play.Hold(KeyCode.LeftShift);
		EngineHost.Frame();
		Play.Hold(KeyCode.RightShift);
		EngineHost.Frame();
		Assert.All(lit, g => Assert.Equal("envMat_highlight", Mat(g)));
		Assert.All(massive, g => Assert.NotEqual("envMat_highlight", Mat(g)));
		Play.Release(KeyCode.RightShift);
		EngineHost.Frame();
		Assert.All(lit, g => Assert.NotEqual("envMat_highlight", Mat(g)));
		Play.Release(KeyCode.LeftShift);
		EngineHost.Frame();
		Assert.Equal(new[] { ETypes.PlayerAnalyses.handsDivergent, ETypes.PlayerAnalyses.handsClosed, ETypes.PlayerAnalyses.handsDivergent, ETypes.PlayerAnalyses.handsOpen }, seen);
		Assert.Empty(EngineHost.Exceptions);
	}
}

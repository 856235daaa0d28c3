// Environment objects, buildings and their interiors, exhibition mode.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

/// <summary>
/// Each test starts the game afresh through Play.Start, presses keys through Play, runs frames
/// through EngineHost, and ends by checking that no engine exception was recorded.
/// </summary>
public class ObjectTests
{
	/// <summary>
	/// The Shift tap after a one-second wait hides the PC instructions, as StartTests checks, so
	/// play starts from the normal view.
	/// </summary>
	static PlayerScript Begin(bool debugTextFile = false, bool exhibitionMode = false)
	{
		PlayerScript p = Play.Start(debugTextFile, exhibitionMode);
		Play.Wait(1);
		Play.Tap(KeyCode.LeftShift);
		return p;
	}

	/// <summary>Turns with Tab until the player's gaze ray hits what is wanted (null: nothing).</summary>
	static GameObject Gaze(PlayerScript p, Func<GameObject, bool> want)
	{
		// Each Tap runs two frames. If the current hit already matches, it is returned with no
		// turn at all. After 40 turns with no match, the test fails.
		for (int i = 0; i < 40; i++)
		{
			// A ray that hits nothing gives null, so want(null) asks for looking at empty space.
			GameObject g = p.hit.collider == null ? null : p.hit.collider.gameObject;
			if (want(g)) return g;
			Play.Tap(KeyCode.Tab);
		}
		throw new Exception("nothing such to gaze at");
	}

	/// <summary>
	/// Spawned prefabs carry Unity's "(Clone)" suffix, so "BasicBuilding" matches only
	/// "BasicBuilding(Clone)". A null object never matches.
	/// </summary>
	static bool Is(GameObject g, string prefab) => g != null && g.name == prefab + "(Clone)";
	static string[] Mats(GameObject g) => g.GetComponent<EnvironmentAsset>().skinnedMeshRenderer.materials.Select(m => m.name).ToArray();
	/// <summary>
	/// This gives the expected original material names in order: "BasicBuilding(Clone)" gives
	/// {"BasicBuilding", "BasicBuildingTrim"}. Because Assert.Equal compares it with Mats, the
	/// object must have exactly these two materials.
	/// </summary>
	static string[] Originals(GameObject g) { string n = g.name.Replace("(Clone)", ""); return new[] { n, n + "Trim" }; }
	static EnvObjCamActions Cam => Play.Find<EnvObjCamActions>("EnvObjCamHolder");
	static GameObject[] Scene(Func<GameObject, bool> which) => EngineHost.AllObjects.Where(which).ToArray();
	/// <summary>
	/// These are root-level objects tagged envScatter, unstable or massive. They are the outdoor
	/// things that entering a building may hide.
	/// </summary>
	static GameObject[] Outdoor => Scene(g => g.transform.parent == null && (g.CompareTag("envScatter") || g.CompareTag("unstable") || g.CompareTag("massive")));

	/// <summary>Z on a basic building, then release: inside. Returns the building and what was visible before.</summary>
	static GameObject Enter(PlayerScript p, out GameObject[] visible)
	{
		GameObject b = Gaze(p, g => Is(g, "BasicBuilding"));
		// The active set is captured before entering, so AssertLeft can check that every one of
		// these objects is shown again.
		visible = Outdoor.Where(g => g.activeSelf).ToArray();
		// Holding Z for half a second brings up the plant view. Releasing it and waiting 0.6 s
		// takes the player inside.
		Play.Hold(KeyCode.Z);
		Play.Wait(0.5f);
		Play.Release(KeyCode.Z);
		Play.Wait(0.6f);
		Assert.True(EnvObjCamActions.playerInsideBuilding);
		return b;
	}

	/// <summary>Inside: looks down with K and turns until an interior object is highlighted.</summary>
	static GameObject GazeInside()
	{
		Play.Hold(KeyCode.K);
		Play.Wait(0.6f);
		Play.Release(KeyCode.K);
		for (int i = 0; i < 16; i++)
		{
			// FirstOrDefault on the RaycastHit struct gives a default hit with a null collider
			// when nothing matches, hence the check on the next line.
			RaycastHit hit = Cam.hits.FirstOrDefault(h => h.collider.CompareTag("interiorObject"));
			if (hit.collider != null) return hit.collider.gameObject;
			Play.Tap(KeyCode.Tab);
		}
		throw new Exception("no interior object in view");
	}

	/// <summary>
	/// This checks the full return to the outdoor view: the flags are reset, the interior is
	/// hidden, the player camera is back, and the building's collider and renderer are on again.
	/// The object name is passed as the assertion message so a failure names the object still
	/// hidden.
	/// </summary>
	static void AssertLeft(EnvironmentAsset building, GameObject[] visible)
	{
		Assert.False(EnvObjCamActions.playerInsideBuilding);
		Assert.Equal(ETypes.PlayerState.normal, PlayerScript.playerState);
		Assert.False(building.interior.activeSelf);
		Assert.True(Play.Find<Camera>("PlayerCam").enabled);
		Assert.False(Cam.myCam.enabled);
		Assert.True(building.GetComponent<BoxCollider>().enabled);
		Assert.True(building.skinnedMeshRenderer.enabled);
		Assert.All(visible, g => Assert.True(g.activeSelf, g.name));
	}

	[Fact]
	public void GazeHighlightsAndLookingAwayRestores()
	{
		PlayerScript p = Begin();
		GameObject o = Gaze(p, g => g != null && (g.CompareTag("envScatter") || g.CompareTag("unstable")));
		Assert.All(Mats(o), m => Assert.Equal("envMat_highlightSelected", m));
		Assert.True(Play.Find<CursorView>("CursorHolder").focusMark.activeSelf);
		// Gazing at nothing should put back the original materials and hide the focus mark.
		Gaze(p, g => g == null);
		Assert.Equal(Originals(o), Mats(o));
		Assert.False(Play.Find<CursorView>("CursorHolder").focusMark.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void InBreathDrawsTheGazedObjectInAndEatsIt()
	{
		PlayerScript p = Begin();
		GameObject a = Gaze(p, g => g != null && (g.CompareTag("envScatter") || g.CompareTag("unstable")));
		float start = Vector3.Distance(a.transform.position, p.transform.position);
		AudioSource eat = Play.Find<AudioSource>("PlayerEatsEnvObject");
		// Holding both Shift keys is the in-breath. After one second, the object must be at least
		// 0.5 units nearer than at the start.
		Play.Hold(KeyCode.LeftShift, KeyCode.RightShift);
		Play.Wait(1);
		Assert.True(Vector3.Distance(a.transform.position, p.transform.position) < start - 0.5f);
		// Breathe out for a frame and in again, until it is close enough to be eaten.
		for (int f = 0; f < 60 * 30 && a != null; f++)
		{
			// A frame is released when f is 189, 379 and so on, which is one breath out every 190
			// frames. The loop stops once the object is destroyed, or after 1800 frames.
			if (f % 190 == 189) { Play.Release(KeyCode.LeftShift, KeyCode.RightShift); EngineHost.Frame(); Play.Hold(KeyCode.LeftShift, KeyCode.RightShift); }
			EngineHost.Frame();
		}
		// Unity's overloaded == makes a destroyed object compare equal to null.
		Assert.True(a == null);
		Assert.True(eat.isPlaying);
		Play.Release(KeyCode.LeftShift, KeyCode.RightShift);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ZShowsThePlantViewAndReleasingEntersTheDecoratedInterior()
	{
		// The file is removed first so the exact-content check at the end sees only this run's
		// writes. File.Delete does nothing when the file is absent.
		File.Delete("debug_buildings.txt");
		PlayerScript p = Begin(debugTextFile: true);
		GameObject b = Gaze(p, g => Is(g, "BasicBuilding"));
		EnvironmentAsset ea = b.GetComponent<EnvironmentAsset>();
		// These are the other objects on the building's terrain tile. Entering must hide them.
		GameObject[] near = GenerateTerrain.tileAttributes[ea.myTileNum].myObjects.Where(g => g != b).ToArray();
		// Entering should add exactly one more object whose name ends in "Building(Clone)".
		int buildings = Scene(g => g.name.EndsWith("Building(Clone)")).Length;

		Play.Hold(KeyCode.Z);
		Play.Wait(0.5f);
		Assert.True(EnvObjCamActions.playerSeeingPlantView);
		Assert.True(Cam.myCam.enabled);
		Assert.False(Play.Find<Camera>("PlayerCam").enabled);
		Assert.Equal(ea.myCamPos.transform.position, Cam.transform.position);
		// Assert.Same requires the very same mask object from the building, not just an equal one.
		Assert.Same(ea.plantMask, Play.Find<PostProcessingBehaviour>("EnvObjCam").profile.vignette.settings.mask);
		Assert.True(Cam.myAudio.isPlaying);
		Assert.Equal("plantLoop00", Cam.myAudio.clip.name);
		Assert.False(EnvObjCamActions.playerInsideBuilding);

		Play.Release(KeyCode.Z);
		Play.Wait(1);
		Assert.True(EnvObjCamActions.playerInsideBuilding);
		Assert.Equal(ETypes.PlayerState.interior, PlayerScript.playerState);
		Assert.True(ea.interior.activeInHierarchy && ea.currentlyBeingExplored);
		Assert.Equal(ea.cameraPosInterior.transform.position, Cam.transform.position);
		Assert.False(Cam.myAudio.enabled);
		Assert.Same(Cam.transform, Play.Find<MirrorMovement>("RainHolder").otherObject);
		// Decorated when first built, each group by its rule with no-object chances of 0: one in a group, one in each spot, each at most once.
		int In(string spot) => ea.interior.transform.Cast<Transform>().Where(t => t.name.StartsWith(spot)).Sum(t => t.childCount);
		Assert.Equal(new[] { 1, 1, 2, 2, 2, 1 }, new[] { In("LargeCornerSpot"), In("ToolSpot"), In("MedSpot"), In("UtensilSpot"), In("FurnitureSmallSpot"), In("SpecialSpot") });
		// Long-low furniture may land only once, because DecorationRules shows that a roll on a
		// taken spot is dropped, not retried.
		Assert.InRange(In("FurnitureLongLowSpot"), 1, 2);
		Assert.NotEmpty(near);
		Assert.All(near, g => Assert.False(g.activeSelf, g.name));
		Assert.Equal(buildings + 1, Scene(g => g.name.EndsWith("Building(Clone)")).Length);
		// The debug file holds exactly one line: the entered building's name.
		Assert.Equal(b.name + "\n", File.ReadAllText("debug_buildings.txt"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void InsideMoveRiseHighlightAndCarryOut()
	{
		PlayerScript p = Begin();
		GameObject b = Enter(p, out GameObject[] visible);
		Transform holder = Cam.transform;
		Vector3 at = holder.position;
		// UpArrow moves the holder. LeftShift then raises it by more than 0.3, and RightShift
		// lowers it back below the starting height plus 0.1.
		Play.Hold(KeyCode.UpArrow); Play.Wait(0.2f); Play.Release(KeyCode.UpArrow);
		Assert.True(Vector3.Distance(at, holder.position) > 0.3f);
		Play.Hold(KeyCode.S); Play.Wait(0.2f); Play.Release(KeyCode.S);
		float y = holder.position.y;
		Play.Hold(KeyCode.LeftShift); Play.Wait(0.2f); Play.Release(KeyCode.LeftShift);
		Assert.True(holder.position.y > y + 0.3f);
		Play.Hold(KeyCode.RightShift); Play.Wait(0.2f); Play.Release(KeyCode.RightShift);
		Assert.True(holder.position.y < y + 0.1f);
		// Z with nothing highlighted carries nothing out.
		Play.Tap(KeyCode.Z);
		// The player must still be inside after that Z tap.
		Assert.True(EnvObjCamActions.playerInsideBuilding);

		GameObject o = GazeInside();
		Assert.Equal("envMat_highlightSelected", o.GetComponent<MeshRenderer>().materials[0].name);
		Assert.True(Play.Find<CursorView>("InteriorCursor").focusMark.activeSelf);

		StringWriter log = new StringWriter();
		TextWriter stdout = Console.Out;
		// Console output is captured so the landing message can be counted. The finally block puts
		// stdout back even when an assertion fails, so later tests do not write into this
		// StringWriter.
		Console.SetOut(log);
		try
		{
			Play.Tap(KeyCode.Z);
			Play.Wait(0.2f);
			GameObject copy = GameObject.Find(o.name + "(Clone)");
			Assert.True(o == null);
			Assert.True(copy.GetComponent<InteriorObject>().spawnedOutside);
			// The carried-out copy appears above y = 15. Within two seconds it must fall below 10
			// and be playing its sound.
			Assert.True(copy.transform.position.y > 15);
			Assert.Equal(o.name, copy.GetComponent<MeshRenderer>().materials[0].name + "(Clone)");
			AssertLeft(b.GetComponent<EnvironmentAsset>(), visible);
			Play.Wait(2);
			Assert.True(copy.transform.position.y < 10);
			Assert.True(copy.GetComponent<AudioSource>().isPlaying);
			Play.Wait(2);
		}
		finally { Console.SetOut(stdout); }
		// Over the four seconds of waiting, the landing must be logged exactly once.
		Assert.Single(log.ToString().Split('\n'), l => l.Contains("hit the ground."));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void XOrTheExitColliderLeavesAndAllHiddenComesBack()
	{
		PlayerScript p = Begin();
		GameObject b = Enter(p, out GameObject[] visible);
		// Entering must hide at least one outdoor object, or the restore check below would prove
		// nothing.
		Assert.Contains(visible, g => !g.activeSelf);
		Play.Tap(KeyCode.X);
		AssertLeft(b.GetComponent<EnvironmentAsset>(), visible);

		// Gaze returns at once when the view is already on a building, and Assert.Same checks that
		// it is the same building as before.
		Assert.Same(b, Enter(p, out visible));
		Play.Hold(KeyCode.DownArrow);
		// DownArrow is held for up to 300 frames, stopping as soon as walking into the exit
		// collider clears the inside flag.
		for (int f = 0; f < 300 && EnvObjCamActions.playerInsideBuilding; f++) EngineHost.Frame();
		Play.Release(KeyCode.DownArrow);
		Play.Wait(0.1f);
		AssertLeft(b.GetComponent<EnvironmentAsset>(), visible);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void DecorationRules()
	{
		Play.Start();
		EnvironmentAsset ea = Outdoor.First(g => Is(g, "BasicBuilding")).GetComponent<EnvironmentAsset>();
		InteriorRepository.InteriorDecorations box = Play.Find<InteriorRepository>("InteriorDecorationRepository").interiorDecorationBox;
		// This makes the given number of fresh empty objects as spots, runs one placement rule on
		// them, and returns each spot's child count.
		int[] Placed(int spots, Action<GameObject[]> place)
		{
			GameObject[] s = Enumerable.Range(0, spots).Select(i => new GameObject("Spot" + i)).ToArray();
			place(s);
			return s.Select(x => x.transform.childCount).ToArray();
		}
		bool bothInOne = false, none = false;
		// Placement is random, so it runs 40 times. The "none" and "both in one" outcomes must
		// each turn up at least once.
		for (int run = 0; run < 40; run++)
		{
			// One object in one of the spots (none only with a no-object chance).
			Assert.Equal(1, Placed(3, s => ea.PlaceOneObjectOnePlace(box.tools, s, 0)).Sum());
			none |= Placed(1, s => ea.PlaceOneObjectOnePlace(box.tools, s, 2)).Sum() == 0;
			// Every spot gets one object.
			Assert.All(Placed(4, s => ea.PlaceRandomObjectEachSpot(box.utensils, s, 0)), c => Assert.Equal(1, c));
			// Each object at most once and never two in a spot: a roll on a taken spot is not retried.
			int[] each = Placed(2, s => ea.PlaceEachObjectOneTimeOneSpot(box.furnitureLongLow, s, 0));
			Assert.All(each, c => Assert.True(c <= 1));
			// A total of 1 over two spots means both rolls hit the same spot and the second object
			// was dropped.
			bothInOne |= each.Sum() == 1;
		}
		Assert.True(none && bothInOne);
		// With one spot, the first prefab always takes it.
		GameObject one = new GameObject("One");
		ea.PlaceEachObjectOneTimeOneSpot(box.furnitureLongLow, new[] { one }, 0);
		Assert.Equal(box.furnitureLongLow[0].name + "(Clone)", one.transform.GetChild(0).name);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void MoodsSetFlagsAndMaterialsAndTheOriginalsComeBack()
	{
		PlayerScript p = Begin();
		GameObject o = Gaze(p, g => Is(g, "BasicBuilding"));
		EnvironmentAsset ea = o.GetComponent<EnvironmentAsset>();
		// This switches the environment AI to the scene object named "State_" plus the mood, then
		// waits 0.1 s for materials and animator flags to follow.
		void Mood(string state) { p.environmentAI.ChangeState(GameObject.Find("State_" + state)); Play.Wait(0.1f); }
		Mood("contemplative");
		// While the building is gazed at, the highlight material wins over the mood's material.
		Assert.All(Mats(o), m => Assert.Equal("envMat_highlightSelected", m));
		// Looking away returns to the mood's material, not the original.
		Gaze(p, g => g == null);
		Assert.All(Mats(o), m => Assert.Equal("envMat_sand", m));
		// Each of these four moods sets its own material and the Uninterested flag. Going back to
		// uninterested restores the two original materials.
		foreach ((string state, string mat) in new[] { ("contemplative", "envMat_sand"), ("mindful", "envMat_icy"), ("tenderness", "envMat_tan"), ("intrigued", "envMat_simplified") })
		{
			Mood(state);
			Assert.All(Mats(o), m => Assert.Equal(mat, m));
			Assert.True(ea.anim.GetBool("Uninterested"));
			Mood("uninterested");
			Assert.Equal(Originals(o), Mats(o));
		}
		// Interested sets Interested, while both bored and hell set Bored. None of them sets
		// Uninterested, and uninterested clears the flag again.
		foreach ((string state, string flag) in new[] { ("interested", "Interested"), ("bored", "Bored"), ("hell", "Bored") })
		{
			Mood(state);
			Assert.True(ea.anim.GetBool(flag));
			Assert.False(ea.anim.GetBool("Uninterested"));
			Mood("uninterested");
			Assert.False(ea.anim.GetBool(flag));
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void GrowsFromNothingAndSelfDestructShrinksAway()
	{
		PlayerScript p = Begin();
		GameObject lizard = Outdoor.First(g => Is(g, "Lizard"));
		// The lizard starts nearly scaled to nothing and must grow past 0.7 within the 13 seconds
		// that follow.
		Assert.True(lizard.transform.localScale.x < 0.2f);
		// The array is taken before the mood change, so exactly one of its entries must compare to
		// null once destroyed.
		GameObject[] scatter = GameObject.FindGameObjectsWithTag("envScatter");
		p.environmentAI.ChangeState(GameObject.Find("State_overstimulated"));
		Play.Wait(1);
		Assert.NotNull(GameObject.Find("Self-destructSound(Clone)"));
		Play.Wait(12);
		Assert.True(lizard.transform.localScale.x > 0.7f);
		Assert.Single(scatter, g => g == null);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ExhibitionIdleClearsCarriedOutObjectsAndTowersAndInputResetsTheTimer()
	{
		PlayerScript p = Begin(exhibitionMode: true);
		IdleTimerExhibition timer = Play.Find<IdleTimerExhibition>("GameManager");
		GameObject[] towers = timer.buildingsToDestroyOnReset.ToArray();
		Assert.NotEmpty(towers);
		Assert.All(towers, g => Assert.True(Is(g, "TowerBuilding")));
		Enter(p, out _);
		GameObject o = GazeInside();
		Play.Tap(KeyCode.Z);
		Play.Wait(0.5f);
		GameObject copy = Assert.Single(timer.interiorObjectsToDestroyOnReset);
		Assert.Equal(o.name + "(Clone)", copy.name);

		// The Z tap was the last input. Without the T tap, the idle time would run out about 4.5 s
		// later, inside the 10-second wait, so surviving that wait shows the T tap reset the
		// timer.
		Play.Wait(timer.idleTime - 5);
		Play.Tap(KeyCode.T);
		Play.Wait(10);
		Assert.True(copy != null && towers.All(g => g != null));
		// After a full idle time, the carried-out copy and every tower are destroyed, both lists
		// are empty, and a basic building is still outdoors.
		Play.Wait(timer.idleTime);
		Assert.True(copy == null);
		Assert.All(towers, g => Assert.True(g == null));
		Assert.Empty(timer.interiorObjectsToDestroyOnReset);
		Assert.Empty(timer.buildingsToDestroyOnReset);
		Assert.Contains(Outdoor, g => Is(g, "BasicBuilding"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CensorSpotStaysOnlyWhenCensored()
	{
		// The game is started twice, uncensored then censored. An Idol has a CensorCover child
		// only in the censored run.
		foreach (bool censored in new[] { false, true })
		{
			Play.Start(censored: censored);
			Play.Wait(0.5f);
			GameObject[] idols = Scene(g => Is(g, "Idol"));
			Assert.NotEmpty(idols);
			Assert.All(idols, g => Assert.Equal(censored, g.transform.Find("CensorCover") != null));
		}
		Assert.Empty(EngineHost.Exceptions);
	}
}

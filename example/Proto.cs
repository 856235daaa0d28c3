// Scene "proto": the objects that the scripts look up by name or tag, with their inspector values.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;

public static partial class Game
{
	/// <summary>Where the terrain (and so the players' circle) lies.</summary>
	public static readonly Vector3 Centre = new Vector3(40, 0, 40);

	/// <summary>
	/// Reads the static Censored, ExhibitionMode and DebugTextFile flags while building, so changes
	/// to them take effect on the next load of "proto".
	/// </summary>
	static void BuildProto()
	{
		// Found in Awake by many scripts, so made (and woken) first.
		Add<BuildSettings>(Obj("BUILD_SETTINGS"), b => { b.censored = Censored; b.exhibitionMode = ExhibitionMode; b.debugTextFile = DebugTextFile; });
		// The managers and test scripts share one object. IdleTimerExhibition is added only when
		// ExhibitionMode was set before this load.
		GameObject gm = Obj("GameManager");
		Add<GameManager>(gm);
		Add<EventManager>(gm);
		Add<XBox360>(gm);
		Add<ChangeQualitySettingsTest>(gm);
		Add<WriteStuffTest>(gm);
		if (ExhibitionMode) Add<IdleTimerExhibition>(gm);
		// Three instruction objects, one per platform name, all start inactive.
		Add<Instructions>(gm, i => { i.instructionsPC = Obj("InstructionsPC", gm.transform, active: false); i.instructionsRift = Obj("InstructionsRift", gm.transform, active: false); i.instructionsGearVR = Obj("InstructionsGearVR", gm.transform, active: false); });

		// The camera rig follows the local player's CameraPos.
		GameObject camMover = Obj("CamMover");
		// The rig follows an object found by name: "CameraPos" is the inactive child of each
		// Player instance, not an object built in this scene.
		Add<MirrorMovement>(camMover, m => m.otherObjectName = "CameraPos");
		// PlayerCam is a child of CamMover, so it moves with the rig; it is tagged playerCamera
		// and later parents ScotomaCam.
		GameObject playerCam = Obj("PlayerCam", camMover.transform, "playerCamera");
		Add<Camera>(playerCam);
		Add<PostProcessingBehaviour>(playerCam, p => p.profile = new PostProcessingProfile());
		// With Centre at (40, 0, 40), the intro camera stands at (40, 30, 0): 40 back along z from
		// the centre and 30 up.
		GameObject intro = Obj("IntroCam", pos: Centre + new Vector3(0, 30, -40));
		Add<Camera>(intro);
		Add<IntroScript>(intro);
		// Placed at (0, 100, 0), not relative to Centre, with its Camera disabled.
		GameObject overhead = Obj("OverheadCam", pos: new Vector3(0, 100, 0));
		Add<Camera>(overhead, c => c.enabled = false);
		Add<OverheadCam>(overhead);
		// Starts disabled, 20 above the centre at (40, 20, 40); the glimpse point below is 2
		// further along z.
		GameObject newPlayerCam = Obj("NewPlayerCam", pos: Centre + new Vector3(0, 20, 0));
		Add<Camera>(newPlayerCam, c => c.enabled = false);
		Add<NewPlayerCam>(newPlayerCam);
		Obj("NewPlayerGlimpse", pos: Centre + new Vector3(0, 20, 2));

		Obj("PlayerCenter", pos: Centre);
		// The spawn point works out to (43, 0, 43).
		Obj("IntObjSpawnPos", pos: Centre + new Vector3(3, 0, 3));
		// Four spots, 18 out and 3 up, at 45, 135, 225 and 315 degrees. For example, i = 0 gives
		// Centre + (12.73, 3, 12.73), about (52.7, 3, 52.7).
		for (int i = 0; i < 4; i++)
			Obj("HallucinationSpot" + i, tag: "hallucinationSpot", pos: Centre + Quaternion.Euler(0, 90 * i + 45, 0) * new Vector3(0, 3, 18));

		// Order matters here. The mood effects come before the states that find them by name.
		// BuildFrogHole needs PlayerCam to hang ScotomaCam on. Earthsound and the states must
		// exist before BuildProceduralGrid looks both up with GameObject.Find.
		BuildMoodEffects(camMover);
		BuildCursor();
		BuildFrogHole(playerCam.transform);
		BuildEarthsound();
		BuildEnvObjCam();
		BuildStates();
		BuildProceduralGrid();
		BuildHallucination();
		BuildDrawing();

		Add<PartRepository>(Obj("PartRepository"));
		Add<CensorSpot>(Obj("CensorSpot", pos: Centre + new Vector3(0, 0, 30)));
		Add<AudioCollection>(Obj("PlayerEatsEnvObject"), a => { a.clips = Clips("eat", 3); Audio(a.gameObject); });
		// DecorationBox comes from RegisterPrefabs, so Register must have run first.
		Add<InteriorRepository>(Obj("InteriorDecorationRepository"), r => r.interiorDecorationBox = DecorationBox);
		GameObject noise = Obj("WhiteNoise");
		// Three ten-second noise clips; the console's noise command sets isSounding and intensity
		// by index on this component.
		Add<WhiteNoise>(noise, w => w.myNoises = Clips("whiteNoise", 3, 10));
		Add<MultiplayerScript>(Obj("Multiplayer"));
		BuildControls();
		BuildMoodLog();
	}

	static void BuildCursor()
	{
		GameObject c = Obj("CursorHolder");
		// Four marks under "CursorHolder", all inactive at first; BuildEnvObjCam makes the same
		// set for the interior cursor.
		Add<CursorView>(c, v => { v.focusMark = Obj("FocusMark", c.transform, active: false); v.xMark = Obj("XMark", c.transform, active: false); v.breatheInMark = Obj("BreatheInMark", c.transform, active: false); v.breatheOutMark = Obj("BreatheOutMark", c.transform, active: false); });
	}

	static void BuildFrogHole(Transform playerCam)
	{
		// This holder sits at the world origin, not at Centre, and the 4-unit box collider sits at
		// its centre.
		GameObject holder = Obj("FrogHole-der");
		GameObject hole = Box("FrogHole", holder.transform, Vector3.zero, new Vector3(4, 4, 4));
		GameObject model = Obj("FrogHoleModel", hole.transform);
		SkinnedMeshRenderer skin = Add<SkinnedMeshRenderer>(model, r => r.materials = new[] { Mat("frogHole") });
		Animator anim = Add<Animator>(model);
		// Its EnvironmentAsset starts disabled with a fixed size range of 1 to 1, and its camera
		// spot is 1 above the hole.
		EnvironmentAsset ea = Add<EnvironmentAsset>(hole, e => { e.enabled = false; e.skinnedMeshRenderer = skin; e.anim = anim; e.myData.size = new VariableExtension.Range(1, 1); e.myCamPos = Obj("FrogHoleCamPos", hole.transform, pos: new Vector3(0, 1, 0)); e.plantMask = Tex("frogHoleMask"); });
		Add<FrogHole>(hole, f =>
		{
			f.playerCam = playerCam;
			// A two-second opening clip, matched by the two-second sound on the next line.
			Set(f, "anim", anim); Set(f, "myClip", new AnimationClip { name = "frogHoleOpen", length = 2f });
			Set(f, "myAudioSource", Audio(hole, Clip("frogHoleOpen", 2f))); Set(f, "myModel", model); Set(f, "myEnvironmentAsset", ea);
		});
		// ScotomaCam is a child of PlayerCam, so it follows the player's view. The scotoma sits 1
		// in front of it, and Scotoma is given the frog hole.
		GameObject sc = Obj("ScotomaCam", playerCam);
		Add<Camera>(sc);
		Add<Scotoma>(sc, s => { s.scotoma = Obj("Scotoma", sc.transform, pos: new Vector3(0, 0, 1)).transform; s.frogHole = hole; });
	}

	static void BuildEarthsound()
	{
		GameObject e = Obj("Earthsound");
		// A looping AudioSource with no clip of its own.
		Audio(e, null, true);
		AudioCollection actions = Add<AudioCollection>(Obj("EarthActionSounds", e.transform), a => { a.clips = Clips("earthAction", 4, 0.5f); Audio(a.gameObject); });
		List<EarthSounds.MoodSound> moods = new List<EarthSounds.MoodSound>();
		// Each mood above neutral, except selfDestruct, gets a 20-second clip such as
		// "earth_hell"; which moods qualify follows the enum's order.
		foreach (ETypes.EmotionState s in System.Enum.GetValues(typeof(ETypes.EmotionState)))
			if (s > ETypes.EmotionState.neutral && s != ETypes.EmotionState.selfDestruct)
				moods.Add(new EarthSounds.MoodSound { emotionState = s, clip = Clip("earth_" + s, 20f) });
		Add<EarthSounds>(e, s => { s.moodSounds = moods.ToArray(); s.actionSounds = actions; });
	}

	static void BuildEnvObjCam()
	{
		// The console's drop command finds DropMessage on this holder by name, and the state line
		// reads EnvObjCamActions from it.
		GameObject h = Obj("EnvObjCamHolder");
		// The CharacterController starts disabled.
		CharacterController cc = Add<CharacterController>(h, c => c.enabled = false);
		GameObject child = Obj("EnvObjCamChild", h.transform);
		Add<LookAtTarget>(child);
		GameObject cam = Obj("EnvObjCam", child.transform);
		Camera camera = Add<Camera>(cam);
		PostProcessingBehaviour pp = Add<PostProcessingBehaviour>(cam, p => p.profile = new PostProcessingProfile());
		GameObject cursorObj = Obj("InteriorCursor", cam.transform, pos: new Vector3(0, 0, 1));
		CursorView cursor = Add<CursorView>(cursorObj, v => { v.focusMark = Obj("FocusMark", cursorObj.transform, active: false); v.xMark = Obj("XMark", cursorObj.transform, active: false); v.breatheInMark = Obj("BreatheInMark", cursorObj.transform, active: false); v.breatheOutMark = Obj("BreatheOutMark", cursorObj.transform, active: false); });
		AudioCollection grab = Add<AudioCollection>(Obj("GrabSounds", h.transform), a => { a.clips = Clips("grab", 3, 0.5f); Audio(a.gameObject); });
		Add<EnvObjCamActions>(h, a =>
		{
			// The holder's AudioSource plays on awake, unlike most sources here.
			a.myCam = camera; a.myAudio = Audio(h, playOnAwake: true); a.myParticles = Obj("EnvObjCamParticles", h.transform);
			Set(a, "postProcessingBehavior", pp); Set(a, "myChild", child.transform); Set(a, "characterController", cc);
			Set(a, "cursor", cursor); Set(a, "cursorObj", cursorObj); Set(a, "grabSounds", grab);
		});
		Add<DropMessage>(h);
		Add<XmlImport>(h);
	}

	/// <summary>The state objects under "EnvironmentStates", named uniquely (EmotionNetwork finds them by name).</summary>
	static Dictionary<string, GameObject> states;
	static void BuildStates()
	{
		GameObject holder = Obj("EnvironmentStates");
		// A new dictionary is made on each build, so a reload of "proto" does not keep the
		// previous scene's objects.
		states = new Dictionary<string, GameObject>();
		// Each state object is named "State_" plus its mood and keyed by that mood. Every key
		// except "uninterested" must match a "state_" field of EnvironmentAI, because
		// BuildProceduralGrid sets those fields by name and Set throws on a missing one.
		void S<T>(string mood) where T : State => states[mood] = Add<T>(Obj("State_" + mood, holder.transform)).gameObject;
		S<State_Uninterested>("uninterested"); S<State_Interested>("interested"); S<State_Overstimulated>("overstimulated");
		S<State_Bored>("bored"); S<State_Contemplative>("contemplative"); S<State_Transcendent>("transcendent"); S<State_Hell>("hell");
		S<State_Baffled>("baffled"); S<State_Confused>("confused"); S<State_Curious>("curious"); S<State_Delighted>("delighted");
		S<State_Fulfilled>("fulfilled"); S<State_Hypnotized>("hypnotized"); S<State_Impatient>("impatient"); S<State_Intrigued>("intrigued");
		S<State_Itchy>("itchy"); S<State_Mesmerized>("mesmerized"); S<State_Mindful>("mindful"); S<State_Rapt>("rapt"); S<State_Tenderness>("tenderness");
	}

	static void BuildProceduralGrid()
	{
		GameObject g = Obj("ProceduralGrid", pos: Centre);
		Add<GenerateTerrain>(g);
		// The lists are fresh copies of the arrays built by RegisterPrefabs.
		Add<RandomObjectDistribution>(g, r => { r.buildings = new List<GameObject>(Buildings); r.animals = new List<GameObject>(Animals); });
		// Runs after BuildStates; without it, Find would return null.
		GameObject holder = GameObject.Find("EnvironmentStates");
		Add<EnvironmentAI>(g, ai =>
		{
			ai.defaultState = states["uninterested"];
			ai.interestQuantity = 3; ai.timeUntilCheckOverstimulation = 5; ai.overstimulationQuanity = 6;
			// "uninterested" goes to defaultState, and every other key k goes to the field
			// "state_" + k; for example, "hell" goes to state_hell.
			foreach (KeyValuePair<string, GameObject> s in states) if (s.Key != "uninterested") Set(ai, "state_" + s.Key, s.Value);
			Set(ai, "environmentStates", holder);
			// Relies on BuildEarthsound having already run.
			Set(ai, "earthSounds", GameObject.Find("Earthsound").GetComponent<EarthSounds>());
		});
	}

	static void BuildHallucination()
	{
		GameObject parent = Obj("HallucinationHolder", pos: Centre);
		GameObject h = Obj("hallucination", parent.transform);
		Material mat = Mat("hallucination");
		Add<MeshRenderer>(h, r => r.material = mat);
		Add<Hallucinations>(h, hs =>
		{
			// altColorHalls names "hell0", the title of the first hell vision made below.
			hs.myParent = parent; Set(hs, "hallMat", mat); Set(hs, "altColorHalls", new[] { "hell0" });
			foreach (string f in new[] { "interAnimGO", "boredAnimGO", "overstimAnimGO", "uninterAnimGO", "contempAnimGO", "transcendAnimGO", "hellAnimGO", "newPlayerAnimGO",
				"baffledAnimGO", "confusedAnimGO", "curiousAnimGO", "delightedAnimGO", "fulfilledAnimGO", "hypnotizedAnimGO", "impatientAnimGO", "intruigedAnimGO",
				"itchyAnimGO", "mesmerizedAnimGO", "mindfulAnimGO", "raptAnimGO", "tendernessAnimGO" })
			{
				// The mood is the field name without "AnimGO": "interAnimGO" gives "inter" and so
				// the object "Vision_inter".
				string mood = f.Replace("AnimGO", "");
				// Each vision gets two AnimateOrRandomTexture components, added directly because
				// Add would reuse the first. For hell they are titled "hell0" and "hell1", with
				// textures from "vision_hell00_" to "vision_hell03_" for the first.
				GameObject v = Obj("Vision_" + mood, h.transform);
				// Two visions each.
				for (int i = 0; i < 2; i++) { AnimateOrRandomTexture a = v.AddComponent<AnimateOrRandomTexture>(); a.animationTitle = mood + i; a.MyTexture = Texs("vision_" + mood + i + "_", 4); }
				Set(hs, f, v);
			}
		});
	}

	static void BuildDrawing()
	{
		Add<DrawingObserver>(Obj("DrawingObserver"), d =>
		{
			d.averageTimeSpent = new VariableExtension.Range(1, 4); d.averageTotalLineLength = new VariableExtension.Range(1, 4);
			// Squared lengths per second: the right hand (2.5/s) draws slowly in strokes under 0.4, the left (5/s) fast over 0.6.
			d.averageSpeed = new VariableExtension.Range(1, 3); d.averageIndividualLineLength = new VariableExtension.Range(0.2f, 1);
			// Each direction counts at least once, so repetitiveness under 1.5 is "unique".
			d.averageCurviness = new VariableExtension.Range(0.3f, 1.5f); d.averageRepetitiveness = new VariableExtension.Range(1.5f, 3);
		});
		GameObject fb = Obj("DrawingFeedbackHolder");
		Add<DrawingFeedback>(fb, d =>
		{
			// Each of the seven fields is set by name to a three-frame object; for example, size
			// gets "Feedback_size" with textures "feedback_size00" to "feedback_size02".
			foreach (string f in new[] { "drawingLength", "timeLength", "curviness", "confidence", "repetitiveness", "size", "speed" })
				Set(d, f, Frames(Obj("Feedback_" + f, fb.transform), "feedback_" + f, 3));
		});
		BuildDrawingLog();
	}

	/// <summary>The objects that the moods show (found by name in the states' Awake, so made before them).</summary>
	static void BuildMoodEffects(GameObject camMover)
	{
		Obj("SandStorm", pos: Centre);
		Obj("CloudHolder", pos: Centre + new Vector3(0, 30, 0));
		Audio(Obj("RainSheetsHolder", pos: Centre), Clip("rainSheets", 30), true);
		// WaterHolder starts at y -2, the bottom of its RiseUp range of -2 to 0.6. The red fluid
		// below does the same, and the mound starts at -3, the bottom of its range of -3 to 0.
		Rise(Obj("WaterHolder", pos: Centre + new Vector3(0, -2, 0)), -2, 0.6f);
		GameObject monument = Obj("MonumentHolder", pos: Centre + new Vector3(0, 0, 25));
		// Flicker gets the single Monument child as its only animation.
		Add<Flicker>(monument, f => Set(f, "animations", new[] { Obj("Monument", monument.transform) }));
		GameObject rain = Obj("RainHolder");
		// RainHolder copies CamMover's movement but not its rotation; RainHolderGearVR gets no
		// component here.
		Add<MirrorMovement>(rain, m => { m.otherObject = camMover.transform; m.rotation = false; });
		Obj("Rain", rain.transform);
		Obj("RainGearVR", Obj("RainHolderGearVR").transform);
		// The dust devil's speed range runs from 1 to 3.
		Add<MovementRandom>(Obj("DustDevilFullHolder", pos: Centre), m => Set(m, "speedRange", new VariableExtension.Range(1, 3)));
		Obj("RedCloudHolder", pos: Centre + new Vector3(0, 30, 0));
		GameObject sheets = Obj("RedSheetsHolder", pos: Centre);
		// The red sheets' looping 30-second sound sits on the RedSheet00 child, not on the holder.
		Audio(Obj("RedSheet00", sheets.transform), Clip("redSheets", 30), true);
		Rise(Obj("RedFluidHolder", pos: Centre + new Vector3(0, -2, 0)), -2, 0.6f);
		Rise(Obj("MoundHolder", pos: Centre + new Vector3(0, -3, 0)), -3, 0);
	}

	/// <summary>
	/// Every riser gets a riseSpeed of 1 and its own two-second "drain" AudioSource on the same
	/// object.
	/// </summary>
	static void Rise(GameObject go, float min, float max) => Add<RiseUp>(go, r => { Set(r, "yPos", new VariableExtension.Range(min, max)); Set(r, "riseSpeed", 1f); Set(r, "drainSound", Audio(go, Clip("drain", 2))); });

	/// <summary>An object that shows one of its frames when a telegram names it (AnimateOrRandomTexture, OneSpecificFrame).</summary>
	static GameObject Frames(GameObject go, string name, int n)
	{
		// The material takes the given name, and AnimateOrRandomTexture holds n textures numbered
		// from 00. With n = 3 and "feedback_speed", the textures are "feedback_speed00" to
		// "feedback_speed02".
		Quad(go, name);
		Add<AnimateOrRandomTexture>(go, a => { a.OneSpecificFrame = true; a.MyTexture = Texs(name, n); });
		return go;
	}
}

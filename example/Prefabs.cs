// The prefabs (Resources / PhotonNetwork.Instantiate) and the blank art that the scripts load by name.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static partial class Game
{
	/// <summary>RandomObjectDistribution's lists: index 0 is the basic building.</summary>
	public static GameObject[] Buildings, Animals;
	/// <summary>
	/// Filled by RegisterPrefabs and handed to the InteriorDecorationRepository when "proto" is
	/// built, so Register has to run before that scene loads; until then it is null.
	/// </summary>
	static InteriorRepository.InteriorDecorations DecorationBox;

	/// <summary>
	/// Registers the named resources first, then builds the prefabs and wires their components
	/// straight away. Any Set call that names a missing field therefore throws here, out of
	/// Game.Register, not at scene load. Each call makes fresh materials, clips and prefab objects
	/// and reassigns Buildings, Animals and DecorationBox.
	/// </summary>
	static void RegisterPrefabs()
	{
		// Each name gets a blank material carrying that same name, so a lookup by name returns an
		// object whose name matches the key.
		foreach (string m in new[] { "envMat_sand", "envMat_icy", "envMat_tan", "envMat_simplified", "envMat_highlight", "envMat_highlightSelected", "envMat_invisible", "MutualMatTransparent" })
			EngineHost.RegisterResource(m, Mat(m));
		// An eight-second clip registered under the name it is looked up by.
		EngineHost.RegisterResource("plantLoop00", Clip("plantLoop00", 8));
		// Assets/Resources is copied beside the host, as a build packs it.
		EngineHost.RegisterResource("writing", new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", "writing.xml"))) { name = "writing" });
		// Because its AudioSource plays on awake, each instance of this prefab sounds its
		// two-second clip as soon as it wakes, with no script needed to start it.
		Audio(EngineHost.CreatePrefab("Self-destructSound"), Clip("selfDestruct", 2), playOnAwake: true);

		BuildPlayer(EngineHost.CreatePrefab("Player"));
		// One networked object holds the view and the three scripts that share it. Add reuses a
		// component of a type already on the object, so adding a type twice would not give a
		// second one.
		GameObject messenger = EngineHost.CreatePrefab("GameMessenger");
		Add<PhotonView>(messenger);
		Add<SendEnvironmentInfo>(messenger);
		Add<PlayerManager>(messenger);
		Add<EmotionNetwork>(messenger);

		// Index 0 is the only entry with an interior. The tower is a building without one. The
		// monolith goes through the non-building path of EnvObject (1.5-unit collider, no building
		// settings) even though it is in this list.
		Buildings = new[] { EnvObject("BasicBuilding", "envScatter", true, true), EnvObject("TowerBuilding", "unstable", true, false), EnvObject("Monolith", "massive", false, false) };
		DecorationBox = Decorations();
		// Both animals stop at the non-building path of EnvObject. The next line sets the lizard's
		// EnvironmentAsset through Animals[1], so it depends on this order.
		Animals = new[] { EnvObject("Camel", "envScatter", false, false), EnvObject("Lizard", "unstable", false, false) };
		Animals[1].GetComponent<EnvironmentAsset>().scaleUpFromNothing = true;
		// Prefab names come from the mood with its first letter upper-cased: hell gives
		// "MutualHell", tenderness gives "MutualTenderness". Only the 19 moods listed get one.
		foreach (ETypes.EmotionState s in new[] { ETypes.EmotionState.baffled, ETypes.EmotionState.bored, ETypes.EmotionState.confused, ETypes.EmotionState.curious,
			ETypes.EmotionState.delighted, ETypes.EmotionState.fulfilled, ETypes.EmotionState.hell, ETypes.EmotionState.hypnotized, ETypes.EmotionState.impatient,
			ETypes.EmotionState.interested, ETypes.EmotionState.intrigued, ETypes.EmotionState.itchy, ETypes.EmotionState.mesmerized, ETypes.EmotionState.mindful,
			ETypes.EmotionState.overstimulated, ETypes.EmotionState.rapt, ETypes.EmotionState.tenderness, ETypes.EmotionState.transcendent, ETypes.EmotionState.uninterested })
			MutualObject("Mutual" + char.ToUpper(s.ToString()[0]) + s.ToString().Substring(1));
	}

	/// <summary>
	/// Builds the player's child objects first and gathers their components, then sets
	/// PlayerScript's fields in one lambda, using Set for the non-public ones. A renamed field
	/// makes Set throw MissingFieldException while the prefab is being registered.
	/// </summary>
	static void BuildPlayer(GameObject p)
	{
		p.tag = "Player";
		Add<PhotonView>(p);
		// With its centre at y 1 and a height of 2, the collider spans from the feet at y 0 up to
		// y 2.
		Add<BoxCollider>(p, b => { b.center = new Vector3(0, 1, 0); b.size = new Vector3(1, 2, 1); });
		Audio(p);
		// Both camera spots sit 1.2 above the feet and start inactive; PlayerScript receives them
		// as cameraPos and cameraPosVR.
		GameObject cameraPos = Obj("CameraPos", p.transform, pos: new Vector3(0, 1.2f, 0), active: false);
		GameObject cameraPosVR = Obj("CameraPosVR", p.transform, pos: new Vector3(0, 1.2f, 0), active: false);
		// Each model gets its own PhotonView and AnimateModelNetwork alongside its PlayerAnimate,
		// and only the PlayerAnimate is returned for PlayerScript.
		PlayerAnimate Model(string name)
		{
			GameObject m = Obj(name, p.transform);
			Add<SkinnedMeshRenderer>(m, r => r.materials = new[] { Mat("playerSkin") });
			Add<PhotonView>(m);
			Add<AnimateModelNetwork>(m);
			return Add<PlayerAnimate>(m);
		}
		PlayerAnimate model = Model("PlayerModel"), headless = Model("HeadlessModel");

		// The hands move in a plane turned so that its local z points down: z below HANDMOVE_VER's minimum is "up".
		Transform[] Hand(string side, float x)
		{
			GameObject plane = Obj(side + "HandPlane", p.transform, pos: new Vector3(x, 0.4f, 0.4f));
			plane.transform.localEulerAngles = new Vector3(90, 0, 0);
			GameObject hand = Obj(side + "Hand", plane.transform);
			GameObject rotate = Obj(side + "HandRotate", hand.transform);
			// HandGrab is the only child of HandRotate, which is what GetChild(0) relies on when
			// PlayerScript is wired.
			Add<HandScript>(Obj(side + "HandGrab", rotate.transform));
			Add<ParticleSystem>(Obj(side + "HandParticles", hand.transform));
			// The order is fixed: [0] plane, [1] hand, [2] rotate. The wiring below reads them by
			// these indices.
			return new[] { plane.transform, hand.transform, rotate.transform };
		}
		// The planes sit 0.3 to either side of the body centre, 0.4 up and 0.4 forward.
		Transform[] left = Hand("Left", -0.3f), right = Hand("Right", 0.3f);

		// A trigger 6 units above the player, 6 by 6 wide and 0.5 thick, starting inactive;
		// PlayerScript gets it as lookUpDetector.
		GameObject look = Box("LookUpDetector", p.transform, new Vector3(0, 6, 0), new Vector3(6, 0.5f, 6));
		look.SetActive(false);
		look.GetComponent<BoxCollider>().isTrigger = true;
		Add<SkyDetection>(look, s => s.skyObjects = new[] { Obj("SkyObject0", look.transform, active: false), Obj("SkyObject1", look.transform, active: false) });

		GameObject sounds = Obj("PlayerSoundsNetworked", p.transform);
		// Each networked sound has its own PhotonView, so its RPC reaches its AudioCall.
		AudioCall Call(string name, float length) { GameObject o = Obj(name, sounds.transform); Add<PhotonView>(o); return Add<AudioCall>(o, c => { c.clips = Clips(name, 3, length); Audio(o); }); }
		// Each networked sound has three clips named after its object, e.g. "BreatheIn00" to
		// "BreatheIn02", each three seconds long. breakWindWait is a range from 5 to 10.
		PlayerScript.NetworkedSounds ns = new PlayerScript.NetworkedSounds { raspberries = Call("Raspberries", 1.5f), breakWindWait = new VariableExtension.Range(5, 10), breatheIn = Call("BreatheIn", 3), breatheOut = Call("BreatheOut", 3), scootch = Call("Scootch", 0.5f) };

		GameObject head = Obj("AbovePlayerHead", p.transform, pos: new Vector3(0, 2.5f, 0));
		// The indicator is a 20-frame object with textures "indicator00" to "indicator19", and
		// AbovePlayerHead holds its AnimateOrRandomTexture.
		AbovePlayerHead above = Add<AbovePlayerHead>(head, a => a.indicator = Frames(Obj("Indicator", head.transform), "indicator", 20).GetComponent<AnimateOrRandomTexture>());

		// MutualGaze has to exist before BuildGazeEffects, which wires it into MutualGazeEffects
		// and links MutualGazeEffects back into it. PlayerScript then receives the same instance
		// as myGaze.
		MutualGaze gaze = Add<MutualGaze>(p);
		BuildGazeEffects(p, gaze);

		// left[1] and right[1] are the hand objects; the HandParticles child made in Hand is the
		// only ParticleSystem under each.
		ParticleSystem pl = left[1].GetComponentInChildren<ParticleSystem>(), pr = right[1].GetComponentInChildren<ParticleSystem>();
		Add<PlayerScript>(p, s =>
		{
			s.leftHand = left[1]; s.rightHand = right[1]; s.leftHandRotate = left[2]; s.rightHandRotate = right[2];
			Set(s, "leftHandPlane", left[0]); Set(s, "rightHandPlane", right[0]);
			// GetChild(0) of the rotate transform is the HandGrab object.
			Set(s, "LeftHandGrab", left[2].GetChild(0).gameObject); Set(s, "RightHandGrab", right[2].GetChild(0).gameObject);
			s.HANDMOVE_HOR = new VariableExtension.Range(-0.5f, 0.5f); s.HANDMOVE_VER = new VariableExtension.Range(-0.5f, 0.5f);
			s.height = 0; s.moveSpeed = 2; s.playerAnimate = model; s.headlessAnimate = headless;
			s.keyboardDiagram = Tex("keyboardDiagram"); s.PCDiagramNormalMode = Tex("PCDiagramNormalMode"); s.PCDiagramInterior = Tex("PCDiagramInterior");
			s.cameraPos = cameraPos; s.cameraPosVR = cameraPosVR; s.turnBodyAmt = new VariableExtension.Range(20, 40);
			// IKControl is added to the player root here, inside the wiring, and that same
			// component is passed to PlayerScript.
			Set(s, "ikcontroller", Add<IKControl>(p)); Set(s, "plantMaskOculus", Tex("plantMaskOculus")); Set(s, "sandHapticsClip", Clip("sandHaptics"));
			s.networkedSounds = ns; s.abovePlayerHead = above; s.lookUpDetector = look; Set(s, "myGaze", gaze);
			// Sand, water and red liquid are all given the value built from the two hand particle
			// systems.
			s.sand = new PlayerScript.SubstanceManipulation { particlesLeft = pl, particlesRight = pr };
			s.water = s.sand; s.redLiquid = s.sand;
		});
		Add<UpdateName>(p);
		// syncName is set by name through reflection, like the other inspector values here.
		Add<NetTransformLerp>(p, n => Set(n, "syncName", true));
		ControlParts(p);
	}

	/// <summary>
	/// Builds the gaze sound and visual objects under "GazeEffects" and puts MutualGazeEffects on
	/// the player root. It then gives MutualGaze that component, so the two refer to each other.
	/// </summary>
	static void BuildGazeEffects(GameObject p, MutualGaze gaze)
	{
		GameObject g = Obj("GazeEffects", p.transform);
		// Each collection gets two one-second clips, e.g. "MyActionSounds00" and
		// "MyActionSounds01", and an AudioSource of its own.
		AudioCollection Sounds(string name) => Add<AudioCollection>(Obj(name, g.transform), a => { a.clips = Clips(name, 2); Audio(a.gameObject); });
		// One animation per mood; AnimationRepository switches them all off in its Awake.
		GameObject Visuals(string name, out MeshRenderer r, out AnimationRepository repo)
		{
			GameObject v = Obj(name, g.transform);
			// The renderer starts disabled, so these visuals show nothing until a script turns it
			// on.
			r = Add<MeshRenderer>(v, m => { m.material = Mat(name); m.enabled = false; });
			// Only moods whose enum value is above neutral get an animation, so the set follows
			// the enum's order. AddComponent is called directly because Add would return the first
			// AnimateOrRandomTexture again instead of adding another. For hell on MyActionVisuals,
			// the title is "MyActionVisuals_hell" and the textures run from
			// "MyActionVisuals_hell00" to "MyActionVisuals_hell03".
			foreach (ETypes.EmotionState s in System.Enum.GetValues(typeof(ETypes.EmotionState)))
				if (s > ETypes.EmotionState.neutral) { AnimateOrRandomTexture a = v.AddComponent<AnimateOrRandomTexture>(); a.myEmotionState = s; a.animationTitle = name + "_" + s; a.MyTexture = Texs(name + "_" + s, 4); }
			// The repository is added after all the animations, so they are already on the object
			// when its Awake runs.
			repo = Add<AnimationRepository>(v);
			return v;
		}
		GameObject mine = Visuals("MyActionVisuals", out MeshRenderer myR, out AnimationRepository myRepo);
		GameObject mutual = Visuals("MutualActionVisuals", out MeshRenderer mutualR, out AnimationRepository mutualRepo);
		Add<MutualGazeEffects>(p, e =>
		{
			// Audio(g) puts the shared AudioSource on the GazeEffects object itself.
			Set(e, "oneWaySound", Clip("oneWayGaze", 4)); Set(e, "twoWaySound", Clip("twoWayGaze", 4)); Set(e, "myAudio", Audio(g)); Set(e, "mutualGaze", gaze);
			Set(e, "myActionSounds", Sounds("MyActionSounds")); Set(e, "theirActionSounds", Sounds("TheirActionSounds")); Set(e, "mutualActionSounds", Sounds("MutualActionSounds"));
			Set(e, "myActionVisuals", mine); Set(e, "mutualActionVisuals", mutual); Set(e, "myActionRenderer", myR); Set(e, "mutualActionRenderer", mutualR);
			Set(e, "myActionAnimationRepository", myRepo); Set(e, "mutualAnimationRepository", mutualRepo);
		});
		// GetComponent finds the MutualGazeEffects just added to p.
		Set(gaze, "mutualGazeEffects", p.GetComponent<MutualGazeEffects>());
	}

	/// <summary>A building or animal prefab: tagged, with a collider, an EnvironmentAsset and an animated model; a building with a camera spot has an interior.</summary>
	static GameObject EnvObject(string name, string tag, bool building, bool interior)
	{
		// The collider is a cube of side h resting on the ground. For a building h is 4, so the
		// centre is at y 2; otherwise h is 1.5, so the centre is at y 0.75.
		GameObject o = EngineHost.CreatePrefab(name);
		o.tag = tag;
		float h = building ? 4 : 1.5f;
		Add<BoxCollider>(o, b => { b.center = new Vector3(0, h / 2, 0); b.size = new Vector3(h, h, h); });
		GameObject model = Obj(name + "Model", o.transform);
		// Each model gets two materials: one with the object's name and one with that name plus
		// "Trim".
		SkinnedMeshRenderer skin = Add<SkinnedMeshRenderer>(model, r => r.materials = new[] { Mat(name), Mat(name + "Trim") });
		Animator anim = Add<Animator>(model);
		EnvironmentAsset ea = Add<EnvironmentAsset>(o, e =>
		{
			// Each instance varies within these ranges. Speed and size run from 0.8 to 1.2, size
			// scales equally on all three axes, and the turn about y runs from 0 to 360 degrees.
			e.skinnedMeshRenderer = skin; e.anim = anim; e.animSpeed = new VariableExtension.Range(0.8f, 1.2f);
			e.myData.size = new VariableExtension.Range(0.8f, 1.2f); e.myData.proportional = new VariableExtension.VecBool { x = true, y = true, z = true };
			e.myData.rotateAxis.y = new VariableExtension.Range(0, 360);
			Set(e, "model", model);
		});
		// Non-buildings end here; only buildings get the idle and facing settings below.
		if (!building) return o;
		Set(ea, "destroyOnIdleTimerEnd", !interior);	// exhibition mode clears the towers after idling; the enterable buildings stay
		Set(ea, "adjustRotationToFaceCenter", true);
		// Only buildings with an interior go on past this point.
		if (!interior) return o;
		// The outside camera spot stands 2.5 in front at a height of 1.5; the inside one is at the
		// centre, 1.2 up.
		ea.myCamPos = Obj("CamPos", o.transform, pos: new Vector3(0, 1.5f, 2.5f));
		ea.cameraPosInterior = Obj("CamPosInterior", o.transform, pos: new Vector3(0, 1.2f, 0));
		ea.plantMask = Tex(name + "PlantMask");
		Add<CheckSeePlayer>(Obj("SeeCheck", o.transform, pos: new Vector3(0, 2, 0)));
		GameObject inside = Obj("Interior", o.transform);
		// The interior carries a looping ten-second clip named after the building, not played on
		// awake.
		Audio(inside, Clip(name + "Interior", 10), true);
		// The 13 spots stand around the walls, the exit (behind the camera spot) left free.
		int k = 0;
		// k lives outside the lambda and grows across all Spots calls, which run in initializer
		// order. The 13 spots therefore get angles of -135 + 22.5k for k = 0 to 12: large corners
		// at -135 and -112.5, then tools, and so on up to the special spot at 135. Each spot
		// stands 1.4 from the centre and 0.2 up. The gap between 135 and -135 faces -z.
		GameObject[] Spots(string spot, int n) => Many(n, i => Obj(spot + i, inside.transform, pos: Quaternion.Euler(0, -135 + 22.5f * k++, 0) * new Vector3(0, 0.2f, 1.4f)));
		Interiors.InteriorDecorations d = new Interiors.InteriorDecorations
		{
			largeCornerSpots = Spots("LargeCornerSpot", 2), toolSpots = Spots("ToolSpot", 2), utensilSpots = Spots("UtensilSpot", 2), medSpots = Spots("MedSpot", 2),
			furnitureLongLowSpots = Spots("FurnitureLongLowSpot", 2), furnitureSmallSpots = Spots("FurnitureSmallSpot", 2), specialObjectSpots = Spots("SpecialSpot", 1),
			toolSpots_dyn = new List<GameObject>(), utensilSpots_dyn = new List<GameObject>(), medSpots_dyn = new List<GameObject>(), furnitureSmallSpots_dyn = new List<GameObject>()
		};
		Add<Interiors>(inside, i => i.interiorDecorations = d);
		// The exit sits at z -1.8, just past the spots' 1.4 radius on the free side. It is a 2 by
		// 2 wall, 0.2 thick, tagged interiorExitCollider.
		GameObject exit = Box("ExitCollider", inside.transform, new Vector3(0, 1, -1.8f), new Vector3(2, 2, 0.2f), "interiorExitCollider");
		// Kinematic and without gravity, so physics never moves it.
		Add<Rigidbody>(exit, r => { r.isKinematic = true; r.useGravity = false; });
		// The interior is handed to the EnvironmentAsset only after all its children are in place.
		ea.interior = inside;
		return o;
	}

	/// <summary>The decoration prefabs, one kind per spot group.</summary>
	static InteriorRepository.InteriorDecorations Decorations()
	{
		// Turns each name into a decoration prefab, so each group's array holds one prefab per
		// name in order; for example, tools becomes Shovel, then Rake.
		GameObject[] D(params string[] names) => System.Array.ConvertAll(names, Decoration);
		return new InteriorRepository.InteriorDecorations
		{
			largeCornerObjects = D("Urn"), tools = D("Shovel", "Rake"), utensils = D("Spoon", "Cup"), mediumObjects = D("Basket"),
			furnitureLongLow = D("Bench", "Chest"), furnitureSmall = D("Stool"), specialOneOff = D("Idol")
		};
	}

	/// <summary>
	/// Builds an interior decoration prefab tagged interiorObject, with a 0.4 cube collider and a
	/// blank material named after it.
	/// </summary>
	static GameObject Decoration(string name)
	{
		GameObject o = EngineHost.CreatePrefab(name);
		o.tag = "interiorObject";
		Add<BoxCollider>(o, b => b.size = new Vector3(0.4f, 0.4f, 0.4f));
		MeshRenderer r = Quad(o, name);
		// Each decoration gets two half-second drop clips, e.g. "ShovelDrop00" and "ShovelDrop01".
		Add<AudioCollection>(o, a => { a.clips = Clips(name + "Drop", 2, 0.5f); Audio(o); });
		// Its EnvironmentAsset starts disabled and uses the static renderer rather than an
		// animated material. Its size range is fixed at 1 to 1.
		Add<EnvironmentAsset>(o, e => { e.isInteriorObject = true; Set(e, "animatedMaterial", false); e.staticMeshRenderer = r; e.enabled = false; e.myData.size = new VariableExtension.Range(1, 1); });
		Add<InteriorObject>(o, i => i.myMeshRenderers = new[] { r });
		Add<InteriorObjectCollider>(o);
		// Only the Idol gets a CensorCover child, 0.25 in front and 0.1 up, carrying a CensorSpot.
		if (name == "Idol") { GameObject cover = Obj("CensorCover", o.transform, pos: new Vector3(0, 0.1f, 0.25f)); Quad(cover, "censorCover"); Add<CensorSpot>(cover); }
		return o;
	}

	/// <summary>A Mutual* prefab: a shared object that both players see, gazeable (EnvironmentAsset), with its networked sound.</summary>
	static void MutualObject(string name)
	{
		GameObject o = EngineHost.CreatePrefab(name);
		Add<PhotonView>(o);
		// It stands on the ground between the players, up through their eye height while it shrinks.
		Add<BoxCollider>(o, b => { b.center = new Vector3(0, 1.5f, 0); b.size = new Vector3(1, 3, 1); });
		MeshRenderer r = Quad(o, name);
		// The size range is fixed at 2 to 2 and scales all axes alike.
		Add<EnvironmentAsset>(o, e => { Set(e, "animatedMaterial", false); e.staticMeshRenderer = r; e.myData.size = new VariableExtension.Range(2, 2); e.myData.proportional = new VariableExtension.VecBool { x = true, y = true, z = true }; });
		// Two two-second clips named after the prefab, e.g. "MutualHell00" and "MutualHell01".
		AudioCall call = Add<AudioCall>(o, c => c.clips = Clips(name, 2, 2));
		Add<MutualInstantiatedObject>(o, m => { Set(m, "myRenderer", r); Set(m, "myAudioCall", call); Set(m, "myAudioSource", o.GetComponent<AudioSource>()); Set(m, "destroyTime", 30f); });
		Audio(o);
	}
}

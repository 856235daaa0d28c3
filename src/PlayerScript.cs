/*
 * Turns gamepad, keyboard and OVR input into avatar actions, and turns what the player looks at
 * into highlights, gaze and selection. Awake caches scene objects by name. Start sets up the
 * controllable copy and subscribes Sensing to the EventManager's eventHandler, and the
 * XBoxControls coroutine later subscribes XBoxUpdate to the same handler. Each Sensing call
 * raycasts from the camera and leaves sensedGameObject and senseGameObjectEA for XBoxUpdate's
 * select and shrink buttons to act on. Actions travel as MessageDispatcher telegrams to
 * environmentAI, the cursor, envObjCamScript or envObjCamHolder. The static playerState decides
 * which input branch runs: normal, interior, lookingUp, instructions or calibrating.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.PostProcessing;
using UnityEngine.XR;

public class PlayerScript : VariableExtension {
	/// <summary>
	/// World units per second of hand travel at full stick deflection. Start halves it on Android,
	/// so 5 becomes 2.5.
	/// </summary>
	public float handSpeed = 5f;
	/// <summary>
	/// Length of the camera raycast in Sensing; anything farther counts as a miss.
	/// </summary>
	public float rayDist = 10f;
	Vector2 rotationSpeed = new Vector2(100f, 50f);
	/// <summary>
	/// Scales interior movement before CharacterController.Move: full stick forward with a frame
	/// time of 0.02 moves 25 * 0.02 = 0.5 units.
	/// </summary>
	public float moveSpeed = 25f;

	/// <summary>
	/// Start copies this to both PlayerAnimate instances, and only when it is true does Start find
	/// the camera, show instructions and subscribe Sensing.
	/// </summary>
	public bool isControllable;
	public Transform myCam;
	public Transform rightHand;
	public Transform leftHand;
	public Transform rightHandRotate;
	public Transform leftHandRotate;
    [SerializeField] Transform leftHandPlane;
	[SerializeField] Transform rightHandPlane;
	/// <summary>
	/// HANDMOVE_HOR bounds a hand's local x. HANDMOVE_VER bounds local z, and reaching its minimum
	/// or maximum is reported to environmentAI as hand up or hand down.
	/// </summary>
	public Range HANDMOVE_HOR;
	public Range HANDMOVE_VER;
	/// <summary>
	/// Subtracted from the player's starting y in Start to give the sand surface height.
	/// </summary>
	public float height;
	public int myNum;
	public PlayerAnimate playerAnimate;
	public PlayerAnimate headlessAnimate;
	[SerializeField] GameObject LeftHandGrab;
    [SerializeField] GameObject RightHandGrab;
	public RaycastHit hit;
	public Texture keyboardDiagram;
	public Texture PCDiagramNormalMode;
	public Texture PCDiagramInterior;
	public GameObject cameraPos;
	public GameObject cameraPosVR;

	/// <summary>
	/// Scratch vector shared by interior walking and trigger climbing within one XBoxUpdate.
	/// </summary>
	private Vector3 envObjCamMoveDirection = Vector3.zero;
	/// <summary>
	/// Set to outBreath in Awake. BreatheIn and BreatheOut change it only when they actually start
	/// a sound.
	/// </summary>
	ETypes.BreathState breathState;
	/// <summary>
	/// Last reported vertical band of each hand. A telegram goes out only when the band changes, so
	/// holding a hand at a limit sends one message.
	/// </summary>
	ETypes.ArmState armStateLeft;
	ETypes.ArmState armStateRight;
	[SerializeField] float chunkyTurnAmt = 45f;
	/// <summary>
	/// Range of a random yaw step, in degrees, for PlayerTurnLeft and PlayerTurnRight.
	/// </summary>
	public Range turnBodyAmt;
	private PhotonView myPhotonView;
	[SerializeField] IKControl ikcontroller;

	[HideInInspector]
	public EnvironmentAI environmentAI;

	GameObject envObjCam;
	/// <summary>
	/// Static so the static ExitInterior can address it; each Awake overwrites it.
	/// </summary>
	public static GameObject envObjCamHolder;
	EnvObjCamActions envObjCamScript;

	[SerializeField] GameObject emptyTestGameObject;
	/// <summary>
	/// Rebuilt from stick and keys on each interior frame, in degrees for this frame only.
	/// </summary>
	float horRot;
	float vertRot;
	float xMove;
	float yMove;
	float zMove;

	CharacterController envObjCamController;
	UnityEngine.XR.XRNode headNode;

	AudioSource mySound;
	MirrorMovement camMirror;

	[System.Serializable]
	public struct NetworkedSounds{
		public AudioCall raspberries;
		public Range breakWindWait;
		[HideInInspector]
		public float nextBreakWind;
		public AudioCall breatheIn;
		public AudioCall breatheOut;
		public AudioCall scootch;
	}
	public NetworkedSounds networkedSounds;
	CursorView cursor;

	/// <summary>
	/// Shared by every PlayerScript instance. XBoxUpdate switches on it repeatedly, and a change
	/// made early in a frame affects the later switches of that same frame.
	/// </summary>
	public static ETypes.PlayerState playerState;
	public AbovePlayerHead abovePlayerHead;

	int soundNum;
	Vector3 tempVec;
	float tempFloat;
	MessageDispatcher.Telegram environmentAItelegram;
	/// <summary>
	/// Index into the Player-tagged array that the Start button cycles through.
	/// </summary>
	int nextPlayerLook;
	Transform camMover;
	Transform playerCam;

	[System.Serializable]
	public struct SubstanceManipulation{
		public bool leftHandIn;
		public bool rightHandIn;
		public float height;
		public ParticleSystem particlesLeft;
		public ParticleSystem particlesRight;
	}
	/// <summary>
	/// Each substance remembers which hands are below its height; SubstanceCheckHandEnterExit
	/// updates these through a ref.
	/// </summary>
	public SubstanceManipulation sand;
	public SubstanceManipulation water;
	public SubstanceManipulation redLiquid;
	Transform waterHolder;
	Transform redLiquidHolder;

	/// <summary>
	/// selecting is true between a sent objectSelected and the next sent objectDeselected.
	/// newSelectState marks a telegram still waiting to be dispatched.
	/// </summary>
	bool selecting;
	bool newSelectState;
	bool wasHighlighting;
	bool isHighlighting;
	GameObject lastHighlightedGO;
	GameObject sensedGameObject;
	EnvironmentAsset senseGameObjectEA;
	MessageDispatcher.Telegram senseTelegram;
	/// <summary>
	/// Set by UpdateSelectState, so Sensing flushes pending changes only if nothing did so since
	/// its reset.
	/// </summary>
	bool selectStateUpdated;

	public GameObject lookUpDetector;
	SkyDetection skyDetection;
	bool isLookingUp;

	PostProcessingProfile prof;
	[SerializeField] Texture plantMaskOculus;

	public static Transform localPlayer;

	OVRHapticsClip sandHapticsOVR;
	[SerializeField] AudioClip sandHapticsClip;

	GameObject gameManager;
	/// <summary>
	/// CalibrateViewXR restores playerState from this; Start sets it to normal for the controllable
	/// copy.
	/// </summary>
	public static ETypes.PlayerState previousPlayerState;
	/// <summary>
	/// Edge detector for snap turns. A turn fires only when input moves to a new side, and the
	/// value returns to center when input is released, so holding the stick turns once.
	/// </summary>
	ETypes.StickState rightStickState_XR;
	bool isShowingTouchInstructions;
	[SerializeField] MutualGaze myGaze;

	DrawingObserver talker;
	bool isIdleChecking;
	IdleTimerExhibition timerExhibition;
	GameObject frogHolder;
	/// <summary>
	/// Set to true at the start of every XBoxUpdate and cleared by any key or trigger use, which
	/// then resets the exhibition idle timer.
	/// </summary>
	bool idle = true;

	/// <summary>
	/// Runs before Start. Each named object must exist in the scene, because the results are
	/// dereferenced without a check. localPlayer and envObjCamHolder are static, so with several
	/// instances the last Awake decides them.
	/// </summary>
	void Awake(){
		breathState = ETypes.BreathState.outBreath;

		myPhotonView = GetComponent<PhotonView>();

		envObjCam = GameObject.Find("EnvObjCam");
		envObjCamHolder = GameObject.Find("EnvObjCamHolder");
		envObjCamScript = envObjCamHolder.gameObject.GetComponent<EnvObjCamActions>();

		envObjCamController = envObjCamHolder.GetComponent<CharacterController> ();

		camMover = GameObject.Find ("CamMover").transform;

		playerCam = GameObject.Find ("PlayerCam").transform;

		mySound = networkedSounds.scootch.GetComponent<AudioSource>();

		// Selecting later writes vignette settings into this profile.
		prof = envObjCam.GetComponent<PostProcessingBehaviour> ().profile;

		localPlayer = this.gameObject.transform;

		gameManager = GameObject.Find ("GameManager");

		camMirror = GameObject.Find ("CamMover").GetComponent<MirrorMovement> ();

		frogHolder = GameObject.Find ("FrogHole-der");
	}

	// Use this for initialization
	void Start () {
        // Runs for every copy; the setup inside the following block happens only for the
        // controllable one.
        playerAnimate.isControllable = isControllable;
        headlessAnimate.isControllable = isControllable;

		if(isControllable){
			lookUpDetector.SetActive(true);
			skyDetection = lookUpDetector.GetComponent<SkyDetection>();

			// Replaces any inspector value with the tagged scene camera, which Sensing raycasts
			// from.
			myCam = GameObject.FindGameObjectWithTag("playerCamera").transform;
			envObjCamScript.playerCam = myCam.GetComponent<Camera>();
			cameraPos.SetActive (true);

			//previous player state should default to normal
			previousPlayerState = ETypes.PlayerState.normal;

			// Exactly one instructions screen is shown, chosen in this order: Android, then
			// RiftManager.isOculusRift, then PC.
			if(Application.platform == RuntimePlatform.Android){
				myCam.gameObject.GetComponent<PostProcessingBehaviour>().enabled = false;
				handSpeed /= 2;
				cameraPosVR.SetActive(true);

				gameManager.GetComponent<Instructions>().ShowInstructionsGearVR();

			}
			else if(RiftManager.isOculusRift){
				// Zeroes the hand planes' local offsets and angles so they sit exactly on their
				// parents.
				leftHandPlane.transform.localPosition = Vector3.zero;
				leftHandPlane.transform.localEulerAngles = Vector3.zero;
				rightHandPlane.transform.localPosition = Vector3.zero;
				rightHandPlane.transform.localEulerAngles = Vector3.zero;

				gameManager.GetComponent<Instructions>().ShowInstructionsRift();

			}
			else{
				gameManager.GetComponent<Instructions>().ShowInstructionsPC();
			}

			IntroScript introScript = GameObject.Find ("IntroCam").GetComponent<IntroScript>();
			// Tells the IntroScript that the local player is loaded.
			MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram ();
			telegram.genMsg = ETypes.GeneralMessage.playerLoaded;
			MessageDispatcher.DispatchMessage (introScript, telegram);
		
			// From here on, Sensing runs on every raise of the EventManager handler.
			GameObject.Find ("GameManager").GetComponent<EventManager> ().eventHandler += Sensing;

			leftHand.gameObject.name = "LeftHandControlMine";
			rightHand.gameObject.name = "RightHandControlMine";
	
			// DrawingObserver gets the hands here; XBoxUpdate later feeds it the fist state each
			// frame.
			talker = GameObject.Find("DrawingObserver").GetComponent<DrawingObserver>();
			talker.leftHand = this.leftHand;
			talker.rightHand = this.rightHand;

			// The haptics clip is built only when the loaded XR device is not OpenVR and
			// RiftManager.isOculusRift is set; otherwise sandHapticsOVR stays null.
			if(XRSettings.loadedDeviceName != "OpenVR" && RiftManager.isOculusRift){
				byte[] sandHaptics = new byte[]{ 255 };
				sandHapticsOVR = new OVRHapticsClip(sandHaptics, 1);
			}
	
		}

		cursor = GameObject.Find ("CursorHolder").GetComponent<CursorView> ();

		// Example: a player starting at y = 1.2 with height 0.5 gives a sand surface at 0.7, and a
		// hand below 0.7 counts as in the sand.
		sand.height = transform.position.y - height;


		//if exhibition
		if(GameObject.Find("BUILD_SETTINGS").GetComponent<BuildSettings>().exhibitionMode){
			timerExhibition = GameObject.Find("GameManager").GetComponent<IdleTimerExhibition>();
			isIdleChecking = true;
		}
	}

	/// <summary>
	/// Raycasts from the camera, classifies the hit by tag, moves the highlight, starts or ends
	/// player gaze, and finally flushes any queued select or deselect. It is subscribed only for
	/// the controllable copy.
	/// </summary>
	public void Sensing(){

		// While the AI is transcendent and the frog hole cannot be entered, sensing is off. An
		// active selection is dropped at once, and sensedGameObject keeps its last value.
		if(EnvironmentAI.currentAIEmotions == ETypes.EmotionState.transcendent && !FrogHole.frogHoleEnterable){

			if (selecting) {
				senseTelegram.playerAction = ETypes.PlayerAction.objectDeselected;
				newSelectState = true;
				UpdateSelectState ();
			}

			return;

		}

		// Per-call reset. After a miss these stay null or false, and the highlight-off and
		// deselect steps below rely on that.
		sensedGameObject = null;
		senseGameObjectEA = null;
		isHighlighting = false;
		isLookingUp = false;
		selectStateUpdated = false;
		senseTelegram = new MessageDispatcher.Telegram ();

		Vector3 fwd = this.transform.TransformDirection(Vector3.forward);

		if(Physics.Raycast(myCam.transform.position, myCam.forward, out hit, rayDist)){

			sensedGameObject = hit.collider.gameObject;
                       
			// Interior objects point to the EnvironmentAsset on their parent object through
			// InteriorObjectCollider.
			if(sensedGameObject.tag == "interiorObject"){
				senseGameObjectEA = sensedGameObject.GetComponent<InteriorObjectCollider>().myParentObject.GetComponent<EnvironmentAsset>();
			}
			else if(sensedGameObject.GetComponent<EnvironmentAsset>() != null){
				senseGameObjectEA = sensedGameObject.GetComponent<EnvironmentAsset>();
			}

			// Only normal and lookingUp highlight or gaze; in interior, instructions or
			// calibrating a hit only records the object.
			switch(playerState){

				case ETypes.PlayerState.normal:
				case ETypes.PlayerState.lookingUp:


				// These tags must resolve to an EnvironmentAsset, because senseGameObjectEA is
				// dereferenced next.
				if(sensedGameObject.tag == "envScatter" || sensedGameObject.tag == "unstable" || sensedGameObject.tag == "gazeCreation" || sensedGameObject.tag == "interiorObject"){
					isHighlighting = true;

					// When the gaze moves to another asset, the old one loses its highlight before
					// the new one is stored.
					if(senseGameObjectEA.gameObject != lastHighlightedGO){
						if(lastHighlightedGO != null){
							lastHighlightedGO.GetComponent<EnvironmentAsset>().RemoveHighlight();
						}

						lastHighlightedGO = senseGameObjectEA.gameObject;
					}

					// Highlight and focusONobject are sent on every call while the asset stays in
					// view, not only when it changes.
					lastHighlightedGO.GetComponent<EnvironmentAsset>().Highlight(gameObject);


					senseTelegram.playerAction = ETypes.PlayerAction.focusONobject;
					MessageDispatcher.DispatchMessage(cursor, senseTelegram);
					// Lets the first later call without a highlight send focusOFFobject once.
					wasHighlighting = true;

				}
				else if(sensedGameObject.tag == "Player" && sensedGameObject != gameObject){
					myGaze.GazeUpon(sensedGameObject);

				}
				else if(sensedGameObject.tag == "behindHeads" && Application.platform == RuntimePlatform.Android)
					StartCoroutine(CenterBodyToCamera());
				
				else if(sensedGameObject == lookUpDetector){
					isLookingUp = true;
					skyDetection.ShowSkyObjects();
				}

				break;
			}

			//already looking at a an object and new object is gazed upon
			if(myGaze.lastPlayerGazedUpon != null && myGaze.lastPlayerGazedUpon != sensedGameObject){
				myGaze.EndGazing();

			}

		}
		else if(selecting){
			senseTelegram.playerAction = ETypes.PlayerAction.objectDeselected;
			newSelectState = true;
		}
		else if(myGaze.lastPlayerGazedUpon != null){
			myGaze.EndGazing();
		}


		Debug.DrawRay(myCam.transform.position, myCam.forward * rayDist, Color.green);
		// Falling edge of highlighting: removes the highlight and tells the cursor once.
		if(wasHighlighting && !isHighlighting){
			wasHighlighting = false;

			if(lastHighlightedGO != null){
				lastHighlightedGO.GetComponent<EnvironmentAsset>().RemoveHighlight();
			}

			senseTelegram.playerAction = ETypes.PlayerAction.focusOFFobject;
			MessageDispatcher.DispatchMessage(cursor, senseTelegram);
		}

		// UpdateSelectState dispatches only when newSelectState is set, so a call with nothing
		// queued sends nothing.
		if(!selectStateUpdated)
			UpdateSelectState();
	}

	/// <summary>
	/// Coroutine that resets scratch values, waits a single half second if PlayerAnimate or XBox360
	/// is not ready, and then subscribes XBoxUpdate. It does not check readiness again after the
	/// wait.
	/// </summary>
	public IEnumerator XBoxControls(){

		soundNum = 0;
		tempVec = new Vector3 ();
		tempFloat = 0;

		//waiting for talking scripts to load first
		if(playerAnimate == null || !XBox360.initialized){
			yield return new WaitForSeconds(.5f);
		}

		gameManager.GetComponent<EventManager> ().eventHandler += XBoxUpdate;
	}

	/// <summary>
	/// Per-frame input handler. OVRInput.Update comes first so later OVRInput.Get calls see this
	/// frame, and OVRHaptics.Process comes last. In between run state sync, movement, triggers,
	/// face buttons, bumpers, menu buttons and the idle reset.
	/// </summary>
	void XBoxUpdate(){

		if(RiftManager.isOculusRift)
			OVRInput.Update();

		idle = true;

		if(Input.anyKey)
			idle = false;

		// Keeps playerState in step with EnvObjCamActions.playerInsideBuilding, switching only
		// between normal and interior. lookingUp, instructions and calibrating are left alone.
		switch(playerState){
		case ETypes.PlayerState.normal:
			if(EnvObjCamActions.playerInsideBuilding == true)
				playerState = ETypes.PlayerState.interior;
			break;

		case ETypes.PlayerState.interior:
			if(EnvObjCamActions.playerInsideBuilding == false)
			{
				if(playerState == ETypes.PlayerState.interior)
					playerState = ETypes.PlayerState.normal;
			}
			break;
		}

		// A fresh telegram each frame with this object as sender; the helper methods fill in
		// playerAction and dispatch it.
		environmentAItelegram = new MessageDispatcher.Telegram ();
		environmentAItelegram.SendingGameObject = this.gameObject;
		
		switch(playerState){
			case ETypes.PlayerState.interior:

				if(Application.platform != RuntimePlatform.Android && !RiftManager.isOculusRift){
					// Example: rotationSpeed.x of 100, full stick right and a frame time of 0.02
					// give 2 degrees; holding J on top of that subtracts 100/2 * 0.02 = 1.
					horRot = rotationSpeed.x * Input.GetAxis(XBox360.RightStickXAxis) * Time.deltaTime;
					vertRot = -rotationSpeed.y * Input.GetAxis(XBox360.RightStickYAxis) * Time.deltaTime;

					if(Input.GetKey(KeyCode.J)){
						horRot -= rotationSpeed.x/2 * Time.deltaTime;
					}
					else if(Input.GetKey(KeyCode.L)){
						horRot += rotationSpeed.x/2 * Time.deltaTime;
					}
					
					if(Input.GetKey(KeyCode.I)){
						vertRot += rotationSpeed.y * Time.deltaTime;
					}
					else if(Input.GetKey(KeyCode.K)){
						vertRot -= rotationSpeed.y * Time.deltaTime;
					}

					// Pitch goes on the child camera and yaw on its holder, so the two rotations
					// stay separate.
					envObjCam.transform.Rotate(Vector3.right, -vertRot, Space.Self);
					envObjCamHolder.transform.Rotate(Vector3.up, horRot, Space.Self);
				}
				else if(RiftManager.isOculusRift){
					// Any nonzero thumbstick x counts as a push here, while Android below needs
					// more than half deflection.
					float newX = OVRInput.Get (OVRInput.Axis2D.SecondaryThumbstick).x;
					
					if(newX < -0.0f){
						ChunkyLeftTurnInterior ();
					}
					else if(newX > 0.0f){
						ChunkyRightTurnInterior();
					}
					else{
						if(rightStickState_XR != ETypes.StickState.center)
							rightStickState_XR = ETypes.StickState.center;
					}

				}
				else if(Application.platform == RuntimePlatform.Android){
					if(Input.GetAxis(XBox360.RightStickXAxis) < -0.5f)
					{
						ChunkyLeftTurnInterior();
					}
					else if(Input.GetAxis(XBox360.RightStickXAxis) > 0.5f){
						ChunkyRightTurnInterior();
					}
					else
					{

						if(rightStickState_XR != ETypes.StickState.center)
							rightStickState_XR = ETypes.StickState.center;
					}

				}

				
				// The walk direction is turned into envObjCam's facing, which includes its pitch,
				// so looking up or down tilts the movement as well.
				envObjCamMoveDirection = new Vector3(Input.GetAxis("Horizontal"), 
				                                    0f,
				                                    Input.GetAxis("Vertical"));
				
				if(Application.platform == RuntimePlatform.Android){
					envObjCamMoveDirection = envObjCam.transform.TransformDirection(envObjCamMoveDirection);
				}
				else{
					envObjCamMoveDirection = envObjCam.transform.TransformDirection(envObjCamMoveDirection);
				}
					
				envObjCamMoveDirection *= moveSpeed;
				envObjCamController.Move(envObjCamMoveDirection * Time.deltaTime);
				
				break;
				
			case ETypes.PlayerState.normal:
			case ETypes.PlayerState.lookingUp:

			// Each new push of the thumbstick turns camMover by an amount built from chunkyTurnAmt
			// and then recenters the body on the camera.
			if(RiftManager.isOculusRift){

				float newX = OVRInput.Get (OVRInput.Axis2D.SecondaryThumbstick).x;

				if(newX < -0.0f){
					if(rightStickState_XR != ETypes.StickState.left){
						rightStickState_XR = ETypes.StickState.left;

						float newRot = camMover.transform.rotation.y - chunkyTurnAmt;
						camMover.transform.Rotate(Vector3.up, newRot, Space.World);
						StartCoroutine(CenterBodyToCamera());
					}

				}
				else if(newX > 0.0f){
					if(rightStickState_XR != ETypes.StickState.right){
						rightStickState_XR = ETypes.StickState.right;

						float newRot = camMover.transform.rotation.y + chunkyTurnAmt;
						camMover.transform.Rotate(Vector3.up, newRot, Space.World);
						StartCoroutine(CenterBodyToCamera());
					}
				}
				else{
					if(rightStickState_XR != ETypes.StickState.center)
						rightStickState_XR = ETypes.StickState.center;
				}
			}
			else{
				// Without RiftManager.isOculusRift, the left stick moves the left hand and the
				// right stick moves the right hand in world x and y; I, J, K and L nudge the right
				// hand at half speed.
				tempVec = new Vector3(handSpeed * Time.deltaTime * Input.GetAxis("Horizontal"), 0f, 0f);
				leftHand.transform.Translate(tempVec, Space.World);
				
				tempVec = new Vector3(0f, handSpeed * Time.deltaTime * Input.GetAxis("Vertical"), 0f);
				leftHand.transform.Translate(tempVec, Space.World);
				
				tempVec = new Vector3(handSpeed * Time.deltaTime * Input.GetAxis(XBox360.RightStickXAxis), 0f, 0f);
				rightHand.transform.Translate(tempVec, Space.World);
				
				tempVec = new Vector3(0f, handSpeed * Time.deltaTime * -Input.GetAxis(XBox360.RightStickYAxis), 0f);
				rightHand.transform.Translate(tempVec, Space.World);
				
				if(Input.GetKey(KeyCode.J)){
					tempVec = new Vector3(-handSpeed/2 * Time.deltaTime, 0f, 0f);
					rightHand.transform.Translate(tempVec, Space.World);
				}
				else if(Input.GetKey(KeyCode.L)){
					tempVec = new Vector3(handSpeed/2 * Time.deltaTime, 0f, 0f);
					rightHand.transform.Translate(tempVec, Space.World);
				}
				
				if(Input.GetKey(KeyCode.I)){
					tempVec = new Vector3(0f, handSpeed/2 * Time.deltaTime, 0f);
					rightHand.transform.Translate(tempVec, Space.World);
				}
				else if(Input.GetKey(KeyCode.K)){
					tempVec = new Vector3(0f, -handSpeed/2 * Time.deltaTime, 0f);
					rightHand.transform.Translate(tempVec, Space.World);
				}
			}
			
			//left hand
			tempVec = leftHand.transform.localPosition;
			
			// Clamps into HANDMOVE_HOR: with a range of -0.3 to 0.3, an x of 0.4 becomes 0.3.
			if(tempVec.x < HANDMOVE_HOR.minimum)
				tempVec.x = HANDMOVE_HOR.minimum;
			else if (tempVec.x > HANDMOVE_HOR.maximum)
				tempVec.x = HANDMOVE_HOR.maximum;
			
			// Below the VER minimum counts as the hand being up; environmentAI hears handUpLeft
			// once per entry.
			if(tempVec.z < HANDMOVE_VER.minimum){
				tempVec.z = HANDMOVE_VER.minimum;
				if(armStateLeft != ETypes.ArmState.up){
					
					environmentAItelegram.playerAction = ETypes.PlayerAction.handUpLeft;
					MessageDispatcher.DispatchMessage(environmentAI, environmentAItelegram);



					armStateLeft = ETypes.ArmState.up;
				}

			}
			else if(tempVec.z > HANDMOVE_VER.maximum){
				tempVec.z = HANDMOVE_VER.maximum;
				if(armStateLeft != ETypes.ArmState.down){
					
					environmentAItelegram.playerAction = ETypes.PlayerAction.handDownLeft;
					MessageDispatcher.DispatchMessage(environmentAI, environmentAItelegram);

					armStateLeft = ETypes.ArmState.down;	
				}

			}
			else if(tempVec.z < HANDMOVE_VER.maximum && tempVec.z > HANDMOVE_VER.minimum){
				
				if(armStateLeft == ETypes.ArmState.up || armStateLeft == ETypes.ArmState.down){
					environmentAItelegram.playerAction = ETypes.PlayerAction.handMidLeft;
					MessageDispatcher.DispatchMessage(environmentAI, environmentAItelegram);
				}
				armStateLeft = ETypes.ArmState.mid;

			}
			
			// Writes back the clamped position, so the hand cannot leave its box.
			leftHand.transform.localPosition = tempVec;
			
			//right hand
			tempVec = rightHand.transform.localPosition;
			
			if(tempVec.x < HANDMOVE_HOR.minimum)
				tempVec.x = HANDMOVE_HOR.minimum;
			else if (tempVec.x > HANDMOVE_HOR.maximum)
				tempVec.x = HANDMOVE_HOR.maximum;
			
			if(tempVec.z < HANDMOVE_VER.minimum){
				tempVec.z = HANDMOVE_VER.minimum;
				if(armStateRight != ETypes.ArmState.up){
					
					environmentAItelegram.playerAction = ETypes.PlayerAction.handUpRight;
					MessageDispatcher.DispatchMessage(environmentAI, environmentAItelegram);
					
					armStateRight = ETypes.ArmState.up;	
				}

			}
			else if(tempVec.z > HANDMOVE_VER.maximum){
				tempVec.z = HANDMOVE_VER.maximum;
				if(armStateRight != ETypes.ArmState.down){
					
					environmentAItelegram.playerAction = ETypes.PlayerAction.handDownRight;
					MessageDispatcher.DispatchMessage(environmentAI, environmentAItelegram);
					
					armStateRight = ETypes.ArmState.down;	
				}

			}
			else if(tempVec.z < HANDMOVE_VER.maximum && tempVec.z > HANDMOVE_VER.minimum){
				if(armStateRight == ETypes.ArmState.up || armStateRight == ETypes.ArmState.down){
					environmentAItelegram.playerAction = ETypes.PlayerAction.handMidRight;
					MessageDispatcher.DispatchMessage(environmentAI, environmentAItelegram);
				}
				armStateRight = ETypes.ArmState.mid;
				
			}
			
			rightHand.transform.localPosition = tempVec;

			//Substance stuff


			SubstanceCheckHandEnterExit(leftHand, ref sand);
			SubstanceCheckHandEnterExit(rightHand, ref sand);

			if(EnvironmentAI.currentAIEmotions == ETypes.EmotionState.delighted){

				// Found once and then cached. Its height is read each frame, so a moving surface
				// is followed.
				if(waterHolder == null){
					waterHolder = GameObject.Find("WaterHolder").transform;
				}

				water.height = waterHolder.position.y;

				SubstanceCheckHandEnterExit(leftHand, ref water);
				SubstanceCheckHandEnterExit(rightHand, ref water);
			}
		
			else if(EnvironmentAI.currentAIEmotions == ETypes.EmotionState.mesmerized){

				if(redLiquidHolder == null){
					redLiquidHolder = GameObject.Find("RedFluidHolder").transform;
				}

				redLiquid.height = redLiquidHolder.position.y;
				
				SubstanceCheckHandEnterExit(leftHand, ref redLiquid);
				SubstanceCheckHandEnterExit(rightHand, ref redLiquid);
			}

			// Tilts the hand from its position: roll = |x| * 100 and pitch = z * 100. A local x of
			// -0.2 gives a roll of 20 degrees.
			Vector3 handAngles = leftHandRotate.transform.eulerAngles;
			handAngles.z = Mathf.Abs(leftHand.transform.localPosition.x) * 100f;
			handAngles.x = leftHand.transform.localPosition.z * 100f;
			leftHandRotate.transform.eulerAngles = handAngles;

			handAngles = rightHandRotate.transform.eulerAngles;
			// tempVec still holds the right hand's clamped local position, and the roll is negated
			// to mirror the left hand.
			handAngles.z = -Mathf.Abs(tempVec.x) * 100f;
			handAngles.x = tempVec.z * 100f;
			rightHandRotate.transform.eulerAngles = handAngles;
			
			break;	
		}

		switch(playerState){

		case ETypes.PlayerState.normal:

			// Uses the D-pad axes when XBox360 names them, otherwise its D-pad keys; both paths
			// only print.
			if(XBox360.D_PadXAxis != null && XBox360.D_PadYAxis != null){

				if(Input.GetAxis(XBox360.D_PadXAxis) > 0.5f || Input.GetKeyDown (KeyCode.H)){
					print ("D-Pad right");
				}
				else if(Input.GetAxis(XBox360.D_PadXAxis) < -0.5f || Input.GetKeyDown (KeyCode.F)){
					print ("D-Pad left");
				}

				if(Input.GetAxis(XBox360.D_PadYAxis) > 0.5f || Input.GetKeyDown (KeyCode.T)){
					print ("D-Pad up");
				}
				else if(Input.GetAxis(XBox360.D_PadYAxis) < -0.5f || Input.GetKeyDown (KeyCode.G)){
					print ("D-Pad down");
				}
			}
			else{
				if(Input.GetKeyDown(XBox360.D_PadUp) || Input.GetKeyDown (KeyCode.T)){
					print ("D-Pad up mac");
				}
				
				if(Input.GetKeyDown(XBox360.D_PadDown) || Input.GetKeyDown (KeyCode.G)){
					print ("D-Pad down mac");
				}
				
				if(Input.GetKeyDown(XBox360.D_PadLeft) || Input.GetKeyDown (KeyCode.F)){
					print ("D-Pad left mac");
				}
				
				if(Input.GetKeyDown(XBox360.D_PadRight) || Input.GetKeyDown (KeyCode.H)){
					print ("D-Pad right mac");
				}
			}

			break;
		}

		switch(playerState){
			case ETypes.PlayerState.interior:

				// The left trigger raises and the right trigger lowers the interior camera. A key
				// or button with no axis value counts as full strength: a trigger at 0.8 moves 0.8
				// * 25 = 20 units per second, Shift moves 25.
				if(Input.GetAxis(XBox360.LeftTrigger) > 0.5f || Input.GetKey(KeyCode.LeftShift) || Input.GetKey(XBox360.LeftTriggerButton)){

					if(Input.GetAxis(XBox360.LeftTrigger) == 0f){
						yMove = 1f;
					}
					else{
						yMove = Input.GetAxis(XBox360.LeftTrigger);
					}
					
					envObjCamMoveDirection = new Vector3(0f, yMove, 0f);
					envObjCamMoveDirection = transform.TransformDirection(envObjCamMoveDirection);
					envObjCamMoveDirection *= moveSpeed;
					envObjCamController.Move(envObjCamMoveDirection * Time.deltaTime);
					
					idle = false;
				}
				
				if(Input.GetAxis(XBox360.RightTrigger) > 0.5f || Input.GetKey(KeyCode.RightShift) || Input.GetKey(XBox360.RightTriggerButton)){

					if(Input.GetAxis(XBox360.RightTrigger) == 0f){
						yMove = -1f;
					}
					else{
						yMove = -Input.GetAxis(XBox360.RightTrigger);
					}
					
					envObjCamMoveDirection = new Vector3(0f, yMove, 0f);
					envObjCamMoveDirection = transform.TransformDirection(envObjCamMoveDirection);
					envObjCamMoveDirection *= moveSpeed;
					envObjCamController.Move(envObjCamMoveDirection * Time.deltaTime);
					
					idle = false;
				}
				
				break;
				
			case ETypes.PlayerState.normal:
				// On RiftManager.isOculusRift, triggers are ignored while a bumper is held,
				// because the bumpers close the fists there.
				if(!RiftManager.isOculusRift || (!Input.GetKey(XBox360.LeftBumper) && !Input.GetKey(XBox360.RightBumper))){
					
					// Both animators are closed, but environmentAI hears fistSqueezeLeft only on
					// the frame the fist changes from open.
					if(Input.GetAxis(XBox360.LeftTrigger) > 0.5f || Input.GetKey(KeyCode.LeftShift) || Input.GetKey(XBox360.LeftTriggerButton)){
						if(!playerAnimate.leftHandClose){
							environmentAItelegram.playerAction = ETypes.PlayerAction.fistSqueezeLeft;
							MessageDispatcher.DispatchMessage(environmentAI, environmentAItelegram);
						}
						playerAnimate.leftHandClose = true;
						headlessAnimate.leftHandClose = true;
						idle = false;
					}
					else if(Input.GetAxis(XBox360.LeftTrigger) < 0.5f || Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(XBox360.LeftTriggerButton)){
						if(playerAnimate.leftHandClose){
							environmentAItelegram.playerAction = ETypes.PlayerAction.fistOpenLeft;
							MessageDispatcher.DispatchMessage(environmentAI, environmentAItelegram);
						}
						playerAnimate.leftHandClose = false;
						headlessAnimate.leftHandClose = false;
					}

					if(Input.GetAxis(XBox360.RightTrigger) > 0.5f || Input.GetKey(KeyCode.RightShift) || Input.GetKey(XBox360.RightTriggerButton)){
						if(!playerAnimate.rightHandClose){
							environmentAItelegram.playerAction = ETypes.PlayerAction.fistSqueezeRight;
							MessageDispatcher.DispatchMessage(environmentAI, environmentAItelegram);
						}
						playerAnimate.rightHandClose = true;
						headlessAnimate.rightHandClose = true;
						idle = false;
					}
					else if(Input.GetAxis(XBox360.RightTrigger) < 0.5f || Input.GetKeyUp(KeyCode.RightShift) || Input.GetKeyUp(XBox360.RightTriggerButton)){
						if(playerAnimate.rightHandClose){
							environmentAItelegram.playerAction = ETypes.PlayerAction.fistOpenRight;
							MessageDispatcher.DispatchMessage(environmentAI, environmentAItelegram);
						}
						playerAnimate.rightHandClose = false;
						headlessAnimate.rightHandClose = false;
					}
				}
				break;
				
			// In instructions, RiftManager.isOculusRift triggers start recentering, which also
			// hides the instructions; other setups hide them straight away.
			case ETypes.PlayerState.instructions:
				//close
				if(RiftManager.isOculusRift){
					if(Input.GetAxis(XBox360.LeftTrigger) > 0.5f || Input.GetAxis(XBox360.RightTrigger) > 0.5f){
						StartCoroutine(CalibrateViewXR());
					}
				}
				else if(Input.GetAxis(XBox360.LeftTrigger) > 0.5f || Input.GetKey(KeyCode.LeftShift) || Input.GetKey(XBox360.LeftTriggerButton) || Input.GetAxis(XBox360.RightTrigger) > 0.5f || Input.GetKey(KeyCode.RightShift) || Input.GetKey(XBox360.RightTriggerButton)){

					gameManager.GetComponent<Instructions>().HideInstructions();
					
					
				}
				break;
		}

		// Both fists closed starts an in-breath and both open starts an out-breath. With one fist
		// of each, the breath stays as it is.
		if(playerAnimate.leftHandClose && playerAnimate.rightHandClose){
			
			if(breathState == ETypes.BreathState.outBreath)
				BreatheIn();
		}

		else if(!playerAnimate.leftHandClose && !playerAnimate.rightHandClose){
			
			if(breathState == ETypes.BreathState.inBreath)
				BreatheOut();
			
		}
		talker.IsDrawingLeft = playerAnimate.leftHandClose;
		talker.IsDrawingRight = playerAnimate.rightHandClose;

		// Same condition as the early return in Sensing: the A button does nothing while sensing
		// is off.
		if(EnvironmentAI.currentAIEmotions != ETypes.EmotionState.transcendent || FrogHole.frogHoleEnterable){

			// Holding A shrinks a gazed creation on every frame it is held.
			if(Input.GetKey(XBox360.AButton) || Input.GetKey (KeyCode.Z)){
				if(sensedGameObject != null && sensedGameObject.tag == "gazeCreation"){
					sensedGameObject.GetComponent<MutualInstantiatedObject>().Shrink();
				}
			}
	
			if(Input.GetKeyDown(XBox360.AButton) || Input.GetKeyDown (KeyCode.Z)){
	
				switch(playerState){
	
				case ETypes.PlayerState.normal:

					// A press on nothing or on a gaze creation selects nothing.
					if(sensedGameObject == null || sensedGameObject.tag == "gazeCreation")
						break;


					Selecting();

					// lastHighlightedGO can still be an asset that was highlighted in an earlier
					// frame.
					if(lastHighlightedGO != null){
						lastHighlightedGO.GetComponent<EnvironmentAsset>().Selected();
					}

					break;
	
				case ETypes.PlayerState.interior:
					// Repeated presses do not stack: Selecting ends at once while one runs, and
					// each run ends within the frame it starts.
					StopCoroutine (envObjCamScript.Selecting());
					StartCoroutine (envObjCamScript.Selecting());
					break;
				}
			}
	
			else if(Input.GetKeyUp(XBox360.AButton) || Input.GetKeyUp (KeyCode.Z)){
				switch(playerState){
				case ETypes.PlayerState.normal:
				case ETypes.PlayerState.interior:
					// On release, Deselecting runs before AlertObjectDeselect, which switches off
					// highlightability again.
					Deselecting ();
					AlertObjectDeselect();

					if(lastHighlightedGO != null){
						lastHighlightedGO.GetComponent<EnvironmentAsset>().Deselected();					}

					break;
				}
			}
		}

		// B exits interior, toggles the right leg in normal, or leaves lookingUp.
		if(Input.GetKeyDown(XBox360.BButton) || Input.GetKeyDown (KeyCode.X)){
			switch(playerState){
				case ETypes.PlayerState.interior:
					ExitInterior();
					break;
				case ETypes.PlayerState.normal:
					RightLegStretch();
					break;
				
				case ETypes.PlayerState.lookingUp:
					playerState = ETypes.PlayerState.normal;
					break;
			}
		}


		// With RiftManager.isOculusRift, X selects and its release at the branch below deselects;
		// otherwise X toggles the left leg.
		if(Input.GetKeyDown(XBox360.XButton) || Input.GetKeyDown (KeyCode.C)){
			switch(playerState){
				case ETypes.PlayerState.normal:
					if(RiftManager.isOculusRift){
						Selecting();
					}
					else{
						LeftLegStretch();
					}
				break;
			}
		}

		else if(Input.GetKeyUp(XBox360.XButton) && RiftManager.isOculusRift){
			switch(playerState){
				case ETypes.PlayerState.normal:
					Deselecting ();
					break;
			}
		}
		
		// Y toggles lookingUp on non-Rift setups; with RiftManager.isOculusRift it toggles the
		// left leg instead.
		if(Input.GetKeyDown(XBox360.YButton) || Input.GetKeyDown (KeyCode.V)){
			switch(playerState){
				
				case ETypes.PlayerState.normal:

					if(RiftManager.isOculusRift){
						LeftLegStretch();
					}
					else{
						playerState = ETypes.PlayerState.lookingUp;
					}
					break;
				
				case ETypes.PlayerState.lookingUp:
					
					playerState = ETypes.PlayerState.normal;
					break;
				
				
			}
		}
		
		
		switch(playerState){
			case ETypes.PlayerState.normal:
		
				// Bumpers close the fists while held when RiftManager.isOculusRift is set;
				// otherwise each press turns the body.
				if(Input.GetKeyDown(XBox360.LeftBumper) || Input.GetKeyDown (KeyCode.Tab)){
					if(RiftManager.isOculusRift){
						playerAnimate.leftHandClose = true;
						headlessAnimate.leftHandClose = true;
					}
					else{
						PlayerTurnLeft();
					}
				}
				
				if(Input.GetKeyDown(XBox360.RightBumper) || Input.GetKeyDown (KeyCode.Backslash)){
					if(RiftManager.isOculusRift){
						playerAnimate.rightHandClose = true;
						headlessAnimate.rightHandClose = true;
					}
					else{
						PlayerTurnRight();
					}
				}
		
				if(RiftManager.isOculusRift){
					if(Input.GetKeyUp(XBox360.LeftBumper)){
						playerAnimate.leftHandClose = false;
						headlessAnimate.leftHandClose = false;
					}
					
					if(Input.GetKeyUp(XBox360.RightBumper)){
						playerAnimate.rightHandClose = false;
						headlessAnimate.rightHandClose = false;
					}
				}


				break;

			case ETypes.PlayerState.instructions:

			if(RiftManager.isOculusRift){
				if(Input.GetKeyDown(XBox360.LeftBumper) || Input.GetKeyDown(XBox360.RightBumper)){
					StartCoroutine(CalibrateViewXR());
				}
			}
			
			break;
			
			
			
			case ETypes.PlayerState.interior:
		
				// The interior block above already set rightStickState_XR this frame, so this
				// repeat check does not turn a second time for the same push.
				if(RiftManager.isOculusRift){
					float newX = OVRInput.Get (OVRInput.Axis2D.SecondaryThumbstick).x;
					
					if(newX < -0.0f){
						ChunkyLeftTurnInterior();
					}
					else if(newX > 0.0f){
						ChunkyRightTurnInterior();
					}
					else{
						if(rightStickState_XR != ETypes.StickState.center)
							rightStickState_XR = ETypes.StickState.center;
					}
					
				}
				else if(Application.platform != RuntimePlatform.Android){
					
					// With no bumper pressed the stick state returns to center every frame, so
					// each press turns once.
					if(Input.GetKeyDown(XBox360.LeftBumper) || Input.GetKeyDown (KeyCode.Tab)){
						ChunkyLeftTurnInterior ();
					}
					else if(Input.GetKeyDown(XBox360.RightBumper) || Input.GetKeyDown (KeyCode.Backslash)){
						ChunkyRightTurnInterior();
					}
					else{
						if(rightStickState_XR != ETypes.StickState.center)
							rightStickState_XR = ETypes.StickState.center;
					}
				}
				break;
		}
		

		// Acts on release of Back or minus: shows the platform instructions from normal, or hides
		// them from instructions.
		if(Input.GetKeyUp(XBox360.BackButton) || Input.GetKeyUp (KeyCode.Minus)){
				switch(playerState){
					
					case ETypes.PlayerState.normal:
					if(Application.platform == RuntimePlatform.Android)
						gameManager.GetComponent<Instructions>().ShowInstructionsGearVR();
					else if(RiftManager.isOculusRift){
						print ("Start hit");
						gameManager.GetComponent<Instructions>().ShowInstructionsRift();
					}
					else{
						Vector3 lookAtTarget = GameObject.Find("PlayerCenter").transform.position;
						// Flattening y makes LookAt change only the body's yaw.
						lookAtTarget.y = transform.position.y;
						
						transform.LookAt(lookAtTarget);					
	
						gameManager.GetComponent<Instructions>().ShowInstructionsPC();
	
					}
					break;
					
					case ETypes.PlayerState.instructions:
						gameManager.GetComponent<Instructions>().HideInstructions();
					break;
				}


		}
		

			
		switch(playerState){
			case ETypes.PlayerState.normal:
				if(Input.GetKeyDown(XBox360.StartButton) || Input.GetKeyDown (KeyCode.Equals)){
					if(Application.platform != RuntimePlatform.Android){

						// Example with three players where this one is index 1: from 0 the index
						// becomes 1, which is itself, so it skips to 2. The next press goes to 3
						// and wraps to 0.
						GameObject[] allPlayers = GameObject.FindGameObjectsWithTag ("Player");

						//if we have more than one player change direction
						if(allPlayers.Length > 1){
							nextPlayerLook++;
							print ("looking at player #" + nextPlayerLook);
							if(nextPlayerLook >= allPlayers.Length){
								nextPlayerLook = 0;
							}

							if(allPlayers[nextPlayerLook] == this.gameObject){

								nextPlayerLook++;
							}	

							if(nextPlayerLook >= allPlayers.Length){
								nextPlayerLook = 0;
							}
							
							Vector3 lookAtTarget = allPlayers[nextPlayerLook].transform.position;
							lookAtTarget.y = transform.position.y;
							
							transform.LookAt(lookAtTarget);
						}
						else{
							// With no other player, NewPlayerCam.Begin is called instead.
							GameObject.Find("NewPlayerCam").GetComponent<NewPlayerCam>().Begin();
						}
					}
				
				}
			break;
		}
		

		switch(playerState){
			case ETypes.PlayerState.normal:
				if(Input.GetKeyDown(XBox360.XBoxButton) || Input.GetKeyDown (KeyCode.Backspace)){
					// Cooldown: at time 100 with breakWindWait of 5 to 10, the next sound is
					// allowed somewhere between 105 and 110.
					if(Time.time > networkedSounds.nextBreakWind){
			
						networkedSounds.raspberries.PlayRandomSoundOverNetwork();
			
						networkedSounds.nextBreakWind = Time.time + Random.Range(networkedSounds.breakWindWait.minimum, networkedSounds.breakWindWait.maximum);
					}
				}
			break;
		}

		if(isIdleChecking && !idle)
			timerExhibition.ResetIdleTimer();

		if(RiftManager.isOculusRift)
			OVRHaptics.Process();
	}

	/// <summary>
	/// Holding Space covers the screen with the keyboard diagram. The Start button diagrams appear
	/// only while the frame in which the button went down is drawn.
	/// </summary>
	void OnGUI(){
		
		if(Input.GetKey (KeyCode.Space)){
			GUI.Box(new Rect(0, 0, Screen.width, Screen.height), keyboardDiagram);
		}


		switch(playerState){
			case ETypes.PlayerState.normal:
				if(Input.GetKeyDown(XBox360.StartButton)){
				GUI.Box(new Rect(0, 0, Screen.width, Screen.height), PCDiagramNormalMode);
				}
			break;
			
			case ETypes.PlayerState.interior:
				if(Input.GetKeyDown(XBox360.StartButton)){
					GUI.Box(new Rect(0, 0, Screen.width, Screen.height), PCDiagramInterior);
				}
				break;

		}
	}

	/// <summary>
	/// Marks calibrating, recenters the head pose, then restores previousPlayerState straight away
	/// and hides the instructions. After the end of the frame it turns the body to match the
	/// camera.
	/// </summary>
	IEnumerator CalibrateViewXR(){

		Debug.Log ("Calibrating...");

		playerState = ETypes.PlayerState.calibrating;

		OVRManager.display.RecenterPose();

		playerState = previousPlayerState;
		gameManager.GetComponent<Instructions>().HideInstructions();
		camMover.GetComponent<MirrorMovement>().position = true;
		


		yield return new WaitForEndOfFrame();


		StartCoroutine(CenterBodyToCamera());
		yield return null;
		
	}

	/// <summary>
	/// Edge-triggered: turns envObjCamHolder only when the stick state changes to left, so holding
	/// gives one step.
	/// </summary>
	void ChunkyLeftTurnInterior(){

		if(rightStickState_XR != ETypes.StickState.left){
			rightStickState_XR = ETypes.StickState.left;

			float newRot = envObjCamHolder.transform.rotation.y - chunkyTurnAmt;
			envObjCamHolder.transform.Rotate(Vector3.up, newRot, Space.World);
		}
	}
	
	void ChunkyRightTurnInterior(){
		if(rightStickState_XR != ETypes.StickState.right){
			rightStickState_XR = ETypes.StickState.right;

			float newRot = envObjCamHolder.transform.rotation.y + chunkyTurnAmt;
			envObjCamHolder.transform.Rotate(Vector3.up, newRot, Space.World);
		}
	}


	/// <summary>
	/// Acts only when this object's AudioSource is idle. From neutral it lies on the left; from any
	/// other torso state it sits up. It reuses the current frame's environmentAI telegram.
	/// </summary>
	void LieLeftSide(){
		if(!gameObject.GetComponent<AudioSource>().isPlaying){
			networkedSounds.scootch.PlayRandomSoundOverNetwork();

			if(playerAnimate.torsoState == ETypes.TorsoState.neutral){
				playerAnimate.torsoState = ETypes.TorsoState.lieLeft;
				environmentAItelegram.playerAction = ETypes.PlayerAction.lieLeft;
			}
			else{
				playerAnimate.torsoState = ETypes.TorsoState.sitUp;
				environmentAItelegram.playerAction = ETypes.PlayerAction.sitUp;
			}
			
			MessageDispatcher.DispatchMessage (environmentAI, environmentAItelegram);

		}
		
	}
	
	/// <summary>
	/// Same toggle as LieLeftSide, with lieRight as the action from neutral.
	/// </summary>
	void LieRightSide(){
		if(!gameObject.GetComponent<AudioSource>().isPlaying){
			networkedSounds.scootch.PlayRandomSoundOverNetwork();

			if(playerAnimate.torsoState == ETypes.TorsoState.neutral){

				playerAnimate.torsoState = ETypes.TorsoState.lieRight;
				environmentAItelegram.playerAction = ETypes.PlayerAction.lieRight;
			}
			else{
				playerAnimate.torsoState = ETypes.TorsoState.sitUp;
				environmentAItelegram.playerAction = ETypes.PlayerAction.sitUp;
			}
			
			MessageDispatcher.DispatchMessage (environmentAI, environmentAItelegram);

		}
		
		
	}
	
	/// <summary>
	/// Same toggle as LieLeftSide, with lieBack as the action from neutral.
	/// </summary>
	void LieBack(){
		if(!gameObject.GetComponent<AudioSource>().isPlaying){
			networkedSounds.scootch.PlayRandomSoundOverNetwork();
			
			if(playerAnimate.torsoState == ETypes.TorsoState.neutral){

				
				playerAnimate.torsoState = ETypes.TorsoState.lieBack;
				environmentAItelegram.playerAction = ETypes.PlayerAction.lieBack;
			}
			else{
				playerAnimate.torsoState = ETypes.TorsoState.sitUp;
				environmentAItelegram.playerAction = ETypes.PlayerAction.sitUp;
			}
			
			MessageDispatcher.DispatchMessage (environmentAI, environmentAItelegram);

		}
		
	}



	/// <summary>
	/// Copies the camera's yaw onto the body, plays a scootch, and after half a second sets the
	/// mirror's position flag.
	/// </summary>
	IEnumerator CenterBodyToCamera(){

		Vector3 tempAngles = transform.eulerAngles;
		tempAngles.y = playerCam.transform.eulerAngles.y;
		transform.eulerAngles  = tempAngles;

		networkedSounds.scootch.PlayRandomSoundOverNetwork();
		yield return new WaitForSeconds(.5f);

		camMirror.position = true;
		
		
		yield return null;
	}


	/// <summary>
	/// Subtracts a random yaw from turnBodyAmt: a range of 20 to 40 at a yaw of 90 leaves between
	/// 50 and 70. On Android, camMover also takes cameraPos's yaw and the body recenters.
	/// </summary>
	void PlayerTurnLeft(){
		
		networkedSounds.scootch.PlayRandomSoundOverNetwork();
		
		
		tempVec = gameObject.transform.eulerAngles;
		
		tempFloat = Random.Range(turnBodyAmt.minimum, turnBodyAmt.maximum);
		
		tempVec.y -= tempFloat;
		
		gameObject.transform.eulerAngles = tempVec;

		if(Application.platform == RuntimePlatform.Android){

			Vector3 tempRotation = new Vector3(camMover.transform.eulerAngles.x, cameraPos.transform.eulerAngles.y, camMover.transform.eulerAngles.z);

			camMover.transform.eulerAngles = tempRotation;
			StartCoroutine(CenterBodyToCamera());
		}
	}

	
	/// <summary>
	/// Mirror of PlayerTurnLeft, adding the random yaw instead.
	/// </summary>
	void PlayerTurnRight(){
		
		networkedSounds.scootch.PlayRandomSoundOverNetwork();

		tempVec = gameObject.transform.eulerAngles;
		
		tempFloat = Random.Range(turnBodyAmt.minimum, turnBodyAmt.maximum);
		
		tempVec.y += tempFloat;
		
		gameObject.transform.eulerAngles = tempVec;

		if(Application.platform == RuntimePlatform.Android){
			
			Vector3 tempRotation = new Vector3(camMover.transform.eulerAngles.x, cameraPos.transform.eulerAngles.y, camMover.transform.eulerAngles.z);
			
			camMover.transform.eulerAngles = tempRotation;
			StartCoroutine(CenterBodyToCamera());

		}
	}
	
	/// <summary>
	/// Toggles the left leg on both animators between stretched and crossed, and reports the
	/// matching action.
	/// </summary>
	void LeftLegStretch(){
		if(!playerAnimate.LeftLegStretch){
			playerAnimate.LeftLegStretch = true;
			headlessAnimate.LeftLegStretch = true;
			environmentAItelegram.playerAction = ETypes.PlayerAction.stretchLegLeft;
			networkedSounds.scootch.PlayRandomSoundOverNetwork();
		}
		else{
			playerAnimate.LeftLegStretch = false;
			headlessAnimate.LeftLegStretch = false;
			environmentAItelegram.playerAction = ETypes.PlayerAction.crossLegLeft;
			networkedSounds.scootch.PlayRandomSoundOverNetwork();
		}
		
		MessageDispatcher.DispatchMessage (environmentAI, environmentAItelegram);

	}
	
	/// <summary>
	/// Toggles the right leg on both animators between stretched and crossed, and reports the
	/// matching action.
	/// </summary>
	void RightLegStretch(){
		if(!playerAnimate.RightLegStretch){
			playerAnimate.RightLegStretch = true;
			headlessAnimate.RightLegStretch = true;
			environmentAItelegram.playerAction = ETypes.PlayerAction.stretchLegRight;
			networkedSounds.scootch.PlayRandomSoundOverNetwork();
		}
		else{
			playerAnimate.RightLegStretch = false;
			headlessAnimate.RightLegStretch = false;
			environmentAItelegram.playerAction = ETypes.PlayerAction.crossLegRight;
			networkedSounds.scootch.PlayRandomSoundOverNetwork();
		}
		
		MessageDispatcher.DispatchMessage (environmentAI, environmentAItelegram);
	}


	/// <summary>
	/// While the previous in-breath sound still plays, breathState stays outBreath, so XBoxUpdate
	/// calls this again every frame and the cursor shows an X until it stops. The telegram is
	/// dispatched in both cases.
	/// </summary>
	void BreatheIn(){
		if(networkedSounds.breatheIn.GetComponent<AudioSource>().isPlaying){
			cursor.ShowX (networkedSounds.breatheIn.GetComponent<AudioSource>());
		}
		else{
			networkedSounds.breatheIn.PlayRandomSoundOverNetwork();
			networkedSounds.breatheOut.GetComponent<AudioSource>().Stop();
			breathState = ETypes.BreathState.inBreath;
		
			environmentAItelegram.playerAction = ETypes.PlayerAction.breatheIn;
		
			cursor.ShowBreatheIn(networkedSounds.breatheIn.GetComponent<AudioSource>());
		}
		
		MessageDispatcher.DispatchMessage (environmentAI, environmentAItelegram);
	}
	
	/// <summary>
	/// Mirror of BreatheIn: the in-breath sound is stopped and breathState becomes outBreath only
	/// when a new out-breath starts.
	/// </summary>
	void BreatheOut(){
		if(networkedSounds.breatheOut.GetComponent<AudioSource>().isPlaying){
			cursor.ShowX (networkedSounds.breatheOut.GetComponent<AudioSource>());
		}
		else{
			networkedSounds.breatheOut.PlayRandomSoundOverNetwork();
			networkedSounds.breatheIn.GetComponent<AudioSource>().Stop();
			breathState = ETypes.BreathState.outBreath;
		
			environmentAItelegram.playerAction = ETypes.PlayerAction.breatheOut;
		
			cursor.ShowBreatheOut (networkedSounds.breatheOut.GetComponent<AudioSource>());
		}
		
		MessageDispatcher.DispatchMessage (environmentAI, environmentAItelegram);

	}

	/// <summary>
	/// Always signals the button press to MutualGaze first. An asset with a camera position moves
	/// envObjCamHolder there, sets the vignette and loop audio, and dispatches objectSelected.
	/// Otherwise every envScatter and unstable object becomes highlightable.
	/// </summary>
	void Selecting(){
		myGaze.ButtonHit(true);


		//if we aren't focusing on an envScatter
		if(senseGameObjectEA != null) {
	
			//when cam pos is great!
			if(senseGameObjectEA.myCamPos != null){
				// The Rift-specific position is used only when it exists; otherwise the default
				// camera position is used.
				if(RiftManager.isOculusRift && senseGameObjectEA.myCamPosRift != null){
					envObjCamHolder.transform.position = senseGameObjectEA.myCamPosRift.transform.position;
					print ("using rift cam");
				}
				else
					envObjCamHolder.transform.position = senseGameObjectEA.myCamPos.transform.position;

				// referenceObject is set only for assets that have an interior camera position.
				if(senseGameObjectEA.cameraPosInterior != null){
					senseTelegram.referenceObject = sensedGameObject.gameObject;
				}

				senseTelegram.playerAction = ETypes.PlayerAction.objectSelected;
				if(senseGameObjectEA.plantMask != null){
					// The vignette settings are copied out, changed and then assigned back as a
					// whole.
					VignetteModel.Settings newVig = prof.vignette.settings;

					if(!RiftManager.isOculusRift || FrogHole.frogHoleEnterable)
						newVig.mask = senseGameObjectEA.plantMask;
					else
						newVig.mask = plantMaskOculus;

					prof.vignette.settings = newVig;
					
					envObjCamScript.myAudio.clip = senseGameObjectEA.plantMaskLoop;
					envObjCamScript.myAudio.volume = senseGameObjectEA.plantMaskVolume;
					envObjCamScript.myAudio.loop = senseGameObjectEA.doesLoop;
				}
				
				// Dispatches objectSelected to envObjCamScript, then turns off highlightability.
				UpdateSelectState();
				AlertObjectDeselect();

				return;
			}
			//no cam pos was specified (fail safe)
			Debug.Log (sensedGameObject.name + " doesn't have a camera position");

			AlertObjectsSelect();
		}
		//we are focusing on a envScatter
		else
			AlertObjectsSelect();

	}

	/// <summary>
	/// Each envScatter and unstable object must carry an EnvironmentAsset, because none of them is
	/// checked for null.
	/// </summary>
	void AlertObjectsSelect(){
			GameObject[] allEnvScatter = GameObject.FindGameObjectsWithTag ("envScatter");
			foreach (GameObject EScat in allEnvScatter){
				EScat.GetComponent<EnvironmentAsset>().HighlightableOn();
			}
			
			GameObject[] allUnstables = GameObject.FindGameObjectsWithTag ("unstable");
			foreach (GameObject Unst in allUnstables){
				Unst.GetComponent<EnvironmentAsset>().HighlightableOn();
			}
	}


	/// <summary>
	/// There are three paths. An asset with a camera position queues objectDeselected, which is
	/// sent only if selecting is set. An asset without one only turns off highlightability. With no
	/// asset, highlightability goes off and envObjCamHolder also receives objectDeselected.
	/// </summary>
	void Deselecting (){

		if(senseGameObjectEA != null){
			if(senseGameObjectEA.myCamPos != null){
				senseTelegram.playerAction = ETypes.PlayerAction.objectDeselected;
				UpdateSelectState ();

				return;
			}
			
			print ("no envObjCam detected");
			Debug.Log (sensedGameObject.name + " doesn't have a camera position");
			AlertObjectDeselect();
			return;
		}
		else
			AlertObjectDeselect();

		MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram ();
		telegram.playerAction = ETypes.PlayerAction.objectDeselected;
		MessageDispatcher.DispatchMessage (envObjCamHolder, telegram);
	}
	
	/// <summary>
	/// Reverses AlertObjectsSelect for every envScatter and unstable object.
	/// </summary>
	void AlertObjectDeselect(){
		GameObject[] allEnvScatter = GameObject.FindGameObjectsWithTag ("envScatter");
		foreach (GameObject EScat in allEnvScatter){
			EScat.GetComponent<EnvironmentAsset>().HighlightableOff();
		}
				
		GameObject[] allUnstables = GameObject.FindGameObjectsWithTag ("unstable");
		foreach (GameObject Unst in allUnstables){
			Unst.GetComponent<EnvironmentAsset>().HighlightableOff();
		}
	}

	/// <summary>
	/// Two-state machine driven by senseTelegram. objectSelected while not selecting starts a
	/// selection, and objectDeselected while selecting ends it. A repeated action matches neither
	/// branch and, unless a change is already queued, sends nothing.
	/// </summary>
	void UpdateSelectState(){

		if(!selecting && senseTelegram.playerAction == ETypes.PlayerAction.objectSelected){
			selecting = true;
			newSelectState = true;
		}

		else if(selecting && senseTelegram.playerAction == ETypes.PlayerAction.objectDeselected){
			senseTelegram.playerAction = ETypes.PlayerAction.objectDeselected;

			selecting = false;
			
			newSelectState = true;
		}
		if(newSelectState){
			MessageDispatcher.DispatchMessage (envObjCamScript, senseTelegram);
			newSelectState = false;
		}

		selectStateUpdated = true;
	}

	/// <summary>
	/// Asks the interior camera holder to go back; static, so it works without an instance.
	/// </summary>
	public static void ExitInterior(){
		MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram ();
		telegram.playerAction = ETypes.PlayerAction.goBack;

		MessageDispatcher.DispatchMessage (envObjCamHolder, telegram);
	}

	/// <summary>
	/// SM is passed by ref so the hand flags persist in the struct field. A hand below the height
	/// enters and one above it exits; a hand exactly at the height changes nothing. Particles play
	/// only on exit: a left hand rising from 0.6 to 0.8 past sand at 0.7 plays particlesLeft once.
	/// </summary>
	void SubstanceCheckHandEnterExit(Transform hand, ref SubstanceManipulation SM){

		float handHeight = hand.position.y;

		//entered
		if(handHeight < SM.height){

			if(hand == leftHand && SM.leftHandIn == false){
				print ("doin it with my left!");
				SM.leftHandIn = true;
			}

			else if(hand == rightHand && SM.rightHandIn == false){
				SM.rightHandIn = true;
			}
		}

		//exits
		else if(handHeight > SM.height){

			if(hand == leftHand && SM.leftHandIn == true){
				SM.leftHandIn = false;
				SM.particlesLeft.Play();
			}

			else if(hand == rightHand && SM.rightHandIn == true){


				SM.rightHandIn = false;
				SM.particlesRight.Play();
			}
		}
	}
}

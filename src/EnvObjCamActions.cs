/*
 * Runs a second camera that takes over from the player's camera when a building is selected, then
 * moves into that building's interior. OnMessage turns player actions into states handled by
 * ChangeState: off, plantMask, enterInterior and exitInterior, where the exit case ends by
 * switching to off. While inside, Sensing is attached to the EventManager's eventHandler. It
 * raycasts from the camera to highlight interior objects, and Selecting then drops a copy of the
 * highlighted object outside and exits. The static fields playerInsideBuilding,
 * playerSeeingPlantView and currentBuildingTile hold that state for every instance. Entering needs
 * eventManager and randomObjectDistribution, which arrive later through a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.PostProcessing;

public class EnvObjCamActions : MonoBehaviour, IMessageable {
  public Camera myCam;
  public AudioSource myAudio;
  public GameObject myParticles;

  [HideInInspector]
  public Camera playerCam;

  [SerializeField]
  private float nearbyObjectRadius = 5f;

  /// <summary>
  /// Written only in ChangeState. OnMessage reads it to decide which transition a message causes.
  /// </summary>
  private ETypes.EnvObjectCamState currentState;

  [SerializeField]
  private PostProcessingBehaviour postProcessingBehavior;
  private Transform originalParent;

  [SerializeField]
  private Transform myChild;
  [SerializeField]
  private CharacterController characterController;

  // building info
  private RandomObjectDistribution randomObjectDistribution;
  /// <summary>
  /// Its otherObject follows this camera while inside and goes back to CamMover on exit.
  /// </summary>
  private MirrorMovement rainMirroring;
  private SkinnedMeshRenderer exteriorSkinned;
  private MeshRenderer exteriorStatic;
  private GameObject interior;
  private GameObject interiorsParent;
  private Transform camPosInterior;

  /// <summary>
  /// Static, so they are shared by every instance and set by whichever instance last changed state.
  /// </summary>
  public static bool playerInsideBuilding;
  public static bool playerSeeingPlantView;

  private Interiors currentInteriorScript;

  private BoxCollider boxCollider;

  // world specifics
  private EnvironmentAsset environmentAsset;

  /// <summary>
  /// Index into GenerateTerrain.tileAttributes. It is set on entering and read by
  /// TurnOffNearbyObjects.
  /// </summary>
  public static int currentBuildingTile;
  /// <summary>
  /// A copy of the tile's object list taken on entry, so the exit turns the same set back on.
  /// </summary>
  private GameObject[] nearbyObjects;
  /// <summary>
  /// Rebuilt on each entry by TestNearbyCollisions and read on exit by ReactivateHiddenEnvObj.
  /// </summary>
  List<GameObject> hiddenEnvObjTemp;

  private BuildSettings buildSettings;
  private EventManager eventManager;

  // cursor specifics
  [SerializeField]
  private CursorView cursor;
  [SerializeField]
  private GameObject cursorObj;
  public float rayDist = 10f;
  public RaycastHit[] hits;
  /// <summary>
  /// True while Selecting runs. Sensing returns at once during that time, so the highlight is left
  /// alone.
  /// </summary>
  private bool selecting;
  private bool newSelectState;
  /// <summary>
  /// Kept between calls, while isHighlighting is reset on each call. Together they find the call
  /// where focus is lost, so focusOFFobject is sent once.
  /// </summary>
  private bool wasHighlighting;
  private bool isHighlighting;
  private GameObject lastHighlightedGO;
  private InteriorObject lastHightlightedGOParentScript;
  private GameObject sensedGameObject;
  private InteriorObject sensedGameObjectIO;
  private MessageDispatcher.Telegram senseTelegram;
  private bool selectStateUpdated;
  private GameObject intObjSpawnPos;

  [SerializeField]
  AudioCollection grabSounds;

  void Awake () {
    // These named objects must exist when Awake runs. If Find returns null, the GetComponent call
    // throws.
    buildSettings = GameObject.Find ("BUILD_SETTINGS").GetComponent<BuildSettings> ();
    intObjSpawnPos = GameObject.Find ("IntObjSpawnPos");
    rainMirroring = GameObject.Find ("RainHolder").GetComponent<MirrorMovement> ();
  }

  void Start () {
    // Camera, cursor, audio and particles stay off until a building is selected.
    myCam.enabled = false;
    cursorObj.SetActive (false);
    myAudio.enabled = false;
    myParticles.SetActive (false);
    StartCoroutine (AwaitVariableInitialization ());
  }

  /// <summary>
  /// Checks once per frame until GameManager and ProceduralGrid exist, then caches their
  /// components.
  /// </summary>
  IEnumerator AwaitVariableInitialization () {
    while (GameObject.Find ("GameManager") == null) {
      yield return new WaitForEndOfFrame ();
    }
    eventManager = GameObject.Find ("GameManager").GetComponent<EventManager> ();

    while (GameObject.Find ("ProceduralGrid") == null) {
      yield return new WaitForEndOfFrame ();
    }
    randomObjectDistribution = GameObject.Find ("ProceduralGrid").GetComponent<RandomObjectDistribution> ();
    yield return null;
  }

  /// <summary>
  /// State moves only off to plantMask to enterInterior or off; goBack exits an entered interior and
  /// otherwise switches off.
  /// </summary>
  public void OnMessage (MessageDispatcher.Telegram telegram) {
    switch (telegram.playerAction) {

      case ETypes.PlayerAction.objectSelected:
        if (currentState == ETypes.EnvObjectCamState.off) {
          ChangeState (ETypes.EnvObjectCamState.plantMask);
          // With a null referenceObject, these fields keep whatever an earlier selection left in
          // them.
          if (telegram.referenceObject != null) {
            exteriorSkinned = telegram.referenceObject.GetComponent<EnvironmentAsset> ().skinnedMeshRenderer;
            exteriorStatic = telegram.referenceObject.GetComponent<EnvironmentAsset> ().staticMeshRenderer;
            interior = telegram.referenceObject.GetComponent<EnvironmentAsset> ().interior;
            boxCollider = telegram.referenceObject.GetComponent<BoxCollider> ();
            camPosInterior = telegram.referenceObject.GetComponent<EnvironmentAsset> ().cameraPosInterior.transform;
          }
        }
        break;

      case ETypes.PlayerAction.objectDeselected:
        if (currentState == ETypes.EnvObjectCamState.plantMask) {
          // The exit clears interior, so a building with no interior goes straight back to off
          // when deselected.
          if (interior != null) {
            ChangeState (ETypes.EnvObjectCamState.enterInterior);
          } else {
            ChangeState (ETypes.EnvObjectCamState.off);
          }

        }
        break;

      case ETypes.PlayerAction.goBack:
        ChangeState (currentState == ETypes.EnvObjectCamState.enterInterior ? ETypes.EnvObjectCamState.exitInterior : ETypes.EnvObjectCamState.off);
        break;
    }
  }

  /// <summary>
  /// Each case sets currentState itself. The exitInterior case calls this method again with off, so
  /// an exit always ends with the player camera back on.
  /// </summary>
  void ChangeState (ETypes.EnvObjectCamState state) {
    switch (state) {
      case ETypes.EnvObjectCamState.off:
        myCam.enabled = false;
        cursorObj.SetActive (false);
        playerCam.enabled = true;
        myAudio.enabled = false;
        myParticles.SetActive (false);
        playerSeeingPlantView = false;
        currentState = ETypes.EnvObjectCamState.off;
        // The character controller is on only while inside an interior.
        characterController.enabled = false;
        break;

      case ETypes.EnvObjectCamState.plantMask:
        myCam.enabled = true;
        playerCam.enabled = false;
        myAudio.enabled = true;
        currentState = ETypes.EnvObjectCamState.plantMask;
        playerSeeingPlantView = true;
        // On Rift or Android the camera turns once to face the player's camera.
        if (RiftManager.isOculusRift || Application.platform == RuntimePlatform.Android) {
          transform.LookAt (playerCam.transform);
        }
        characterController.enabled = false;
        break;

      case ETypes.EnvObjectCamState.enterInterior:
        cursorObj.SetActive (true);
        // Sensing now runs whenever the EventManager raises eventHandler, until exitInterior
        // removes it.
        eventManager.eventHandler += Sensing;
        selecting = false;

        if (exteriorSkinned != null) {
          exteriorSkinned.enabled = false;
        }

        if (exteriorStatic != null) {
          exteriorStatic.enabled = false;
        }

        // boxCollider, interior and camPosInterior come from the selection message. If any of them
        // is null, entering throws here.
        boxCollider.enabled = false;
        interior.SetActive (true);
        myAudio.enabled = false;

        if (interior.GetComponent<AudioSource> () != null) {
          interior.GetComponent<AudioSource> ().Play ();
        }

        myParticles.SetActive (false);
        playerInsideBuilding = true;
        postProcessingBehavior.enabled = false;
        // Stops the child's repeating LookAt, so it does not turn the interior view.
        myChild.gameObject.GetComponent<LookAtTarget> ().enabled = false;
        rainMirroring.otherObject = gameObject.transform;
        myChild.transform.eulerAngles = Vector3.zero;
        transform.eulerAngles = new Vector3 (0, transform.eulerAngles.y, 0);
        currentInteriorScript = interior.GetComponent<Interiors> ();
        transform.position = camPosInterior.position;
        transform.rotation = camPosInterior.rotation;
        // The interior's parent is treated as the building. Its EnvironmentAsset is marked as
        // being explored and supplies the tile number.
        interiorsParent = interior.transform.parent.gameObject;
        environmentAsset = interiorsParent.GetComponent<EnvironmentAsset> ();
        environmentAsset.currentlyBeingExplored = true;
        currentBuildingTile = environmentAsset.myTileNum;
        // Needs currentBuildingTile, so it must follow the line above.
        TurnOffNearbyObjects ();
        currentState = ETypes.EnvObjectCamState.enterInterior;
        // Needs randomObjectDistribution, which AwaitVariableInitialization must have found by
        // now.
        randomObjectDistribution.PlaceNewObject (ETypes.EnvObjType.building, ETypes.AddEnvObjBy.increment, 0);
        // The sphere cast starts at camPosInterior and uses transform.forward, so it must run
        // after the camera has been moved and rotated above.
        TestNearbyCollisions ();
        if (buildSettings.debugTextFile && Application.platform != RuntimePlatform.Android) {
          // Delayed half a second; it reads interiorsParent, which an exit within that delay
          // leaves set.
          Invoke ("RecordBuildingEntranceForDebug", 0.5f);
        }
        characterController.enabled = true;
        break;

      case ETypes.EnvObjectCamState.exitInterior:
        cursorObj.SetActive (false);
        eventManager.eventHandler -= Sensing;
        postProcessingBehavior.enabled = true;
        // Uses the EnvironmentAsset cached on entry, so an exit without a prior entry has nothing
        // to call this on.
        environmentAsset.currentlyBeingExplored = false;
        environmentAsset.Deselected ();

        if (exteriorSkinned != null) {
          exteriorSkinned.enabled = true;
          exteriorSkinned = null;
        }

        if (exteriorStatic != null) {
          exteriorStatic.enabled = true;
          exteriorStatic = null;
        }

        // CamMover must exist. If Find returns null, reading .transform throws.
        rainMirroring.otherObject = GameObject.Find ("CamMover").transform;

        if (boxCollider != null) {
          boxCollider.enabled = true;
        }

        if (interior != null) {
          interior.SetActive (false);
        } else {
          Debug.Log (gameObject.name + " does not have an interior");
        }

        // Cleared so that a later deselect without fresh data takes the off path.
        interior = null;
        camPosInterior = null;
        TurnOnNearbyObjects ();
        playerInsideBuilding = false;
        myChild.gameObject.GetComponent<LookAtTarget> ().enabled = true;

        // Resets the holder to the world origin, identity rotation and unit scale before it goes
        // back to off.
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;
        transform.localScale = Vector3.one;
        currentState = ETypes.EnvObjectCamState.exitInterior;
        // The off case overwrites currentState with off and turns the player camera back on.
        ChangeState (ETypes.EnvObjectCamState.off);
        ReactivateHiddenEnvObj ();
        characterController.enabled = false;
        break;
    }
  }

  /// <summary>
  /// Only objects with an attached Rigidbody count. Touching one tagged interiorExitCollider asks
  /// PlayerScript to leave the interior.
  /// </summary>
  private void OnControllerColliderHit (ControllerColliderHit hit) {
    if (hit.collider.attachedRigidbody == null) {
      return;
    }

    if (hit.collider.gameObject.tag == "interiorExitCollider") {
      PlayerScript.ExitInterior ();
    }
  }

  void TurnOffNearbyObjects () {
    // Every object on the tile is turned off except the building itself, so its interior stays
    // visible. Null entries are skipped.
    nearbyObjects = GenerateTerrain.tileAttributes[currentBuildingTile].myObjects.ToArray ();

    for (int i = 0; i < nearbyObjects.Length; i++) {
      if (nearbyObjects[i] != interiorsParent && nearbyObjects[i] != null) {
        nearbyObjects[i].SetActive (false);
      }
    }
  }

  void TurnOnNearbyObjects () {
    // Turns on every non-null object in the copied list, including any that were already inactive
    // before entry.
    for (int i = 0; i < nearbyObjects.Length; i++) {
      if (nearbyObjects[i] != null) {
        nearbyObjects[i].SetActive (true);
      }
    }
  }

  void TestNearbyCollisions () {
    hiddenEnvObjTemp = new List<GameObject> ();

    // Hides tagged objects within a 5 unit sphere along the camera's forward path from the
    // interior camera position, up to nearbyObjectRadius away.
    RaycastHit[] hits = Physics.SphereCastAll (camPosInterior.position, 5f, transform.forward, nearbyObjectRadius);

    for (int i = 0; i < hits.Length; i++) {
      GameObject go = hits[i].collider.gameObject;
      // Only these three tags are hidden. Other hits stay visible and are not recorded.
      if (go.CompareTag ("unstable") || go.CompareTag ("envScatter") || go.CompareTag ("massive")) {
        hiddenEnvObjTemp.Add (go);
        hits[i].collider.gameObject.SetActive (false);
      }
    }
  }

  void ReactivateHiddenEnvObj () {
    GameObject[] hiddenGoRay = hiddenEnvObjTemp.ToArray ();

    for (int i = 0; i < hiddenGoRay.Length; i++) {
      // Objects destroyed while hidden compare equal to null and are skipped.
      if (hiddenGoRay[i] != null) {
        hiddenGoRay[i].SetActive (true);
      }
    }
  }

  void OnDrawGizmosSelected () {
    Gizmos.color = Color.yellow;
    // Draws the same 5 unit radius the sphere cast uses, not nearbyObjectRadius.
    Gizmos.DrawSphere (transform.position, 5f);
  }

  void RecordBuildingEntranceForDebug () {
    // Adds one line per entry to a file in the working directory.
    File.AppendAllText ("debug_buildings.txt", interiorsParent.name + "\n");
  }

  // cursor
  public void Sensing () {
    // Casts one ray of rayDist from the camera on each call. It reacts to the first hit in the
    // array tagged interiorObject, and RaycastAll does not sort hits by distance.
    if (selecting) {
      return;
    }

    sensedGameObject = null;
    sensedGameObjectIO = null;

    // is the selection ready to be highlighted
    isHighlighting = false;

    selectStateUpdated = false;

    senseTelegram = new MessageDispatcher.Telegram ();

    hits = Physics.RaycastAll (myCam.transform.position, myCam.gameObject.transform.forward, rayDist);

    if (hits.Length != 0) {
      for (int i = 0; i < hits.Length; i++) {
        RaycastHit hit = hits[i];

        sensedGameObject = hit.collider.gameObject;

        // An object tagged interiorObject must carry InteriorObjectCollider, otherwise the next
        // check throws.
        if (sensedGameObject.GetComponent<InteriorObjectCollider> () != null) {
          sensedGameObjectIO = sensedGameObject.GetComponent<InteriorObjectCollider> ().myParentObject;
        }

        if (sensedGameObject.tag == "interiorObject") {
          // A copy already dropped outside ends the call early, before the focus-off check, so an
          // earlier highlight state carries over to the next call.
          if (sensedGameObject.GetComponent<InteriorObjectCollider> ().myParentObject.spawnedOutside) {
            return;
          }

          isHighlighting = true;

          // On a change of target, the old object loses its highlight before the new one is
          // recorded.
          if (hit.collider.gameObject != lastHighlightedGO) {
            if (lastHighlightedGO != null) {
              lastHightlightedGOParentScript.RemoveHighlight ();
            }

            lastHighlightedGO = hit.collider.gameObject;
            lastHightlightedGOParentScript = lastHighlightedGO.GetComponent<InteriorObjectCollider> ().myParentObject;
          }

          // The highlight and focusONobject are sent again on every call while the ray stays on
          // the object.
          lastHightlightedGOParentScript.Highlight (gameObject);
          senseTelegram.playerAction = ETypes.PlayerAction.focusONobject;
          MessageDispatcher.DispatchMessage (cursor, senseTelegram);

          wasHighlighting = true;
          break;
        }
      }
    }

    Debug.DrawRay (myCam.transform.position, myCam.gameObject.transform.forward * rayDist, Color.green);

    // if was highlighting and now is not
    if (wasHighlighting && !isHighlighting) {
      wasHighlighting = false;
      if (lastHighlightedGO != null) {
        lastHightlightedGOParentScript.RemoveHighlight ();
      }

      senseTelegram.playerAction = ETypes.PlayerAction.focusOFFobject;
      MessageDispatcher.DispatchMessage (cursor, senseTelegram);
    }
  }

  /// <summary>
  /// A coroutine the caller must start. It acts only when a highlight is active and no selection is
  /// running. It then drops a copy outside, destroys the original and exits the interior.
  /// </summary>
  public IEnumerator Selecting () {
    if (selecting) {
      Debug.Log (lastHighlightedGO + " was already selected! Avoiding duplicate coroutine.");
      yield break;
    }

    // Nothing highlighted: nothing to carry out.
    if (!wasHighlighting) {
      yield break;
    }

    selecting = true;

    // Takes x and z from IntObjSpawnPos and fixes y at 20, so the copy starts high above that
    // point.
    Vector3 spawnPos = new Vector3 (intObjSpawnPos.transform.position.x, 20f, intObjSpawnPos.transform.position.z);

    lastHightlightedGOParentScript.RemoveHighlight ();

    // wait for all the highlight stuff to work
    yield return new WaitForEndOfFrame ();

    // The copy is made from the InteriorObject's whole GameObject. SpawnOutside then runs on the
    // copy, not on the original.
    GameObject copy = Instantiate (lastHightlightedGOParentScript.gameObject, spawnPos, Quaternion.identity);
    StartCoroutine (copy.GetComponent<InteriorObject> ().SpawnOutside ());
    grabSounds.RandomizeClip ();

    // delete this gameObject
    Destroy (lastHightlightedGOParentScript.gameObject);

    // Exiting turns the cursor and sensing off, and all of this happens in the same frame as the
    // Destroy call.
    ChangeState (ETypes.EnvObjectCamState.exitInterior);

    selecting = false;
    yield return null;
  }
}

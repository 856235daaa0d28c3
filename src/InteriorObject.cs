/*
 * Switches an interior object's materials to a highlight material and back, and turns a copy into
 * a loose physical object outside. Start saves the material array of each renderer. Highlight
 * fills every slot with the highlight material, and RemoveHighlight puts the saved arrays back.
 * SpawnOutside, started on the copy by EnvObjCamActions.Selecting, marks the object as outside and
 * adds a Rigidbody. It also records the object for exhibition reset, hands the first renderer to
 * EnvironmentAsset, removes the child spots and disables the script after three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/* sits on an interior object, can  be highlighted, and transformed
 */
public class InteriorObject : MonoBehaviour {
  public MeshRenderer[] myMeshRenderers;
  /// <summary>
  /// Matched by index to myMeshRenderers. It is filled in Start, so restoring before Start has run
  /// has nothing to use.
  /// </summary>
  public List<Material[]> originalRendererStates;

  Material highlightSelectedMaterial;
  Material sandMaterial;

  public bool spawnedOutside;

  [SerializeField]
  private AudioCollection dropSounds;
  private bool isExhibition;
  private IdleTimerExhibition timerExhibition;
  private EnvironmentAsset environmentAsset;
  [SerializeField]
  private GameObject[] childSpots;

  void Awake () {
    if (GameObject.Find ("BUILD_SETTINGS").GetComponent<BuildSettings> ().exhibitionMode) {
      timerExhibition = GameObject.Find ("GameManager").GetComponent<IdleTimerExhibition> ();
      isExhibition = true;
    }

    environmentAsset = GetComponent<EnvironmentAsset> () ?? new EnvironmentAsset ();
  }

  void Start () {
    originalRendererStates = new List<Material[]> ();

    for (int i = 0; i < myMeshRenderers.Length; i++) {
      // The materials getter returns a new array, so later changes in MaterialChange leave this
      // saved array untouched.
      originalRendererStates.Add (myMeshRenderers[i].materials);
    }

    highlightSelectedMaterial = Resources.Load ("envMat_highlightSelected") as Material;
    sandMaterial = Resources.Load ("envMat_sand") as Material;
  }

  void ReturnToOriginalStates () {
    for (int i = 0; i < myMeshRenderers.Length; i++) {
      myMeshRenderers[i].materials = originalRendererStates[i];
    }
  }

  public void RemoveHighlight () {
    ReturnToOriginalStates ();
  }

  public void Highlight (GameObject go) {
    MaterialChange (highlightSelectedMaterial);
  }

  void MaterialChange (Material newMaterial) {
    for (int i = 0; i < myMeshRenderers.Length; i++) {
      // Fills a copy of the array and assigns it back, because only the assignment changes what
      // the renderer uses.
      Material[] materials = myMeshRenderers[i].materials;
      for (int m = 0; m < materials.Length; m++) {
        materials[m] = newMaterial;
      }
      myMeshRenderers[i].materials = materials;
    }
  }

  public IEnumerator SpawnOutside () {

    yield return new WaitForSeconds (0.1f);
    print ("Spawning " + gameObject.name + " outside");

    spawnedOutside = true;

    // add rigidbody to enable collisions
    gameObject.AddComponent<Rigidbody> ().collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
    if (isExhibition) {
      Debug.Log ("Adding " + gameObject.name + " to IdleTimerExhibition");
      timerExhibition.interiorObjectsToDestroyOnReset.Add (gameObject);
    } else {
      print ("Ain't adding anything to anybody");
    }

    // Needs at least one renderer in myMeshRenderers.
    environmentAsset.staticMeshRenderer = myMeshRenderers[0];

    for (int i = 0; i < childSpots.Length; i++) {
      Destroy (childSpots[i]);
    }

    environmentAsset.enabled = true;

    yield return new WaitForSeconds (3f);
    try {
      // Disabling the script triggers OnDisable, which stops this coroutine as well.
      enabled = false;
    } catch {
      Debug.Log ("Gameobject was already destroyed so cannot disable script.");
    }
    yield return null;
  }

  void OnDisable () {
    StopAllCoroutines ();
  }

  void OnDestroy () {
    StopAllCoroutines ();
  }
}

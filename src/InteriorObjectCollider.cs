/*
 * Plays a drop sound once, on the first collision after its parent object has been marked as
 * spawned outside. If no parent is assigned, the InteriorObject on the same GameObject is used,
 * and the AudioCollection is looked up on that parent. EnvObjCamActions reads myParentObject when
 * its ray hits this collider.
 */
using UnityEngine;

[RequireComponent (typeof (Collider))]
public class InteriorObjectCollider : MonoBehaviour {
  public InteriorObject myParentObject;

  private AudioCollection dropSounds;
  bool madeThud;

  void Awake () {
    if (myParentObject == null) {
      myParentObject = gameObject.GetComponent<InteriorObject> ();
    }

    // myParentObject must be set by now, either assigned or found above, or this throws.
    dropSounds = myParentObject.GetComponent<AudioCollection> ();
  }

  void OnCollisionEnter (Collision collision) {
    if (madeThud) {
      return;
    }
    if (myParentObject.spawnedOutside) {
      // Only the first contact of the first collision plays the sound; madeThud blocks later
      // collisions.
      foreach (ContactPoint contact in collision.contacts) {
        Debug.Log (gameObject.name + " hit the ground.");
        dropSounds.RandomizeClip ();
        madeThud = true;
        break;
      }
    }
  }
}

/*
 * Turns this object toward a target every tenth of a second, using CamMover when no target is set.
 * With stableY, the target's height is replaced by this object's own, so only the horizontal
 * heading changes. OnDisable cancels the repeating call and OnEnable starts it again, so turning
 * the component off stops the turning.
 */
using UnityEngine;

public class LookAtTarget : MonoBehaviour {
  public Transform myTarget;
  public bool stableY;
  private BuildSettings buildSettings;

  void Awake () {
    buildSettings = GameObject.Find ("BUILD_SETTINGS").GetComponent<BuildSettings> ();
  }

  void Start () {
    if (myTarget == null) {
      myTarget = GameObject.Find ("CamMover").transform;
    }

    InvokeRepeating ("Look", .1f, .1f);
  }

  void Look () {
    if (myTarget != null) {
      Vector3 targetPos;
      if (stableY) {
        targetPos = new Vector3 (myTarget.transform.position.x, transform.position.y, myTarget.transform.position.z);
      } else {
        targetPos = new Vector3 (myTarget.transform.position.x, myTarget.transform.position.y, myTarget.position.z);
      }
      transform.LookAt (targetPos);

    }
  }

  void OnDisable () {
    CancelInvoke ();
  }

  void OnEnable () {
    InvokeRepeating ("Look", .1f, .1f);
  }
}

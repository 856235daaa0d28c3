using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Exhibition mode: when nobody has touched the controls for idleTime seconds, the objects carried out
/// of interiors and the buildings marked for it are destroyed, so the next visitor starts afresh.
/// </summary>
public class IdleTimerExhibition : MonoBehaviour {

	public float idleTime = 120f;
	public List<GameObject> interiorObjectsToDestroyOnReset = new List<GameObject>();
	public List<GameObject> buildingsToDestroyOnReset = new List<GameObject>();
	private float lastReset;

	public void ResetIdleTimer() {
		lastReset = Time.time;
	}

	void Start() {
		ResetIdleTimer();
	}

	void Update() {
		if(Time.time - lastReset < idleTime) {
			return;
		}
		Debug.Log("Idle for " + idleTime + " s: clearing " + interiorObjectsToDestroyOnReset.Count + " interior objects and " + buildingsToDestroyOnReset.Count + " buildings");
		foreach(GameObject go in interiorObjectsToDestroyOnReset) {
			Destroy(go);
		}
		foreach(GameObject go in buildingsToDestroyOnReset) {
			Destroy(go);
		}
		interiorObjectsToDestroyOnReset.Clear();
		buildingsToDestroyOnReset.Clear();
		ResetIdleTimer();
	}
}

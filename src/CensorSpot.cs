/*
 * Destroys its own object at Awake unless the BuildSettings on the BUILD_SETTINGS object has
 * censored set.
 */
using UnityEngine;

public class CensorSpot : MonoBehaviour {
	void Awake() {
		if(!GameObject.Find("BUILD_SETTINGS").GetComponent<BuildSettings>().censored) {
			Destroy(gameObject);
		}
	}
}

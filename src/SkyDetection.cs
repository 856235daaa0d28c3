using UnityEngine;

/// <summary>
/// On the player's look-up detector: looking up shows the sky objects.
/// </summary>
public class SkyDetection : MonoBehaviour {

	public GameObject[] skyObjects;

	public void ShowSkyObjects() {
		foreach(GameObject skyObject in skyObjects) {
			if(!skyObject.activeSelf) {
				skyObject.SetActive(true);
				Debug.Log("Sky object shown: " + skyObject.name);
			}
		}
	}
}

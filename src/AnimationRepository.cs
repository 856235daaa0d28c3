/*
 * At Awake, gathers this object's AnimateOrRandomTexture components and disables each, stopping
 * their Update calls.
 */
using UnityEngine;

public class AnimationRepository : MonoBehaviour {

	public AnimateOrRandomTexture[] AORT;
	
	void Awake () {
		AORT = gameObject.GetComponents<AnimateOrRandomTexture>();

		for(int i = 0; i < AORT.Length; i++) {
			AORT[i].enabled = false;
		}
	}
}

using UnityEngine;

/// <summary>
/// A networked sound: a play picks one of the clips at random, plays it here and, through this object's
/// PhotonView, plays the same clip on the other players' copies.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioCall : Photon.MonoBehaviour {

	public AudioClip[] clips;

	public void PlayRandomSoundOverNetwork() {
		int clipNum = Random.Range(0, clips.Length);
		PlayClip(clipNum);
		photonView.RPC("PlayClip", PhotonTargets.Others, clipNum);
	}

	[PunRPC]
	void PlayClip(int clipNum) {
		AudioSource source = GetComponent<AudioSource>();
		source.clip = clips[clipNum];
		source.Play();
	}
}

using UnityEngine;

/// <summary>
/// A set of clips for one kind of sound; each play picks one at random.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioCollection : MonoBehaviour {

	public AudioClip[] clips;

	public void RandomizeClip() {
		AudioSource source = GetComponent<AudioSource>();
		source.clip = clips[Random.Range(0, clips.Length)];
		source.Play();
	}
}

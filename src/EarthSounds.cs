using UnityEngine;
using System;

/// <summary>
/// The ambient sound of the earth. A mood telegram plays that mood's clip on the looping ambient source;
/// a player action or analysis plays a short random clip.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class EarthSounds : MonoBehaviour, IMessageable {

	[Serializable]
	public struct MoodSound {
		public ETypes.EmotionState emotionState;
		public AudioClip clip;
	}

	public MoodSound[] moodSounds;
	public AudioCollection actionSounds;
	private AudioSource ambient;

	void Awake() {
		ambient = GetComponent<AudioSource>();
	}

	public void OnMessage(MessageDispatcher.Telegram telegram) {
		foreach(MoodSound moodSound in moodSounds) {
			if(moodSound.emotionState == telegram.emotionState && telegram.emotionState != ETypes.EmotionState.NONE) {
				ambient.clip = moodSound.clip;
				ambient.loop = true;
				ambient.Play();
			}
		}

		if(telegram.playerAction != ETypes.PlayerAction.none || telegram.playerAnalysis != ETypes.PlayerAnalyses.none) {
			actionSounds.RandomizeClip();
		}
	}
}

/*
 * Hypnotized state: shows rain and clouds while current, and sends a hypnotized telegram with head
 * animation 12. The rain object depends on the platform.
 */
using UnityEngine;
using System.Collections;

public class State_Hypnotized : State {
	GameObject rain, clouds;

	protected override void Awake() {
		base.Awake();

		// On Android, uses the GearVR rain and destroys the other rain holder; on other platforms
		// it does the reverse, so only one rain setup stays in the scene.
		if(Application.platform == RuntimePlatform.Android) {
			rain = GameObject.Find("RainGearVR");
			Destroy(GameObject.Find("RainHolder"));
		} else {
			rain = GameObject.Find("Rain");
			Destroy(GameObject.Find("RainHolderGearVR"));
		}

		clouds = GameObject.Find("CloudHolder");
	}

	/// <summary>
	/// Both are hidden after Awake has already found them, since GameObject.Find skips inactive
	/// objects.
	/// </summary>
	void Start() {
		rain.SetActive(false);
		clouds.SetActive(false);
	}

	public override IEnumerator OnCurrentState() {
		MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram();
		telegram.emotionState = ETypes.EmotionState.hypnotized;

		rain.SetActive(true);
		clouds.SetActive(true);

		CommonActions(telegram, 12);

		while(isCurrentState) {
			yield return null;
		}
	}

	protected override void OnExit() {
		rain.SetActive(false);
		clouds.SetActive(false);
		base.OnExit();
	}
}

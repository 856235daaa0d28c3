/*
 * Baffled state: shows the SandStorm object while it is current, and sends a baffled telegram
 * through CommonActions with head animation 7.
 */
using UnityEngine;
using System.Collections;

public class State_Baffled : State {
	GameObject sandStorm;

	protected override void Awake() {
		base.Awake();

		// The object is found in Awake, before Start hides it, because GameObject.Find only finds
		// active objects.
		sandStorm = GameObject.Find("SandStorm");
	}

	void Start() {
		sandStorm.SetActive(false);
	}

	public override IEnumerator OnCurrentState() {
		MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram();
		telegram.emotionState = ETypes.EmotionState.baffled;

		CommonActions(telegram, 7);

		sandStorm.SetActive(true);

		while(isCurrentState){
			yield return null;
		}
	}

	/// <summary>
	/// Hides the storm before the base clears the flag.
	/// </summary>
	protected override void OnExit() {
		sandStorm.SetActive(false);
		base.OnExit();
	}
}

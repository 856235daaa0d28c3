/*
 * Itchy state: sends an itchy telegram with head animation 18, then activates the dust devil and
 * starts its random movement. On exit it only ends the movement.
 */
using UnityEngine;
using System.Collections;

public class State_Itchy : State {
	GameObject dustDevil;
	MovementRandom movementRandom;

	protected override void Awake() {
		base.Awake();
		dustDevil = GameObject.Find("DustDevilFullHolder");
	}

	void Start() {
		// The MovementRandom component is cached before the object is deactivated.
		movementRandom = dustDevil.GetComponent<MovementRandom>();
		dustDevil.SetActive(false);
	}

	public override IEnumerator OnCurrentState() {
		MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram();
		telegram.emotionState = ETypes.EmotionState.itchy;

		CommonActions(telegram, 18);

		dustDevil.SetActive(true);
		movementRandom.BeginMovement();

		while(isCurrentState) {
			yield return null;
		}
	}

	/// <summary>
	/// Only the movement is ended here; the dust devil object is not deactivated in this method.
	/// </summary>
	protected override void OnExit() {
		movementRandom.EndMovement();
		base.OnExit();
	}
}

/*
 * Fulfilled state: sends a fulfilled telegram with head animation 11. It plays the Flicker on
 * MonumentHolder into being on entry and out of being on exit. The running flicker coroutine is
 * kept in one field so each new one can stop the last.
 */
using UnityEngine;
using System.Collections;

public class State_Fulfilled : State {
	Flicker flicker;
	IEnumerator flickering;

	protected override void Awake() {
		base.Awake();

		flicker = GameObject.Find("MonumentHolder").GetComponent<Flicker>();
	}

	public override IEnumerator OnCurrentState() {
		MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram();
		telegram.emotionState = ETypes.EmotionState.fulfilled;

		CommonActions(telegram, 11);
		
		// Stops a fade-out left from an earlier exit, so two flickers never run at once.
		if(flickering != null) StopCoroutine(flickering);
		flickering = flicker.FlickerIntoBeing();
		StartCoroutine(flickering);

		while(isCurrentState) {
			yield return null;
		}
	}

	protected override void OnExit() {
		// Stops the fade-in and stores the fade-out in the same field, so the next entry can stop
		// it.
		StopCoroutine(flickering);
		flickering = flicker.FlickerOutOfBeing();
		StartCoroutine(flickering);
		base.OnExit();
	}
}

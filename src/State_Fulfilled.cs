using UnityEngine;
using System.Collections;

public class State_Fulfilled : State {
	Flicker flicker;

	protected override void Awake() {
		base.Awake();

		flicker = GameObject.Find("MonumentHolder").GetComponent<Flicker>();
	}

	public override IEnumerator OnCurrentState() {
		MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram();
		telegram.emotionState = ETypes.EmotionState.fulfilled;

		CommonActions(telegram, 11);
		
		StopCoroutine(flicker.FlickerOutOfBeing());
		// Both flicker coroutines run on this state component, not on the Flicker, so they stop if
		// this object is disabled.
		StartCoroutine(flicker.FlickerIntoBeing());

		while(isCurrentState) {
			yield return null;
		}
	}

	protected override void OnExit() {
		StopCoroutine(flicker.FlickerIntoBeing());
		StartCoroutine(flicker.FlickerOutOfBeing());
		base.OnExit();
	}
}

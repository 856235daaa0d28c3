/*
 * Transcendent state: sends a transcendent telegram through CommonActions with head animation 6,
 * and also to the Scotoma on ScotomaCam. After exit, it sends none to the Scotoma.
 */
using UnityEngine;
using System.Collections;

public class State_Transcendent : State {

	public override IEnumerator OnCurrentState() {
		MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram();
		telegram.emotionState = ETypes.EmotionState.transcendent;

		CommonActions(telegram, 6);

		MessageDispatcher.DispatchMessage(GameObject.Find("ScotomaCam").GetComponent<Scotoma>(), telegram);

		while(isCurrentState) {
			yield return null;
		}

		// Runs once the flag is cleared, so the Scotoma receives none after the state ends.
		telegram.emotionState = ETypes.EmotionState.none;
		MessageDispatcher.DispatchMessage(GameObject.Find("ScotomaCam").GetComponent<Scotoma>(), telegram);

		yield return null;
	}
}

/*
 * Curious state: on entry, sends a curious telegram through CommonActions with head animation 16,
 * then idles until exit.
 */
using UnityEngine;
using System.Collections;

public class State_Curious : State {

	public override IEnumerator OnCurrentState() {
		MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram();
		telegram.emotionState = ETypes.EmotionState.curious;

		CommonActions(telegram, 16);

		while(isCurrentState) {
			yield return null;
		}
	}
}

/*
 * Confused state: on entry, sends a confused telegram through CommonActions with head animation 9,
 * then idles until exit.
 */
using UnityEngine;
using System.Collections;

public class State_Confused : State {

	public override IEnumerator OnCurrentState() {
		MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram();
		telegram.emotionState = ETypes.EmotionState.confused;

		CommonActions(telegram, 9);

		while(isCurrentState) {
			yield return null;
		}
	}
}

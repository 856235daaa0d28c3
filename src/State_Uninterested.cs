/*
 * Uninterested state: on entry, sends an uninterested telegram through CommonActions with head
 * animation 3, then idles until exit.
 */
using UnityEngine;
using System.Collections;

public class State_Uninterested : State {

	public override IEnumerator OnCurrentState() {
		MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram();
		telegram.emotionState = ETypes.EmotionState.uninterested;

		CommonActions(telegram, 3);

		while(isCurrentState) {
			yield return null;
		}
	}
}

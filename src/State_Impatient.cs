/*
 * Impatient state: on entry, sends an impatient telegram through CommonActions with head animation
 * 17, then idles until exit.
 */
using UnityEngine;
using System.Collections;

public class State_Impatient : State {

	public override IEnumerator OnCurrentState() {
		MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram();
		telegram.emotionState = ETypes.EmotionState.impatient;

		CommonActions(telegram, 17);

		while(isCurrentState) {
			yield return null;
		}
	}
}

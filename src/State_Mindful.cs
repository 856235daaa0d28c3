/*
 * Mindful state: on entry, sends a mindful telegram through CommonActions with head animation 13,
 * then idles until exit.
 */
using UnityEngine;
using System.Collections;

public class State_Mindful : State {

	public override IEnumerator OnCurrentState() {
		MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram();
		telegram.emotionState = ETypes.EmotionState.mindful;

		CommonActions(telegram, 13);

		while(isCurrentState) {
			yield return null;
		}
	}
}

/*
 * Intrigued state: on entry, sends an intrigued telegram through CommonActions with head animation
 * 19, then idles until exit.
 */
using UnityEngine;
using System.Collections;

public class State_Intrigued : State {

	public override IEnumerator OnCurrentState() {
		MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram();
		telegram.emotionState = ETypes.EmotionState.intrigued;

		CommonActions(telegram, 19);

		while(isCurrentState) {
			yield return null;
		}
	}
}

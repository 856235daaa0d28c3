/*
 * Interested state: sends an interested telegram, but CommonActions refuses head animation 0, so
 * the head animation is left unchanged.
 */
using UnityEngine;
using System.Collections;

public class State_Interested : State {

	public override IEnumerator OnCurrentState() {
		MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram();
		telegram.emotionState = ETypes.EmotionState.interested;

		CommonActions(telegram, 0);

		while(isCurrentState) {
			yield return null;
		}
	}
}

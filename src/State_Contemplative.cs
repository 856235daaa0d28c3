/*
 * Contemplative state: on entry, sends a contemplative telegram through CommonActions with head
 * animation 4, then idles until exit.
 */
using UnityEngine;
using System.Collections;

public class State_Contemplative : State {

	public override IEnumerator OnCurrentState() {
		MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram();

		telegram.emotionState = ETypes.EmotionState.contemplative;

		CommonActions(telegram, 4);

		while(isCurrentState) {
			yield return null;
		}
	}
}

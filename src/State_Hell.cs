using UnityEngine;
using System.Collections;

public class State_Hell : State {

	public override IEnumerator OnCurrentState() {
		MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram();
		telegram.emotionState = ETypes.EmotionState.hell;

		CommonActions(telegram, 5);

		while(isCurrentState) {
			yield return null;
		}
	}
}

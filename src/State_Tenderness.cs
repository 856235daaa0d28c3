using UnityEngine;
using System.Collections;

public class State_Tenderness : State {

	public override IEnumerator OnCurrentState() {
		MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram();
		telegram.emotionState = ETypes.EmotionState.tenderness;

		CommonActions(telegram, 15);

		while(isCurrentState) {
			yield return null;
		}
	}
}

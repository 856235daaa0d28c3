/*
 * Bored state: sends a bored telegram with head animation 1, asks the ProceduralGrid to place one
 * random animal, then waits until exit.
 */
using UnityEngine;
using System.Collections;

public class State_Bored : State {

	public override IEnumerator OnCurrentState() {
		MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram();
		telegram.emotionState = ETypes.EmotionState.bored;

		CommonActions(telegram, 1);
		//spawn an animal
		GameObject.Find("ProceduralGrid").GetComponent<RandomObjectDistribution>().PlaceNewObject(ETypes.EnvObjType.animal, ETypes.AddEnvObjBy.random, 0);

		while(isCurrentState) {
			yield return null;
		}
	}
}

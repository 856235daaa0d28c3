/*
 * Overstimulated state: sends an overstimulated telegram with head animation 2. It then picks one
 * envScatter object at random and sends it a selfDestruct telegram.
 */
using UnityEngine;
using System.Collections;

public class State_Overstimulated : State {

	public override IEnumerator OnCurrentState() {
		MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram();
		telegram.emotionState = ETypes.EmotionState.overstimulated;

		CommonActions(telegram, 2);

		GameObject[] scatterObjects = GameObject.FindGameObjectsWithTag("envScatter");
		// The upper bound is exclusive for integers: with 5 objects, choice is 0 to 4.
		int choice = Random.Range(0, scatterObjects.Length);

		// Reuses the same telegram, now changed to selfDestruct, after CommonActions has already
		// sent it.
		telegram.emotionState = ETypes.EmotionState.selfDestruct;
		print("sending a message to destroy "+scatterObjects[choice].name);
		MessageDispatcher.DispatchMessage(scatterObjects[choice].GetComponent<EnvironmentAsset>(), telegram);


		while(isCurrentState) {
			yield return null;
		}
	}
}

using UnityEngine;

/// <summary>
/// The intro camera, shown until the local player is loaded.
/// </summary>
public class IntroScript : MonoBehaviour, IMessageable {

	public void OnMessage(MessageDispatcher.Telegram telegram) {
		if(telegram.genMsg == ETypes.GeneralMessage.playerLoaded) {
			GetComponent<Camera>().enabled = false;
			Debug.Log("Intro ended");
		}
	}
}

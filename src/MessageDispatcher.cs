using UnityEngine;
using System.Collections;

/// <summary>
/// Hands telegrams to IMessageable scripts, directly, through their GameObject, by tag or after a delay.
/// A null or destroyed receiver is skipped.
/// </summary>
public class MessageDispatcher {

	public static MessageDispatcher instance = new MessageDispatcher();

	public class Telegram {
		public ETypes.EmotionState emotionState;
		public ETypes.GeneralMessage genMsg;
		public ETypes.PlayerAction playerAction;
		public ETypes.PlayerAnalyses playerAnalysis;
		public ETypes.ScotomaState scotomaState;
		public int value;
		public DrawingObserver.LastDrawing lastDrawing;
		public GameObject referenceObject;
		public GameObject SendingGameObject;
	}

	// every IMessageable component on the object gets the telegram
	public static void DispatchMessage(GameObject receiver, Telegram telegram) {
		if(receiver == null)
			return;
		foreach(IMessageable messageable in receiver.GetComponents<IMessageable>()) {
			DispatchMessage(messageable, telegram);
		}
	}

	public static void DispatchMessage(IMessageable receiver, Telegram telegram) {
		if(receiver == null || (receiver is Object && (Object)receiver == null))
			return;
		receiver.OnMessage(telegram);
	}

	public static void DispatchMessage(GameObject receiver, ETypes.GeneralMessage genMsg) {
		Telegram telegram = new Telegram();
		telegram.genMsg = genMsg;
		DispatchMessage(receiver, telegram);
	}

	public static void MessageObjectsWithTag(string tag, Telegram telegram) {
		foreach(GameObject receiver in GameObject.FindGameObjectsWithTag(tag)) {
			DispatchMessage(receiver, telegram);
		}
	}

	public static IEnumerator DispatchMessageDelayed(GameObject receiver, Telegram telegram, float seconds) {
		yield return new WaitForSeconds(seconds);
		DispatchMessage(receiver, telegram);
	}
}

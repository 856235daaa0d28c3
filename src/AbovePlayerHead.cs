using UnityEngine;

/// <summary>
/// The mood indicator above the player's head. Setting CurrentAnim shows that frame on the indicator.
/// </summary>
public class AbovePlayerHead : MonoBehaviour {

	public AnimateOrRandomTexture indicator;		// set to OneSpecificFrame
	private int currentAnim = 3;					// uninterested's frame

	public int CurrentAnim {
		get { return currentAnim; }
		set {
			currentAnim = value;
			MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram();
			telegram.value = value;
			MessageDispatcher.DispatchMessage(indicator, telegram);
		}
	}
}

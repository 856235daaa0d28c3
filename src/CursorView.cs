using UnityEngine;
using System.Collections;

/// <summary>
/// The gaze cursor: a focus mark while an object is in focus, and the breath marks (in, out, or X when a
/// breath is refused) for the rest of the sound that goes with them.
/// </summary>
public class CursorView : MonoBehaviour, IMessageable {

	public GameObject focusMark, xMark, breatheInMark, breatheOutMark;

	public void OnMessage(MessageDispatcher.Telegram telegram) {
		if(telegram.playerAction == ETypes.PlayerAction.focusONobject) {
			focusMark.SetActive(true);
		} else if(telegram.playerAction == ETypes.PlayerAction.focusOFFobject) {
			focusMark.SetActive(false);
		}
	}

	public void ShowX(AudioSource source) {
		Show(xMark, source);
	}

	public void ShowBreatheIn(AudioSource source) {
		Show(breatheInMark, source);
	}

	public void ShowBreatheOut(AudioSource source) {
		Show(breatheOutMark, source);
	}

	void Show(GameObject mark, AudioSource source) {
		if(!mark.activeSelf) {
			StartCoroutine(ShowWhilePlaying(mark, source));
		}
	}

	IEnumerator ShowWhilePlaying(GameObject mark, AudioSource source) {
		mark.SetActive(true);
		while(source.isPlaying) {
			yield return null;
		}
		mark.SetActive(false);
	}
}

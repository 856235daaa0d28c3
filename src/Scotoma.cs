using UnityEngine;
using System.Collections;

/// <summary>
/// The blind spot in the view. Transcendent grows it; once it is at full size the frog hole is told
/// (maxSize) and rises. A telegram with none shrinks it again and tells the hole minSize.
/// </summary>
public class Scotoma : MonoBehaviour, IMessageable {

	public Transform scotoma;				// the mark in front of the camera, scaled with the size
	public GameObject frogHole;
	public float maxScale = 1f;
	public float growSpeed = 0.2f;			// of the full size per second
	private float size;

	void Start() {
		scotoma.localScale = Vector3.zero;
	}

	public void OnMessage(MessageDispatcher.Telegram telegram) {
		if(telegram.emotionState == ETypes.EmotionState.transcendent) {
			StopAllCoroutines();
			StartCoroutine(Resize(1f, ETypes.ScotomaState.maxSize));
		} else if(telegram.emotionState == ETypes.EmotionState.none) {
			StopAllCoroutines();
			StartCoroutine(Resize(0f, ETypes.ScotomaState.minSize));
		}
	}

	IEnumerator Resize(float targetSize, ETypes.ScotomaState reached) {
		while(size != targetSize) {
			float step = growSpeed * Time.deltaTime;
			size = targetSize > size ? Mathf.Min(size + step, targetSize) : Mathf.Max(size - step, targetSize);
			scotoma.localScale = Vector3.one * size * maxScale;
			yield return null;
		}
		MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram();
		telegram.scotomaState = reached;
		MessageDispatcher.DispatchMessage(frogHole, telegram);
	}
}

/*
 * Turns the judgments of the last drawing into small numeric codes and sends each one to its own
 * feedback object. OnMessage only stores the LastDrawing carried by an incoming telegram, and
 * GiveFeedback reads that stored value, so a telegram must arrive before GiveFeedback runs.
 * GiveFeedback maps each judgment to 0, 1 or 2 (confidence to 0 or 1), dispatches it, and then
 * starts a countdown that deactivates this object after timeOnScreen seconds.
 */
using UnityEngine;
using System.Collections;

public class DrawingFeedback : MonoBehaviour, IMessageable {

	/// <summary>
	/// Holds whatever the latest telegram carried, and is overwritten by each new one.
	/// </summary>
	DrawingObserver.LastDrawing lastDrawing;
	[SerializeField]
	private float timeOnScreen = 2.0f;

	/// <summary>
	/// One target per judgment. Each receives a telegram whose value field holds the code for that
	/// judgment.
	/// </summary>
	[SerializeField]
	private GameObject drawingLength, timeLength, curviness, confidence, repetitiveness, size, speed;

	void Awake() {
	}

	public void OnMessage(MessageDispatcher.Telegram telegram) {
		lastDrawing = telegram.lastDrawing;
	}

	void GiveFeedback() {
		#region lengthiness
		// One telegram is reused for all seven dispatches, and only its value is rewritten before
		// each send.
		MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram();
		if(lastDrawing.lineLengthJudgment == ETypes.Lengthiness.shortish) {
			telegram.value = 0;
		} else if(lastDrawing.lineLengthJudgment == ETypes.Lengthiness.longish) {
			telegram.value = 1;
		} else {
			// Any judgment other than shortish or longish falls through to 2. The time, curve,
			// repetition, size and speed blocks below follow the same pattern.
			telegram.value = 2;
		}

		MessageDispatcher.DispatchMessage(drawingLength, telegram);
		
		
		if(lastDrawing.timeSpentJudgment == ETypes.Lengthiness.shortish) {
			telegram.value = 0;
		} else if(lastDrawing.timeSpentJudgment == ETypes.Lengthiness.longish) {
			telegram.value = 1;
		} else {
			telegram.value = 2;
		}

		MessageDispatcher.DispatchMessage(timeLength, telegram);
		#endregion

		#region curviness
		if(lastDrawing.curveJudgment == ETypes.GenericJudgment.low) {
			telegram.value = 0;
		} else if(lastDrawing.curveJudgment == ETypes.GenericJudgment.high) {
			telegram.value = 1;
		} else {
			telegram.value = 2;
		}
		MessageDispatcher.DispatchMessage(curviness, telegram);
		#endregion

		#region confidence
		// Confidence has only two codes: 0 when not hesitant, 1 when hesitant.
		if(!lastDrawing.hesitant) {
			telegram.value = 0;
		} else {
			telegram.value = 1;
		}
		MessageDispatcher.DispatchMessage(confidence, telegram);
		#endregion

		#region repetitiveness
		if(lastDrawing.repetitionJudgment == ETypes.GenericJudgment.low) {
			telegram.value = 0;
		} else if(lastDrawing.repetitionJudgment == ETypes.GenericJudgment.high) {
			telegram.value = 1;
		} else {
			telegram.value = 2;
		}
		MessageDispatcher.DispatchMessage(repetitiveness, telegram);
		#endregion

		#region size
		if(lastDrawing.drawingSizeJudgment == ETypes.Size.small) {
			telegram.value = 0;
		} else if(lastDrawing.drawingSizeJudgment == ETypes.Size.large) {
			telegram.value = 1;
		} else {
			telegram.value = 2;
		}
		MessageDispatcher.DispatchMessage(size, telegram);
		#endregion

		#region speed
		if(lastDrawing.speedJudgment == ETypes.Speediness.slow) {
			telegram.value = 0;
		} else if(lastDrawing.speedJudgment == ETypes.Speediness.fast) {
			telegram.value = 1;
		} else {
			telegram.value = 2;
		}

		MessageDispatcher.DispatchMessage(speed, telegram);
		#endregion

		// Runs after all seven dispatches, so every feedback object has its code before the
		// countdown starts.
		StartCoroutine(DeactivationCountdown());
	}

	IEnumerator DeactivationCountdown() {
		// With the default of 2.0, the feedback stays on screen for two seconds after
		// GiveFeedback.
		yield return new WaitForSeconds(timeOnScreen);
		gameObject.SetActive(false);
	}
}

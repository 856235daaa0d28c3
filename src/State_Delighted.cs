/*
 * Delighted state: turns on clouds and rain sheets, plays the rain sheets' audio, and raises the
 * water. It also sends a delighted telegram with head animation 10. On exit it hides the clouds
 * and rain and lowers the water rather than hiding it.
 */
using UnityEngine;
using System.Collections;

public class State_Delighted : State {
	GameObject clouds, rainSheets, water;
	RiseUp waterRise;

	protected override void Awake() {
		base.Awake();

		// Found in Awake while the objects are still active, because Start deactivates the clouds
		// and rain, and GameObject.Find cannot see inactive objects.
		clouds = GameObject.Find("CloudHolder");
		rainSheets = GameObject.Find("RainSheetsHolder");
		water = GameObject.Find("WaterHolder");
	}

	void Start() {
		// Caches the RiseUp component and resets it so the water starts from its base position.
		waterRise = water.gameObject.GetComponent<RiseUp>();
		waterRise.Reset();
		
		clouds.SetActive(false);
		rainSheets.SetActive(false);
	}

	public override IEnumerator OnCurrentState() {
		MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram();
		telegram.emotionState = ETypes.EmotionState.delighted;

		clouds.SetActive(true);

		rainSheets.SetActive(true);
		rainSheets.GetComponent<AudioSource>().Play();

		water.SetActive(true);
		waterRise.BeginRise();

		CommonActions(telegram, 10);

		while(isCurrentState) {
			yield return null;
		}
	}

	protected override void OnExit() {
		clouds.SetActive(false);
		rainSheets.SetActive(false);

		// The water object stays active so that the lowering can play out.
		waterRise.BeginLowering();

		base.OnExit();
	}
}

/*
 * Rapt state: sends a rapt telegram with head animation 14, and raises the mounds on entry and
 * lowers them on exit.
 */
using UnityEngine;
using System.Collections;

public class State_Rapt : State {
	GameObject mounds;
	RiseUp moundRise;

	protected override void Awake() {
		base.Awake();

		mounds = GameObject.Find("MoundHolder");
	}

	void Start() {
		moundRise = mounds.GetComponent<RiseUp>();
		moundRise.Reset();
	}

	public override IEnumerator OnCurrentState() {
		MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram();
		telegram.emotionState = ETypes.EmotionState.rapt;

		CommonActions(telegram, 14);

		mounds.SetActive(true);
		moundRise.BeginRise();

		// Unlike the other states, this coroutine ends after one frame. Exit still works, because
		// OnExit is driven by the message and not by this loop.
		yield return null;
	}

	protected override void OnExit() {
		moundRise.BeginLowering();

		base.OnExit();
	}
}

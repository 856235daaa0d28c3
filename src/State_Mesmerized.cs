/*
 * Mesmerized state: shows the red sheets and red clouds, plays the red audio, and raises the red
 * fluid. It also sends a mesmerized telegram with head animation 8. On exit it hides the sheets
 * and clouds and lowers the fluid.
 */
using UnityEngine;
using System.Collections;

public class State_Mesmerized : State {
	GameObject redSheets;
	AudioSource redAudio;
	GameObject redClouds;
	GameObject redFluid;
	RiseUp redFluidRise;

	protected override void Awake() {
		base.Awake();

		redClouds = GameObject.Find("RedCloudHolder");
		redSheets = GameObject.Find("RedSheetsHolder");
		// The audio comes from the single RedSheet00 object, not from the holder.
		redAudio = GameObject.Find("RedSheet00").GetComponent<AudioSource>();
		redFluid = GameObject.Find("RedFluidHolder");
	}

	/// <summary>
	/// The RiseUp is reset and the sheets and clouds are hidden only after Awake has found them
	/// while they were active.
	/// </summary>
	void Start() {
		redFluidRise = redFluid.gameObject.GetComponent<RiseUp>();
		redFluidRise.Reset();

		redSheets.SetActive(false);
		redClouds.SetActive(false);
	}

	public override IEnumerator OnCurrentState() {
		MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram();
		telegram.emotionState = ETypes.EmotionState.mesmerized;

		redSheets.SetActive(true);
		redAudio.Play();
		redClouds.SetActive(true);

		redFluid.SetActive(true);
		redFluidRise.BeginRise();

		CommonActions(telegram, 8);

		while(isCurrentState) {
			yield return null;
		}
	}

	protected override void OnExit() {
		redSheets.SetActive(false);
		redClouds.SetActive(false);

		// The fluid stays active so that its lowering can run.
		redFluidRise.BeginLowering();

		base.OnExit();
	}
}

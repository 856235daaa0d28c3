using UnityEngine;

/// <summary>
/// The instruction panels for each platform. Showing one puts the player in the instructions state;
/// hiding it returns the player to the previous state.
/// </summary>
public class Instructions : MonoBehaviour {

	public GameObject instructionsPC, instructionsRift, instructionsGearVR;

	public void ShowInstructionsPC() {
		Show(instructionsPC, "PC");
	}

	public void ShowInstructionsRift() {
		Show(instructionsRift, "Rift");
	}

	public void ShowInstructionsGearVR() {
		Show(instructionsGearVR, "GearVR");
	}

	void Show(GameObject panel, string platform) {
		panel.SetActive(true);
		PlayerScript.playerState = ETypes.PlayerState.instructions;
		Debug.Log("Instructions shown: " + platform);
	}

	public void HideInstructions() {
		instructionsPC.SetActive(false);
		instructionsRift.SetActive(false);
		instructionsGearVR.SetActive(false);
		PlayerScript.playerState = PlayerScript.previousPlayerState;
		Debug.Log("Instructions hidden");
	}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// The start of the game: connects, joins a random room or creates one when none is found, makes this
/// client's GameMessenger and, once the terrain is built, the local player.
/// </summary>
public class MultiplayerScript : Photon.MonoBehaviour {

	public static bool createdRoom;
	[SerializeField] string gameVersion = "1.0";

	void Start() {
		PhotonNetwork.ConnectUsingSettings(gameVersion);
	}

	void OnConnectedToMaster() {
		PhotonNetwork.JoinRandomRoom();
	}

	void OnPhotonRandomJoinFailed() {
		Debug.Log("No room found, creating one");
		PhotonNetwork.CreateRoom(null);
	}

	void OnCreatedRoom() {
		createdRoom = true;
	}

	void OnJoinedRoom() {
		Debug.Log("Joined room as player " + PhotonNetwork.player.ID);
		// UpdateName finds this client's messenger by name
		PhotonNetwork.Instantiate("GameMessenger", Vector3.zero, Quaternion.identity, 0).name = "GameMessenger";
		StartCoroutine(SpawnPlayer());
	}

	IEnumerator SpawnPlayer() {
		while(!GenerateTerrain.finishedGenerating) {
			yield return null;
		}
		GameObject player = PhotonNetwork.Instantiate("Player", GenerateTerrain.instance.PlayerSpawnPoint(), Quaternion.identity, 0);
		// set before the player's Start runs
		PlayerScript playerScript = player.GetComponent<PlayerScript>();
		playerScript.isControllable = true;
		playerScript.environmentAI = GameObject.Find("ProceduralGrid").GetComponent<EnvironmentAI>();
		GameManager.localPlayer = player;
		playerScript.StartCoroutine(playerScript.XBoxControls());
	}
}

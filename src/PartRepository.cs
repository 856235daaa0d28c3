using UnityEngine;

/// <summary>
/// Clears what a player who left still has in the scene: every object whose PhotonView that player owns.
/// </summary>
public class PartRepository : MonoBehaviour {

	public void DisconnectAction(int playerID) {
		foreach(PhotonView view in FindObjectsOfType<PhotonView>()) {
			if(view.ownerId == playerID) {
				Destroy(view.gameObject);
			}
		}
	}
}

using UnityEngine;

/// <summary>
/// The scene's game manager. localPlayer is the local player's object, set when that player is made.
/// </summary>
public class GameManager : MonoBehaviour {

	public static GameManager instance;
	public static GameObject localPlayer;

	void Awake() {
		instance = this;
	}
}

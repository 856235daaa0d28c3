/*
 * Keeps a serialized FrogHole reference and an empty EndAnimTriggered hook.
 */
using UnityEngine;

public class FrogHoleAnimEvent : MonoBehaviour {

	[SerializeField]
	private FrogHole myFrogHole;

	public void EndAnimTriggered(){
	}
}

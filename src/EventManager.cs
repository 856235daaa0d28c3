using UnityEngine;

/// <summary>
/// One shared tick: eventHandler is raised once in every Update for the scripts subscribed to it.
/// </summary>
public class EventManager : MonoBehaviour {

	public delegate void EventHandler();
	public event EventHandler eventHandler;

	void Update() {
		if(eventHandler != null) {
			eventHandler();
		}
	}
}

/*
 * Base class for one mood state of the environment. Awake starts a coroutine that waits for the
 * scene's EnvironmentStates object and GameManager.localPlayer before it caches them and a few
 * other scene objects. OnMessage turns OnEnter and OnExit telegrams into OnEnter and OnExit.
 * OnEnter sets the current flag and starts the subclass's OnCurrentState coroutine, which in most
 * subclasses calls CommonActions and then loops while isCurrentState is true. Subclasses override
 * OnExit to undo their effects and then call the base version.
 */
using UnityEngine;
using System.Collections;

public abstract class State : MonoBehaviour, IMessageable {

	/// <summary>
	/// Shared by the public field and the IsCurrentState property, and read by each subclass's
	/// OnCurrentState loop to know when to stop.
	/// </summary>
	public bool isCurrentState;
	protected GameObject hallucination, localPlayer, earthSound, environmentState;

	public bool IsCurrentState{
		get { return isCurrentState; }
		set { isCurrentState = value; }
	}

	protected virtual void Awake() {
		StartCoroutine(InitializeGameSpecificVariables());
	}

	/// <summary>
	/// Polls once per frame. Until each object is found, its reference stays null, and
	/// CommonActions skips the null ones.
	/// </summary>
	IEnumerator InitializeGameSpecificVariables() {
		while(GameObject.Find("EnvironmentStates") == null) {
			yield return new WaitForEndOfFrame();
		}
		earthSound = GameObject.Find("Earthsound");
		environmentState = GameObject.Find("EnvironmentStates");

		while(GameManager.localPlayer == null) {
			yield return new WaitForEndOfFrame();
		}
		localPlayer = GameManager.localPlayer;

		// Looked up once with no waiting, so it can stay null if the object does not exist at this
		// point.
		hallucination = GameObject.Find("hallucination");

		yield return null;
	}

	/// <summary>
	/// Broadcasts the telegram to every object tagged envScatter, unstable or massive, then to the
	/// cached hallucination, earth sound and environment state objects. It also sets the head
	/// animation of the local player to aboveHead.
	/// </summary>
	protected void CommonActions(MessageDispatcher.Telegram telegram, int aboveHead) {
		MessageDispatcher.MessageObjectsWithTag("envScatter", telegram);
		MessageDispatcher.MessageObjectsWithTag("unstable", telegram);
		MessageDispatcher.MessageObjectsWithTag("massive", telegram);

		if(hallucination != null) {
			MessageDispatcher.DispatchMessage(hallucination.GetComponent<Hallucinations>(), telegram);
		}

		// Each check logs and stops at the first failure. The animation is set only when all of
		// them pass. For example, aboveHead 7 with a current animation of 3 gives 7, while
		// aboveHead 0, or a current animation of 0, leaves it unchanged.
		if(localPlayer != null) {
			if(GameManager.localPlayer == null) {
				Debug.Log("localPlayer is null");
			} else if(localPlayer.GetComponent<PlayerScript>() == null) {
				Debug.Log("localPlayer has no PlayerScript");
			} else if(localPlayer.GetComponent<PlayerScript>().abovePlayerHead == null) {
				Debug.Log("localPlayer's abovePlayerHead doesn't reference anything");
			} else if(localPlayer.GetComponent<PlayerScript>().abovePlayerHead.CurrentAnim == 0) {
				Debug.Log("currentAnim variable attached to playerHead is 0");
			} else if(aboveHead == 0) {
				Debug.Log("0 was passed through the aboveHead parameter");
			} else {
				localPlayer.GetComponent<PlayerScript>().abovePlayerHead.CurrentAnim = aboveHead;
			}
		}

		if(earthSound != null) {
			MessageDispatcher.DispatchMessage(earthSound.GetComponent<EarthSounds>(), telegram);
		}

		if(environmentState != null) {
			MessageDispatcher.DispatchMessage(environmentState, telegram);
		}
	}

	/// <summary>
	/// The coroutine starts only here, so a state that never receives OnEnter never runs its
	/// OnCurrentState.
	/// </summary>
	protected void OnEnter() {
		isCurrentState = true;
		StartCoroutine(OnCurrentState());
	}

	/// <summary>
	/// Clearing the flag ends the while loop in the subclass coroutine on its next frame.
	/// </summary>
	protected virtual void OnExit() {
		isCurrentState = false;
	}

	public void OnMessage(MessageDispatcher.Telegram telegram) {
		if(telegram.genMsg == ETypes.GeneralMessage.OnEnter) {
			OnEnter();
		} else if(telegram.genMsg == ETypes.GeneralMessage.OnExit) {
			OnExit();
		}
	}

	/// <summary>
	/// Runs as a coroutine from OnEnter, and is expected to keep running while isCurrentState is
	/// true.
	/// </summary>
	abstract public IEnumerator OnCurrentState();
}

/*
 * Switches between state objects by messages. Assigning CurrentState sends OnExit to
 * previousState, if there is one, and then OnEnter to the new state. previousState is public and
 * is assigned by the switching methods before the new current state is set.
 */
using UnityEngine;

public abstract class StateMachine : VariableExtension {
	public GameObject defaultState;
	GameObject currentState;

	public GameObject CurrentState {
		get{ return currentState; }
		set {
			currentState = value;
			StartCurrentState();
		}
	}

	virtual public void start() {
		// When previousState is still null, only OnEnter is sent to the default state.
		CurrentState = defaultState;
	}

	/// <summary>
	/// previousState must be assigned before CurrentState. Otherwise the setter would send OnExit
	/// to a stale previous state rather than the one being left.
	/// </summary>
	virtual public void ChangeState(GameObject stateName) {
		previousState = CurrentState;
		CurrentState = stateName;
		// Sets a static flag on SendEnvironmentInfo on each ChangeState, but not on
		// ReturnToPreviousState.
		SendEnvironmentInfo.newAIState = true;
	}

	public void ReturnToPreviousState() {
		// As in ChangeState, previousState is set first, so the state being left gets its OnExit.
		var temp = previousState;
		previousState = CurrentState;
		CurrentState = temp;
	}

	public void StartCurrentState() {
		if(previousState != null) {
			MessageDispatcher.DispatchMessage(previousState, ETypes.GeneralMessage.OnExit);
		}

		MessageDispatcher.DispatchMessage(currentState, ETypes.GeneralMessage.OnEnter);
	}

	public GameObject previousState;
	public float moodChangeDelay;
}

using UnityEngine;

/// <summary>
/// Passes the body's flags to the model's Animator every frame, each under its own name.
/// </summary>
[RequireComponent(typeof(Animator))]
public class PlayerAnimate : MonoBehaviour {

	public bool isControllable;
	public bool leftHandClose, rightHandClose;
	public bool LeftLegStretch, RightLegStretch;
	public ETypes.TorsoState torsoState;
	private Animator anim;

	void Awake() {
		anim = GetComponent<Animator>();
	}

	void Update() {
		anim.SetBool("isControllable", isControllable);
		anim.SetBool("leftHandClose", leftHandClose);
		anim.SetBool("rightHandClose", rightHandClose);
		anim.SetBool("LeftLegStretch", LeftLegStretch);
		anim.SetBool("RightLegStretch", RightLegStretch);
		anim.SetInteger("torsoState", (int)torsoState);
	}
}

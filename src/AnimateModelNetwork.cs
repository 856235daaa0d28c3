using UnityEngine;

[RequireComponent( typeof(Animator) )]
public class AnimateModelNetwork : Photon.MonoBehaviour {
	
	private Animator anim;
	
	private string animName;
	private string prevAnimName;
	private bool isNewName = false;

	public bool endPreviousAnimationOnNew = true;

	void Awake (){
		anim = GetComponent<Animator>();
	}
	
	public string AnimName {
		get { 
			return animName; 
		}
		set {
			// A repeated name is ignored, so prevAnimName never equals animName after a change.
			if(value == animName) {
				return;
			}
			prevAnimName = animName;
			animName = value;
			isNewName = true;
			ChangeAnimation(animName);
		}
	}

	/// <summary>
	/// Each name is an Animator float parameter: 1 for the new one, and 0 for the previous one when
	/// endPreviousAnimationOnNew is set.
	/// </summary>
	public void ChangeAnimation(string animName) {
		anim.SetFloat(animName, 1f);
		if(endPreviousAnimationOnNew) {
			anim.SetFloat(prevAnimName, 0f);
		}
	}
	
	/// <summary>
	/// The writer sends only after a change. The reader sets it through AnimName, so the remote
	/// copy changes animation too.
	/// </summary>
	void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info) {
		if (stream.isWriting) {
			if (isNewName) {
				stream.SendNext(animName);
				isNewName = false;
			}
		} else {
			AnimName = (string)stream.ReceiveNext();
		}
	}
}

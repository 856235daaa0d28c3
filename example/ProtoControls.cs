// Scene "proto" and the Player prefab: the parts that the other controls (looking up) and the small parts use.
using UnityEngine;

public static partial class Game
{
	static void BuildControls()
	{
		Add<VRCamDebug>(GameObject.Find("PlayerCam"));
	}

	/// <summary>In the Player prefab: the model's head, whose view spot pushes its pose onto CameraPos (on the owner's copy),
	/// and the sky objects, each showing one random frame.</summary>
	static void ControlParts(GameObject p)
	{
		GameObject head = Obj("Head", p.transform.Find("PlayerModel"), pos: new Vector3(0, 1.2f, 0));
		Add<HeadAnimation>(head);
		GameObject spot = Obj("ViewSpot", head.transform);
		Add<MirrorMovement>(spot, m => { m.otherObject = p.transform.Find("CameraPos"); m.reverseMirror = true; m.enabled = false; });
		Add<ViewSpotForHeadAnimation>(spot);
		foreach (GameObject sky in p.transform.Find("LookUpDetector").GetComponent<SkyDetection>().skyObjects)
		{
			Quad(sky, sky.name);
			Add<AnimateOrRandomTexture>(sky, a => { a.OneRandomFrame = true; a.MyTexture = Texs(sky.name + "_", 4); });
		}
	}
}

/// <summary>Stands in for the model's look-up clip that Unity's Animator plays: the head tilts up while the player looks up, and back down after.</summary>
public class HeadAnimation : MonoBehaviour
{
	float pitch;

	void Update()
	{
		pitch = Mathf.Clamp(pitch + (PlayerScript.playerState == ETypes.PlayerState.lookingUp ? -140 : 140) * Time.deltaTime, -70, 0);
		transform.localEulerAngles = new Vector3(pitch, 0, 0);
	}
}

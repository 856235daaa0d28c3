/*
 * Enumerations shared by the scripts, held as nested types of a class that has no members of its
 * own. A Telegram field of one of these types starts at member zero, so a telegram carries only
 * what its sender set. Member order matters wherever an enum is turned into an int.
 */
using UnityEngine;
using System.Collections;

// The enums shared by the scripts. Where a field starts out at its enum's default, the first member is the one the code expects there.
public class ETypes {

	/// <summary>
	/// NONE and none are separate members. EarthSounds ignores NONE, which a telegram holds when it
	/// sets no mood, while Scotoma shrinks on none. uninterested is 3, the frame that
	/// AbovePlayerHead starts on.
	/// </summary>
	public enum EmotionState { NONE, none, neutral, uninterested, interested, bored, overstimulated, contemplative, transcendent, hell,
		baffled, confused, curious, delighted, fulfilled, hypnotized, impatient, intrigued, itchy, mesmerized, mindful, rapt, tenderness, selfDestruct }

	public enum GeneralMessage { NONE, OnEnter, OnExit, debugLog, newPlayer, playerLoaded }

	public enum PlayerAction { none, breatheIn, breatheOut, handUpLeft, handMidLeft, handDownLeft, handUpRight, handMidRight, handDownRight,
		fistSqueezeLeft, fistOpenLeft, fistSqueezeRight, fistOpenRight, crossLegLeft, crossLegRight, stretchLegLeft, stretchLegRight,
		lieBack, lieLeft, lieRight, sitUp, focusONobject, focusOFFobject, objectSelected, objectDeselected, goBack }

	public enum PlayerAnalyses { none, armsUp, armsMid, armsDown, armsDivergent, armsUpDown3x, legsCrossed, legsStretched, legsLyingDown, legsDivergent,
		handsOpen, handsClosed, handsDivergent, breathe10Sec }

	public enum DrawJudgment { none, big, small, curvy, straight, fast, slow, hesitant, longDrawing, shortDrawing, longTime, shortTime, repetitive, unique }

	public enum GenericJudgment { average, low, high }
	public enum Lengthiness { average, shortish, longish }
	public enum Size { average, small, large }
	public enum Speediness { average, slow, fast }

	public enum DrawState { paused, drawing }
	public enum BreathState { outBreath, inBreath }

	public enum EnvObjectCamState { off, plantMask, enterInterior, exitInterior }
	public enum EnvObjType { building, animal }
	public enum AddEnvObjBy { random, specific, increment }

	/// <summary>
	/// HeadAnimation tilts the head up only while the state is lookingUp. Instructions sets
	/// instructions here and later restores previousPlayerState.
	/// </summary>
	public enum PlayerState { normal, instructions, interior, lookingUp, calibrating }
	public enum ArmState { mid, up, down, divergent }
	public enum LegState { crossed, stretched, lyingDown, divergent }
	public enum HandState { open, closed, divergent }
	/// <summary>
	/// PlayerAnimate passes this to the Animator as an int, so the order counts: neutral 0, sitUp
	/// 1, lieBack 2, lieLeft 3, lieRight 4.
	/// </summary>
	public enum TorsoState { neutral, sitUp, lieBack, lieLeft, lieRight }
	public enum StickState { center, left, right }
	public enum GazeState { averted, oneWay, twoWay }
	public enum ScotomaState { none, maxSize, minSize }
}

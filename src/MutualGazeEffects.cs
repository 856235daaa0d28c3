/*
 * Plays the audio and visuals for each gaze state that MutualGaze enters. OneWayGaze and
 * TwoWayGaze play a clip, move a visual between the two players and enable the repository
 * animation whose emotion matches the other player's; EndOneWay and EndTwoWay turn them off.
 * MutualAction spawns a networked object named after the emotion at the position last stored by
 * either gaze method, and records each player in the other's OPWMO so they skip gazing at each
 * other while it exists. A serialized debug switch can replace the passed emotion with a fixed one
 * in the three methods that take an emotion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MutualGazeEffects : VariableExtension
{
    [SerializeField]
    private AudioClip oneWaySound;
    [SerializeField]
    private AudioClip twoWaySound;
    [SerializeField]
    private AudioSource myAudio;
    [SerializeField]
    private float oneWayVol = 1;
    [SerializeField]
    private float twoWayVol = 1;
    [SerializeField]
    private MutualGaze mutualGaze;
    [SerializeField]
    private AudioCollection myActionSounds;
    [SerializeField]
    private AudioCollection theirActionSounds;
    [SerializeField]
    private AudioCollection mutualActionSounds;
    [SerializeField]
    private GameObject myActionVisuals;
    [SerializeField]
    private GameObject mutualActionVisuals;
    private AnimateOrRandomTexture myActionAnimation;
    private AnimateOrRandomTexture mutualAnimation;
    [SerializeField]
    private MeshRenderer myActionRenderer;
    [SerializeField]
    private MeshRenderer mutualActionRenderer;
    private Vector3 betweenPos;
    [SerializeField]
    private GameObject mutualObjectCreated;
    [SerializeField]
    private AnimationRepository myActionAnimationRepository;
    [SerializeField]
    private AnimationRepository mutualAnimationRepository;
    [SerializeField]
    private bool debugOtherPlayerEmotionState;
    [SerializeField]
    private ETypes.EmotionState otherPlayerEmotionState;

    /// <summary>
    /// Runs as a coroutine started from CheckMutual; the audio starts before the animation lookup,
    /// so the sound plays even when no animation matches.
    /// </summary>
    public IEnumerator OneWayGaze(Transform OtherPlayer, ETypes.EmotionState otherPlayerEmotion)
    {
        if (debugOtherPlayerEmotionState)
        {
            otherPlayerEmotion = otherPlayerEmotionState;
        }
        print("One way gaze at player feeling " + otherPlayerEmotion);
            myAudio.clip = oneWaySound;
            myAudio.volume = oneWayVol;
            myAudio.Play();

        // A lerp factor of 0.3 places the visual 30% of the way from this player toward the other;
        // for players at 0 and 10 on one axis it sits at 3.
        betweenPos = Vector3.Lerp(mutualGaze.gameObject.transform.position, OtherPlayer.transform.position, 0.3f);
        myActionVisuals.transform.position = betweenPos;

        //Fill this with AnimateOrRandomData that corresponds to the passed in emotion
        myActionAnimation = null;
        // The loop does not stop at a match, so with several entries for one emotion the last one
        // wins.
        for (int i = 0; i< myActionAnimationRepository.AORT.Length; i++)
        {
            if (myActionAnimationRepository.AORT[i].myEmotionState == otherPlayerEmotion)
            {
                myActionAnimation = myActionAnimationRepository.AORT[i];
            }
        }

        // With no match the renderer stays off and myActionAnimation stays null, which EndOneWay
        // checks before disabling it.
        if (myActionAnimation == null)
        {
            Debug.Log("No OneWayGaze animation match found. Other player's emotion is " + otherPlayerEmotion);
            yield break;
        }

        myActionAnimation.enabled = true;
        myActionRenderer.enabled = true;
        // The final yield only ends the coroutine a frame later; all work is done before it.
        yield return null;
    }

    public IEnumerator TwoWayGaze(Transform OtherPlayer, ETypes.EmotionState otherPlayerEmotions)
    {
        if (debugOtherPlayerEmotionState)
        {
            otherPlayerEmotions = otherPlayerEmotionState;
        }
        print("Two way gaze at other player feeling " + otherPlayerEmotions);

        myAudio.clip = twoWaySound;
        myAudio.volume = twoWayVol;
        myAudio.Play();

        // A factor of 0.5 puts the mutual visual at the midpoint, e.g. 5 for players at 0 and 10.
        betweenPos = Vector3.Lerp(mutualGaze.gameObject.transform.position, OtherPlayer.transform.position, 0.5f);
        mutualActionVisuals.transform.position = betweenPos;

        //Fill this with AnimateOrRandomData that corresponds to the passed in emotion
        mutualAnimation = null;
        for (int i = 0; i < mutualAnimationRepository.AORT.Length; i++)
        {
            if (mutualAnimationRepository.AORT[i].myEmotionState == otherPlayerEmotions)
            {
                mutualAnimation = mutualAnimationRepository.AORT[i];
            }
        }

        if (mutualAnimation == null)
        {
            // Unlike OneWayGaze, a missing match here returns without logging.
            yield break;
        }

        mutualAnimation.enabled = true;
        mutualActionRenderer.enabled = true;
        yield return null;
    }

    /// <summary>
    /// Disables the renderer and stops the audio even when no animation was enabled.
    /// </summary>
    public void EndOneWay()
    {
        print("End one way!");

        if (myActionAnimation != null)
        {
            myActionAnimation.enabled = false;
        }
        myActionRenderer.enabled = false;
        myAudio.Stop();
    }

    /// <summary>
    /// Also clears the three button flags on MutualGaze, so a new two-way gaze needs fresh presses
    /// from both players.
    /// </summary>
    public void EndTwoWay()
    {
        print("End two way!");

        if (mutualAnimation != null)
        {
            mutualAnimation.enabled = false;
        }
        mutualActionRenderer.enabled = false;
        myAudio.Stop();
        mutualGaze.myButtonHit = false;
        mutualGaze.otherButtonHit = false;
        mutualGaze.mutualButtonHit = false;
    }

    public void MyAction()
    {
        myActionSounds.RandomizeClip();
    }

    public void TheirAction()
    {
        theirActionSounds.RandomizeClip();

    }

    /// <summary>
    /// Maps the emotion to a prefab name that PhotonNetwork.Instantiate loads from Resources;
    /// selfDestruct shares the tenderness prefab and contemplative the transcendent one.
    /// </summary>
    public void MutualAction(GameObject otherPlayer, ETypes.EmotionState otherPlayerEmotion)
    {
        string instanceType = "";
        if (debugOtherPlayerEmotionState)
        {
            otherPlayerEmotion = otherPlayerEmotionState;
        }

        switch (otherPlayerEmotion)
        {
            case ETypes.EmotionState.baffled:
                instanceType = "MutualBaffled";
                break;
            case ETypes.EmotionState.bored:
                instanceType = "MutualBored";
                break;
            case ETypes.EmotionState.confused:
                instanceType = "MutualConfused";
                break;
            case ETypes.EmotionState.curious:
                instanceType = "MutualCurious";
                break;
            case ETypes.EmotionState.delighted:
                instanceType = "MutualDelighted";
                break;
            case ETypes.EmotionState.fulfilled:
                instanceType = "MutualFulfilled";
                break;
            case ETypes.EmotionState.hell:
                instanceType = "MutualHell";
                break;
            case ETypes.EmotionState.hypnotized: 
                instanceType = "MutualHypnotized";
                break;
            case ETypes.EmotionState.impatient:
                instanceType = "MutualImpatient";
                break;
            case ETypes.EmotionState.interested:
                instanceType = "MutualInterested";
                break;
            case ETypes.EmotionState.intrigued:
                instanceType = "MutualIntrigued";
                break;
            case ETypes.EmotionState.itchy:
                instanceType = "MutualItchy";
                break;
            case ETypes.EmotionState.mesmerized:
                instanceType = "MutualMesmerized";
                break;
            case ETypes.EmotionState.mindful:
                instanceType = "MutualMindful";
                break;
            case ETypes.EmotionState.overstimulated:
                instanceType = "MutualOverstimulated";
                break;
            case ETypes.EmotionState.rapt:
                instanceType = "MutualRapt";
                break;
            case ETypes.EmotionState.selfDestruct:
            case ETypes.EmotionState.tenderness:
                instanceType = "MutualTenderness";
                break;
            case ETypes.EmotionState.contemplative:
            case ETypes.EmotionState.transcendent:
                instanceType = "MutualTranscendent";
                break;
            case ETypes.EmotionState.uninterested:
                instanceType = "MutualUninterested";
                break;
        }

        // The spawned object is owned by this client, and localPlayer and remotePlayer are set
        // only on this copy; other clients' copies leave them null, so their SelfDestruct skips
        // the unlinking.
        MutualInstantiatedObject MIO = PhotonNetwork.Instantiate(instanceType, betweenPos, Quaternion.identity, 0).GetComponent<MutualInstantiatedObject>();
        MIO.localPlayer = mutualGaze.gameObject;
        MIO.remotePlayer = otherPlayer;
        // Both players are updated on this client so each skips gazing at the other;
        // UpdateOtherPlayerArray appends without checking whether the player is already listed.
        UpdateOtherPlayerArray(mutualGaze, otherPlayer);
        UpdateOtherPlayerArray(otherPlayer.gameObject.GetComponent<MutualGaze>(), mutualGaze.gameObject);
        mutualActionSounds.RandomizeClip();
        // EndTwoWay runs after spawning, turning off the mutual visual and clearing the button
        // flags.
        EndTwoWay();
    }

    private void UpdateOtherPlayerArray(MutualGaze MG, GameObject otherPlayer) //Make that players instantiated object ignore my player in future gazes
    {
        MG.otherPlayersWithMutualObjects.Add(otherPlayer);
        MG.OPWMO = MG.otherPlayersWithMutualObjects.ToArray();
    }

}

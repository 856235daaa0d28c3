/*
 * Tracks gaze between player objects and steps a three-state machine (averted, one-way, two-way)
 * that starts and ends effects on MutualGazeEffects. GazeUpon on the gazer calls ReceiveGaze on
 * the target, and EndGazing calls EndGazedUpon on it, so each side keeps its own gazer list; both
 * paths then reach CheckMutual. Remote copies replay their owner's gaze through
 * OnPhotonSerializeView, which carries a newState flag, the button flag, the gazing flag, the
 * gazee's name and the emotion. A shared EventManager tick runs OnUpdate to drop references to
 * players that have gone.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks who this player is looking at and who is looking at it, and drives one-way and two-way
/// gaze effects from them. Only the owning client runs CheckMutual.
/// </summary>
public class MutualGaze : VariableExtension
{
    public bool gazedUpon;
    public bool gazing;
    /// <summary>
    /// gazerList and gazerEmotions are parallel lists, index i of each belonging to the same gazer;
    /// myGazers and myGazerEmotions are array copies rebuilt after every change.
    /// </summary>
    private List<GameObject> gazerList;
    private GameObject[] myGazers;
    private List<ETypes.EmotionState> gazerEmotions;
    private ETypes.EmotionState[] myGazerEmotions;
    public ETypes.EmotionState myEmotion;
    private GameObject myGazee;
    private MutualGaze myGazeeMutualGaze;
    public ETypes.EmotionState gazeeEmotion;
    public GameObject lastPlayerGazedUpon;
    /// <summary>
    /// Raised when gazing starts or stops and cleared after the next write, so remote copies replay
    /// each change once.
    /// </summary>
    public bool newState;
    public ETypes.GazeState gazeState;
    [SerializeField]
    private MutualGazeEffects mutualGazeEffects;
    public bool myButtonHit;
    public bool otherButtonHit;
    public bool mutualButtonHit;
    /// <summary>
    /// Players with whom a mutual object already exists; OPWMO is its array copy, and GazeUpon
    /// ignores anyone in it.
    /// </summary>
    public List<GameObject> otherPlayersWithMutualObjects;
    public GameObject[] OPWMO;

    private EventManager EM;

    private string localOrNot;

    private void Awake(){
        if (photonView.isMine)
        {
            localOrNot = "Local player: ";
        }
        else
        {
            localOrNot = "Remote player: ";
        }
        gazeState = ETypes.GazeState.averted;
        myGazers = new GameObject[0];
        gazerList = new List<GameObject>();
        gazerEmotions = new List<ETypes.EmotionState>();

        // The EventManager on the GameManager object supplies the per-frame tick; OnDestroy
        // removes this handler again.
        EM = GameObject.Find("GameManager").GetComponent<EventManager>();
        EM.eventHandler += OnUpdate;
    }

    private void OnUpdate()
    {
        if(gazing == true && myGazee == null)  //Catch logic for Remote Players not seeing new Local Player
        {
            EndGazing();
        }
        // Any gazer entry that now compares equal to null is passed to EndGazedUpon for removal.
        if(gazedUpon == true)
        {
            for(int i = 0; i<myGazers.Length; i++)
            {
                if(myGazers[i] == null)
                {
                    EndGazedUpon(myGazers[i]);


                }
            }
        }
    }

    //Other player as seen from my screen
    public void ReceiveGaze(GameObject fromPlayer, ETypes.EmotionState otherPlayerEmotion)
    {
        // A null sender is ignored, and so is a sender already in myGazers, so each gazer appears
        // once with its emotion at the same index.
        if (fromPlayer == null)
        {
            return;
        }

        else
        {
            if (gazedUpon)  //if you are already being gazed upon
            {
                for (int i = 0; i < myGazers.Length; i++)
                {
                    // if player is already being seen by me don't add it to gazers again
                    if (fromPlayer == myGazers[i])
                    {
                        return;
                    }
                }
            }
        }

        // Appends the gazer and its emotion at matching indexes, then rebuilds the arrays so loops
        // over myGazers see the new entry.
        gazedUpon = true;
        gazerList.Add(fromPlayer);
        myGazers = gazerList.ToArray();
        gazerEmotions.Add(otherPlayerEmotion);
        myGazerEmotions = gazerEmotions.ToArray();

        // CheckMutual can move this player from one-way to two-way if it is already gazing at this
        // new gazer.
        CheckMutual();
    }

    /// <summary>
    /// Called again each time a gaze target is reported; while the target stays the same, later
    /// calls only refresh the target and its emotion, and only the first call while not gazing
    /// raises newState and runs CheckMutual.
    /// </summary>
    public void GazeUpon(GameObject toPlayer)
    {
        for (int i = 0; i < OPWMO.Length; i++)
        {
            // if player has mutualObject already don't gaze again
            if (toPlayer == OPWMO[i])
            {
                return;
            }
        }

        // Turning straight from one player to another ends the gaze on the first, so it drops us
        // from its gazers and the new gaze is sent as a change.
        if (lastPlayerGazedUpon != null && lastPlayerGazedUpon != toPlayer)
        {
            EndGazing();
        }

        myGazee = toPlayer;

        if (myGazee != null)  //Stops error on player disconnect
        {
            // Gazes cross between objects through this call: when a remote copy replays its
            // owner's gaze at the local player, it puts that copy in the local player's gazers.
            myGazeeMutualGaze = myGazee.gameObject.GetComponent<MutualGaze>();
            myGazeeMutualGaze.ReceiveGaze(gameObject, myEmotion);
            gazeeEmotion = myGazeeMutualGaze.myEmotion;
            lastPlayerGazedUpon = toPlayer;
        }
        if (!gazing)
        {
            newState = true;
            gazing = true;
            CheckMutual();
        }
    }
    /// <summary>
    /// While gazing, this runs CheckMutual before raising newState; in every case it then clears
    /// the gazee and tells the last target to drop this player from its gazers.
    /// </summary>
    public void EndGazing()
    {
        if (gazing)
        {
            gazing = false;
            CheckMutual();
            newState = true;
        }

        myGazee = null;

        if (lastPlayerGazedUpon != null)
        {
            lastPlayerGazedUpon.GetComponent<MutualGaze>().EndGazedUpon(gameObject);
        }

        lastPlayerGazedUpon = null;

    }

    /// <summary>
    /// Removes every entry equal to formerGazer from both parallel lists at the same index, keeping
    /// them aligned.
    /// </summary>
    public void EndGazedUpon(GameObject formerGazer)
    {
        // The loop runs backwards, so removing an entry shifts none that are still to be checked.
        for (int i = myGazers.Length - 1; i >= 0; i--)
        {
            if (formerGazer == myGazers[i])
            {
                gazerList.RemoveAt(i);
                myGazers = gazerList.ToArray();
                gazerEmotions.RemoveAt(i);
                myGazerEmotions = gazerEmotions.ToArray();
            }
        }

        // gazedUpon stays set while any other gazer is still in myGazers.
        if (gazedUpon)
        {
            gazedUpon = myGazers.Length > 0;
            CheckMutual();
        }
    }

    #region PunPhotonViewSync

    /// <summary>
    /// The five values are read in the same order they are written, so adding or moving one needs
    /// the same change on both sides.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(newState);
            stream.SendNext(myButtonHit);
            stream.SendNext(gazing);
            // "noone" marks no gazee; readers look the gazee up with GameObject.Find, which
            // returns the first object carrying that name.
            string myGazeeName = "noone";
            if (myGazee != null)
            {
                myGazeeName = myGazee.name;
            }
            
            stream.SendNext(myGazeeName);
            // The emotion sent is the shared static environment emotion, copied into myEmotion
            // here.
            myEmotion = EnvironmentAI.currentAIEmotions;
            stream.SendNext(myEmotion);
            newState = false;
        }
        else if (stream.isReading)
        {
            newState = (bool)stream.ReceiveNext();
            bool receivedButtonHit = (bool)stream.ReceiveNext();
            gazing = (bool)stream.ReceiveNext();
            string name = (string)stream.ReceiveNext();
            ETypes.EmotionState emotion = (ETypes.EmotionState)stream.ReceiveNext();
            // Gazers hold their own copy of this player's emotion in gazeeEmotion, so a changed
            // emotion is pushed to each of them.
            if (myEmotion != emotion)
            {
                myEmotion = emotion;
                UpdateMyEmotionForGazers();
            }
            if (name != "noone")
            {
                myGazee = GameObject.Find(name);
            }
            else
            {
                myGazee = null;
            }
            // Replays the owner's change on this copy, so GazeUpon or EndGazing registers or drops
            // the gaze on the gazee's component on this client.
            if (newState)
            {
                
                if (gazing)
                {
                    GazeUpon(myGazee);
                }
                else
                {
                    EndGazing();
                }
            }
            if (receivedButtonHit && myGazee != null)
            {
                // This forwards the remote press to the gazee's local copy as the other player's
                // press. A press whose gazee is not found on this client is not forwarded.
                myGazee.GetComponent<MutualGaze>().ButtonHit(false);
            }
            // The flag can arrive true on several updates in a row; the otherButtonHit check in
            // ButtonHit keeps TheirAction from playing more than once.
            myButtonHit = receivedButtonHit;
        }
        
    }
    #endregion

    //environmentAI.cs syncs our emotion to environmentAI.currentAIEmotions
    private void UpdateMyEmotionForGazers()
    {
        // Writes straight into each gazer's gazeeEmotion field.
        for (int i = 0; i<myGazers.Length; i++)
        {
            myGazers[i].GetComponent<MutualGaze>().gazeeEmotion = myEmotion;
        }
    }

    /// <summary>
    /// Steps the state from gazing and gazedUpon: averted goes to one-way when gazing at someone
    /// not looking back, or straight to two-way when they are; one-way goes to two-way once the
    /// gazee joins myGazers, or back to averted when gazing stops; two-way falls to one-way when
    /// the gazee stops looking back, or to averted when gazing stops.
    /// </summary>
    private void CheckMutual()
    {
        // Remote copies keep gazeState unchanged, so effects play only for the owner.
        if(!photonView.isMine)
        {
            return;
        }
        // Refreshes the gazee's emotion just before it is used to pick the effect.
        if (myGazeeMutualGaze != null)
        {
            gazeeEmotion = myGazeeMutualGaze.myEmotion;
        }

        switch (gazeState)
        {
            case ETypes.GazeState.averted: //we turn to look at someone

                if (gazing && !gazerList.Contains(myGazee))
                {
                    print("Sending my gazee's emotion: " + gazeeEmotion);
                    StartCoroutine(mutualGazeEffects.OneWayGaze(myGazee.transform, gazeeEmotion));
                    gazeState = ETypes.GazeState.oneWay;
                }

                else if (gazing && gazedUpon)
                {
                    // Two-way starts only when myGazee itself is among the gazers; being looked at
                    // by someone else leaves the state as it is.
                    for (int i = 0; i < myGazers.Length; i++)
                    {
                        if (myGazers[i] == myGazee)
                        {
                            StartCoroutine(mutualGazeEffects.TwoWayGaze(myGazee.transform, gazeeEmotion));
                            gazeState = ETypes.GazeState.twoWay;
                        }
                    }
                }

                break;

            case ETypes.GazeState.oneWay:
                if (!gazing)
                {
                    mutualGazeEffects.EndOneWay();
                    gazeState = ETypes.GazeState.averted;
                }

                else if (gazing && gazedUpon)
                {
                    for (int i = 0; i < myGazers.Length; i++)
                    {
                        if (myGazers[i] == myGazee)
                        {
                            mutualGazeEffects.EndOneWay();
                            StartCoroutine(mutualGazeEffects.TwoWayGaze(myGazee.transform, gazeeEmotion));
                            gazeState = ETypes.GazeState.twoWay;
                        }
                    }

                }
                break;

            case ETypes.GazeState.twoWay:
                if (gazing && !gazerList.Contains(myGazee))
                {
                    mutualGazeEffects.EndTwoWay();
                    StartCoroutine(mutualGazeEffects.OneWayGaze(myGazee.transform, gazeeEmotion));
                    gazeState = ETypes.GazeState.oneWay;
                }

                else if (!gazing)
                {
                    mutualGazeEffects.EndTwoWay();
                    gazeState = ETypes.GazeState.averted;
                }

                break;
        }

    }
    #region MutualGazeEffect Methods

    /// <summary>
    /// Presses count only in two-way gaze: true marks this player's press and plays MyAction once,
    /// false marks the other player's press and plays TheirAction once. When both are set,
    /// MutualAction fires once, and EndTwoWay on the effects then clears all three flags.
    /// </summary>
    public void ButtonHit(bool localPlayer)   //I didn't use photonView.RPC because I needed to stall the local buttonhit if triggered by an RPC
    {
        if (gazeState == ETypes.GazeState.twoWay)
        {
            if (localPlayer == true)
            {
                if (myButtonHit == false)
                {
                    mutualGazeEffects.MyAction();
                }
                myButtonHit = true;
            }

            else
            {
                if (otherButtonHit == false)
                {
                    mutualGazeEffects.TheirAction();
                }
                otherButtonHit = true;
            }
        }

        if ((mutualButtonHit == false) &&( myButtonHit ==true) && (otherButtonHit == true))
        {

                mutualButtonHit = true;
                mutualGazeEffects.MutualAction(myGazee, gazeeEmotion);

        }

    }

    #endregion

    /// <summary>
    /// Removes only the first match; the list and OPWMO stay aligned by index, so i is valid for
    /// both.
    /// </summary>
    public void RemovePlayerFromGazeList(GameObject removeMe)
    {
        print("Length before: " + OPWMO.Length);
        for (int i = 0; i < OPWMO.Length; i++)
        {
            if (OPWMO[i] == removeMe)
            {
                otherPlayersWithMutualObjects.RemoveAt(i);
                OPWMO = otherPlayersWithMutualObjects.ToArray();
                print("Length after: " + OPWMO.Length);
                return;
            }
        }

    }

    private void OnDestroy()  //Destroy that which was never destroyed in your scene change
    {
        if (EM != null)
        {
            EM.eventHandler -= OnUpdate;
        }
    }

}

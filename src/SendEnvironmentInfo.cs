/*
 * Hands the host's terrain random states to joining clients so each generates the same world. When
 * PlayerManager reports a join, the next write sends the three Random.State values as JSON and
 * sets newAIState so EmotionNetwork also sends the AI state. A reader that did not create the room
 * and has not finished generating stores the states, and its next EventManager tick sets
 * randomStateProvidedByServer and unsubscribes.
 */
using UnityEngine;
using System;

public class SendEnvironmentInfo : Photon.MonoBehaviour
{
    private Vector3[] sharedVertices;
    public bool isHost;  
    public bool hasNewPlayer;
    public static bool newAIState;
    private EnvironmentAI environmentAI;
    private GameObject gameManager;
    private bool receivedStatesFromHost;
    
    // Use this for initialization
    void Awake()
    {
        gameManager = GameObject.Find("GameManager");
    }
    void Start()
    {
        if(MultiplayerScript.createdRoom)
        {
            isHost = true;
        }
        gameManager.GetComponent<EventManager>().eventHandler += OnUpdate;
    }

    private void OnUpdate()
    {
        if (!photonView.isMine && !isHost && !GenerateTerrain.finishedGenerating && receivedStatesFromHost)
        {
            GenerateTerrain.randomStateProvidedByServer = true;
            Debug.Log("Received terrain vertices from another player");
            gameManager.GetComponent<EventManager>().eventHandler -= OnUpdate;
        }
    }

    public void NewPlayer()
    {
        hasNewPlayer = true;
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(hasNewPlayer);   //always sends to make you aware of a new player in the data stream
            if (hasNewPlayer)
            {
                Debug.Log("Sending vertices to new player");
                stream.SendNext(JsonUtility.ToJson(GenerateTerrain.preTerrain));
                stream.SendNext(JsonUtility.ToJson(GenerateTerrain.preObjectDistribution));
                stream.SendNext(JsonUtility.ToJson(GenerateTerrain.prePlayerPlacement));
                hasNewPlayer = false;
                newAIState = true;
                
            }
        }
        else if (stream.isReading)
        {
            bool gotNewPlayer = (bool)stream.ReceiveNext();
            // The flag leads every packet, so a reader knows whether three JSON strings follow it.
            if (!gotNewPlayer)
            {
                return;
            }

            else if (!MultiplayerScript.createdRoom && !GenerateTerrain.finishedGenerating)
            {
                // Clients that created the room or have already finished generating keep their own
                // states.
                GenerateTerrain.preTerrain = JsonUtility.FromJson<UnityEngine.Random.State>((string)stream.ReceiveNext());
                GenerateTerrain.preObjectDistribution = JsonUtility.FromJson<UnityEngine.Random.State>((string)stream.ReceiveNext());
                GenerateTerrain.prePlayerPlacement = JsonUtility.FromJson<UnityEngine.Random.State>((string)stream.ReceiveNext());
                // This flag is what lets OnUpdate hand the states over to terrain generation.
                receivedStatesFromHost = true;
            }
        }
    }

    /// <summary>
    /// OnDisable also runs before an object is destroyed, so the handler is removed on a scene
    /// change as well.
    /// </summary>
    private void OnDisable()  //For scene destroy
    {
        if (gameManager != null)
        {
            gameManager.GetComponent<EventManager>().eventHandler -= OnUpdate;
        }
    }
}

/*
 * Reacts to players joining and leaving the room on the client that owns this view; other copies
 * remove this component at start. A join records the new player's ID and flags SendEnvironmentInfo
 * to send the terrain states; a leave passes the player's ID to the part repository.
 */
using UnityEngine;
using System;

public class PlayerManager : Photon.MonoBehaviour {

    public static int newestPlayerID;
    [SerializeField]
    private PartRepository partRepository;

    void Awake()
    {
        partRepository = GameObject.Find("PartRepository").GetComponent<PartRepository>();
    }

    void Start () {
        if(!photonView.isMine)
        {
            Destroy(this);
        }
    }

    void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        if (photonView.isMine)
        {
            Debug.Log("OnPhotonPlayerConnected: " + player);
            PlayerManager.newestPlayerID = player.ID;
            gameObject.GetComponent<SendEnvironmentInfo>().NewPlayer();
        }
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer player)   //Handle graphic part of player disconnect with an RPC, only called on local machine
    {
        if (photonView.isMine)
        {
            Debug.Log("OnPhotonPlayerDisconnected: " + player);
            partRepository.DisconnectAction(player.ID);
            GC.Collect();
        }
    }

}

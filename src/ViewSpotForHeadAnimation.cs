/*
 * Turns on MirrorMovement only on the client that owns this Photon view.
 */
using UnityEngine;

public class ViewSpotForHeadAnimation : Photon.MonoBehaviour
{
    void Start()
    {
        if(photonView.isMine){
            GetComponent<MirrorMovement>().enabled = true;
        }
    }
}

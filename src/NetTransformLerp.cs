/*
 * Smooths remote copies of a networked object toward the transform its owner sends. The owner
 * writes position, rotation, scale and, when syncName is set, the object's name. Other clients
 * store these as targets and, on each EventManager tick, move a fixed fraction of the remaining
 * distance toward them.
 */
using UnityEngine;

public class NetTransformLerp : Photon.MonoBehaviour {

    private Vector3 correctPos;
    private Quaternion correctRot;
    private Vector3 correctScale;
    [SerializeField]
    private bool syncName;

	// Use this for initialization
	void Start () {
        GameObject.Find("GameManager").GetComponent<EventManager>().eventHandler += OnUpdate;	
	}
	
	private void OnUpdate()
    {
        if (!photonView.isMine)
        {
            // Each tick covers deltaTime times 5 of the gap, about 8% per frame at 60 fps, so the
            // copy eases in rather than snapping.
            transform.position = Vector3.Lerp(transform.position, correctPos, Time.deltaTime * 5);
            transform.rotation = Quaternion.Lerp(transform.rotation, correctRot, Time.deltaTime * 5);
            transform.localScale = Vector3.Lerp(transform.localScale, correctScale, Time.deltaTime * 5);
        }
    }

    #region PunPhotonViewSync

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
            stream.SendNext(transform.localScale);
            if (syncName)
            {
                stream.SendNext(gameObject.name);
            }
        }
        else
        {
            correctPos = (Vector3)stream.ReceiveNext();
            correctRot = (Quaternion)stream.ReceiveNext();
            correctScale = (Vector3)stream.ReceiveNext();
            // syncName must match on sender and reader, or the reader takes values out of step
            // with the stream.
            if(syncName)
            {
                gameObject.name = (string)stream.ReceiveNext();
            }
        }
    }
    #endregion

    private void OnDestroy()  //for scene change
    {
        if (GameObject.Find("GameManager") != null)
        {
            GameObject.Find("GameManager").GetComponent<EventManager>().eventHandler -= OnUpdate;
        }
    }
}

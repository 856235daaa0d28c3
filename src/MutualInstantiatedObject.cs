/*
 * Controls the lifetime of an object spawned over the network when two players complete a mutual
 * action. On start it sets a tag and, on copies this client does not own, a transparent material.
 * It then waits destroyTime seconds and shrinks every frame, playing a networked random sound
 * whenever its source is idle. Once the x scale falls below destroyScale, it removes the two
 * players from each other's OPWMO and destroys itself across the network.
 */
using UnityEngine;
using System.Collections;

public class MutualInstantiatedObject : VariableExtension
{
    public GameObject localPlayer;
    public GameObject remotePlayer;
    [SerializeField]
    private MeshRenderer myRenderer;
    [SerializeField]
    private AudioCall myAudioCall;
    [SerializeField]
    private AudioSource myAudioSource;
    [SerializeField]
    private float shrinkSpeed = 0.5f;
    [SerializeField]
    private float destroyScale = 0.5f;
    [SerializeField]
    private float destroyTime = 60;

    // Use this for initialization
    void Start()
    {
        ResetTags();
        ResetMaterials();
        StartCoroutine(TimeLimit());
    }

    private void ResetMaterials()  //Non-local players need a transparent material that they did not inherit from PhotonInstantiate syncing network
    {
        if(!photonView.isMine)
        {
            myRenderer.material = Resources.Load<Material>("MutualMatTransparent");
        }
    }

    private void ResetTags()  //If RaycastCreation finds a game object with the same tag as the one it hit, the attack will fail, aiding in collision avoidance
    {
        if (!photonView.isMine)
        {
            this.gameObject.tag = "gazeCreationRemote";
        }
        else
        {
            this.gameObject.tag = "gazeCreation";
        }
    }

    public void Shrink()
    {
        float xShrunk = transform.localScale.x;
        float yShrunk = transform.localScale.y;
        float zShrunk = transform.localScale.z;
        // Each axis shrinks by shrinkSpeed units per second: at 0.5 and 60 fps that is about
        // 0.0083 per frame, so a scale of 1 reaches 0.5 after one second.
        xShrunk -= shrinkSpeed * Time.deltaTime;
        yShrunk -= shrinkSpeed * Time.deltaTime;
        zShrunk -= shrinkSpeed * Time.deltaTime;
        transform.localScale = new Vector3(xShrunk, yShrunk, zShrunk);
        if (!myAudioSource.isPlaying)
        {
            myAudioCall.PlayRandomSoundOverNetwork();
        }
        if (xShrunk < destroyScale)
        {
            SelfDestruct();
        }
    }

    private IEnumerator TimeLimit()
    {
        yield return new WaitForSeconds(destroyTime);
        // SelfDestruct stops all coroutines, so this loop ends there even while _continue stays
        // true.
        while (_continue)
        {
            Shrink();
            yield return null;
        }
        yield return null;
    }

    private void SelfDestruct()
    {
        if(remotePlayer != null)
        {
            localPlayer.GetComponent<MutualGaze>().RemovePlayerFromGazeList(remotePlayer);
            remotePlayer.GetComponent<MutualGaze>().RemovePlayerFromGazeList(localPlayer);
        }
        StopAllCoroutines();
        GameObject.Find("PlayerEatsEnvObject").GetComponent<AudioCollection>().RandomizeClip();
        // PhotonNetwork.Destroy removes the object on every client in the room.
        PhotonNetwork.Destroy(GetComponent<PhotonView>());
    }
}

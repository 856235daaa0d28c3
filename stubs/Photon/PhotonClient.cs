// Stand-in for Photon PUN classic: Photon.MonoBehaviour and the client types.
// SKELETON: filled in by its owner.
namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    public bool isMine => true;
    public int viewID;
}

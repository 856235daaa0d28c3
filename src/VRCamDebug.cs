using UnityEngine;
using UnityEngine.XR;

public class VRCamDebug : MonoBehaviour
{
    public bool rStickToCenterCamera;
    // Start is called before the first frame update
    void Start()
    {
        // Recentres tracking only on Android builds; other platforms keep their existing origin.
        if(Application.platform == RuntimePlatform.Android){
            InputTracking.Recenter();
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}

/*
 * Keeps the environment AI state matched across clients. A coroutine polls every frame until an
 * object named ProceduralGrid exists and caches its EnvironmentAI. After that, and once terrain
 * generation has finished, the owner writes the current state's name whenever SendEnvironmentInfo
 * flags a new state, and readers switch to the object found by that name.
 */
using UnityEngine;
using System.Collections;

public class EmotionNetwork : Photon.MonoBehaviour {

    private EnvironmentAI environmentAI;

	// Use this for initialization
	void Start () {
        StartCoroutine(FindProceduralGrid());
	}
	
    private IEnumerator FindProceduralGrid()
    {
        while(environmentAI == null)
        {
            if(GameObject.Find("ProceduralGrid") != null)
            {
                environmentAI = GameObject.Find("ProceduralGrid").GetComponent<EnvironmentAI>();
            }
            yield return null;
        }
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (GenerateTerrain.finishedGenerating && environmentAI != null)  //currently securing against sending states before any AI objects have had a chance to enter
        {
            if (stream.isWriting)
            {
                if (SendEnvironmentInfo.newAIState)
                {
                    stream.SendNext(environmentAI.CurrentState.name);
                    // Clearing the shared static flag means each new state's name goes out once,
                    // not on every serialize call.
                    SendEnvironmentInfo.newAIState = false;
                }
                
            }
            else if (stream.isReading)
            {
                string name = (string)stream.ReceiveNext();
                // Only a differing name triggers ChangeState, so receiving the current state again
                // does nothing.
                if(name != environmentAI.CurrentState.name)
                {
                    environmentAI.ChangeState(GameObject.Find(name));
                }
                
            }
        }
    }
}

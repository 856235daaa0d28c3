/*
 * Polls every 0.05 s until GenerateTerrain reports it has finished, then centres the camera over
 * the terrain on X and Z while keeping its own height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OverheadCam : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
        StartCoroutine(StartPosition());
	
	}

    IEnumerator StartPosition()
    {
        while (!GenerateTerrain.finishedGenerating)
        {
            yield return new WaitForSeconds(0.05f);
        }

        Vector3 pos = new Vector3();

        pos.x = GenerateTerrain.centerX;
        pos.y = this.transform.position.y;
        pos.z = GenerateTerrain.centerZ;      

        this.transform.position = pos;
    }
}

/*
 * Debug key bindings that change Unity quality settings at runtime: key 8 adjusts individual
 * settings in place, key 7 switches to quality level 1, and key 6 switches to level 5.
 */
using UnityEngine;

public class ChangeQualitySettingsTest : MonoBehaviour {

    // Use this for initialization
    void Start () {

    }
	
	// Update is called once per frame
	void Update ()
    {
        if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            Debug.Log("Lower quality settings");
            // Textures use mip level 2, a quarter of full size per axis, and LOD 0 meshes are
            // skipped.
            QualitySettings.masterTextureLimit = 2;
            QualitySettings.maximumLODLevel = 1;
            QualitySettings.resolutionScalingFixedDPIFactor = 0.5f;
        }
        if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            Debug.Log("Set new quality level");
            QualitySettings.SetQualityLevel(1);
        }
        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            Debug.Log("Bring quality level back up");
            QualitySettings.SetQualityLevel(5);
        }

	}
}

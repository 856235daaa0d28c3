/*
 * Shows a glimpse object and enables this object's camera for AppearTime seconds each time Begin
 * is called, then hides both again. Reset also moves and scales the glimpse for the Rift before
 * hiding it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NewPlayerCam : MonoBehaviour
{
    public GameObject newPlayerGlimpse;
    public float AppearTime = 5; //Total time
    [SerializeField]
    private float glimpsePosRift = 1;
    [SerializeField]
    private float glimpseScaleRift = 3;

    void Start()
    {
        StartCoroutine(SetNewPlayerGlimpse());
        
    }
    /// <summary>
    /// The half-second wait gives the glimpse object time to exist before it is found, hidden and
    /// resized.
    /// </summary>
    IEnumerator SetNewPlayerGlimpse()
    {
        yield return new WaitForSeconds(.5f);
        newPlayerGlimpse = GameObject.Find("NewPlayerGlimpse");
        Reset();
        yield return null;
    }

    public void Begin()
    {
        newPlayerGlimpse.SetActive(true);
        GetComponent<Camera>().enabled = true;
        // Stopping coroutines first lets a second Begin restart the full timer instead of being
        // cut short by the earlier one.
        StopAllCoroutines();
        StartCoroutine(StayActive());
    }

    IEnumerator StayActive()
    {
        yield return new WaitForSeconds(AppearTime);
        Reset();
        yield return null;
    }

    void Reset()
    {
        // Only the z of the local position changes; with the defaults it becomes 1, and the scale
        // becomes 3 on every axis.
        if (RiftManager.isOculusRift)
        {
            Vector3 glimpsePosition = newPlayerGlimpse.transform.localPosition;
            glimpsePosition.z = glimpsePosRift;
            newPlayerGlimpse.transform.localPosition = glimpsePosition;
            newPlayerGlimpse.transform.localScale = new Vector3(glimpseScaleRift, glimpseScaleRift, glimpseScaleRift);
        }
        newPlayerGlimpse.SetActive(false);
        GetComponent<Camera>().enabled = false;
    }
}

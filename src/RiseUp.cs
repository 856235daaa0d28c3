/*
 * Raises an object at riseSpeed up to yPos.maximum and lowers it back to yPos.minimum, each after
 * its own delay. When lowering finishes, Reset snaps the object to the minimum and deactivates it.
 * Each Begin method stops any running coroutine first, so a new rise or lowering replaces the
 * current one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RiseUp : VariableExtension {

    [SerializeField] private float riseSpeed = 5f;
    [SerializeField] private Range yPos;

    private Vector3 tempPos;
    [SerializeField] private GameObject yPosMaxObject;

    [SerializeField] private float riseDelay;
    [SerializeField] private float lowerDelay;

    [SerializeField] private AudioSource drainSound;



    public void BeginRise()
    {
        StopAllCoroutines();
        if (yPosMaxObject != null)
        {
            // When a marker object is assigned, its current height overrides the serialized
            // maximum on every rise.
            yPos.maximum = yPosMaxObject.transform.position.y;
        }

        StartCoroutine(Rising());
    }

    IEnumerator Rising()
    {
        yield return new WaitForSeconds(riseDelay);
        // The position is read after the delay, so the rise continues from wherever a cut-short
        // lowering left the object.
        tempPos = this.transform.position;

        while (tempPos.y < yPos.maximum)
        {
            tempPos.y += riseSpeed * Time.deltaTime;
            this.transform.position = tempPos;
            yield return null;
        }
        yield return null;
    }

    public void BeginLowering()
    {
        StopAllCoroutines();
        StartCoroutine(Lowering());
    }

    IEnumerator Lowering()
    {
        yield return new WaitForSeconds(lowerDelay);

        if (drainSound != null)
        {
            drainSound.Play();
        }

        // Position is read after the delay, so the lowering starts where the object is.
        tempPos = this.transform.position;

        while (tempPos.y > yPos.minimum)
        {
            tempPos.y -= riseSpeed * Time.deltaTime;
            this.transform.position = tempPos;
            yield return null;
        }

        // The last step can take the object below the minimum, and Reset puts it back exactly at
        // the minimum.
        Reset();

        yield return null;
    }

    public void Reset()
    {
        tempPos = this.transform.position;
        tempPos.y = yPos.minimum;
        this.transform.position = tempPos;
        // The object is also deactivated here, so calling Reset directly hides it as well.
        this.gameObject.SetActive(false);
    }
}

/*
 * Switches a group of animation objects on and off at changing intervals, so they flicker in or
 * out. Setting IsOn activates or deactivates every entry in animations at once. FlickerIntoBeing
 * shortens the gap between toggles from flickTime toward zero over lerpTime seconds and ends on.
 * FlickerOutOfBeing lengthens the gap from near zero toward flickTime and ends off. Both
 * coroutines share nextFlick and the lerp fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Flicker : MonoBehaviour {

    [SerializeField]
    private GameObject[] animations;
    [SerializeField]
    private float flickTime = 1f;
    [SerializeField]
    private float lerpTime = 5f;
    private float lerpedFlickTime;
    private float nextFlick;
    private float lerpBeginTime;
    private float lerpPos;

    private bool isOn;
    public bool IsOn
    {
        get
        {
            return isOn;
        }
        set
        {
            isOn = value;
            // The setter pushes the new state to the objects immediately, so each toggle below is
            // visible on that frame.
            TurnOnOff();
        }
    }

    void Start()
    {
         // Going through the property hides every animation object at startup.
         IsOn = false;
    }

    public IEnumerator FlickerIntoBeing()
    {
        
        lerpPos = 0;
        lerpBeginTime = Time.time;

        while (lerpPos < 1)
        {
            lerpPos = (Time.time -lerpBeginTime) / lerpTime;
            if (Time.time > nextFlick)
            {
                if(IsOn == true)
                {
                    IsOn = false;
                }
                else
                {
                    IsOn = true;
                }

                if (lerpPos > 0)
                {
                    // Gaps shrink as progress grows; with flickTime 1 and lerpTime 5, at 2.5 s
                    // lerpPos is 0.5, so the next toggle comes 0.5 s later.
                    lerpedFlickTime = flickTime * (1 - lerpPos);
                }
                else
                {
                    lerpedFlickTime = flickTime;
                }
                // nextFlick carries over between runs, so a stale value from an earlier run makes
                // the first toggle happen at once.
                nextFlick = Time.time + lerpedFlickTime;
            }
            yield return null;
        }

        IsOn = true;

        yield return null;
    }

    public IEnumerator FlickerOutOfBeing()
    {

        lerpPos = 0;
        lerpBeginTime = Time.time;

        while (lerpPos < 1)
        {
            lerpPos = (Time.time - lerpBeginTime) / lerpTime;
            if (Time.time > nextFlick)
            {

                if (IsOn == true)
                {
                    IsOn = false;
                }
                else
                {
                    IsOn = true;
                }

                if (lerpPos > 0)
                {
                    // Gaps grow with progress; at lerpPos 0.2 with flickTime 1 the next toggle is
                    // 0.2 s away, slowing toward a full second near the end.
                    lerpedFlickTime = flickTime * lerpPos;
                }
                else
                {
                    lerpedFlickTime = flickTime;
                }
                nextFlick = Time.time + lerpedFlickTime;
            }
            yield return null;
        }
        IsOn = false;

        yield return null;
    }

    void TurnOnOff()
    {
        for (int i = 0; i < animations.Length; i++)
        {
            animations[i].SetActive(IsOn);
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }
}

/*
 * Copies another transform's position and Euler rotation onto this one each time the GameManager's
 * EventManager raises eventHandler; reverseMirror copies the other way. Per-axis ignore flags keep
 * chosen axes unchanged. The target comes from the inspector or is polled for by name, and
 * subscribing waits until GameManager exists. Options let it mirror for one second and then
 * destroy itself, or mirror once and then disable itself.
 */
using UnityEngine;
using System.Collections;

public class MirrorMovement : VariableExtension
{
    public string otherObjectName;
    public Transform otherObject;
    public GameObject playerCam;

    [SerializeField]
    private bool initializationOnly;
    [SerializeField]
    private bool onEnabledOnly;

    public bool position = true;
    public bool reverseMirror;
    public bool rotation = true;
    [SerializeField]
    private VariableExtension.VecBool rotationIgnore;
    [SerializeField]
    private VariableExtension.VecBool positionIgnore;
    private bool updatePosition;
    [SerializeField]
    private bool VRCamMirroring;

    /// <summary>
    /// True while OnUpdate is on eventHandler; blocks a second subscription and is cleared on
    /// disable.
    /// </summary>
    private bool onUpdateIsAdded;

    private EventManager EM;

    private bool cameraMirroring;

    void Start()
    {
        // Expects objects named PlayerCam and CamMover to exist when Start runs; matching either
        // of them, or the name CameraPos, marks this as camera mirroring.
        if (otherObject == GameObject.Find("PlayerCam").transform || otherObject == GameObject.Find("CamMover").transform || otherObjectName == "CameraPos")
        {
            cameraMirroring = true;
        }

        if (otherObject != null)
        {
            // OnEnable also subscribes; UpdateEventManager adds OnUpdate only once.
            StartCoroutine(UpdateEventManager(true));
            updatePosition = true;
            return;
        }

        if (otherObjectName == null)
        {
            print("otherObjectName not assigned in " + gameObject.name);
            return;
        }

        StartCoroutine(FindObject());
    }

    IEnumerator FindObject()
    {
        // Polls every 0.05 s until an object with that name exists.
        while (GameObject.Find(otherObjectName) == null)
        {
            yield return new WaitForSeconds(0.05f);
        }

        otherObject = GameObject.Find(otherObjectName).transform;
        StartCoroutine(UpdateEventManager(true));
        yield return null;
    }

    IEnumerator UpdateEventManager(bool isAdded)
    {
        while (GameObject.Find("GameManager") == null)
        {
            yield return new WaitForSeconds(0.1f);
        }
        EM = GameObject.Find("GameManager").GetComponent<EventManager>();
        // Two waiting calls can finish in the same frame; this flag lets only the first one
        // subscribe.
        if (isAdded && !onUpdateIsAdded)
        {
            EM.eventHandler += OnUpdate;
            onUpdateIsAdded = true;
        }
        else if (!isAdded)
        {
            EM.eventHandler -= OnUpdate;
            onUpdateIsAdded = false;
        }
        yield return null;
    }

    void OnEnable()
    {
        StartCoroutine(UpdateEventManager(true));
    }

    void OnUpdate()
    {
        if (otherObject == null)
        {
            return;
        }

        if (!reverseMirror)
        {
            if (position)
            {
                UpdatePosition(transform, otherObject.position);
            }
            if (rotation)
            {
                UpdateRotation(transform, otherObject.eulerAngles);
            }
        }
        else
        {
            if (position)
            {
                UpdatePosition(otherObject, transform.position);
            }
            if (rotation)
            {
                UpdateRotation(otherObject, transform.eulerAngles);
            }
        }

        // Checked after copying, so on Android rotation is copied on the first update and then
        // stops, and on Oculus Rift position and rotation are each copied once.
        if (!VRCamMirroring && cameraMirroring)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                rotation = false;
            }
            else if (RiftManager.isOculusRift)
            {
                rotation = false;
                position = false;
            }
        }

        if (initializationOnly)
        {
            // Each update in the next second starts another timer; the first to fire destroys the
            // component, which stops the rest.
            StartCoroutine(WaitAndDestroy(1f));
        }

        if (onEnabledOnly)
        {
            // Copies once, then OnDisable unsubscribes; re-enabling subscribes again for one more
            // copy.
            enabled = false;
        }
    }

    IEnumerator WaitAndDestroy(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Destroy(this);
    }

    void UpdateRotation(Transform updatee, Vector3 updater)
    {
        Vector3 rotator = updatee.eulerAngles;
        // An ignored axis keeps the updatee's own value: with y ignored, copying (10, 90, 0) onto
        // (0, 45, 0) gives (10, 45, 0).
        if (!rotationIgnore.x)
        {
            rotator.x = updater.x;
        }
        if (!rotationIgnore.y)
        {
            rotator.y = updater.y;
        }
        if (!rotationIgnore.z)
        {
            rotator.z = updater.z;
        }
        updatee.eulerAngles = rotator;
    }

    void UpdatePosition(Transform updatee, Vector3 updater)
    {
        Vector3 positioner = updatee.position;
        if (!positionIgnore.x)
        {
            positioner.x = updater.x;
        }
        if (!positionIgnore.y)
        {
            positioner.y = updater.y;
        }
        if (!positionIgnore.z)
        {
            positioner.z = updater.z;
        }
        updatee.position = positioner;
    }

    void OnDisable()
    {
        // EM is only set once UpdateEventManager finishes; before then there is nothing to remove.
        if (EM != null)
        {
            EM.eventHandler -= OnUpdate;
        }
        onUpdateIsAdded = false;
        // Also stops a subscription still waiting for GameManager, so it cannot add OnUpdate after
        // disable.
        StopAllCoroutines();
    }

    void OnDestroy()
    {
        try
        {
            // Throws if EM was never found, and the catch only logs; an enabled component gets
            // OnDisable first, which has already removed the handler.
            EM.eventHandler -= OnUpdate;
        }
        catch
        {
            Debug.Log(gameObject.name + "'s MirrorMovement OnUpdate was never subscribed to EventHandler, so was not unsubscribed.");
        }
        StopAllCoroutines();
    }
}

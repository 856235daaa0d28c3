/*
 * Checks once whether this object has a line of sight to the local player, after
 * GameManager.localPlayer exists, and then acts on what the ray hits. Seeing the player sets a
 * flag on the ProceduralGrid's RandomObjectDistribution. Hitting only the grid replaces the parent
 * with a new building. Hitting nothing starts a debug ray. Disabling or destroying the object
 * stops both coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CheckSeePlayer : VariableExtension {

    /// <summary>
    /// Ray length in world units; a player farther away than this counts as not hit.
    /// </summary>
    private float rayDist = 100;
    GameObject localPlayer;

    // Use this for initialization
    void Start () {
        StartCoroutine(LookForPlayer());
	}

    IEnumerator LookForPlayer()
    {
        while (GameManager.localPlayer == null)
        {
            // Polls once per frame, because the player may spawn after this object starts.
            yield return new WaitForEndOfFrame();
        }

        localPlayer = GameManager.localPlayer;
        // Facing the player first makes the local forward axis, which becomes the ray direction,
        // point straight at the player.
        this.transform.LookAt(localPlayer.transform);
        GameObject myParent = this.gameObject.transform.parent.gameObject;

        Vector3 fwd = this.transform.TransformDirection(Vector3.forward);
        RaycastHit hitInfo;

        if (Physics.Raycast(this.transform.position, fwd, out hitInfo, rayDist))
        {
            GameObject hitObj = hitInfo.collider.gameObject;

            if (hitObj == localPlayer)
            {
                GameObject.Find("ProceduralGrid").GetComponent<RandomObjectDistribution>().atLeastOneBasicBuildingSeesPlayer = true;
                yield return null;
            }
            else if (hitObj == GameObject.Find("ProceduralGrid"))
            {
                print(myParent.name + " only sees dirt and must be destroyed.");
                yield return new WaitForSeconds(1);
                // The replacement is requested before the parent is destroyed, and destroying the
                // parent also removes this child component.
                GameObject.Find("ProceduralGrid").GetComponent<RandomObjectDistribution>().PlaceNewObject(ETypes.EnvObjType.building, ETypes.AddEnvObjBy.specific, 0);
                Destroy(myParent);
            }
        }
        else
        {
            StartCoroutine(ShowRay());
            Debug.Log(myParent.name + " can't see shit. Figure out why.");
        }
        yield return null;
    }

    IEnumerator ShowRay()
    {
        Vector3 fwd = this.transform.TransformDirection(Vector3.forward);
        // Redraws every frame because Debug.DrawRay lasts a single frame by default; fwd is
        // captured once, so the line does not follow later rotations.
        while (_continue)
        {
            Debug.DrawRay(this.transform.position, fwd * rayDist, Color.red);
            yield return null;
        }

    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }
}

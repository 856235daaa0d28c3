/*
 * An empty MonoBehaviour, so attaching it gives an object no behaviour.
 */
using UnityEngine;

public class IKControl : MonoBehaviour {
}

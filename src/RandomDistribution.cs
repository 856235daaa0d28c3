/*
 * An empty MonoBehaviour: on an object it does nothing at all.
 */
using UnityEngine;

public class RandomDistribution : MonoBehaviour {
}

/*
 * Wanders an object between random vertices of GenerateTerrain.vertices. BeginMovement places it
 * on a random vertex, picks a waypoint and a speed, then runs a per-frame coroutine that steps
 * toward the waypoint and picks a new one when close. EndMovement stops the coroutine and
 * deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovementRandom : VariableExtension {

    [SerializeField] private bool randomInstantiationPoint = true;
    [SerializeField] private Range speedRange;
    
    private float currentSpeed;
    private Vector3 nextWaypoint;
    [SerializeField] private float proximityToChangeWaypoint;



    void Awake()
    {
        // Movement compares this value with a squared distance, so a maximum speed of 4 switches
        // waypoints within 2 units.
        proximityToChangeWaypoint = speedRange.maximum;
    }



    public void BeginMovement()
    {
        // The integer Random.Range excludes its upper bound, so the index stays inside the array.
        int ranI = Random.Range(0, GenerateTerrain.vertices.Length);
        transform.position = GenerateTerrain.vertices[ranI];

        ChangeWaypoint();
        StartCoroutine(Movement());
    }

    IEnumerator Movement()
    {
        while (_continue)
        {
            float dist = currentSpeed * Time.deltaTime;

            transform.position = Vector3.MoveTowards(transform.position, nextWaypoint, dist);
            if (Vector3.SqrMagnitude(transform.position - nextWaypoint) < proximityToChangeWaypoint)
            {
                ChangeWaypoint();
            }

            yield return null;
        }
        yield return null;
    }

    public void EndMovement()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    void ChangeWaypoint()
    {
        int ranI = Random.Range(0, GenerateTerrain.vertices.Length);
        nextWaypoint = GenerateTerrain.vertices[ranI];
        currentSpeed = Random.Range(speedRange.minimum, speedRange.maximum);
    }
}

/*
 * Moves the object through patrolPoints in order at moveSpeed units per second. It starts on the
 * first point and loops back to it after the last.
 */
using UnityEngine;

public class Patrol : MonoBehaviour {
    public Transform[] patrolPoints;

    public float moveSpeed;

    int currentPoint;

	// Use this for initialization
	void Start () {
        currentPoint = 0;
        // An empty array throws here, so at least one point is needed.
        transform.position = patrolPoints[currentPoint].position;
	}
	
	// Update is called once per frame
	void Update () {
        if(transform.position == patrolPoints[currentPoint].position)
        {
            currentPoint++;
        }

        if(currentPoint >= patrolPoints.Length)
        {
            currentPoint = 0;
        }

        transform.position = Vector3.MoveTowards(transform.position, patrolPoints[currentPoint].position, moveSpeed * Time.deltaTime);
	}
}

using UnityEngine;

public class Rotator : MonoBehaviour {
    public float rotateSpeed;
    
    // Update is called once per frame
	void Update () {
        // Scaling by deltaTime makes rotateSpeed mean degrees per second around Y, and it stops
        // while the time scale is 0.
        transform.Rotate( new Vector3(0f, rotateSpeed, 0f) * Time.deltaTime);
    }
}

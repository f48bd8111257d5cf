using UnityEngine;

public class Destroy : MonoBehaviour {

public float lifetime;
	// Use this for initialization
	void Start () {
        // The object removes itself lifetime seconds after it starts; a lifetime of zero removes
        // it at the end of the frame.
        Destroy(gameObject, lifetime);
	}
}

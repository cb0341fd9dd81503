/*
 * Reports only its first trigger entry to RunManager as a passed hoop; OnEnable rearms it whenever
 * it is enabled again.
 */
using UnityEngine;

public class Ring : MonoBehaviour {

    private bool hitRing;

	// Use this for initialization
	void Start () {
	
	}

    void OnEnable()
    {
        hitRing = false;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!hitRing) {
            hitRing = true;
            RunManager.Instance.PigTouchedRing(transform.parent.gameObject, gameObject);
        }
    }
}

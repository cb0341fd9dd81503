using UnityEngine;

public class Barrier : MonoBehaviour {

    [SerializeField]
    private GameObject upperCrashSprite;
    [SerializeField]
    private GameObject lowerCrashSprite;

    private Hoop hoop;

    public bool HitBarrier { get; private set; }

	private bool hitBarrier;
    private bool showingCrashSprite;
    private float hitCounter;


	// Use this for initialization
	void Start () {
        // Requires a parent with a Hoop component.
        hoop = this.transform.parent.GetComponent<Hoop>();
	}
	
	// Update is called once per frame
	void Update () {
        // check to see if we're showing the crash sprite, so we can stop it after some short delay
        // we'll just set it inactive when not hitting a barrier
        if (showingCrashSprite)
        {
            hitCounter += Time.deltaTime;
            // Crash sprites stay visible for about 0.3 seconds after a hit.
            if (hitCounter > 0.3f)
            {
                upperCrashSprite.SetActive(false);
                lowerCrashSprite.SetActive(false);

                showingCrashSprite = false;
                hitCounter = 0.0f;
            }
        }
	}

	/// <summary>
	/// Resetting here lets a reactivated barrier register a new hit and start with both sprites
	/// hidden.
	/// </summary>
	void OnEnable() {
		hitBarrier = false;
        showingCrashSprite = false;
        hitCounter = 0.0f;
        upperCrashSprite.SetActive(false);
        lowerCrashSprite.SetActive(false);
	}

	void OnTriggerEnter2D(Collider2D other)
    {
        // Only the first trigger per activation counts, so the hoop is notified once.
        if (!hitBarrier)
        {
		    hitBarrier = true;

            // turn on the crash sprite
            showingCrashSprite = true;

			// find where we are, and see if we hit the top or bottom barrier, and show the appropriate sprite
			// get the difference between y of player and this object
			float diffY = other.attachedRigidbody.transform.position.y - this.transform.parent.position.y;
			// Offsets are measured from the parent's y. At 36 or above, or below 7, no sprite
			// shows, but the hoop is still notified.
			if ( diffY >= 36.0f ) {
				// above the top border
			} else if ( diffY >= 20.0f ) {
				// in upper border
				upperCrashSprite.SetActive(true);

			} else if (diffY >= 7.0f ) {
				// in lower border
				lowerCrashSprite.SetActive(true);
			} else {
				// below the lower border
            }

            hoop.HandleHitBarrier();
        }
    }
}

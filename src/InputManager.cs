/*
 * Turns touch input into two alternating events, OnStartFiring when a finger goes down and
 * OnStopFiring when it lifts. Update compares this frame's holding state with the last frame's to
 * find these edges. The startedFiring and stoppedFiring flags block repeats, and the class's own
 * handlers, subscribed in Awake, re-arm the opposite event. spaceBarPressed is only reset in
 * Start.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    public static InputManager Instance { get; private set; }

    public delegate void TapInputDelegate();

    public event TapInputDelegate OnStartFiring;

    public event TapInputDelegate OnStopFiring;

    /// <summary>
    /// Carries the previous frame's state into the next Update for edge detection.
    /// </summary>
    private bool holdingFingerDown;

    private bool spaceBarPressed;

    private bool startedFiring;

    private bool stoppedFiring;

    void Awake()
    {
        // A duplicate destroys itself and returns before it is assigned or subscribed.
        if (InputManager.Instance != null && InputManager.Instance != this)
        {
            GameObject.Destroy(gameObject);
            Debug.Log("Destroy InputManager instances");
            return;
        }
        InputManager.Instance = this;
        // Raising start clears stoppedFiring and raising stop clears startedFiring, so the two
        // events strictly alternate.
        InputManager.Instance.OnStartFiring += new TapInputDelegate(OnStartFire);
        InputManager.Instance.OnStopFiring += new TapInputDelegate(OnStopFire);
    }

    // Use this for initialization
    void Start()
    {
        holdingFingerDown = false;
        spaceBarPressed = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Saved before the touches are read, so the code below can compare old and new state.
        bool lastFrameDown = holdingFingerDown;
        bool hadTouches = false;

        if (Input.touchCount > 0)
        {
            foreach (Touch touch in Input.touches)
            {
                hadTouches = true;
                if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                {
                    holdingFingerDown = true;
                }
                else if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
                {
                    holdingFingerDown = false;
                }
                // Only the first touch decides the state; any others are ignored.
                break;
            }
        }

        // No touches at all counts as the finger lifted.
        if (!hadTouches)
            holdingFingerDown = false;

        //raise StartFiring event
        if (!startedFiring && holdingFingerDown && !lastFrameDown)
        {
            // Awake's own subscription keeps this event non-null. Example: a touch begins, holding
            // goes true with last false, start fires and stoppedFiring is cleared; later, with no
            // touches, stop fires.
            OnStartFiring();
            startedFiring = true;
        }

        //raise StopFiring event
        if (!stoppedFiring && !holdingFingerDown && lastFrameDown)
        {
            OnStopFiring();
            stoppedFiring = true;
        }
    }    

    public void OnStartFire()
    {
        stoppedFiring = false;
    }

    public void OnStopFire()
    {
        startedFiring = false;
    }

}

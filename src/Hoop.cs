/*
 * Records the outcome of one hoop: either the pig passes through or it hits the barrier, and each
 * outcome is reported once to RunManager. Once one outcome is recorded, the other is ignored;
 * OnEnable clears both so the hoop can be reused.
 */
using UnityEngine;

public class Hoop : MonoBehaviour
{
    public bool PassedHoop { get; set; }

    public bool HitBarrier { get; set; }

    private Barrier bar;

    [SerializeField]
    private tk2dSpriteAnimator successStars;

    // Use this for initialization
    void Start()
    {
        bar = GetComponentInChildren<Barrier>();
    }

    public void HandleHitBarrier ()
    {
        // After a pass, touching the barrier is ignored.
        if (!PassedHoop)
        {
            HitBarrier = true;
            RunManager.Instance.PigTouchedBarrier(this, this.gameObject);
        }
    }

    public void HandlePassedHoop()
    {
        // Requiring both flags false reports a pass at most once and never after a barrier hit.
        if (!PassedHoop && !HitBarrier)
        {
            PassedHoop = true;
            RunManager.Instance.PassedHoop();

            //Apply stars
            successStars.gameObject.SetActive (true);
            successStars.Play();
        }
    }

    void OnEnable()
    {
        PassedHoop = false;
        HitBarrier = false;
        successStars.gameObject.SetActive(false);   //This should be the last line in OnEnable
    }

    /// <summary>
    /// Any 2D collider entering the trigger counts as a pass; the other collider is not checked.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        //Pig hit hoop //Handle Success
        HandlePassedHoop();
    }
}

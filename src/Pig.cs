/*
 * Wraps the pig's body and sprite. It polls a ground overlap into grounded every physics step and
 * sets velocity directly for jumps. It swaps sprites for the jump, run, death and idle poses, and
 * raises LandedOnGround on touching a "Ground"-tagged collider.
 */
using UnityEngine;

public class Pig : MonoBehaviour
{
    public delegate void PigEventHandler();
    public event PigEventHandler LandedOnGround;

    [SerializeField] private LayerMask whatIsGround;
    private tk2dSpriteAnimator animator; // Reference to the pig's animator component.
    private tk2dSprite sprite;
    private float lastY;
	private bool landed;

    private Transform groundCheck;
    public bool grounded;
    private bool jumping = true;

    private float groundedRadius = 10f;

	// Use this for initialization
	void Awake () {
        animator = GetComponent<tk2dSpriteAnimator>();
        sprite = GetComponent<tk2dSprite>();
        groundCheck = transform.Find("GroundCheck");
        lastY = transform.position.y;
	}

    void Start()
    {

    }

    void FixedUpdate()
    {
        // The circle of radius 10 around the GroundCheck child tests only the layers in
        // whatIsGround.
        grounded = Physics2D.OverlapCircle(groundCheck.position, groundedRadius, whatIsGround);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // landed stays true after the first contact, so the event fires once per landing until
        // DoJump or DoIdle clears it.
        if (collision.gameObject.tag == "Ground" && !landed)
        {
            landed = true;
            if (LandedOnGround != null)
            {
                LandedOnGround();
            }
        }
    }
    
    public void Move(Vector2 move)
    {
        // Overwrites the whole velocity, including the horizontal part.
        rigidbody2D.velocity = move;
    }

    public void DoJump()
    {
        animator.Stop();
        sprite.SetSprite("pigjump");
        lastY = transform.position.y;
        jumping = true;
		landed = false;
    }

    public void DoRun()
    {
        animator.Play();
        jumping = false;
    }

    public void DoDeath()
    {
        animator.Stop();
        sprite.SetSprite("piglose");
        jumping = false;
    }

    public void DoIdle()
    {
        animator.Stop();
        sprite.SetSprite("pig01");
        jumping = false;
        landed = false;
    }
}

/*
 * Runs the hoop-jumping game loop as a single scene-wide instance. Start leaves the pig dead on
 * the start screen. Play calls Reset, then drops the pig under heavy gravity until its first
 * landing marks it ready and starts the scrolling. While the pig is alive, held input raises the
 * jump velocity each physics step up to a cap, and a timer recycles three big hoops and then three
 * regular hoops from fixed arrays, moving them left until they leave. Ring triggers add to the
 * score, and a barrier hit records the best score, logs it and shows the game over screen.
 */
using UnityEngine;
using System;

public class RunManager : MonoBehaviour {

    public const float RUN_SPEED = 0.125f;
    public const float RUN_X_SPEED = 4f;
    public const float HOOP_SPEED = 1.9f;
    public const float MIN_JUMP_VELOCITY = 6f;
    public const float MAX_JUMP_VELOCITY = 9.8f;
    public const float FAST_GRAVITY = 22.5f;

    public const string HOOP_PREFAB_NAME = "Hoop";

    [SerializeField] private GameObject pig;
    private Pig pigComp;
    [SerializeField] private Transform[] hoops = new Transform[3];
    [SerializeField] private Transform[] bigHoops = new Transform[3];

    [SerializeField] private tk2dTextMesh hoopsPassedText;
    [SerializeField] private tk2dTextMesh bestHoopText;
    [SerializeField] private tk2dTextMesh finalHoopText;
    [SerializeField] private Ground ground;
    [SerializeField]private Backdrop backdrop;
    [SerializeField] private tk2dUIItem playUIButton;
    [SerializeField] private tk2dUIItem replayUIButton;
    [SerializeField] private tk2dUIItem tweetUIButton;
    [SerializeField] private tk2dUIItem leaderboard1UIButton;
    [SerializeField] private tk2dUIItem leaderboard2UIButton;
    [SerializeField] private Transform crashSpritePrefab; 

    [SerializeField] private GameObject startScreen;
    [SerializeField] private GameObject gameOverScreen;
    [SerializeField] private GameObject newHighScore;
    [SerializeField] private tk2dSpriteAnimator highScorePig;
    [SerializeField] private GameObject youMissedTitle;
    [SerializeField] private GameObject tutorialGraphic;

    [SerializeField] private AudioClip jumpAudioClip;
    [SerializeField] private AudioClip hoopAudioClip;
    [SerializeField] private AudioClip hitAudioClip;
    [SerializeField] private AudioClip cheerAudioClip;
    private int bigHoopCount;
    private bool finishedBigHoops;
    private AudioSource jumpAudioSrc;
    private AudioSource hoopAudioSrc;
    private AudioSource hitAudioSrc;
    private AudioSource cheerAudioSrc;

    /// <summary>
    /// Current upward jump speed. It starts at MIN_JUMP_VELOCITY, grows while the button is held,
    /// and returns to the minimum on each landing, reset and death.
    /// </summary>
    private float velocityScale = MIN_JUMP_VELOCITY;
    /// <summary>
    /// isFiring drives the velocity ramp, startedANewFire records that the button is still held so
    /// a jump can chain on landing, and hasStartedJump stops a second press from restarting a jump
    /// in the air.
    /// </summary>
    private bool isFiring;
    private bool startedANewFire;
    private bool maxVelocity;
    private bool hasStartedJump;
    private Vector3 tempHoopPosition = new Vector3();
    private Transform hoopTest;

    private Transform hoopPrefab;
    /// <summary>
    /// Next slot to reuse in hoops and bigHoops; each cycles 0, 1, 2 so the oldest hoop is recycled
    /// first.
    /// </summary>
    private int hoopPointer;
    private int bigHoopPointer;
    private Vector3 moveVector = new Vector3(-RUN_SPEED, 0, 0);
    /// <summary>
    /// Hoops enter at x 6.12 and are hidden at -6.12. At 4 units per second that crossing takes
    /// about 3.06 s, so with one spawn every 1.17 s roughly three hoops are in play at once,
    /// matching the three-slot arrays.
    /// </summary>
    private float hoopStartX = 6.12f;
    private float hoopEndX = -6.12f;
    /// <summary>
    /// 999 means no hoop height yet. Reset does not set it back, so only the first hoop after
    /// launch skips the spacing rule.
    /// </summary>
    private float lastHoopY = 999;
    private float hoopSpawnThreshold = 1.17f;
    private float hoopSpawnThresholdCounter;

    private bool gameOver;

    private int bestHoopsPassed;

    private float originalGravityScale;
    private bool pigDead;
    private bool pigIsReady;
    private bool userPassedTutorial;
    private float fxVolume = 1f;
    private bool firstTime = true;

    public int HoopsPassed{get;set;}
	public static RunManager Instance { get; private set; }

	void Awake() {
	    Application.targetFrameRate = 60;
		// A second copy destroys its own GameObject and returns, so Instance keeps the first.
		if (Instance != null && Instance != this) {
			Destroy(gameObject);
			return;
		} 
		Instance = this;
	    // Each sound gets its own AudioSource, so the jump, hoop, hit and cheer clips can overlap
	    // instead of cutting each other off.
	    jumpAudioSrc = gameObject.AddComponent<AudioSource>();
	    jumpAudioSrc.volume = fxVolume;
	    jumpAudioSrc.clip = jumpAudioClip;
	    hoopAudioSrc = gameObject.AddComponent<AudioSource>();
	    hoopAudioSrc.volume = fxVolume;
	    hoopAudioSrc.clip = hoopAudioClip;
	    hitAudioSrc = gameObject.AddComponent<AudioSource>();
	    hitAudioSrc.volume = fxVolume;
	    hitAudioSrc.clip = hitAudioClip;
	    cheerAudioSrc = gameObject.AddComponent<AudioSource>();
	    cheerAudioSrc.volume = fxVolume;
	    cheerAudioSrc.clip = cheerAudioClip;
        pigComp = pig.GetComponent<Pig>();
	}

	// Use this for initialization
	void Start () {
        FlurryAgent.Instance.logEvent("VER_DROID_1_1");
        userPassedTutorial = false;

        var blocks = new object[1024];
        for (int i = 0; i < 1024; i++)
        {
            blocks[i] = new byte[1024];
        }
        blocks = null;

	    InputManager.Instance.OnStartFiring += OnStartFire;
	    InputManager.Instance.OnStopFiring += OnStopFire;
	    pigComp.LandedOnGround += OnPigLandedOnGround;
	    HoopsPassed = 0;
        // The pig starts dead and not ready, which blocks input, the jump ramp and hoop spawning
        // until Play is clicked and the pig lands.
        pigDead = true;
        pigIsReady = false;
        pig.GetComponent<Pig>().DoDeath();
	    playUIButton.enabled = true;
	    ground.Pause = true;
	    backdrop.Pause = true;
        // Saved so that later resets and the first landing can restore normal gravity after the 45
        // drop and the FAST_GRAVITY death fall.
        originalGravityScale = pig.rigidbody2D.gravityScale;
	    startedANewFire = false;
	    isFiring = false;
        // The session best starts from the stored high score, so PassedHoop only raises it once
        // the player beats that score.
        bestHoopsPassed = GameManager.Instance.GetHighScore();
	    ShowStartScreen();
	    bestHoopText.text = string.Empty;
	    finalHoopText.text = string.Empty;
        tutorialGraphic.SetActive(false);
        Elrorio.AdManager.Instance.SetVisible(false);
        firstTime = true;
	}

    void OnEnable()
    {
        playUIButton.OnClick += ClickedPlay;
        replayUIButton.OnClick += ClickedPlay;
        tweetUIButton.OnClick += ClickedTweet;
        leaderboard1UIButton.OnClick += ClickedLeaderboard;
        leaderboard2UIButton.OnClick += ClickedLeaderboard;
    }

    void OnDisable()
    {
        playUIButton.OnClick -= ClickedPlay;
        replayUIButton.OnClick -= ClickedPlay;
        tweetUIButton.OnClick -= ClickedTweet;
        leaderboard1UIButton.OnClick -= ClickedLeaderboard;
        leaderboard2UIButton.OnClick -= ClickedLeaderboard;
    }

    private void ClickedPlay()
    {
        // Shows the ad only from the first Play onward, since Start hid it.
        if (firstTime)
        {
            Elrorio.AdManager.Instance.SetVisible(true);
            Elrorio.AdManager.Instance.ChangeAd();
            firstTime = false;
        }
        ShowStartScreen(false);
        ShowGameOverScreen(false);
        StartNewGame();
    }

    private void ClickedLeaderboard()
    {
        Elrorio.SocialManager.Instance.ShowLeaderboard();
    }

    private void ClickedTweet()
    {
        // Posts the session best, not the score of the run that just ended.
        Elrorio.SocialManager.Instance.PostOnTwitter("Jumped through " + bestHoopsPassed + " hoops in #CircusPig, beat that! https://elrorio.example/getcircuspig/");
    }

    private void ShowStartScreen(bool state = true)
    {
        if(state)
        {
            startScreen.SetActive(true);
            pig.SetActive(false);
            hoopsPassedText.renderer.enabled = false;
        }
        else
        {
            startScreen.SetActive(false);
            pig.SetActive(true);
            hoopsPassedText.renderer.enabled = true;
        }
    }

    private void StartNewGame()
    {
        startScreen.SetActive(false);
        if (userPassedTutorial)
        {
            tutorialGraphic.SetActive(false);
        }
        else
        {
            tutorialGraphic.SetActive(true);
        }
        // Reset runs first and unpauses the ground and backdrop. The lines after it pause them
        // again and override its state, so this order must be kept.
        Reset();
        pigDead = false;
        ground.Pause = true;
        backdrop.Pause = true;
        pigComp.DoIdle();
        // The pig is placed above the ground with gravity 45 so it drops fast. Its landing then
        // calls OnPigLandedOnGround with pigIsReady false, which starts the run.
        pig.transform.position = new Vector3(-2.5f, 4.5f, 0);
        pig.rigidbody2D.gravityScale = 45f;
        pigIsReady = false;
    }

    private void ShowGameOverScreen(bool state = true)
    {
        if (state)
        {
            gameOverScreen.SetActive(true);
            hoopsPassedText.renderer.enabled = false;
            Elrorio.AdManager.Instance.SetVisible(true);
            Elrorio.AdManager.Instance.ChangeAd();
        }
        else
        {
            gameOverScreen.SetActive(false);
            hoopsPassedText.renderer.enabled = true;
        }
    }
	
    void Update()
    {
        // Hoops spawn and scroll only after the first press has cleared the tutorial, so the
        // opening stretch has no hoops.
        if (userPassedTutorial && !pigDead && pigIsReady)
        {
            hoopSpawnThresholdCounter += Time.deltaTime;
            if (hoopSpawnThresholdCounter >= hoopSpawnThreshold)
            {
                // Carries the overshoot into the next interval; for example, 1.20 s with the 1.17
                // s threshold leaves 0.03 s.
                hoopSpawnThresholdCounter = hoopSpawnThresholdCounter - hoopSpawnThreshold;
                if(hoopSpawnThresholdCounter < 0)
                {
                    hoopSpawnThresholdCounter = 0;
                }
                SpawnNewHoop();
            }
            UpdateActiveHoops();
        }
    }

    void FixedUpdate()
    {
        if (!pigDead && pigIsReady && !maxVelocity && isFiring)
        {
            // Adds 0.2 per physics step from 6, so about 19 steps of holding reach the 9.8 cap.
            // Releasing earlier leaves a lower velocity and a lower jump. Once capped, no more
            // velocity is set until a landing or reset clears maxVelocity.
            velocityScale += 0.2f;
            pigComp.Move(Vector2.up * velocityScale);
            if (velocityScale >= MAX_JUMP_VELOCITY)
            {
                maxVelocity = true;
            }
        }
    }

    private void UpdateActiveHoops()
    {
         Transform tempTform;
        float deltaTime = Time.smoothDeltaTime;
        int length = 3;
        for (int i = length - 1; i >= 0; i--)
        {
            tempTform = hoops[i];
            if (tempTform.gameObject.activeSelf)
            {
                tempHoopPosition = tempTform.position;
                tempHoopPosition.x -= RUN_X_SPEED * deltaTime;
                // A hoop past hoopEndX is only deactivated, not moved back; SpawnNewHoop
                // repositions it when its slot comes round again.
                if (tempHoopPosition.x <= hoopEndX)
                {
                    tempTform.gameObject.SetActive(false);
                }
                else
                {
                    tempTform.position = tempHoopPosition;
                }
            }
        }
        // Big hoops scroll the same way while finishedBigHoops is false.
        if (!finishedBigHoops)
        {
            int inactiveBigHoops = 0;
            for (int i = length - 1; i >= 0; i--)
            {
                tempTform = bigHoops[i];
                if (tempTform.gameObject.activeSelf)
                {
                    tempHoopPosition = tempTform.position;
                    tempHoopPosition.x -= RUN_X_SPEED * deltaTime;
                    if (tempHoopPosition.x <= hoopEndX)
                    {
                        tempTform.gameObject.SetActive(false);
                    }
                    else
                    {
                        tempTform.position = tempHoopPosition;
                    }
                }
                else if(bigHoopCount > 3)
                {
                    inactiveBigHoops++;
                }
            }
            if(bigHoopCount>3 && inactiveBigHoops>=3)
            {
                finishedBigHoops = true;
            }
        }
    }

    private void SpawnNewHoop()
    {
        Transform hoop;
        // The first three spawns of a game use bigHoops, since bigHoopCount counts only big-hoop
        // spawns and Reset zeroes it. Later spawns use the regular hoops.
        if (bigHoopCount < 3)
        {
            hoop = bigHoops[bigHoopPointer];
            if (lastHoopY == 999)
            {
                // The bounds are given high-to-low, giving a height between -2.9 and -0.68.
                tempHoopPosition.Set(hoopStartX, UnityEngine.Random.Range(-.68f, -2.9f), 11);
                hoop.position = tempHoopPosition;
                lastHoopY = tempHoopPosition.y;
            }
            else
            {
                float hoopY = UnityEngine.Random.Range(-.68f, -2.9f);
                // Heights closer than 1.2 to the last hoop are pushed up by 1.2 and wrapped to the
                // bottom when they pass the top. For example, a last height of -1.5 and a draw of
                // -1.8 give -0.6, which wraps to -2.9 + 0.08 = -2.82.
                if (Mathf.Abs(lastHoopY - hoopY) < 1.2f)
                {
                    hoopY += 1.2f;
                    if (hoopY > -.68f)
                    {
                        hoopY = -2.9f + (hoopY + .68f);
                    }
                }
                tempHoopPosition.Set(hoopStartX, hoopY, 11);
                hoop.position = tempHoopPosition;
                lastHoopY = hoopY;
            }
            hoop.gameObject.SetActive(true);
            bigHoopPointer++;
            if (bigHoopPointer > 2)
            {
                bigHoopPointer = 0;
            }
            bigHoopCount++;
        }
        else
        {
            // Random.Range(0, 6) on ints gives 0 to 5, so hoopSpace is 0 about
            // one time in six. That forces the hoop to the top height -0.68.
            int hoopSpace = UnityEngine.Random.Range(0, 6);
            hoop = hoops[hoopPointer];
            if (lastHoopY == 999)
            {
                tempHoopPosition.Set(hoopStartX, UnityEngine.Random.Range(-.68f, -3.4f), 11);
                hoop.position = tempHoopPosition;
                lastHoopY = tempHoopPosition.y;
            }
            else
            {
                // Regular hoops use a wider 1.5 closeness test but the same 1.2 push. For example,
                // a last height of -1.0 and a draw of -1.3 give -0.1, which wraps to -3.4 + 0.58 =
                // -2.82.
                float hoopY = UnityEngine.Random.Range(-.68f, -3.4f);
                if(hoopSpace == 0)
                {
                    hoopY = -.68f;
                }
                else if (Mathf.Abs(lastHoopY - hoopY) < 1.5f)
                {
                    hoopY += 1.2f;
                    if (hoopY > -.68f)
                    {
                        hoopY = -3.4f + (hoopY + .68f);
                    }
                }
                tempHoopPosition.Set(hoopStartX, hoopY, 11);
                hoop.position = tempHoopPosition;
                lastHoopY = hoopY;
            }
            hoop.gameObject.SetActive(true);
            hoopPointer++;
            if (hoopPointer > 2)
            {
                hoopPointer = 0;
            }
        }
    }

    public void ClearTutorial()
    {
        userPassedTutorial = true;
        tutorialGraphic.SetActive(false);
    }

    public void DoJump()
    {
        jumpAudioSrc.Play();
        pigComp.DoJump();
    }

    /// <summary>
    /// Presses before the first landing are dropped; the first press that counts also clears the
    /// tutorial.
    /// </summary>
    public void OnStartFire(){
        if (!pigIsReady)
        {
            return;
        }
        if (!userPassedTutorial)
        {
            ClearTutorial();
        }
        // Set on every press, so a press during a jump chains into the next jump at landing.
        startedANewFire = true;
        if (!hasStartedJump && !pigDead)
        {
            hasStartedJump = true;
            isFiring = true;
            DoJump();
        }
	}
    
    public void OnStopFire()
    {
	    // Release stops the velocity ramp mid-jump and cancels any chained jump.
	    isFiring = false;
	    startedANewFire = false;
	}

    /// <summary>
    /// Handles two cases. The first landing after Play makes the pig ready, restores normal gravity
    /// and starts the scrolling. Later landings end a jump and either chain straight into a new one
    /// if the button is still held or switch back to running. Landings after death do nothing.
    /// </summary>
    public void OnPigLandedOnGround()
    {
        if (!pigIsReady)
        {
            pigIsReady = true;
            velocityScale = MIN_JUMP_VELOCITY;
            pigComp.DoRun();
            pig.rigidbody2D.gravityScale = originalGravityScale;
            ground.Pause = false;
            backdrop.Pause = false;
        }
        else if(!pigDead)
        {
            velocityScale = MIN_JUMP_VELOCITY;
            maxVelocity = false;
            if (startedANewFire)
            {
                hasStartedJump = true;
                isFiring = true;
                DoJump();
            }
            else
            {
                isFiring = false;
                hasStartedJump = false;
                pigComp.DoRun();
            }
        }
    }
    
    public void Died()
    {

        // Buckets the score for the logged event; for example, 15 hoops logs DiedScore_11_20,
        // while 31 or more logs the exact count.
        if (HoopsPassed <= 0)
        {
            FlurryAgent.Instance.logEvent("DiedScore_0");
        }
        else if (HoopsPassed >= 1 && HoopsPassed < 6)
        {
            FlurryAgent.Instance.logEvent("DiedScore_1_5");
        }
        else if (HoopsPassed >= 6 && HoopsPassed < 11)
        {
            FlurryAgent.Instance.logEvent("DiedScore_6_10");
        }
        else if (HoopsPassed >= 11 && HoopsPassed < 21)
        {
            FlurryAgent.Instance.logEvent("DiedScore_11_20");
        }
        else if (HoopsPassed >= 21 && HoopsPassed < 31)
        {
            FlurryAgent.Instance.logEvent("DiedScore_21_30");
        }
        else
        {
            FlurryAgent.Instance.logEvent("DiedScore_"+HoopsPassed.ToString());
        }


        hitAudioSrc.Play();
        pigDead = true;
        pigComp.DoDeath();
        // Zeroing velocity and raising gravity makes the pig drop straight down while the ground
        // and backdrop stop.
        pig.rigidbody2D.gravityScale = FAST_GRAVITY;
        ground.Pause = true;
        backdrop.Pause = true;
        isFiring = false;
        hasStartedJump = false;
        maxVelocity = false;
        velocityScale = MIN_JUMP_VELOCITY;
        pig.rigidbody2D.velocity = Vector2.zero;
        GC.Collect();
	    ShowGameOverScreen();
	}

	/// <summary>
	/// Returns the run to its pre-launch state. It zeroes the counters and the score, clears the
	/// jump flags and stops the cheer and the high-score animation. Every hoop is hidden and parked
	/// at x 10.24, past the 6.12 spawn point, and both pointers restart at slot 0.
	/// </summary>
	public void Reset(){
        gameOver = false;

        cheerAudioSrc.Stop();
        bigHoopCount = 0;
        finishedBigHoops = false;
	    HoopsPassed = 0;
        pigDead = false;
        pigIsReady = false;
        isFiring = false;
        hasStartedJump = false;
        maxVelocity = false;
        velocityScale = MIN_JUMP_VELOCITY;
        pigComp.DoRun();
        pig.rigidbody2D.gravityScale = originalGravityScale;
        ground.Pause = false;
        backdrop.Pause = false;
        hoopSpawnThresholdCounter = 0;
        highScorePig.Stop();
        for (int i = 0; i < 3; i++)
	    {
            hoops[i].gameObject.SetActive(false);
            hoops[i].position = new Vector3(10.24f, 0, 11);
        }
        for (int i = 0; i < 3; i++)
	    {
            bigHoops[i].gameObject.SetActive(false);
            bigHoops[i].position = new Vector3(10.24f, 0, 11);
        }
        hoopPointer = 0;
        bigHoopPointer = 0;
        HoopsPassed = 0;
	    hoopsPassedText.text = HoopsPassed.ToString();
    }
    
    public void PigTouchedBarrier(Hoop hoop, GameObject barrier)
    {
	    // The texts use bestHoopsPassed, which PassedHoop has already raised during this run, so
	    // comparing it with the stored score detects a new record. For example, with a stored
	    // score of 12 and 15 this run, 15 is saved and posted.
	    bestHoopText.text = "Best: " + bestHoopsPassed;
	    finalHoopText.text = "Your Score: " + HoopsPassed;
	    if (bestHoopsPassed > GameManager.Instance.GetHighScore())
	    {
	        GameManager.Instance.SaveHighScore(bestHoopsPassed);
	        Elrorio.SocialManager.Instance.PostScore(bestHoopsPassed);
	        bestHoopText.gameObject.SetActive(false);
	        finalHoopText.gameObject.SetActive(true);
	        tweetUIButton.gameObject.SetActive(true);
	        youMissedTitle.SetActive(false);
	        newHighScore.SetActive(true);
	        highScorePig.Play();
	        cheerAudioSrc.Play();
	    }
	    else
	    {
	        bestHoopText.gameObject.SetActive(true);
	        finalHoopText.gameObject.SetActive(true);
	        tweetUIButton.gameObject.SetActive(false);
	        youMissedTitle.SetActive(true);
	        newHighScore.SetActive(false);
	    }

        Died();
    }

    public void PigTouchedRing(GameObject hoop, GameObject ring)
    {
        PassedHoop();
    }

    /// <summary>
    /// Called once per ring, since Ring ignores later entries until it is re-enabled. It raises the
    /// session best as soon as the score passes it.
    /// </summary>
    public void PassedHoop()
    {
        HoopsPassed++;
        if(HoopsPassed > bestHoopsPassed)
        {
            bestHoopsPassed = HoopsPassed;
        }
	    hoopsPassedText.text = HoopsPassed.ToString();
        hoopAudioSrc.Play();
    }
    
}

/*
 * Drives a ring-tower variant of the run. Held input ramps the pig's upward velocity each physics
 * step, and ring towers are spawned from the "RingTowers" pool on a timer and scrolled left until
 * they are despawned. The input handlers only set flags: FixedUpdate applies the ramp, and Update
 * ends a jump once the Pig reports grounded, chaining a new jump if fire was pressed mid-air.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;

public class PTManager : MonoBehaviour {

    [SerializeField] private Pig pig;

    private float velocityScale = 60;

    private bool maxVelocity;
    private bool firing;
    private bool delayedFiring;
    private bool jumping;
    private bool pigDead;
    private bool pigIsReady = true;

    private float spawnThresholdCounter;
    private float spawnThreshold = 1.3f;

    /// <summary>
    /// 999 marks that no tower has been placed yet, so the first spawn picks a fresh height instead
    /// of stepping from the last one.
    /// </summary>
    private float lastRingTowerY = 999;
    private Vector3 tempRingTowerPos = new Vector3();

    private List<Transform> ringTowers = new List<Transform>(5);

    void Awake()
    {
        InputManager.Instance.OnStartFiring += OnStartFire;
        InputManager.Instance.OnStopFiring += OnStopFire;
    }

    public void OnStartFire()
    {
        if(!pigIsReady)
        {
            return;
        }
        if (jumping)
        {
            delayedFiring = true;
        }
        else {
            firing = true;
        }
    }
    public void OnStopFire()
    {
        firing = false;
        delayedFiring = false;
    }

	// Use this for initialization
	void Start () {
	
	}

    void FixedUpdate()
    {
        // Adds 2 per physics step from 60, so the push stops on the 19th step at 98 (60 + 2 × 19).
        // velocityScale then drops back to 60, and maxVelocity blocks further pushes until
        // landing.
        if (!maxVelocity && firing)
        {
            jumping = true;
            velocityScale += 2;
            pig.Move(Vector2.up * velocityScale);
            if (velocityScale >= 98)
            {
                maxVelocity = true;
                velocityScale = 60;
            }
        }
    }

    void Update()
    {
        spawnThresholdCounter += Time.deltaTime;
        if (spawnThresholdCounter >= spawnThreshold)
        {
            // Keeps the overshoot, so a 1.4 s count with the 1.3 s threshold carries 0.1 s into
            // the next interval.
            spawnThresholdCounter = spawnThresholdCounter - spawnThreshold;
            if (spawnThresholdCounter < 0)
            {
                spawnThresholdCounter = 0;
            }
            SpawnRingTower();
        }
        UpdateRingTower();

        if (jumping && pig.grounded && !pigDead)
        {
            maxVelocity = false;
            velocityScale = 60;
            if (delayedFiring)
            {
                jumping = true;
                firing = true;
                DoPigJump();
            }
            else
            {
                jumping = false;
                firing = false;
            }
        }
    }

    private void DoPigJump()
    {
    }

    private void SpawnRingTower()
    {
        Transform tempObject = PoolManager.Pools["RingTowers"].Spawn(PoolManager.Pools["RingTowers"].prefabs["PTRingTower"]);
        if (lastRingTowerY == 999)
        {
            tempRingTowerPos.Set(48, Random.Range(0f, -29f), 11);
            tempObject.position = tempRingTowerPos;
            lastRingTowerY = tempRingTowerPos.y;
        }
        else
        {
            // Steps 16 to 22 up from the last tower and wraps positive results down by 29. For
            // example, a last height of -10 plus 18 gives 8, which wraps to -21.
            float tempY = lastRingTowerY + Random.Range(16f, 22f);
            if (tempY > 0)
            {
                tempY -= 29;
            }
            tempRingTowerPos.Set(48, tempY, 11);
            tempObject.position = tempRingTowerPos;
            lastRingTowerY = tempY;
        }
        ringTowers.Add(tempObject);
    }

    private void UpdateRingTower()
    {
        Transform tempTform;
        float deltaTime = Time.smoothDeltaTime;
        // Walks backwards so that RemoveAt does not shift entries still to be visited.
        for (int i = ringTowers.Count - 1; i >= 0; i--)
        {
            tempRingTowerPos = ringTowers[i].position;
            tempRingTowerPos.x -= RunManager.RUN_X_SPEED * deltaTime;
            if (tempRingTowerPos.x <= -48)
            {
                tempTform = ringTowers[i];
                ringTowers.RemoveAt(i);
                PoolManager.Pools["RingTowers"].Despawn(tempTform);
            }
            else
            {
                ringTowers[i].position = tempRingTowerPos;
            }
        }
    }
}

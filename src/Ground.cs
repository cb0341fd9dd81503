/*
 * Scrolls four floor tiles left every frame at RunManager.RUN_X_SPEED and moves each tile that
 * leaves on the left to the right end, so the floor runs without end; setting Pause freezes it.
 */
using UnityEngine;

public class Ground : MonoBehaviour
{
    /// <summary>
    /// Exactly four tiles must be assigned, because Update indexes 0 to 3 without checks.
    /// </summary>
    [SerializeField]
    private Transform[] floorTiles = new Transform[4];

    private Vector3[] floorTilesPositions = new Vector3[4];

    public bool Pause { get; set; }

    void Awake()
    {
        Pause = false;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (!Pause)
        {
            for (int i = 0; i < 4; i++)
            {
                floorTilesPositions[i] = floorTiles[i].position;

                float deltaTime = Time.smoothDeltaTime;

                float newX = floorTilesPositions[i].x - RunManager.RUN_X_SPEED * deltaTime;
                // A tile that passes -20.48 moves forward four widths of 10.24: newX -20.5 gives
                // remain -10.26 and newX 20.46, a shift of 40.96 that keeps the spacing.
                if (newX < -20.48f)
                {
                    float remain = newX + 10.24f;
                    newX = 10.24f * 3 + remain;
                }

                floorTilesPositions[i].x = newX;

                floorTiles[i].position = floorTilesPositions[i];
            }
        }
    }
}

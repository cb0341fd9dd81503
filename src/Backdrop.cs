/*
 * Scrolls four backdrop tiles left at half of RunManager.RUN_X_SPEED each frame, unless Pause is
 * set, and moves any tile that passes -20.48 back to the right.
 */
using UnityEngine;

public class Backdrop : MonoBehaviour {

	[SerializeField]
	private Transform[] backTiles = new Transform[4];
	private Vector3[] backTilePositions = new Vector3[4];

	public bool Pause { get; set; }

	void Awake() {
		Pause = false;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if ( !Pause ) {
			for (int i = 0; i < 4; i++) {
				backTilePositions[i] = backTiles[i].position;
				float timeDelta = Time.smoothDeltaTime;
				float xPositionDelta = -RunManager.RUN_X_SPEED * timeDelta * 0.5f;
				float newPosition = backTilePositions[i].x + xPositionDelta;
				
				// The wrap adds 40.96 to the position, so the distance overshot is kept. For
				// example, -20.50 becomes -10.26 and then 20.46.
				if ( newPosition < -20.48f ) {
					float remain = newPosition + 10.24f;
					newPosition = 30.72f + remain;
				}
				backTilePositions[i].x = newPosition;
				backTiles[i].position = backTilePositions[i];
			}
		}
	}
}

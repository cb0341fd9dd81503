using UnityEngine;

/// <summary>
/// Holds a target, start and end positions, start time and speed for a tween. Step moves the target
/// toward the end position at its speed, and IsComplete tells whether it has arrived.
/// </summary>
public class GzTween : Object {


	public GzTween(Transform target, Vector3 start, Vector3 end, float startTime, float speed){
		this.target = target;
		this.startTime = startTime;
		startPosition = start;
		endPosition = end;
		this.speed = speed;
	}

	public Transform target {
		get;
		private set;
	}
	public Vector3 startPosition {
		get;
		private set;
	}
	public Vector3 endPosition {
		get;
		private set;
	}
	public float startTime {
		get;
		private set;
	}
	public float speed {
		get;
		private set;
	}

	public void Step(float deltaTime){
		target.position = Vector3.MoveTowards(target.position, endPosition, speed * deltaTime);
	}

	public bool IsComplete(){
		return target.position == endPosition;
	}
}

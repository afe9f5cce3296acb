/*
 * Rocks the object: every second of fixed-step time it rotates by minus rotationEuler, then plus,
 * alternately.
 */
using UnityEngine;

public class PivotRotation : MonoBehaviour {
	
	public Vector3 rotationEuler;
	
	private float timer;
	private int direction = -1;
	
	void FixedUpdate () {
		timer += Time.fixedDeltaTime;
		if (timer >= 1) {
			transform.Rotate (rotationEuler * direction);
			direction *= -1;
			timer = 0;
		}
	}
}

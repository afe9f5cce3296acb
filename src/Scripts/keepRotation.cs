/*
 * Pins the object's world rotation to a fixed -45 degree yaw after every frame's updates.
 */
using UnityEngine;

public class keepRotation : MonoBehaviour {
	Vector3 rotation = new Vector3(0, -45, 0);

	void Start () {
	}
	
	void LateUpdate () {
		transform.eulerAngles = rotation;
	}
}

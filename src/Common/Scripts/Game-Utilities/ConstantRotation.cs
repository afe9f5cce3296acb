/*
 * Holds an object's world rotation at myRotation every LateUpdate, by default the rotation it had
 * at Start.
 */
using UnityEngine;


public class ConstantRotation : MonoBehaviour {
    public Vector3 myRotation;
    private Transform myTransform;

    public bool useInitialRotation = true;

	void Start () {
        if (useInitialRotation)
            myRotation = transform.eulerAngles;
	}
	
	void LateUpdate () {
        transform.eulerAngles = myRotation;
	}
}

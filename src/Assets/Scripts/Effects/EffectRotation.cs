/*
 * Rotates its object every physics step by rotationVector, in degrees per second when timeBased is
 * set and in degrees per step otherwise.
 */
using UnityEngine;
using System.Collections;

public class EffectRotation : MonoBehaviour
{
    public bool timeBased;
    public Vector3 rotationVector = new Vector3();
    

	void FixedUpdate ()
	{
	    if (timeBased)
	    {
            transform.Rotate(rotationVector * Time.fixedDeltaTime);
	    }
	    else
	    {
            transform.Rotate(rotationVector);
	    }
	}
}

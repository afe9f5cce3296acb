/*
 * Each frame, gives the material's _TranslateRotate a matrix that moves pivot to the origin,
 * rotates by Time.time × rotateSpeed degrees, then moves back.
 */
using UnityEngine;

public class RotateUVs : MonoBehaviour {
	
	public float rotateSpeed = 10;
	public Vector2 pivot = new Vector2 (0.5f, 0.5f);
	
	Matrix4x4 t, tInv, r;
	Quaternion rotation;
		
	protected void Update()
	{
		t = Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one);

		rotation = Quaternion.Euler(0, 0, Time.time * rotateSpeed);

		r = Matrix4x4.TRS(Vector3.zero, rotation, Vector3.one);
		
		tInv = Matrix4x4.TRS(pivot, Quaternion.identity, Vector3.one);

		GetComponent<Renderer>().material.SetMatrix("_TranslateRotate", tInv * r * t);
	}
}

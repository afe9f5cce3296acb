using UnityEngine;

public class FrameCorrection : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Sets local Z to -5 once at start; later moves are not corrected.
		transform.localPosition = new Vector3(0, 0, -5);
	}
}

// Stand-in for Unity Standard Assets' SmoothFollow: the camera stays behind and above its target, looking at it.
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
	public Transform target;
	public float distance = 10;
	public float height = 5;

	void LateUpdate()
	{
		if (target == null) return;
		transform.position = target.position + new Vector3(0, height, -distance);
		transform.LookAt(target);
	}
}

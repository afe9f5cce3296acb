/*
 * Marker naming which pivot point this transform stands for.
 */
using UnityEngine;

public class AnchorPivot : MonoBehaviour 
{

	public enum PivotPosition{top, head, rip, feet, cameraTarget, cameraPivot, offsetPivot};
	public PivotPosition pivotPosition;

}

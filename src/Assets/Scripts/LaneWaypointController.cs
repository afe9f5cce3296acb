/*
 * Builds each side's ordered waypoint list from children named waypoint0 up to waypointN-1, where
 * N is the count of LaneWaypoint components below it. Red walks them in ascending order and blue
 * in reverse, and each waypoint records its position in both orders.
 */
using UnityEngine;
public class LaneWaypointController:MonoBehaviour
{
	public GameObject[] blueWaypoints;
	public GameObject[] redWaypoints;
	
	void Awake(){
		LaneWaypoint[] lw=GetComponentsInChildren<LaneWaypoint>();
		blueWaypoints = new GameObject[lw.Length];
		redWaypoints = new GameObject[lw.Length];
		
		for(int i=0;i<lw.Length;i++){
			string name = "waypoint"+i.ToString();
			redWaypoints[i] = transform.Find(name).gameObject;
			// Example with N = 4: waypoint0 is red index 0 and blue index 3, waypoint3 is red 3
			// and blue 0.
			blueWaypoints[lw.Length - 1 -i] = transform.Find(name).gameObject;
			LaneWaypoint lwp = transform.Find(name).gameObject.GetComponent<LaneWaypoint>();
			lwp.indexRed = i;
			lwp.indexBlue = lw.Length - 1 -i;
		}
		
	}
}

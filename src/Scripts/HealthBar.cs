/*
 * Keeps a health bar, drawn by the GUI camera, floating above a parent object that the main camera
 * sees. AwakeHealth sets up the layers, cameras, scale and colour, and LateUpdate does nothing
 * until it has run. AwakeHealth reads MyParent, so the parent must be set first. After that, each
 * late update shows or hides the bar from the shared static flag and re-projects its position.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour {
	// Camera to proect hp bar
	
	Camera cam;
	Camera GUICam;
	Transform myParent;
	
	public Material redMaterial;
	
	bool look;
	public float offSetY = 1f;

	Vector3 screenpos;
	Vector3 ZAdjustment = new Vector3(0f, 0f, 200f);

	//Hide hp bar
	public static bool deactiveBar = false;
	public Transform MyParent {
		get {
			return myParent;
		}
		
		set {
			myParent = value;
		}
	}
	
	Renderer[] renderers;
	bool bAwaked = false;
	public bool dead = false;
	
	private void AwakeHealth () {
		bAwaked = true;
		
		// Screens 600 px wide or narrower get the bar at 0.8 of unit scale.
		if (Screen.width <= 600) {
			transform.localScale = Vector3.one;
			transform.localScale *= 0.8f;
		}
			
		gameObject.layer = LayerMask.NameToLayer("GUI");		

		// GetComponentInChildren returns this object's own Transform first, so the loop walks its
		// direct children.
		foreach(Transform tr in gameObject.GetComponentInChildren<Transform>()) {
			tr.gameObject.layer = LayerMask.NameToLayer("TransparentFX");			
		}
		
		
		cam = Camera.main;
		GUICam = GameObject.Find("GUICamera").GetComponent<Camera>();

		transform.eulerAngles = GUICam.transform.eulerAngles;
	
		// A parent on a layer whose name contains "Red", or one named MinionRed, gets the red
		// material.
		if ((LayerMask.LayerToName(myParent.gameObject.layer).Contains("Red")) || myParent.name == "MinionRed" ) {			
			gameObject.renderer.material = redMaterial;

		}
		
		look = true;
		
		//Get renderers
		renderers = GetComponentsInChildren<Renderer>();
	}



	void LateUpdate () {
		if (!bAwaked)
			return;
		
		// A dead bar skips the visibility toggling but keeps following its parent. renderers[0]
		// stands for the whole set, so the loops run only when visibility must change, and at
		// least one child renderer is required.
		if (!dead) {
			//Checks if deactive bar is true
			if (deactiveBar) {
				//if bar are visible
				if(renderers[0].enabled) {
					foreach(Renderer rend in renderers) {
						rend.enabled = false;
					}
				}
			} else {
				//if bar isnt visible
				if (!renderers[0].enabled) {
					foreach(Renderer rend in renderers) {
						rend.enabled = true;
					}
				}
			}

		}
		
		if (look) {
			// The point offSetY above the parent is projected to the screen by the main camera.
			// The GUI camera turns it back into world space at the same depth. It is then pushed
			// 200 units along local z and turned to match that camera.
			screenpos = cam.WorldToScreenPoint(new Vector3(myParent.position.x, myParent.position.y + offSetY, myParent.position.z));
			transform.position = GUICam.ScreenToWorldPoint(screenpos);
			transform.localPosition += ZAdjustment;
			transform.rotation = GUICam.transform.rotation;
		}

	}
}

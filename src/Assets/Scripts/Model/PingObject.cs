using UnityEngine;

/// <summary>
/// Shows a 3D marker and a mini-map circle at a point or on a hero, then hides both once the timer
/// set by the last Show call runs out.
/// </summary>
public class PingObject : MonoBehaviour {
	
	#region Public Variables
	
	public Transform target_3D;
	public Transform target_mini_map;
	
	#endregion
	
	#region Private Variables
	
	float minSizeMultiplier = 0.2f; // We will start with the mini map circle set at this percentage of its maximum size
	float scaleAnimationSpeed = 2f; // This controls how fast the mini map circle grows
	
	Renderer target_3D_renderer;
	Renderer target_mini_map_renderer;
	
	Transform m_transform;
	
	bool showing;
	
	Vector3 minSize;
	Vector3 maxSize;
	
	Color target_3D_color;
	Color target_mini_map_color;
	
	#endregion
	
	#region Init and Deinit
	
	/// <summary>
	/// The Show methods use the transform and renderers cached here, so they must not be called
	/// before Start has run.
	/// </summary>
	void Start () {
		m_transform = transform;
		
		// Hide the pings
		target_3D_renderer = target_3D.renderer;
		target_3D_renderer.enabled = false;
		
		target_mini_map_renderer = target_mini_map.renderer;
		target_mini_map_renderer.enabled = false;
		
		target_3D_color = Color.gray;
		target_mini_map_color = Color.gray;
		
		maxSize = target_mini_map.localScale;
		// For example, a map scale of (10,10,10) gives a starting size of (2,2,2).
		minSize = target_mini_map.localScale * minSizeMultiplier;
		
		target_mini_map.localScale = minSize;
	}
	
	#endregion
	
	
	#region Public Methods
	
	// Show an object
	public void ShowPing(Vector3 pos) {
		// Reset the local scale and position
		m_transform.parent = null;
		// Unparenting first means the scale and position are world values, not relative to a hero
		// followed earlier.
		m_transform.localScale = Vector3.one;
		m_transform.position = pos;
		
		// Reset the alpha and scale
		target_mini_map.localScale = minSize;
		target_mini_map_color.a = 1;
		
		// Show the pings
		target_mini_map_renderer.enabled = true;
		target_3D_renderer.enabled = true;
		
		// Flag we are showing
		showing = true;
		
		// Make sure we cancel any hideping
		if (IsInvoking("HidePing"))
			CancelInvoke("HidePing");
		
		// Calling again restarts the 4 second countdown instead of adding a second hide.
		Invoke("HidePing", 4f);
	}
	
	public void ShowPingStructure(Vector3 pos) {
		// Reset the local scale and position
		m_transform.parent = null;
		m_transform.localScale = Vector3.one;
		m_transform.position = pos;
		
		// Reset the alpha and scale
		target_mini_map.localScale = minSize;
		target_mini_map_color.a = 1;
		
		// Show the pings
		target_mini_map_renderer.enabled = true;
		target_3D_renderer.enabled = true;
		
		// Flag we are showing
		showing = true;
		
		// Make sure we cancel any hideping
		if (IsInvoking("HidePing"))
			CancelInvoke("HidePing");
		
		// Structures keep their ping for 12 seconds.
		Invoke("HidePing", 12f);
	}
	
	public void ShowPingHero(Transform hero) {
		// Reset the local scale and position
		m_transform.parent = null;
		m_transform.localScale = Vector3.one;
		
		// Parent this object to the transform so we can get a moving ping
		m_transform.parent = hero;
		// Setting the parent keeps the world transform, so the local position is zeroed afterwards
		// to centre the ping on the hero.
		m_transform.localPosition = Vector3.zero;
		
		// Reset the alpha and scale
		target_mini_map.localScale = minSize;
		target_mini_map_color.a = 1;
		
		// Show the pings
		target_mini_map_renderer.enabled = true;
		target_3D_renderer.enabled = true;
		
		// Flag we are showing
		showing = true;
		
		// Make sure we cancel any hideping
		if (IsInvoking("HidePing"))
			CancelInvoke("HidePing");
		
		Invoke("HidePing", 10f);
	}
	
	#endregion
	
	
	#region Private Methods
	
	void Update () {
		// Each lerp covers a fixed fraction per frame, so alpha falls from 1 to about 0.04 in
		// roughly 1.6 s at speed 2. It never reaches exactly 0, hence the threshold below.
		if (showing) {
			// Scale the map circle from very small to full size
			target_mini_map.localScale = Vector3.Lerp(target_mini_map.localScale, maxSize,  Time.deltaTime * scaleAnimationSpeed);
			
			// Fade out the map circle
			target_mini_map_color.a = Mathf.Lerp(target_mini_map_color.a, 0, Time.deltaTime * scaleAnimationSpeed);
			target_mini_map_renderer.material.color = target_mini_map_color;
			
			// Make the target in the 3D world always pulsate from 0.5 -> 1
			target_3D_color.a = 0.5f + Mathf.PingPong(Time.time, 0.5f);
			// PingPong over 0.5 keeps alpha between 0.5 and 1, with one full cycle every second.
			target_3D_renderer.material.color = target_3D_color;
			
			// If the mini map ping has faded out, re-set its start position
			if (target_mini_map_color.a <= 0.04f) {
				// Restarting the circle makes it pulse repeatedly until HidePing runs.
				target_mini_map.localScale = minSize;
				target_mini_map_color.a = 1;
				
				target_mini_map_renderer.material.color = target_mini_map_color;
			}
		}
	}
	
	/// <summary>
	/// Invoked by name from the Show methods, so renaming it stops the pings from hiding.
	/// </summary>
	void HidePing() {
		showing = false;
		
		target_3D_renderer.enabled = false;
		target_mini_map_renderer.enabled = false;
	}
	
	#endregion
}

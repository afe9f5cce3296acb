/*
 * Keeps a team-coloured bar pinned above a parent transform. Each LateUpdate it projects the
 * parent's position through the main camera and maps it back into the GUI camera's space.
 * AwakeHealth does the setup and must run after MyParent is set, since it reads the parent's layer
 * and tag. Until AwakeHealth runs, LateUpdate does nothing. Unless dead is set, LateUpdate also
 * shows or hides all child renderers from the static deactiveBar flag and the per-bar hidden flag.
 */
using UnityEngine;

public class NetHealthBar : MonoBehaviour 
{

	/// <summary>
	/// Static, so it is shared by every bar: while it is true, each bar that is not dead hides its
	/// renderers on its next LateUpdate.
	/// </summary>
	public static bool deactiveBar = false;
	
	private Camera cam;
	
	private Camera GUICam;
	
	private Transform myParent;
	public Transform MyParent
	{
		get{ return myParent; }
		set{ myParent = value; }
	}
	
	public Material redMaterial;
	public Material blueMaterial;
	
	public Material redMinimap;
	public Material blueMinimap;
	
	
	/// <summary>
	/// Added to localPosition after each placement, which shifts the bar 200 units along local z.
	/// </summary>
	private Vector3 ZAdjustment = new Vector3(0f, 0f, 200f);

	private bool look;
	
	private Vector3 screenpos;

	private Renderer[] renderers;
	
	/// <summary>
	/// Set only in AwakeHealth; it keeps LateUpdate from reading cam, GUICam or renderers before
	/// they are assigned.
	/// </summary>
	private bool bAwaked = false;
	
	public bool dead = false;
	
	public bool hidden = false;
	
	public SpriteText levelLabel;
	public SpriteText namelLabel;
	
	public float offSetY = 1;
	
	void AwakeHealth() 
	{
		bAwaked = true;
		
		// On screens 600 pixels wide or less, the scale is reset to one and then shrunk to 0.8 on
		// every axis.
		if(Screen.width <=600)
		{
			transform.localScale = Vector3.one;
			transform.localScale*= 0.8f;
		}
		
		gameObject.layer = LayerMask.NameToLayer("GUI");
		// GetComponentInChildren<Transform> returns this object's own Transform, and enumerating a
		// Transform visits its direct children. So only those children move to TransparentFX, and
		// the root stays on GUI.
		foreach (Transform c in gameObject.GetComponentInChildren<Transform>())
		{
			c.gameObject.layer = LayerMask.NameToLayer("TransparentFX");
		}
		
		cam = Camera.main;
		
		GUICam = GameObject.Find("GUICamera").GetComponent< Camera >();
		
		transform.eulerAngles = GUICam.transform.eulerAngles;
		
		SetLayerSide();
		look = true;
		
		// Cached once here; call UpdateRenderers after child renderers change, so that show and
		// hide reach them too.
		renderers = this.GetComponentsInChildren < Renderer > ();
		
		if( myParent.tag == "Hero" )
		{
		}
	}
	
	public void UpdateRenderers() 
	{
		renderers = gameObject.GetComponentsInChildren < Renderer > ();
	}
	
	/// <summary>
	/// Uses the red material when the parent is on the RedSide or RedStructures layer and blue
	/// otherwise. Heroes also recolour their x_minimap child to match.
	/// </summary>
	public void SetLayerSide()
	{
		if( myParent.gameObject.layer == LayerMask.NameToLayer("RedSide") || myParent.gameObject.layer == LayerMask.NameToLayer("RedStructures") )
		{
			gameObject.renderer.material = redMaterial;
			
			if( myParent.tag == "Hero" ) 
				myParent.transform.FindChild("x_minimap").renderer.material = redMinimap;
		}
		else
		{
			gameObject.renderer.material = blueMaterial;
			
			if( myParent.tag == "Hero" ) 
				myParent.transform.FindChild("x_minimap").renderer.material = blueMinimap;
		}
	}

	void LateUpdate ()
	{
		if( !bAwaked )
			return;
			
		if(!dead)
		{
			// The first renderer's state stands for the whole set, so renderers are rewritten only
			// when visibility has to change.
			if(deactiveBar || hidden)
			{
				if(renderers[0].enabled)
					foreach (Renderer r in renderers)
					{
						r.enabled = false;
					}
			}
			else if(!renderers[0].enabled)
			{
				foreach (Renderer r in renderers)
				{
					r.enabled = true;
				}
			}
		}
		
		if( look && myParent != null )
		{
			// Example: a parent at (5,0,3) with offSetY 1 samples the point (5,1,3); that point's
			// screen position on the main camera becomes a world point for the GUI camera.
			screenpos = cam.WorldToScreenPoint(new Vector3(myParent.position.x, myParent.position.y + offSetY , myParent.position.z));
			
			transform.position = GUICam.ScreenToWorldPoint(screenpos);
			
			transform.localPosition += ZAdjustment;
			
			transform.rotation = GUICam.transform.rotation;
		}

	}
}

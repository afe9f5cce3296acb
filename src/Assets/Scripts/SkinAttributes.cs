using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Applies a skin material. InitSkin enables each skin renderer, gives it skinMaterial, and adds it
/// to the heroRenderer list of the AttributesController two parents up.
/// </summary>
public class SkinAttributes : MonoBehaviour {

	public Material skinMaterial;
	private List<Renderer> heroRenderer = new List<Renderer>();
	public Renderer[] skinRenders;
	public Renderer[] setMaterialOnly;

	public void InitSkin () {
		
		if(transform.parent.parent.GetComponent<AttributesController>() != null)
		{
			heroRenderer = transform.parent.parent.GetComponent<AttributesController>().heroRenderer;
		}
		
		foreach(Renderer render in skinRenders)
		{
			render.enabled = true;
			render.material = skinMaterial;
			heroRenderer.Add(render);
		}
		
		foreach(Renderer render in setMaterialOnly)
		{
			render.material = skinMaterial;
		}
	}
	
	public void SwitchMaterial(Material newMaterial)
	{
		foreach(Renderer render in skinRenders)
		{
			render.material = newMaterial;
		}
		
		// Material-only renderers keep skinMaterial even when the skin renderers switch.
		foreach(Renderer render in setMaterialOnly)
		{
			render.material = skinMaterial;
		}
		
	}
}

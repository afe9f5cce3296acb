using UnityEngine;

/// <summary>
/// Picks one of three font sets for each label by Screen.height: 550 and up, 400 to 549, and below
/// 400. It works once, on the second LateUpdate, and then removes itself.
/// </summary>
[AddComponentMenu("EZ GUI/Melrolia/Font Resolution Manager")]
public class FontResolutionManager : MonoBehaviour
{
	public SpriteText[] Label;

	public Material standardFontMaterial;
	public TextAsset standardFontAsset;

	public Material wvgaFontMaterial;
	public TextAsset wvgaFontAsset;

	public Material hDFontMaterial;
	public TextAsset hDFontAsset;

	int delay = 0;

	private Transform myTransform;
	private Transform myParent;

	private void LateUpdate ()
	{
		// hack to stagger updates (to avoid a dealy when switching views)
		if (delay == 0)
		{
			// The first LateUpdate only sets the counter, so the fonts change one frame later.
			delay++;
			return;
		}

		
		if (gameObject.transform.parent != null && gameObject.transform.parent.parent != null)
		    	Debug.Log(gameObject.name + ": " + gameObject.transform.parent.parent.name);
		else if (gameObject.transform.parent != null)
		    	Debug.Log(gameObject.name + ": " + gameObject.transform.parent.name);
		else
		        Debug.Log(gameObject.name);
				
		// Label must be assigned. Null entries are skipped.
		for (int i = 0; i < Label.Length; i++)
		{
			if (Label[i] != null)
			{

		
				// Set myParent to null and back to ensure correct position
				myTransform = Label[i].transform;
				myParent = myTransform.parent;
				Label[i].pixelPerfect=true;


				if (Screen.height >= 550) {
					// Set the font and matrial
					Label[i].SetFont (hDFontAsset, hDFontMaterial);
				} else if (Screen.height >= 400)	 {
					// Set the font and matrial
					Label[i].SetFont (wvgaFontAsset, wvgaFontMaterial);
					
					// Adjust the y position as "verdana" has a different height than the other fonts						
					if (wvgaFontAsset.name.Contains("verdana"))
						myTransform.localPosition = new Vector3 (myTransform.localPosition.x, myTransform.localPosition.y + 0.7f, myTransform.localPosition.z);
			    }
			    else 
			    {
					// Set the font and matrial
					Label[i].SetFont (standardFontAsset, standardFontMaterial);
					// The offset is added to the current position, so it relies on this running
					// only once.
					myTransform.localPosition = new Vector3 (myTransform.localPosition.x, myTransform.localPosition.y + 0.2f, myTransform.localPosition.z);
				}
				
					// Set back to myParent
				myTransform.parent = null;
				// With no parent, a localScale of one is a world scale of one. Reparenting keeps
				// that world scale, so the local scale becomes whatever cancels the parent's
				// scale.
				myTransform.localScale = new Vector3(1f, 1f, 1f);
				myTransform.parent = myParent;
			}
		}
		
		
		// Destroy this script after we are done to conserve CPU power
		Destroy(this);
		
	}	
}

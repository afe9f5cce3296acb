using UnityEngine;

/// <summary>
/// Applies FontManager's font for fontStyle to every label once, on the second LateUpdate, and then
/// removes itself.
/// </summary>
public class FontSelector : MonoBehaviour
{
	public enum FONT_STYLE
	{
			DESCRIPTION,
			TITLE,
			POPUP,
			POPUP_TITLE,
			ACHIEVEMENT,
			LOADING,
			FEEDBACK,
			BUTTON
	}
		
	public SpriteText[] Label;
	public FONT_STYLE fontStyle = FONT_STYLE.DESCRIPTION;
	private SpriteText spriteText;
	private Transform myTransform;
	private Transform myParent;
	private int delay = 0;


	private void LateUpdate ()
	{
		// With no FontManager there is nothing to apply, so the component removes itself at once.
		if(FontManager.instance == null)
		{
			Destroy(this);
			return;
		}
	
		// hack to stagger updates (to avoid a dealy when switching views)
		if (delay == 0)
		{
			delay++;
			return;
		}

		
		for (int i = 0; i < Label.Length; i++)
		{
			if (Label[i] != null)
			{
				// Activate the gameObject if needed
				bool active = false;
				if (!Label[i].gameObject.activeInHierarchy)
				{
					Label[i].gameObject.SetActive(true);
					active = true;
				}

		
				// Set myParent to null and back to ensure correct position
				myTransform = Label[i].transform;
				myParent = myTransform.parent;
			    Label[i].pixelPerfect = true;

				// Scale the max width down if the screen height goes below 640 pixels
				if (Screen.height < 640 && Label[i].maxWdthInPixelsActivated)
				{
					// For example, a maxWidth of 300 at height 480 becomes 300 * 480 / 640 = 225.
					// Clearing the flag stops it from being scaled a second time.
					Label[i].maxWidth = (Label[i].maxWidth * Screen.height) / 640;
					Label[i].maxWdthInPixelsActivated = false; // clean up                   
				}


				// Select and Set the font and matrial	                                                                                                               
				FontManager.instance.SwitchFont(Label[i], fontStyle);


				// Set back to myParent
				myTransform.parent = null;
				myTransform.localScale = new Vector3(1f, 1f, 1f);
				myTransform.parent = myParent;
				
				// Turn off again if needed
				if (active)
					Label[i].gameObject.SetActive(false);
			}
		}
		
		
		
		// Destroy this script after we are done to conserve CPU power
		Destroy(this);
		
	}	
}

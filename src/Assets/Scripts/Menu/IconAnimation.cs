/*
 * Plays a one-shot icon transition by moving child icons between z layers and fading them. Start
 * parks the black, white and filled icons at farZ and the optional empty icon at nearZ;
 * StartAnimation enters pass 1, and Update then advances pass1 → pass2 → pass3, each flag set only
 * while its pass runs. Pass 2 fades the white icon, and pass 3 grows and fades the increasing
 * icon.
 */
using UnityEngine;

public class IconAnimation : MonoBehaviour {
	
    public Transform blackIcon;
    public Transform whiteIcon;
    public Transform emptyIcon;
    public Transform filledIcon;
    public Transform increasingIcon;
    /// <summary>
    /// Per-frame step shared by the white-icon fade, the increasing icon's alpha fade and its scale
    /// growth.
    /// </summary>
    private float animationScale=0.07f;
    
    private float farZ;
    private float nearZ;
    private float nearZeffect;
    private bool animationStarted;
    private bool pass1;
    private bool pass2;
    private bool pass3;
    
	void Start()
    {
        farZ = -2000;
        nearZ = 5;
        nearZeffect = 0;
        blackIcon.localPosition = new Vector3(blackIcon.localPosition.x, blackIcon.localPosition.y, farZ);
        whiteIcon.localPosition = new Vector3(whiteIcon.localPosition.x, whiteIcon.localPosition.y, farZ);
        if(emptyIcon!=null){ emptyIcon.localPosition = new Vector3(emptyIcon.localPosition.x, emptyIcon.localPosition.y, nearZ); }
        filledIcon.localPosition = new Vector3(filledIcon.localPosition.x, filledIcon.localPosition.y, farZ);
        // The increasing icon starts on the filled icon's spot, which is also at farZ.
        increasingIcon.localPosition = filledIcon.localPosition;
        animationStarted = false;
        pass1 = false;
        pass2 = false;
        pass3 = false;
        // Full alpha gives the pass-2 fade a known start: at 0.07 per frame it falls to 0.02 after
        // 14 frames and to -0.05 on the 15th, which starts pass 3.
        whiteIcon.renderer.material.color = new Color(whiteIcon.renderer.material.color.r, whiteIcon.renderer.material.color.g, whiteIcon.renderer.material.color.b, 1);
    }
    
    public void StartAnimation()
    {
        // Nothing resets animationStarted, so each component plays the sequence at most once.
        if (animationStarted) return;
        animationStarted = true;
        StartPass1();
    }
    
    private void StartPass1()
    {
        if (pass1) return;
        pass1 = true;
        if(emptyIcon!=null){ emptyIcon.localPosition = new Vector3(emptyIcon.localPosition.x, emptyIcon.localPosition.y, farZ); }
        filledIcon.localPosition = new Vector3(filledIcon.localPosition.x, filledIcon.localPosition.y, farZ);
        whiteIcon.localPosition = new Vector3(whiteIcon.localPosition.x, whiteIcon.localPosition.y, nearZ);
        blackIcon.localPosition = new Vector3(blackIcon.localPosition.x, blackIcon.localPosition.y, nearZeffect);
    }
    
    private void StartPass2()
    {
        if (pass2) return;
        // Clearing pass1 makes Update's else-if chain run the pass-2 fade from the next frame.
        pass1 = false;
        pass2 = true;
        blackIcon.localPosition = new Vector3(blackIcon.localPosition.x, blackIcon.localPosition.y, farZ);
        filledIcon.localPosition = new Vector3(filledIcon.localPosition.x, filledIcon.localPosition.y, nearZ);
        whiteIcon.localPosition = new Vector3(whiteIcon.localPosition.x, whiteIcon.localPosition.y, nearZeffect);
    }
    
    private void StartPass3()
    {
        if (pass3) return;
        pass2 = false;
        pass3 = true;
        increasingIcon.localPosition = new Vector3(increasingIcon.localPosition.x, increasingIcon.localPosition.y, nearZeffect);
    }
    
	void Update(){
        if (animationStarted){
            if (pass1)
            {
                // Pass 1 lasts a single Update frame before swapping to pass 2.
                StartPass2();
            } else if (pass2)
            {
                whiteIcon.renderer.material.color = new Color(whiteIcon.renderer.material.color.r, whiteIcon.renderer.material.color.g, whiteIcon.renderer.material.color.b, whiteIcon.renderer.material.color.a - animationScale);
                if (whiteIcon.renderer.material.color.a < 0)
                {
                    StartPass3();
                }
            } else if (pass3)
            {
                // Each frame adds 0.07 to x and y scale while alpha drops by 0.07; once alpha is
                // at or below zero all pass flags are false and Update does nothing more.
                increasingIcon.localScale = new Vector3(increasingIcon.localScale.x + animationScale, increasingIcon.localScale.y + animationScale, increasingIcon.localScale.z);
                increasingIcon.renderer.material.color = new Color(increasingIcon.renderer.material.color.r, increasingIcon.renderer.material.color.g, increasingIcon.renderer.material.color.b, increasingIcon.renderer.material.color.a - animationScale);
                if (increasingIcon.renderer.material.color.a <= 0){
                    pass3 = false;
                }
            }
        }
	}
}

/*
 * State for a store button glow: two renderers' alpha, the glow's scale, and pulse timing whose
 * gapTime AIStats changes. Update is empty, so this code only resets, switches and adjusts it.
 */
using UnityEngine;

public class BtnStoreGlowEffect : MonoBehaviour {
	
	public Renderer whiteButton, glowRenderer;
	public Transform glow;
	public float alhpaLimit, ScaleLimit;
	
	float timer;
	public float wholeAnimationTime = 1.5f;
	public float gapTime = 4;
	
	bool effectActive = true;
	
	public void Start () {
		ResetVariables();
	}
	
	private void ResetVariables(){
		timer = 0;
		whiteButton.material.SetColor("_Color", new Color(1, 1, 1, 0));
		glowRenderer.material.SetColor("_Color", new Color(1, 1, 1, 0));
		glow.localScale = new Vector3(.5f, .5f, .5f);
	}
	
	/// <summary>
	/// Turning on preloads timer with gapTime; turning off resets alpha and scale.
	/// </summary>
	public void SetEffectActive(bool turnOn){
		effectActive = turnOn;
		if(!turnOn){
			ResetVariables();
			enabled = false;
		}else{
			timer = gapTime;
			enabled = true;
		}
	}
	
	void Update (){
		
	}
	
	void SetAlpha(float alphaToAdd){
		// The change is applied only if the white button's new alpha stays within 0 to 1; the glow
		// gets the same delta added to its own alpha.
		if(whiteButton.material.color.a + alphaToAdd >= 0 && whiteButton.material.color.a + alphaToAdd <= 1){
			whiteButton.material.SetColor("_Color", new Color(1, 1, 1, whiteButton.material.color.a + alphaToAdd));
			glowRenderer.material.SetColor("_Color", new Color(1, 1, 1, glowRenderer.material.color.a + alphaToAdd));
		}
	}
	
}

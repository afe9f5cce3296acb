/*
 * Holds one language's fonts as eight styles. Each style is a pair of parallel arrays, one of
 * materials and one of text assets. Both arrays have four slots, matching the four screen-height
 * tiers read by FontManager.SwitchFont. Slots 3, 0, 1 and 2 serve screens from tallest to
 * shortest. The material and asset at the same index must belong together.
 */
using UnityEngine;

public class LanguageFonts : MonoBehaviour {

	public Material[] descFontMaterial = new Material[4];
	public TextAsset[] descFontAsset = new TextAsset[4];

	public Material[] titleFontMaterial = new Material[4];
	public TextAsset[] titleFontAsset = new TextAsset[4];

	public Material[] popUpFontMaterial = new Material[4];
	public TextAsset[] popUpFontAsset = new TextAsset[4];

	public Material[] popUpTitleFontMaterial = new Material[4];
	public TextAsset[] popUpTitleFontAsset = new TextAsset[4];

	public Material[] achievFontMaterial = new Material[4];
	public TextAsset[] achievFontAsset = new TextAsset[4];

	public Material[] loadingFontMaterial = new Material[4];
	public TextAsset[] loadingFontAsset = new TextAsset[4];

	public Material[] feedbackFontMaterial = new Material[4];
	public TextAsset[] feedbackFontAsset = new TextAsset[4];

	public Material[] buttonFontMaterial = new Material[4];
	public TextAsset[] buttonFontAsset = new TextAsset[4];

}	

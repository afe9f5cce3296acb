/*
 * Keeps one persistent component that gives a SpriteText the font asset and material matching the
 * current language and the screen height. Awake keeps the first instance across scene loads and
 * destroys the GameObject of any later copy, so the static instance always points at the survivor.
 * SwitchFont maps Constants.LANGUAGE to one of six LanguageFonts sets, then uses the style and
 * Screen.height to pick an array slot, and passes the asset and material at that same slot to
 * SetFont. FontSelector checks that instance is not null before calling SwitchFont for each of its
 * labels.
 */
using UnityEngine;

public class FontManager : MonoBehaviour
{
	/// <summary>
	/// Stays null until the first Awake runs, so callers must check it before use.
	/// </summary>
	public static FontManager instance;

	public LanguageFonts englishFonts;
	public LanguageFonts portugueseFonts;	 
	public LanguageFonts russianFonts;
	public LanguageFonts chineseFonts;
	public LanguageFonts japaneseFonts;
	public LanguageFonts koreanFonts;

	void Awake() {

		// We only want ONE instance of FontManger, if we already have one then use that instead
		if (instance == null)
		{
			// Keeps this GameObject alive through scene changes so the reference stored in
			// instance does not go stale.
			DontDestroyOnLoad(gameObject);
			instance = this;
		}
		else
			Destroy(gameObject);
   }


	/// <summary>
	/// Precondition: the chosen LanguageFonts field must be assigned, and its arrays for the given
	/// style must hold at least four elements. Otherwise the lookups below throw.
	/// </summary>
	public void SwitchFont(SpriteText spriteText, FontSelector.FONT_STYLE fontStyle)
	{
	     

		// Select a font based on current language setting
		LanguageFonts selectedFont;

		switch (Constants.LANGUAGE)
		{
			case Constants.LANGUAGES.EN:
				selectedFont = englishFonts;
			break;
		
			// PT, ES, DE and IT all share portugueseFonts. Only EN, RU, ZH, JA and KO have sets of
			// their own.
			case Constants.LANGUAGES.PT:
				selectedFont = portugueseFonts;
			break;
			
			case Constants.LANGUAGES.ES:
				selectedFont = portugueseFonts;
			break;
			
			case Constants.LANGUAGES.DE:
				selectedFont = portugueseFonts;
			break;
			
			case Constants.LANGUAGES.RU:
				selectedFont = russianFonts;
			break;
		
			case Constants.LANGUAGES.ZH:
				selectedFont = chineseFonts;
			break;
		
			case Constants.LANGUAGES.JA:
				selectedFont = japaneseFonts;
			break;
			
			case Constants.LANGUAGES.KO:
				selectedFont = koreanFonts;
			break;	
			
			case Constants.LANGUAGES.IT:
				selectedFont = portugueseFonts;
			break;	
			// Any language value not listed above falls back to the English set.
			default:
				selectedFont = englishFonts;
			break;	

		}


		// Every style uses the same slot mapping: index 3 for heights of 900 or more, 0 for
		// 550–899, 1 for 400–549 and 2 below 400. For example, a 720‑pixel‑high screen uses slot
		// 0, and a 480‑pixel screen uses slot 1. The order of the indices does not follow the
		// order of the heights. The asset and material are read from the same index, so each pair
		// must be filled in together.
		switch (fontStyle)
		{
			case FontSelector.FONT_STYLE.DESCRIPTION:
				if (Screen.height >= 900)	
					spriteText.SetFont(selectedFont.descFontAsset[3], selectedFont.descFontMaterial[3]);
				else if (Screen.height >= 550)	
					spriteText.SetFont(selectedFont.descFontAsset[0], selectedFont.descFontMaterial[0]);
				else if (Screen.height >= 400)	
					spriteText.SetFont(selectedFont.descFontAsset[1], selectedFont.descFontMaterial[1]);
				else 
					spriteText.SetFont(selectedFont.descFontAsset[2], selectedFont.descFontMaterial[2]);
			break;
		
			case FontSelector.FONT_STYLE.TITLE:
				if (Screen.height >= 900)	
					spriteText.SetFont(selectedFont.titleFontAsset[3], selectedFont.titleFontMaterial[3]);
				else if (Screen.height >= 550)	
					spriteText.SetFont(selectedFont.titleFontAsset[0], selectedFont.titleFontMaterial[0]);
				else if (Screen.height >= 400)	
					spriteText.SetFont(selectedFont.titleFontAsset[1], selectedFont.titleFontMaterial[1]);
				else 
					spriteText.SetFont(selectedFont.titleFontAsset[2], selectedFont.titleFontMaterial[2]);
			break;
		
			case FontSelector.FONT_STYLE.POPUP:
				if (Screen.height >= 900)	
					spriteText.SetFont(selectedFont.popUpFontAsset[3], selectedFont.popUpFontMaterial[3]);
				else if (Screen.height >= 550)	
					spriteText.SetFont(selectedFont.popUpFontAsset[0], selectedFont.popUpFontMaterial[0]);
				else if (Screen.height >= 400)	
					spriteText.SetFont(selectedFont.popUpFontAsset[1], selectedFont.popUpFontMaterial[1]);
				else 
					spriteText.SetFont(selectedFont.popUpFontAsset[2], selectedFont.popUpFontMaterial[2]);
			break;
		
			case FontSelector.FONT_STYLE.POPUP_TITLE:
				if (Screen.height >= 900)	
					spriteText.SetFont(selectedFont.popUpTitleFontAsset[3], selectedFont.popUpTitleFontMaterial[3]);
				else if (Screen.height >= 550)	
					spriteText.SetFont(selectedFont.popUpTitleFontAsset[0], selectedFont.popUpTitleFontMaterial[0]);
				else if (Screen.height >= 400)	
					spriteText.SetFont(selectedFont.popUpTitleFontAsset[1], selectedFont.popUpTitleFontMaterial[1]);
				else 
					spriteText.SetFont(selectedFont.popUpTitleFontAsset[2], selectedFont.popUpTitleFontMaterial[2]);
			break;
		
			case FontSelector.FONT_STYLE.ACHIEVEMENT:
				if (Screen.height >= 900)	
					spriteText.SetFont(selectedFont.achievFontAsset[3], selectedFont.achievFontMaterial[3]);
				else if (Screen.height >= 550)	
					spriteText.SetFont(selectedFont.achievFontAsset[0], selectedFont.achievFontMaterial[0]);
				else if (Screen.height >= 400)	
					spriteText.SetFont(selectedFont.achievFontAsset[1], selectedFont.achievFontMaterial[1]);
				else 
					spriteText.SetFont(selectedFont.achievFontAsset[2], selectedFont.achievFontMaterial[2]);
			break;
		
			case FontSelector.FONT_STYLE.LOADING:
				if (Screen.height >= 900)	
					spriteText.SetFont(selectedFont.loadingFontAsset[3], selectedFont.loadingFontMaterial[3]);
				else if (Screen.height >= 550)	
					spriteText.SetFont(selectedFont.loadingFontAsset[0], selectedFont.loadingFontMaterial[0]);
				else if (Screen.height >= 400)	
					spriteText.SetFont(selectedFont.loadingFontAsset[1], selectedFont.loadingFontMaterial[1]);
				else 
					spriteText.SetFont(selectedFont.loadingFontAsset[2], selectedFont.loadingFontMaterial[2]);
				break;
				
				
			case FontSelector.FONT_STYLE.FEEDBACK:
				if (Screen.height >= 900)	
					spriteText.SetFont(selectedFont.feedbackFontAsset[3], selectedFont.feedbackFontMaterial[3]);
				else if (Screen.height >= 550)	
					spriteText.SetFont(selectedFont.feedbackFontAsset[0], selectedFont.feedbackFontMaterial[0]);
				else if (Screen.height >= 400)	
					spriteText.SetFont(selectedFont.feedbackFontAsset[1], selectedFont.feedbackFontMaterial[1]);
				else 
					spriteText.SetFont(selectedFont.feedbackFontAsset[2], selectedFont.feedbackFontMaterial[2]);
				break;
				
			// The eight cases cover every FONT_STYLE value. There is no default, so a style added
			// later without its own case would leave the font unchanged.
			case FontSelector.FONT_STYLE.BUTTON:
				if (Screen.height >= 900)	
					spriteText.SetFont(selectedFont.buttonFontAsset[3], selectedFont.buttonFontMaterial[3]);
				else if (Screen.height >= 550)	
					spriteText.SetFont(selectedFont.buttonFontAsset[0], selectedFont.buttonFontMaterial[0]);
				else if (Screen.height >= 400)	
					spriteText.SetFont(selectedFont.buttonFontAsset[1], selectedFont.buttonFontMaterial[1]);
				else 
					spriteText.SetFont(selectedFont.buttonFontAsset[2], selectedFont.buttonFontMaterial[2]);
				break;
				
				
			
		}

	}

}

/*
 * Fills the language screen's title, OK and Cancel labels with localized strings at Start.
 */
using UnityEngine;

public class LanguageMenu : MonoBehaviour
{
	public SpriteText tittleText;
	public SpriteText okText;
	public SpriteText cancelText;

	void Start () 
	{
		tittleText.Text 	= Strings.MENU_CHANGE_LANGUAGE;
		okText.Text			= Strings.POPUP_OK;
		cancelText.Text		= Strings.POPUP_CANCEL;
	}
}

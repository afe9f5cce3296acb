/*
 * Handles one row of the language list and shows its on/off switch by moving two transforms in
 * depth, where z -1 brings one forward and -2000 pushes the other away. A static index marks the
 * lit row across all rows, and changedLanguage records whether the chosen language differs from
 * the active one.
 */
using UnityEngine;

public class LanguageOption : MonoBehaviour 
{
	public static bool changedLanguage = false;
	public static int indexOfActiveLanguage = 0;
	public UIScrollList languagesList;
	public int myIndex;
	public Constants.LANGUAGES language;
	public Transform switchOn;
	public Transform switchOff;

	void Start()
	{
		switchOn.localPosition = new Vector3(switchOn.localPosition.x,switchOn.localPosition.y,-2000.0f);
		switchOff.localPosition = new Vector3(switchOn.localPosition.x,switchOn.localPosition.y,-1.0f);

		if(language == Constants.LANGUAGE)
		{
			switchOn.localPosition = new Vector3(switchOn.localPosition.x,switchOn.localPosition.y,-1.0f);
			switchOff.localPosition = new Vector3(switchOn.localPosition.x,switchOn.localPosition.y,-2000.0f);
			indexOfActiveLanguage = myIndex;
		}
	}

	void SelectLanguage()
	{
		// Turns off the row currently marked active before this row takes the static index.
		languagesList.GetItem(indexOfActiveLanguage).gameObject.GetComponent<LanguageOption>().UnselectLanguage();

		indexOfActiveLanguage = myIndex;
		switchOn.localPosition = new Vector3(switchOn.localPosition.x,switchOn.localPosition.y,-1.0f);
		switchOff.localPosition = new Vector3(switchOn.localPosition.x,switchOn.localPosition.y,-2000.0f);

		if(language == Constants.LANGUAGE)
		{
			changedLanguage = false;
		}
		else
		{
			changedLanguage = true;
		}
	}

	public void UnselectLanguage()
	{
		switchOn.localPosition = new Vector3(switchOn.localPosition.x,switchOn.localPosition.y,-2000.0f);
		switchOff.localPosition = new Vector3(switchOn.localPosition.x,switchOn.localPosition.y,-1.0f);
	}
}

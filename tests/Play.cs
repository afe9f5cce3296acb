using System.Collections.Generic;
using GameHost;
using UnityEngine;

// Starts the game through the host with a profile already past the splash, as a returning player's.
static class Play
{
	// setUp runs last, before the first scene goes on: for what a profile of numbers can't say.
	public static void ToMenu(Dictionary<string, int> profile = null, bool tutorialDone = true, string build = null, System.Action setUp = null)
	{
		Program.Start(build);
		// A chosen language in the profile keeps the splash from asking for one.
		PlayerPrefs.SetInt(SaveKey.CONFIG_CHOSEN_LANGUAGE, 1);
		PlayerPrefs.SetInt(SaveKey.CONFIG_LANGUAGE_ENGLISH, 1);
		PlayerPrefs.SetInt(SaveKey.GAMEFLOW_FIRST_GAMEPLAY, 1);
		// These amounts are the baseline the tests count from, such as 10000 gold less a 3000 skin
		// giving 7000.
		PlayerPrefs.SetInt(SaveKey.GOLD, 10000);
		PlayerPrefs.SetInt(SaveKey.CRYSTALS, 1000);
		if (tutorialDone) PlayerPrefs.SetInt(SaveKey.TUTORIAL_MENU_CHARACTER, 1);
		// Profile entries are written after the defaults, so they override them, as the shop tests
		// do with gold and crystals.
		if (profile != null) foreach (KeyValuePair<string, int> kv in profile) PlayerPrefs.SetInt(kv.Key, kv.Value);
		if (setUp != null) setUp();
		// Long enough to pass the logo and the splash and reach the menu.
		Engine.Seconds(7);
	}

	public const string Heroes = "Menu/MainMenu/HeroScrollList/";
	public const string Maps = "Menu/MainMenu/MapScrollList/";

	public static void Tap(string path)
	{
		Program.Tap(path);
		// Two frames let the UI react to the tap before anything is asserted.
		Engine.Frames(2);
	}

	// A finger on the screen where this point of the battle is seen.
	public static void Touch(Vector3 world)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(world);
		// InvariantCulture keeps a dot as the decimal separator, whatever the machine's culture.
		Program.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "touch {0} {1}", screen.x, screen.y));
	}

	public static string Text(string path) { return Program.Find(path).GetComponent<SpriteText>().Text; }
	public static bool Shown(string path) { return Program.IsShown(Program.Find(path)); }
}

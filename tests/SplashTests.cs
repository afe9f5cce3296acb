/*
 * Checks the startup path from a blank save: the first start asks for a language and goes into the
 * tutorial, and a second start on the same save goes to the menu in that language. A second test
 * calls LoadingManager directly, checking its screen, the level load, and the fade and volume
 * coming back afterwards.
 */
using System.IO;
using GameHost;
using UnityEngine;
using Xunit;

public class SplashTests
{
	static string NewPrefs()
	{
		// GetTempFileName creates a file just to get a unique path; deleting it leaves nothing at
		// that path, so the start it is passed to finds no earlier save.
		string file = Path.GetTempFileName();
		File.Delete(file);
		return file;
	}

	[Fact]
	public void FirstStartPicksALanguageAndGoesToTheTutorialThenASecondStartGoesToTheMenuInIt()
	{
		string prefs = NewPrefs();
		Program.Start(null, prefs);
		Engine.Seconds(4);
		Assert.Equal(Scenes.Splash, Application.loadedLevelName);
		Assert.True(Program.Find("SplashScreen/MultiLanguage").activeInHierarchy);

		Program.Tap("SplashScreen/MultiLanguage/French");
		Engine.Seconds(3);
		Assert.Equal(Constants.LANGUAGES.FRENCH, Constants.LANGUAGE);
		Assert.Equal("Chargement...", Strings.LOADING);
		Assert.Equal(MapInfoLoader.PrimaryObjective.TUTORIAL, MapInfoLoader.primaryObjective);
		Assert.Equal(Constants.LEVEL_INITIAL_SCENE, Application.loadedLevelName);
		Assert.Null(Program.Find("SplashScreen"));

		// Reusing the same path keeps the French choice from the first start, so the language
		// chooser stays hidden.
		Program.Start(null, prefs);
		Engine.Seconds(4);
		Assert.False(Program.Find("SplashScreen/MultiLanguage").activeInHierarchy);
		Assert.Equal(1, PlayerPrefs.GetInt(SaveKey.CONFIG_LANGUAGE_FRENCH));
		Assert.Equal("Chargement...", Program.Find("SplashScreen/LoadingText").GetComponent<SpriteText>().Text);
		Engine.Seconds(2.5f);
		Assert.Equal(Constants.LEVEL_MENU, Application.loadedLevelName);
		File.Delete(prefs);
	}

	[Fact]
	public void LoadingShowsTheScreenLoadsTheLevelAndFadesBackIn()
	{
		Program.Start();
		Engine.Seconds(4);
		StringsEN.LoadLanguage();
		GameObject screen = LoadingManager.instance.loadingScreen;
		AudioListener.volume = 0;
		SceneTransitionEffect.instance.FadeToBlack();

		// The screen shows at once and the level changes one frame later. Within five seconds the
		// screen is hidden, the volume muted above is back at 1, and the black fade is nearly
		// clear.
		LoadingManager.instance.SetLoadingLevel(Constants.LEVEL_MENU, false, true, true);
		Assert.True(screen.activeSelf);
		Assert.Equal(Strings.LOADING, LoadingManager.instance.loadingText.Text);
		Engine.Frames(1);
		Assert.Equal(Constants.LEVEL_MENU, Application.loadedLevelName);
		Engine.Seconds(5);
		Assert.False(screen.activeSelf);
		Assert.Equal(1f, AudioListener.volume);
		Assert.True(SceneTransitionEffect.instance.fadeMaterial.color.a < 0.05f);
	}
}

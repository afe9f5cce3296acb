/*
 * Plays a whole tutorial from a brand-new preferences file, sending touch and hold commands with
 * fixed waits in game seconds, and checks the tutorial manager's current lesson after each step.
 * Lesson reads the shared TutorialManager instance, Continue sends one touch and waits, and Hunt
 * keeps touching the nearest living unit with a given name. Each assertion expects the lesson that
 * the earlier inputs led to, so the steps must run in this order. The run ends by checking the
 * completion popup, the saved tutorial achievement and the return to the menu scene.
 */
using System.IO;
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	static TutorialManager.TutorialLessons Lesson { get { return TutorialManager.instance.currentLesson; } }

	// Touches the living units of this name, nearest first, until none is left.
	static void Hunt(string name, int tries = 40)
	{
		for (int i = 0; i < tries; i++)
		{
			// Keeps only units with this exact name, hit points above zero and active in the
			// hierarchy, so dead or hidden clones are skipped.
			AttributesController[] alive = System.Array.FindAll(Object.FindObjectsOfType<AttributesController>(), a => a.name == name && a.hpCurrent > 0 && a.gameObject.activeInHierarchy);
			// If the tries run out first, the method returns without an error and the caller's
			// next lesson assertion catches it.
			if (alive.Length == 0) return;
			Vector3 hero = InputController.instance.hero.transform.position;
			Play.Touch(alive.OrderBy(a => Vector3.Distance(a.transform.position, hero)).First().transform.position);
			Engine.Seconds(2);
		}
	}

	static void Continue(float seconds = 1)
	{
		Program.Run("touch 480 300");
		Engine.Seconds(seconds);
	}

	[Fact]
	public void AFreshProfileGoesThroughEveryLessonOfTheTutorialToTheMenu()
	{
		// GetTempFileName creates a file, and deleting it leaves a unique path with no file, so
		// Start begins from an empty profile.
		string prefs = Path.GetTempFileName();
		File.Delete(prefs);
		Program.Start(null, prefs);
		Engine.Seconds(4);
		Program.Tap("SplashScreen/MultiLanguage/English");
		Engine.Seconds(8);
		Assert.Equal(TutorialManager.TutorialLessons.Welcome, Lesson);
		Assert.Equal(Strings.TUTO_WELCOME, Program.Find("PopUpManager/WaitingPopUp/Text").GetComponent<SpriteText>().Text);
		Continue(2);
		Assert.Equal(TutorialManager.TutorialLessons.SourceLesson, Lesson);
		Continue(10);
		Assert.Equal(TutorialManager.TutorialLessons.WalkingLesson, Lesson);
		Program.Run("hold 480 400 6");
		Continue(6);
		Assert.Equal(TutorialManager.TutorialLessons.AttackLesson, Lesson);
		Hunt("TutorialMinion(Clone)");
		Engine.Seconds(2);
		Assert.Equal(TutorialManager.TutorialLessons.LevelUpLesson, Lesson);
		Continue();
		Program.Run("touch 538 115");
		Engine.Seconds(10);
		Assert.Equal(TutorialManager.TutorialLessons.CastSkillLesson, Lesson);
		Program.Run("touch 538 64");
		Engine.Seconds(1);
		Hunt("TutorialMinion(Clone)");
		Engine.Seconds(1);
		Assert.Equal(TutorialManager.TutorialLessons.TargetSkillLesson, Lesson);
		for (int i = 0; i < 3; i++) Continue();
		Assert.Equal(TutorialManager.TutorialLessons.AltarLesson, Lesson);
		// Repeats the hold until the lesson moves past AltarLesson, at most 20 times, which is
		// about 190 game seconds.
		for (int i = 0; i < 20 && Lesson == TutorialManager.TutorialLessons.AltarLesson; i++) { Program.Run("hold 64 576 1.5"); Engine.Seconds(8); }
		Assert.Equal(TutorialManager.TutorialLessons.BaseLesson, Lesson);
		Play.Touch(InputController.instance.hero.transform.position + new Vector3(0, 0, 12));
		Engine.Seconds(8);
		Continue();
		Assert.Equal(TutorialManager.TutorialLessons.TowerLesson, Lesson);
		Play.Touch(new Vector3(10, 0, 8));
		Engine.Seconds(14);
		Hunt("RedTower");
		Engine.Seconds(5);
		Assert.Equal(TutorialManager.TutorialLessons.ItemLesson, Lesson);
		Program.Run("touch 697 243");
		Engine.Seconds(1);
		Continue();
		Assert.Equal(TutorialManager.TutorialLessons.ChangeHeroLesson, Lesson);
		Program.Run("touch 64 499");
		Engine.Seconds(1);
		Assert.Equal(TutorialManager.TutorialLessons.Match, Lesson);
		// 150 tries allow about 300 game seconds of attacks.
		Hunt("NexusRed", 150);
		Engine.Seconds(2);

		Assert.Equal(Strings.TUTO_COMPLETED, Program.Find("PopUpManager/MessagePopUp/Text").GetComponent<SpriteText>().Text);
		Assert.Equal(1, PlayerPrefs.GetInt(SaveKey.ACHIEVEMENT_TUTORIAL));
		Program.Tap("PopUpManager/MessagePopUp/Pivot/Buttons/01OK");
		Engine.Seconds(6);
		Assert.Equal(Constants.LEVEL_MENU, Application.loadedLevelName);
		// This cleanup is skipped if an earlier assertion fails.
		File.Delete(prefs);
	}
}

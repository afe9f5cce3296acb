// The scenes of the game's build settings, built in code: only the objects, components and inspector values the scripts look up.
using UnityEngine;

namespace GameHost
{
	public static partial class Scenes
	{
		// The first scene of the build: the company logo.
		public const string First = "Logo";
		public const string Splash = "SplashScene";
		/// <summary>
		/// Languages and LanguageNames are parallel: SplashScene builds button i named
		/// Languages[i], wired to "Load" + Languages[i] and labelled LanguageNames[i]. Both arrays
		/// must keep the same length and order.
		/// </summary>
		public static readonly string[] Languages = { "Portuguese", "English", "Russian", "Chinese", "Japanese", "French", "Spanish", "German", "Korean" };
		static readonly string[] LanguageNames = { "Português", "English", "Русский", "中文", "日本語", "Français", "Español", "Deutsch", "한국어" };

		public static void RegisterAll()
		{
			// Scenes are registered by name; Start loads First. Units' lazily built prefabs and
			// this class's static fields are then set back to null, so a restart builds them again
			// before heroes and items register.
			Engine.RegisterScene(First, Logo);
			Engine.RegisterScene(Splash, SplashScene);
			Engine.RegisterScene(Constants.LEVEL_MENU, Menu);
			RegisterBattle();
			Units.Reset();
			heroCard = mapCard = unlockAllCard = pillbugCard = endOfList = itemCard = storeRow = null;
			packs = null;
			Heroes.RegisterStats();
			Items.Register();
		}

		static void Logo()
		{
			Build.MainCamera(new Vector3(0, 0, -10), Vector3.zero);
			Renderer logo = Build.Quad("Logo", null, false);
			// The logo renderer is handed to LoadSplash in its Add callback, so it is set when the
			// component is added.
			Build.Add<LoadSplash>(Build.Object("LoadSplash"), s => s.logoRenderer = logo);
		}

		// The splash: the language picker and the managers that live across scenes.
		static void SplashScene()
		{
			Build.MainCamera(new Vector3(0, 0, -10), Vector3.zero);
			// The managers are built in the splash scene, before its own objects.
			Managers();
			GameObject splash = Build.Object("SplashScreen");
			GameObject picker = Build.Object("MultiLanguage", splash.transform);
			SplashScreen script = Build.Add<SplashScreen>(splash);
			for (int i = 0; i < Languages.Length; i++)
				Build.Button("MultiLanguage/" + Languages[i], splash.transform, script, "Load" + Languages[i]).Text = LanguageNames[i];
			// The picker is hidden only after its buttons are built under it; the script gets the
			// reference to show it.
			picker.SetActive(false);
			script.multilanguageGroup = picker;
			script.blackScreenMultiLanguage = Build.Quad("BlackScreen", splash.transform).gameObject;
			script.blackScreenMultiLanguage.SetActive(false);
			script.loadingText = Build.Text("LoadingText", splash.transform);
			// The loading text's FontSelector starts disabled, set to the LOADING style for that
			// one label.
			script.loadingTextFontSelector = Build.Add<FontSelector>(script.loadingText.gameObject, f => { f.Label = new[] { script.loadingText }; f.fontStyle = FontSelector.FONT_STYLE.LOADING; f.enabled = false; });
			script.gameCenterPopUp = Build.Object("GameCenterPopUp", splash.transform);
			script.gameCenterPopUp.SetActive(false);
		}

		// Objects that keep themselves across scenes (DontDestroyOnLoad in their Awake).
		static void Managers()
		{
			Build.Add<Profile>(Build.Object("Profile"));
			Build.Add<AudioManager>(Build.Object("AudioManager"), a =>
			{
				a.musicSource = Build.Add<AudioSource>(Build.Object("Music", a.transform));
				a.fxSource = Build.Add<AudioSource>(Build.Object("SoundFX", a.transform));
			});
			Build.Add<LoadingManager>(Build.Object("LoadingManager"), l =>
			{
				// The loading text is built under LoadingScreen, so it shows and hides with that
				// screen.
				l.loadingScreen = Build.Object("LoadingScreen", l.transform);
				l.loadingText = Build.Text("LoadingScreen/LoadingText", l.transform);
			});
			Build.Add<IAPManager>(Build.Object("IAPManager"));
			Build.Add<SceneTransitionEffect>(Build.Object("SceneTransitionEffect"), t =>
			{
				Build.Quad("Fade", t.transform);
				t.blockInput = Build.Object("BlockInput", t.transform);
			});
			Build.Add<TrialManager>(Build.Object("TrialManager"));
			GameObject fonts = Build.Object("FontManager");
			Build.Add<FontManager>(fonts, f =>
			{
				// Each language's font set is built under the FontManager object.
				f.englishFonts = Build.Fonts("English", fonts.transform);
				f.portugueseFonts = Build.Fonts("Portuguese", fonts.transform);
				f.russianFonts = Build.Fonts("Russian", fonts.transform);
				f.chineseFonts = Build.Fonts("Chinese", fonts.transform);
				f.japaneseFonts = Build.Fonts("Japanese", fonts.transform);
				f.koreanFonts = Build.Fonts("Korean", fonts.transform);
			});
		}

	}
}

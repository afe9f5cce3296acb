// The scenes of the game's build settings, built in code: only the objects, components and inspector values the scripts look up.
using UnityEngine;

namespace GameHost
{
	public static class Scenes
	{
		// The first scene of the build: the company logo.
		public const string First = "Logo";

		public static void RegisterAll()
		{
			Engine.RegisterScene(First, Logo);
			Engine.RegisterScene("SplashScene", SplashScene);
		}

		static void Logo()
		{
			Build.MainCamera(new Vector3(0, 0, -10), Vector3.zero);
			Renderer logo = Build.Quad("Logo", null, false);
			Build.Add<LoadSplash>(Build.Object("LoadSplash"), s => s.logoRenderer = logo);
		}

		static void SplashScene()
		{
		}
	}
}

using GameHost;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
	[Fact]
	public void LogoShowsAfterASecondThenTheSplashSceneLoads()
	{
		Program.Start();
		// The logo is hidden at start and shown after about a second.
		Renderer logo = Program.Find("Logo").renderer;
		Assert.False(logo.enabled);
		Engine.Seconds(1.1f);
		Assert.True(logo.enabled);
		Assert.Equal(Scenes.First, Application.loadedLevelName);
		// By 3.6 seconds in, the splash scene must have replaced the first scene and the
		// LoadSplash object must be gone.
		Engine.Seconds(2.5f);
		Assert.Equal("SplashScene", Application.loadedLevelName);
		Assert.Null(GameObject.Find("LoadSplash"));
	}
}

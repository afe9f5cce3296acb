using UnityEngine;
using System.Collections;

// Shows the loading screen over a level load; lives across scenes.
public class LoadingManager : MonoBehaviour
{
	public static LoadingManager instance;

	public GameObject loadingScreen;
	public SpriteText loadingText;

	void Awake()
	{
		// A copy that arrives with a later scene destroys itself, so the first instance and its
		// screen stay.
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		if (loadingScreen != null) loadingScreen.SetActive(false);
	}

	public void SetLoadingLevel(string level, bool additive) { SetLoadingLevel(level, additive, false, false); }

	// restoreVolume turns the sound back on once loaded; dismiss hides the screen once loaded, else the level calls DismissLoading.
	public void SetLoadingLevel(string level, bool additive, bool restoreVolume, bool dismiss)
	{
		if (loadingScreen != null) loadingScreen.SetActive(true);
		if (loadingText != null) loadingText.Text = Strings.LOADING;
		// The coroutine runs on this object, which survives the load, so it carries on in the new
		// level.
		StartCoroutine(Load(level, additive, restoreVolume, dismiss));
	}

	IEnumerator Load(string level, bool additive, bool restoreVolume, bool dismiss)
	{
		if (additive) Application.LoadLevelAdditive(level);
		else Application.LoadLevel(level);
		// LoadLevel finishes at the end of the frame, so the new level's objects exist after this
		// yield.
		yield return null;
		if (restoreVolume) AudioListener.volume = 1f;
		// A fade to black under way ends before the screen fades in on the new level.
		while (SceneTransitionEffect.instance != null && SceneTransitionEffect.instance.fadeToBlack) yield return null;
		if (SceneTransitionEffect.instance != null) SceneTransitionEffect.instance.FadeToTransparent();
		if (dismiss) DismissLoading();
	}

	public void DismissLoading()
	{
		if (loadingScreen != null) loadingScreen.SetActive(false);
	}
}

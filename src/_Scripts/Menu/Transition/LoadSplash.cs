/*
 * Shows the logo one second after start, then loads SplashScene 2.5 seconds later.
 */
using UnityEngine;

public class LoadSplash : MonoBehaviour 
{
	public Renderer logoRenderer;

	void Start ()
	{
		Invoke("SetLegendaryLogo", 1.0f);
	}

	void SetLegendaryLogo()
	{
		logoRenderer.enabled = true;

		Invoke("StartLoadSplash", 2.5f);
	}

	void StartLoadSplash()
	{
		Application.LoadLevel("SplashScene");
	}
}

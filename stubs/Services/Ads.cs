// Stand-in for the ad plug-ins (Vungle, PlayHaven, Presage): there is never an ad, so nothing that waits on one is paid.
using System;
using UnityEngine;

public static class Vungle
{
	public static bool isAdvertAvailable() { return false; }
}

public class VunglePlugin : MonoBehaviour
{
	static VunglePlugin m_instance;
	public static VunglePlugin instance { get { return m_instance != null ? m_instance : (m_instance = Services.Make<VunglePlugin>()); } }
	public bool isAdAvailable { get { return false; } }
	public void DisplayAd(bool incentivized, string user, Action onFinished) { Debug.Log("Vungle: no ad available"); }
}

public class PlayHavenPlugin : MonoBehaviour
{
	static PlayHavenPlugin m_instance;
	public static PlayHavenPlugin instance { get { return m_instance != null ? m_instance : (m_instance = Services.Make<PlayHavenPlugin>()); } }
	public void Request(string placement) { Request(placement, placement); }
	public void Request(string placement, string tag) { Debug.Log("PlayHaven: no content for " + placement); }
	public void MoreGames() { Request("more_games"); }
}

public class WPresageHandler { }

public static class WPresage
{
	public static void Initialize() { }
	public static void AdToServe(string type, WPresageHandler handler) { Debug.Log("Presage: no ad available"); }
}

static class Services
{
	// A plug-in's object, made on first use and kept across scenes.
	internal static T Make<T>() where T : MonoBehaviour
	{
		GameObject go = new GameObject(typeof(T).Name);
		UnityEngine.Object.DontDestroyOnLoad(go);
		return go.AddComponent<T>();
	}
}

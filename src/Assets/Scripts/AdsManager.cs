/*
 * Decides on each call whether to show an ad, from a persistent counter that starts at 1 and is
 * incremented every call.
 */
using UnityEngine;


public static class AdsManager {

	public static void DisplayAd(string request) {
		int value = PlayerPrefs.GetInt("PP_PlayTime", 1);

		// Multiples of 6 try the first ad plugin if it has an ad ready; other even counts, or a
		// multiple of 6 with none ready, request from the second; odd counts show nothing.
		bool adPlayed=false;

		//Vungle
		if (value % 6 ==0)
		if (Vungle.isAdvertAvailable()) 
		{
			VunglePlugin.instance.DisplayAd(true, string.Empty, null);
			adPlayed = true;
		}

		//PlayHaven
		if (value % 2 ==0 && !adPlayed)
		 {
			PlayHavenPlugin.instance.Request(request, request);
			adPlayed=true;
		}

		PlayerPrefs.SetInt("PP_PlayTime", value + 1);
	}
}

// Stand-in for the platform's sign-in, leaderboard and achievement service (Google Play Game Services through
// Prime31's plug-in): not available on this device; every call answers so.
using UnityEngine;

public static class PlayGameServices
{
	public static bool isSignedIn() { return false; }
	public static void authenticate() { Debug.Log("PlayGameServices: sign-in not available"); }
	public static void submitScore(string leaderboardId, long score) { Debug.Log("PlayGameServices: leaderboards not available"); }
	public static void unlockAchievement(string achievementId) { Debug.Log("PlayGameServices: achievements not available"); }
	public static void showLeaderboards() { Debug.Log("PlayGameServices: leaderboards not available"); }
	public static void showAchievements() { Debug.Log("PlayGameServices: achievements not available"); }
}

using UnityEngine;

// One achievement's check: current progress (the callers' running totals) against its goal.
public class GameCenterAchievementData
{
	public string gcId;
	public string saveKey;
	public float current;
	public float goal;
	public string message;
	public bool incremental;

	public GameCenterAchievementData(string gcId, string saveKey, float current, float goal, string message, bool incremental)
	{
		this.gcId = gcId;
		this.saveKey = saveKey;
		this.current = current;
		this.goal = goal;
		this.message = message;
		this.incremental = incremental;
	}
}

// The game's achievements and leaderboards: progress and unlocks are kept in the profile, then reported to the platform.
public class GameCenter : MonoBehaviour
{
	const string PROGRESS = "_PROGRESS";
	static GameCenter m_instance;

	public static GameCenter instance
	{
		get
		{
			if (m_instance == null)
			{
				GameObject go = new GameObject("GameCenter");
				DontDestroyOnLoad(go);
				m_instance = go.AddComponent<GameCenter>();
			}
			return m_instance;
		}
	}

	public void AuthenticateUser() { PlayGameServices.authenticate(); }
	public void SendScore(string leaderboardId, int score) { PlayGameServices.submitScore(leaderboardId, score); }
	public void GetLeaderBoards() { PlayGameServices.showLeaderboards(); }
	public void GetAchievements() { PlayGameServices.showAchievements(); }

	// Saves the progress; once the goal is reached the unlock is saved and its message shown, once.
	public void CheckAchievement(GameCenterAchievementData achievement)
	{
		if (Profile.instance.RestoreInt(achievement.saveKey) == 1) return;
		Profile.instance.Save(achievement.saveKey + PROGRESS, achievement.current);
		if (achievement.current < achievement.goal) return;
		Profile.instance.Save(achievement.saveKey, 1, true);
		Debug.Log("Achievement unlocked: " + achievement.message);
		GameObject popUps = GameObject.Find("PopUpManager");
		if (popUps != null) popUps.SendMessage("ShowMessage", achievement.message, SendMessageOptions.DontRequireReceiver);
		PlayGameServices.unlockAchievement(achievement.gcId);
	}
}

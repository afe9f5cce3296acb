/*
 * Keeps a single Profile across scenes that reads and writes the player's values in PlayerPrefs,
 * flushing to disk after each save; gold and crystals are added onto their saved totals.
 */
using UnityEngine;

// The player's saved data, kept in PlayerPrefs; lives on the GameObject "Profile" across scenes.
public class Profile : MonoBehaviour
{
	public static Profile instance;

	/// <summary>
	/// A later Profile destroys its own GameObject, leaving the first one as instance.
	/// </summary>
	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public int RestoreInt(string key) { return PlayerPrefs.GetInt(key, 0); }
	public float RestoreFloat(string key) { return PlayerPrefs.GetFloat(key, 0f); }
	public string RestoreString(string key) { return PlayerPrefs.GetString(key, string.Empty); }

	public void Save(string key, int value) { Save(key, value, true); }
	// overwrite false adds the value to the one saved.
	public void Save(string key, int value, bool overwrite)
	{
		// With 100 saved, Save(key, 25, false) stores 125; a missing key counts as 0.
		PlayerPrefs.SetInt(key, overwrite ? value : RestoreInt(key) + value);
		PlayerPrefs.Save();
	}
	public void Save(string key, float value)
	{
		PlayerPrefs.SetFloat(key, value);
		PlayerPrefs.Save();
	}
	public void Save(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}

	public void AddGold(int value) { Save(SaveKey.GOLD, value, false); }
	public void AddCrystals(int value) { Save(SaveKey.CRYSTALS, value, false); }

	public void DeleteSave()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}
}

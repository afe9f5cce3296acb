using UnityEngine;
using System.Collections.Generic;

// Collects an event's data and sends it to the analytics service (logged here).
public class Analytics : MonoBehaviour
{
	readonly Dictionary<string, string> data = new Dictionary<string, string>();

	public void ClearData() { data.Clear(); }
	/// <summary>
	/// A key set twice keeps only its last value.
	/// </summary>
	public void AddData(string key, string value) { data[key] = value; }

	public void SendData(string eventName)
	{
		List<string> parts = new List<string>();
		foreach (KeyValuePair<string, string> kv in data) parts.Add(kv.Key + "=" + kv.Value);
		Debug.Log("Analytics: " + eventName + " {" + string.Join(", ", parts.ToArray()) + "}");
		// Cleared after each send, so every event carries only the data added since the previous
		// one.
		data.Clear();
	}
}

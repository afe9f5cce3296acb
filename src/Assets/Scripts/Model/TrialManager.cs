/*
 * Keeps a counter and a string list alive across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrialManager : MonoBehaviour {

	public int heroesFinishedTrial;	
	
	public List<string> tempHeroes = new List<string>();
	
	void Start () {
		DontDestroyOnLoad(gameObject);
	}
}

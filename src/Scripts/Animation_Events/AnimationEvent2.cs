using UnityEngine;

/// <summary>
/// Animation event receivers that broadcast Activate or Finish to two assigned objects.
/// </summary>
public class AnimationEvent2 : MonoBehaviour {

	public GameObject objectToActivate;
	public GameObject objetctToFinish;

	void OnActivate ()
	{
		objectToActivate.BroadcastMessage("Activate");
	}

	void OnFinish()
	{
		objetctToFinish.BroadcastMessage("Finish");
	}
}

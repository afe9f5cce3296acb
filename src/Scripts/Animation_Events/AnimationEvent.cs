/*
 * Forwards an activation call into a target object's hierarchy by broadcasting "Activate" or a
 * configured method name, unless suppressed.
 */
using UnityEngine;

public class AnimationEvent : MonoBehaviour {
	
	public GameObject objectToActivate;
	public bool dontSend;
	public string method = string.Empty;
	
	void OnActivate(){
		if(dontSend)
			return;
		if(method == string.Empty)
			objectToActivate.BroadcastMessage("Activate");
		else
			objectToActivate.BroadcastMessage(method);
	}
}

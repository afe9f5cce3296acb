/*
 * Forwards each collider that enters or leaves this trigger to the assigned army's target calls.
 */
using UnityEngine;

public class TriggerSendMessage : MonoBehaviour
{
	public GhostEmperorEternalArmy go;
	public string onEnterMessage;
	public string onExitMessage;
	
	void OnTriggerEnter(Collider col) {
 		
		  go.SetArmyTarget(col);
 	}
	
	void OnTriggerExit(Collider col) {
 		
		  go.UnsetArmyTarget(col);
 	}
}

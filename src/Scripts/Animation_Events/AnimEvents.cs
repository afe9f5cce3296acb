using UnityEngine;

/// <summary>
/// Animation event receivers that forward SkillPass1 or SkillPass2 to skill i on the parent's
/// SkillController, which Start caches.
/// </summary>
public class AnimEvents : MonoBehaviour {

	SkillController skillController;
	// Use this for initialization
	void Start () 
	{
		skillController = transform.parent.GetComponent<SkillController>();
	}
	
	void SkillPass1( int i)
	{		
		skillController.skill[i].BroadcastMessage("SkillPass1");
	}
	
	void SkillPass2( int i)
	{
		skillController.skill[i].BroadcastMessage("SkillPass2");
	}
}

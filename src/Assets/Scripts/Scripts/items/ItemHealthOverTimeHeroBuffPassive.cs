/*
 * Keeps a passive item effect on up to three of the player's heroes. ActivatePassive applies the
 * buff to one hero once, and a one-second loop started by StartMe applies the skill's current
 * effect to each hero whose flag is set. DeactivatePassive removes the buff and clears the flag.
 */
using UnityEngine;

public class ItemHealthOverTimeHeroBuffPassive : MonoBehaviour {
	
	private Skill skill;
	
	private SkillPosition skillPosition;
	
	private bool bStarted;
	
	private bool [] isPassiveActive = new bool[3];
	
	private void StartMe(){
		if (bStarted) return;
		bStarted = true;
		skill = GetComponent<Skill>();
		skill.hero = InputController.instance.myHeroes[0].gameObject;
		skillPosition = GetComponentInChildren<SkillPosition>();
		Invoke ("ApplyEffectCurrent", 1);
	}
	
	public void ActivatePassive(int index){
		
		if (isPassiveActive[index]) return;
		isPassiveActive[index] = true;
		skill.ApplyEffectBuffAgent(InputController.instance.myHeroes[index].gameObject);
	}
	
	private void ApplyEffectCurrent(){
		for (int i=0; i<isPassiveActive.Length; i++){
			if (isPassiveActive[i])
			skill.ApplyEffectCurrentAgent(InputController.instance.myHeroes[i].gameObject);
		}
		
		Invoke ("ApplyEffectCurrent", 1);
	}
	
	private void DeactivatePassive(int index){
		skill.RemoveBuff(InputController.instance.myHeroes[index].gameObject);
		isPassiveActive[index] = false;
	}
}

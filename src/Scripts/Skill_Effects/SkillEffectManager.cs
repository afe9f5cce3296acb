/*
 * Gathers every SkillEffect on this object and its children into a list, once, at Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillEffectManager : MonoBehaviour {
	public List<SkillEffect> skillEffects = new List<SkillEffect>();
	
	void Start(){
		foreach(SkillEffect effect in GetComponentsInChildren<SkillEffect>())
			skillEffects.Add(effect);
	}
}

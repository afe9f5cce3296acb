/*
 * Runs a timed skill for the hero owned by the sibling Skill component. StartMe must run once
 * before ActivateSkill, caching the targeting, position, audio, brain animation and ray renderer.
 * ActivateSkill starts the brain and ray effects and a timer that Update advances. At 0.5 s
 * SkillPass1 starts a looping sound, after three brain clip lengths DeactivateBrain hides the
 * brain, and after 0.5 s plus effectDuration SkillPass2 resets everything and sets the cooldown.
 * Meanwhile SetTarget and UnsetTarget attach eye objects to targets on the hero's layer and detach
 * them again.
 */
using System;
using UnityEngine;

public class MindEaterHiveMind : MonoBehaviour 
{
	const string ACTIVATE = "Activate";
	const string DEACTIVATE = "Deactivate";

	GameObject hero;
	Skill skill;
	SkillPosition skillPosition;
	SkillTargets skillTargets;
	public float[] cooldown;
	Vector3 disposePosition;
	Animation brain;
	Renderer rays;
	public Material brainMaterial;
	public Material raysMaterial;
	public float effectDuration;
	float animDuration;
	
	public Transform[] mindEyes;
	int skillIndex = -1;
	
	Vector3 mindEyesScale;
	int eyeIndex = 0;
	Transform pivot;
	Vector3 offset;
	float timeToPass1 = 0.5f; 

	bool bStarted = false;
	AttributesController heroAttributes;
	
	bool didPass1 = false;
	bool didPass2 = false;
	bool didDeactivateBrain = false;
	float timeToSkill = 0;
	bool isUsed = false;
	
	void StartMe()
	{
		if (!bStarted)
		{
			bStarted = true;
			disposePosition 	= new Vector3(0, -5000, 0);
			skillTargets 		= GetComponentInChildren<SkillTargets>();
			skillPosition 		= GetComponentInChildren<SkillPosition>();
			skillPosition.audio.dopplerLevel = 1;
			skillPosition.audio.minDistance = 3;
			skillPosition.audio.maxDistance = 22;
			skill 				= GetComponent<Skill>();
			hero 				= skill.hero;
			heroAttributes 		= hero.GetComponent<AttributesController>();
			brain 				= hero.transform.FindChild("Graphics/root/brain").GetComponent<Animation>();
			rays 				= hero.transform.FindChild("Graphics/root/rays").GetComponent<Renderer>();

			// The clip plays three times, so a 1.2 s clip gives 3.6 s before the brain is hidden.
			animDuration 	= brain.GetClip("cerebro_alpha").length * 3;
			mindEyesScale 	= mindEyes[0].localScale;
		}
	}

	void ActivateSkill(int indexSkill)
	{
		// A second activation while the skill is running, or one for another skill slot, is
		// ignored.
		if (isUsed) return;
		if (indexSkill != skill.indexSkill) return;
		hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
		timeToSkill 		= 0;
		didPass1 			= false;
		didPass2 			= false;
		didDeactivateBrain 	= false;
		isUsed 				= true;
		skillIndex 			= indexSkill;

		skillTargets.SetCanUseSkill(true);
		skillPosition.SetPositions();
		hero.transform.LookAt(skillPosition.tmpLocation);
		rays.material = raysMaterial;
		rays.SendMessage("SetMaterial", raysMaterial, SendMessageOptions.DontRequireReceiver);
		rays.SendMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
		brain.renderer.material = brainMaterial;
		brain.renderer.enabled = true;
		brain.Stop();
		brain.Play("cerebro_alpha");
		if (skill.sounds[0] != null) AudioManager.instance.Play(heroAttributes.soundEffect, skill.sounds[0], false);
	}
	
	void Update()
	{
		if (isUsed)
		{
			timeToSkill += Time.deltaTime;
			if (timeToSkill > timeToPass1 && !didPass1) SkillPass1();
			if (timeToSkill > animDuration  && !didDeactivateBrain) DeactivateBrain();
			// With effectDuration 4, this ends the skill once more than 4.5 s have passed.
			if (timeToSkill > 0.5f + effectDuration && !didPass2) SkillPass2();
		}
	}
	
	void SkillPass1()
	{
		didPass1 = true;
		if (skill.sounds[1] != null) AudioManager.instance.Play(skill.heroAttributes.soundEffect, skill.sounds[1], true);
		pivot = null;
		skill.exitSkillState = true;
	}
	
	void SetTarget(Transform target)
	{
		// Only targets on the hero's own layer receive an eye.
		if (target.gameObject.layer != skill.hero.layer) return;
		
		// Eyes are handed out round-robin; once all are used, the index wraps and the first eye is
		// moved onto the next target.
		if (eyeIndex >= mindEyes.Length) eyeIndex = 0;
		if (mindEyes[eyeIndex] == null) return;
		pivot = target.GetComponent<AttributesController>().PivotTop;
		mindEyes[eyeIndex].parent = pivot;
		mindEyes[eyeIndex].localPosition = Vector3.zero;
		mindEyes[eyeIndex].SendMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
		eyeIndex++;
	}
	
	void UnsetTarget(Transform target)
	{		
		if (target.gameObject.layer != skill.hero.layer) return;

		pivot = target.GetComponent<AttributesController>().PivotTop;
		foreach(Transform mindEye in mindEyes)
		{
			// Only eyes parented to this target's top pivot are returned and scaled back.
			if (mindEye.parent == pivot)
			{
				mindEye.parent = transform;
				mindEye.SendMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
				mindEye.localScale = mindEyesScale;
			}
		}
	}
	
	void SkillPass2()
	{
		didPass2 = true;
		ResetScript();
	}
	
	void DeactivateBrain()
	{
		didDeactivateBrain = true;
		// The brain is stopped and hidden only while its material name contains "hivemind";
		// otherwise it is left as it is.
		if (brain.renderer.material.name.Contains("hivemind"))
		{
			brain.Stop();
			brain.renderer.enabled = false;
			rays.SendMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
		}
	}


	void ResetScript()
	{
		// A reset while the skill is not in use reports a failed skill instead.
		if (isUsed)
		{
			skillPosition.updatePosition = false;
			transform.position = new Vector3(5000, 0, 0);
			isUsed = false;

			foreach (Transform mindEye in mindEyes)
			{
				mindEye.parent = transform;
				mindEye.SendMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
				mindEye.localScale = mindEyesScale;
			}

			// The looping sound is stopped only if it is still this skill's clip, so any other
			// sound on the hero's source keeps playing.
			if(skill.heroAttributes.soundEffect.clip == skill.sounds[1])
				AudioManager.instance.Stop(skill.heroAttributes.soundEffect, true);
			
			DeactivateBrain();
			transform.position = disposePosition;
			// The cooldown is read from the per-level array, so the array needs an entry for every
			// level index.
			heroAttributes.SetCooldown(skillIndex, cooldown[skill.indexLevel]);
			skill.ResetScriptz();
		}
		else skill.FailSKill();
	}
}

/*
 * Runs a three-phase transformation skill: an activation second, a spirit phase lasting
 * effectDuration for the current level, and a second recovery second. ActivateSkill pops a pivot
 * effect on the hero with iTween and makes the hero invincible and unable to use skills. Update
 * then calls SkillPass1, SkillPass2 and FinishSkill as the timer passes each boundary. SkillPass1
 * swaps the current skin's material for the matching spirit material and hides the shadow.
 * SkillPass2 restores the material cached by StartMe, shows the shadow and clears the flags, and
 * ResetScript clears them again before parking the effect and starting the cooldown.
 */
using UnityEngine;

public class GhostEmperorSpiritForm:MonoBehaviour
{	
	private const float activationTime 	= 1f; 
	private float timeInSkill;

	private Skill skill;

	private SkillPosition skillPosition;

	private SkillTargets skillTargets;

	private bool didEffect;

	//EFFECT VARIABLES
	public float[] effectDuration;
	public float[] cooldown;
	
	public Transform spriteEffect;
	public Material[] spiritMaterial;

	private Transform myTransform;	
	private Transform spriteEffectPivot;
	private Animation heroAnimation;
	private Material standardMaterial;
	private Renderer shadow;
	private Vector3 disposePosition;
	private bool isUsed;
	private bool bStarted;
	
	private enum SkillState
	{
		Activation,
		SkillPass1,
		SkillPass2,
		Finished
	}

	private SkillState state;
	
	private void StartMe ()
	{
		if (bStarted)
			return; 
		
		disposePosition 				= new Vector3(5000f,-5000f,5000f); 
		myTransform						= transform; 
		skillTargets					= GetComponentInChildren<SkillTargets> ();
		skillPosition					= GetComponentInChildren<SkillPosition> ();
		skill 							= GetComponent<Skill> ();
		heroAnimation					= skill.hero.transform.FindChild("Graphics").GetComponent<Animation>();
		shadow							= skill.heroAttributes.shadow;
		// The material in use at start-up is what SkillPass2 puts back, so a later change of
		// skinIndex is not reflected.
		standardMaterial				= skill.heroAttributes.skins[skill.heroAttributes.skinIndex].skinMaterial;
		
		//ADD SPRITE EFFECT
		spriteEffect = (Transform) Instantiate (spriteEffect,disposePosition,Quaternion.identity);
		spriteEffectPivot				= spriteEffect.FindChild("Pivot");
		
		bStarted = true; 
	}
	
	public void ActivateSkill (int indexSkill)
	{
		if (isUsed)
			return; 
		
		if (indexSkill != skill.indexSkill)
			return;
		
		skill.hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using; 
		isUsed = true; 
		
		timeInSkill 					= 0;
		skillPosition.SetPositions();
		state							= SkillState.Activation;
		
		heroAnimation.CrossFade("skill3");
	

		spriteEffect.parent 			= heroAnimation.transform;
		spriteEffect.localPosition 		= Vector3.zero;	
		// DontRequireReceiver lets the broadcast pass quietly if no child has an Activate method.
		spriteEffect.BroadcastMessage("Activate",SendMessageOptions.DontRequireReceiver);
		
		// Grows the pivot from zero to scale 2 over 0.3 s through UpdateEffectScale. DismissEffect
		// then shrinks it back over another 0.3 s, giving a 0.6 s burst.
		iTween.ValueTo(gameObject, iTween.Hash ("from", Vector3.zero, "to", new Vector3 (2f, 2f, 2f), "time", 0.3f, "onupdate", "UpdateEffectScale", "oncomplete", "DismissEffect",
		                                        "easetype", iTween.EaseType.linear));
		
		
		if(skill.sounds[0] != null)
			AudioManager.instance.Play(skill.heroAttributes.soundEffect,skill.sounds[0],false);	

		skill.heroAttributes.disableSkills = true;
		skill.heroAttributes.isInvincible = true;
		skill.hero.SendMessage("DeactivateMovementParticles",SendMessageOptions.DontRequireReceiver);		
	}
	
	void SkillPass1 ()
	{
		state = SkillState.SkillPass1;
		
		// spiritMaterial is indexed by skin, so it needs one entry for each skin the hero can
		// wear.
		skill.heroAttributes.skins[skill.heroAttributes.skinIndex].SwitchMaterial(spiritMaterial[skill.heroAttributes.skinIndex]);
		shadow.enabled = false;
		skill.ApplyEffectBuff();
		
		if(skill.sounds[1] != null)
			AudioManager.instance.Play(skillPosition.audio,skill.sounds[1],true);
	}
	
	void SkillPass2 ()
	{
		state = SkillState.SkillPass2;
		
		skill.heroAttributes.skins[skill.heroAttributes.skinIndex].SwitchMaterial(standardMaterial);
		shadow.enabled = true;
		iTween.ValueTo(gameObject, iTween.Hash ("from", Vector3.zero, "to", new Vector3 (2f, 2f, 2f), "time", 0.3f, "onupdate", "UpdateEffectScale", "oncomplete", "DismissEffect",
		                                        "easetype", iTween.EaseType.linear));
		
		spriteEffect.BroadcastMessage("Activate",SendMessageOptions.DontRequireReceiver);	
		skill.heroAttributes.disableSkills = false;
		skill.heroAttributes.isInvincible = false;
	}
	
	void FinishSkill ()
	{
		state = SkillState.Finished;
		ResetScript();
	}
	
	void Update ()
	{
		if (isUsed)
		{
			timeInSkill += Time.deltaTime;
			
			if (state == SkillState.Activation && timeInSkill >= activationTime)
			{
				skill.exitSkillState = true; 
				SkillPass1(); 
			}
		
			// Example: with effectDuration[indexLevel] of 4, the spirit form starts at 1 s, ends
			// at 5 s, and the skill finishes at 6 s.
			if (state == SkillState.SkillPass1 && timeInSkill >= activationTime + effectDuration[skill.indexLevel])
			{
				SkillPass2();	
				
				AudioManager.instance.Stop(skillPosition.audio,false,true,0.5f);
			}
			
			if (state == SkillState.SkillPass2 && timeInSkill >= activationTime + effectDuration[skill.indexLevel] + activationTime)
				FinishSkill();
		}
	}
	
	void UpdateEffectScale (Vector3 newScale)
	{
		spriteEffectPivot.localScale = newScale;
	}
	
	/// <summary>
	/// Starts from the current scale rather than a fixed value, so it shrinks smoothly from
	/// wherever the grow step stopped.
	/// </summary>
	void DismissEffect ()
	{
		iTween.ValueTo(gameObject, iTween.Hash ("from", spriteEffectPivot.localScale, "to", Vector3.zero, "time", 0.3f, "onupdate", "UpdateEffectScale",
		                                        "easetype", iTween.EaseType.linear));
	}
	
	void ResetScript ()
	{
		if (isUsed)
		{
			skill.heroAttributes.disableSkills = false;
			AudioManager.instance.Stop(skill.heroAttributes.soundEffect,false);
			skill.hero.SendMessage("ActivateMovementParticles",SendMessageOptions.DontRequireReceiver);	
			skill.heroAttributes.isInvincible = false;
			spriteEffect.parent 			= null; 
			// Unparenting first lets the world-space dispose position take effect instead of the
			// effect moving with the hero.
			spriteEffect.position	 		= disposePosition;
			
			timeInSkill 					= 0f;
			myTransform.position 			= disposePosition;
			skill.heroAttributes.SetCooldown(skill.indexSkill,cooldown[skill.indexLevel]);
			
			skill.ResetScriptz();
			isUsed = false;
		}
		else
			skill.FailSKill();
	}	
}

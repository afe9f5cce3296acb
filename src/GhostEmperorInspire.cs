/*
 * Runs a timed hero skill that plays a hero animation, a flare and a floor effect, then lights a
 * set of fire renderers one after another. It ends after a fixed activation time plus a
 * configurable duration. ActivateSkill starts the sequence, and SkillPass1 uses Invoke to schedule
 * the staggered lighting and a sound. Update then advances the timer and state until FinishSkill
 * hands over to ResetScript. StartMe must have run before activation, because it creates the
 * effect instances and caches the components the other methods use.
 */
using UnityEngine;

public class GhostEmperorInspire:MonoBehaviour
{	
	private const float activationTime 	= 1.25f; 
	private float timeInSkill;

	private Skill skill;

	private SkillPosition skillPosition;

	private SkillTargets skillTargets;

	private bool didEffect;

	//EFFECT VARIABLES
	public float effectDuration;
	public float[] cooldown;
	
	public Transform spriteEffect;
	public Transform activationEffect;
	private float effectedTime;
	private Transform myTransform;	
	private Animation heroAnimation;
	private Animation effectAnimation;
	private Animation activationAnimation;
	private InspireComponent fireList;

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
	private int fireIndex;
	
	/// <summary>
	/// Guarded by bStarted, so the effect prefabs are instantiated only once and later calls return
	/// at once.
	/// </summary>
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
		
		//ADD SPRITE EFFECT
		spriteEffect = (Transform) Instantiate (spriteEffect,disposePosition,Quaternion.identity);
		spriteEffect.localScale			= skillPosition.transform.localScale;
		spriteEffect.parent 			= myTransform;
		spriteEffect.localPosition 		= Vector3.zero; 
		effectAnimation					= spriteEffect.FindChild("Pivot/skill2_floor").animation; 
		fireList						= spriteEffect.GetComponent<InspireComponent>();
		OffFire();
		
	
		//AP SKILL ACTIVATION
		activationEffect			 	= (Transform) Instantiate (activationEffect,disposePosition,Quaternion.identity);
		activationAnimation				= activationEffect.GetComponentInChildren<Animation>(); 

		bStarted = true; 
	}
	
	/// <summary>
	/// Ignores the call while the skill is running or when the index belongs to another skill on
	/// the hero.
	/// </summary>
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
		
		heroAnimation.CrossFade("skill2");
	

		spriteEffect.localPosition 		= Vector3.zero;		
		
		activationEffect.parent 		= heroAnimation.transform; 
		activationEffect.localPosition 	= Vector3.zero;
		
		OffFire();
		SkillPass1();
	}
	
	/// <summary>
	/// Enables one fire renderer per call and re-invokes itself every 0.04 s until the list is
	/// done, then rewinds fireIndex to 0. With five renderers lit from 0.83 s, the last one appears
	/// at 0.99 s.
	/// </summary>
	void LightMyFire ()
	{
		if (fireList.fireList.Count > 0)
		{
			fireList.fireList[fireIndex].enabled = true;
			fireIndex++;
			
			if (fireIndex < fireList.fireList.Count)
				Invoke("LightMyFire",0.04f);
			else
				fireIndex = 0;
		}
	}
	
	void OffFire ()
	{
		foreach (Renderer child in fireList.fireList)
			child.enabled = false;
	}
	
	void SkillPass1 ()
	{
		activationAnimation.Play("skill2_flare");
		effectAnimation.Play("skill2_floor_start"); 
		
		Invoke("LightMyFire",0.83f);
		
		Invoke("PlaySound",0.83f);
	}
	
	void PlaySound ()
	{
		if(skill.sounds[0] != null)
			AudioManager.instance.Play(skill.heroAttributes.soundEffect,skill.sounds[0],false);	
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
			// Cancels any rotation the effect would take from its parent, keeping the floor effect
			// level every frame.
			spriteEffect.eulerAngles = Vector3.zero; 
			
			// Example: with effectDuration 3, exitSkillState is raised at 1.25 s and the skill
			// finishes at 4.25 s.
			if (state == SkillState.Activation && timeInSkill >= activationTime)
			{
				skill.exitSkillState = true; 
				state = SkillState.SkillPass1; 
			}
		
			if (state == SkillState.SkillPass1 && timeInSkill >= activationTime + effectDuration)
			{
				FinishSkill();
			}
		}
	}
	
	/// <summary>
	/// When the skill is not in use, no cleanup is done and the failure is reported to Skill
	/// instead.
	/// </summary>
	void ResetScript ()
	{
		if (isUsed)
		{
			OffFire();
			skillPosition.updatePosition	= false;
			
			spriteEffect.localPosition 		= disposePosition;
			
			timeInSkill 					= 0f;
			myTransform.position 			= disposePosition;
			// Cooldown is picked by the skill's current level, so the cooldown array needs an
			// entry for each level.
			skill.heroAttributes.SetCooldown(skill.indexSkill,cooldown[skill.indexLevel]);
			
			skill.ResetScriptz();
			isUsed = false;
		}
		else
			skill.FailSKill();
	}	
}

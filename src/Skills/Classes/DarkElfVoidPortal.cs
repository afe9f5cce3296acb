/*
 * Runs a channelled skill that sinks the opposing hero out of sight, holds it for a set number of
 * hit intervals and then raises it again. Update watches timeOnSkill. At timeToPass1, SkillPass1
 * takes skillPosition.myOpponent, hides and protects it, and tweens its graphics down. At
 * timeToPass2, SkillPass2 starts and reinvokes itself every hitInterval until totalHits is
 * reached, then tweens the graphics back up. At timeToPass3, ResetScript restores the opponent,
 * applies the cooldown and returns control to Skill. targetRenderer holds the renderers hidden
 * during a cast until they are restored.
 */
using UnityEngine;
using System.Collections.Generic;

public class DarkElfVoidPortal : MonoBehaviour
{
	float
		timeOnSkill;
	
	//Components
	Skill
		skill;
	
	SkillPosition
		skillPosition;
	
	SkillTargets
		skillTargets;
	
	//Variables
	public float[]
		cooldown;
	
	public int
		totalHits = 5;
	
	public float
		hitInterval = 1.0f;
	
	public Transform
		voidHand;
	
	int
		currentHit;	
	
	GameObject
		target;
	
	Transform
		targetGraphics,
		stunGraphics;
	
	/// <summary>
	/// Only renderers that were enabled when captured are stored here, so any that were already
	/// hidden stay hidden after restoration.
	/// </summary>
	List<SkinnedMeshRenderer>
		targetRenderer = new List<SkinnedMeshRenderer>();		
	
	//Player Components
	Transform
		myTransform;
	
	Animation
		heroAnimation,
		handAnimation,
		voidAnimation;
	
	bool
		isUsed,
		bStarted;
	
	bool
		outOfSkill;
	
	Vector3
		disposePosition,
		moveAmount,
		originalPosition;
		
	float
		timeToPass1 = 0.5f,
		timeToPass2 = 1f,
		timeToPass3 = 5.0f;
	
	SkillState
		state;
	
	int stunIndex, damageIndex = 1;
	
	void StartMe()
	{
		if(bStarted)
			return;
        
        // Ends the cast after the whole hit sequence plus a margin: with the defaults, 0.5 + 1 + 1
        // × 5 + 1 = 7.5 s.
        timeToPass3 = timeToPass1 + timeToPass2 + (hitInterval*totalHits) + 1.0f;
		// Distance the opponent's graphics sink below their original local position.
		moveAmount = new Vector3(0.0f, -3.0f, 0.0f);     
        disposePosition = new Vector3(-5000.0f, -5000.0f, -5000.0f);
        
        skillTargets = GetComponentInChildren<SkillTargets>();
        skillPosition = GetComponentInChildren<SkillPosition>();
        skill = GetComponent<Skill>();
        heroAnimation = skill.hero.transform.FindChild("Graphics").GetComponent<Animation>();
		
		myTransform = transform;
		
		voidHand = (Transform)Instantiate(voidHand, disposePosition, Quaternion.identity);
		handAnimation = voidHand.FindChild("evil_hand").GetComponent<Animation>();
		voidAnimation = voidHand.FindChild("FX/fx_evilhand").GetComponent<Animation>();
		voidHand.parent = skillPosition.transform;
		voidHand.localPosition = Vector3.zero;
		
		bStarted = true;
	}
	
	public void ActivateSkill(int indexSkill)
	{
		if(isUsed)
			return;
	
		skill.hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
		isUsed = true;
		state = SkillState.Activation;
		timeOnSkill = 0.0f;
		outOfSkill = false;
		skillPosition.SetPositions();
		skillTargets.SetCanUseSkill(true);
		
		heroAnimation.Play("ultimate");
		skill.hero.rigidbody.isKinematic = true;
		currentHit = 0;
	}
	
	void SkillPass1()
	{
		state = SkillState.SkillPass1;
		// The target is whichever opponent SkillPosition holds at this moment.
		target = skillPosition.myOpponent;
		
		targetGraphics = target.transform.FindChild("Graphics");
		stunGraphics = targetGraphics.FindChild("stun");
		
		foreach (SkinnedMeshRenderer renderer in targetGraphics.GetComponentsInChildren<SkinnedMeshRenderer>())
		{
			if (renderer.enabled)
				targetRenderer.Add(renderer);
		}
		
		//Get the hand out
		voidHand.BroadcastMessage("Activate" , SendMessageOptions.DontRequireReceiver);
		// Saved so that the rise tween and ResetScript can put the graphics back exactly.
		originalPosition = targetGraphics.localPosition;
		
		//Move enemy down
		voidAnimation.Play("smoke_anims");
		handAnimation.Play("Take 001");
		
		if(skill.sounds[0] != null)
			AudioManager.instance.Play(skillPosition.audio, skill.sounds[0], false);
		
		skill.ApplyEffectCurrentAgent(target);
		skill.ApplyHealthOverTimeAgent(target);
		// The opponent is invisible and invincible while sunk. Both flags are cleared when it
		// rises or when the cast resets.
		target.GetComponent<AttributesController>().isInvisible = true;
		target.GetComponent<AttributesController>().isInvincible = true;
		
		// After a 0.45 s delay, the graphics slide down 3 units over 0.7 s, with UpdatePosition
		// applying each step. DisableRenderer runs at the end, about 1.65 s into the cast with
		// default timings.
		iTween.ValueTo(gameObject, iTween.Hash("from", targetGraphics.localPosition, "to", originalPosition + moveAmount, 
													"delay", 0.45f, "time", 0.7f, "onupdate", "UpdatePosition", 
													"oncomplete", "DisableRenderer","easetype", iTween.EaseType.linear));
	}
	
	void DisableRenderer()
	{
		foreach (SkinnedMeshRenderer renderer in targetRenderer)
		{
			renderer.enabled = false;
		}
		
		if (stunGraphics != null)
			stunGraphics.renderer.enabled = false;
	}
	
	void SkillPass2()
	{
		state = SkillState.SkillPass2;
		
		// Without a target the hit chain stops, but state is already SkillPass2, so Update still
		// reaches SkillPass3 and resets.
		if (target == null) return;
		
		currentHit += 1;
			
		//Continue to hit the enemy while no reach the total needed
		if (currentHit < totalHits)
			Invoke("SkillPass2", hitInterval);
		
		//Move Back the target
		else
		{
			// Snaps the graphics to the sunk position so the rise tween starts from a known point.
			UpdatePosition(originalPosition + moveAmount);
			
			voidAnimation.Play("smoke_anims");
			
			if(skill.sounds[1] != null)
				AudioManager.instance.Play(skillPosition.audio, skill.sounds[1], false);
			
			skillPosition.updatePosition = false;
			
			foreach (SkinnedMeshRenderer renderer in targetRenderer)
			{
				renderer.enabled = true;
			}
			
			target.GetComponent<AttributesController>().isInvisible = false;
			target.GetComponent<AttributesController>().isInvincible = false;
			
			// The rise takes 0.7 s and ends around 5.7 s, before the reset at timeToPass3 (7.5 s).
			iTween.ValueTo(gameObject, iTween.Hash("from", originalPosition + moveAmount, "to", originalPosition, 
													"time", 0.7f, "onupdate", "UpdatePosition", "easetype", iTween.EaseType.linear));	
		}
	}
	
	void SkillPass3()
	{
		state = SkillState.SkillPass3;
		ResetScript();
	}
	
	void UpdatePosition(Vector3 newValue)
	{
		// Updates are ignored once targetGraphics is null, as it is after ResetScript.
		if(targetGraphics != null)
			targetGraphics.localPosition = newValue;
	}
		
	void Update()
	{
		if(isUsed)
		{
			timeOnSkill += Time.deltaTime;
			
			if (timeOnSkill >= timeToPass1 && state == SkillState.Activation)
				SkillPass1();
			
			// Runs once, because SkillPass2 moves state on. From here the hero leaves the skill
			// state while the hold continues.
			if (timeOnSkill >= timeToPass2 && state == SkillState.SkillPass1)
			{
				skill.exitSkillState = true;
				skill.dontResetOnNextExit = true;
				outOfSkill = true;
				SkillPass2();
			}
			
			if (timeOnSkill >= timeToPass3 && state == SkillState.SkillPass2)
				SkillPass3();
		}
	}
	
	void ResetScript()
	{
		if(isUsed)
		{
			skill.heroAttributes.SetCooldown (skill.indexSkill, cooldown[skill.indexLevel]);
			
			//Stop Animation
			handAnimation.Stop();
			voidAnimation.Stop();
			
			//Status Reset
			myTransform.position = disposePosition;
			
			// The graphics position and renderers are restored even if the cast ended early.
			if (targetGraphics != null)
				targetGraphics.localPosition = originalPosition;
			
			if (targetRenderer.Count > 0)
			{
				foreach (SkinnedMeshRenderer renderer in targetRenderer)
				{
					renderer.enabled = true;
				}
				
				// Clearing the list stops renderers from one opponent carrying over into the next
				// cast.
				targetRenderer.Clear();
			}
			
			if (target != null)
			{
				target.GetComponent<AttributesController>().isInvisible = false;
				target.GetComponent<AttributesController>().isInvincible = false;
				target = null;
			}
			
			targetGraphics = null;
			voidHand.BroadcastMessage("Deactivate" , SendMessageOptions.DontRequireReceiver);
			skillPosition.updatePosition = false;
			isUsed = false;
			
			if (!outOfSkill)
				skill.exitSkillState = true;
				
			skill.ResetScriptz();
		}
		else {
			// A call that arrives when no cast is running goes to skill.FailSKill.
			skill.FailSKill();
		}
	}
	
	private enum SkillState
    {
        Activation,
        SkillPass1,
        SkillPass2,
        SkillPass3,
        Finished
    }
}

/*
 * Drives a timed bolt skill: StartMe, guarded by bStarted, instantiates the bolt and effect
 * prefabs once and parks them at disposePosition. ActivateSkill starts a cast, and Update advances
 * it by elapsed time, positioning the skill at about 0.38 s and launching the bolt at 0.5 s.
 * SetTarget then takes the first enemy-layer transform passed to it, attaches both effects to that
 * enemy's pivot and schedules ResetScript. If no enemy has been set within waveDuration of the
 * launch, Update resets instead. ResetScript applies the cooldown, sends the effects back to
 * disposePosition and hands control back to Skill.
 */
using UnityEngine;

public class DarkElfPoisonBolt : MonoBehaviour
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
	
	//Player Components
	Transform
		myTransform;
	
	Animation
		heroAnimation;
	
	bool
		isUsed,
		bStarted;
	
	Vector3
		disposePosition;
	float
		timeToPass1 = 0.5f,
		timeToPass2 = 2.05f,
		timeToPass3 = 5.0f;
	
	SkillState
		state;
		
	public float
		effectDuration = 5.0f;
	
	public Transform
		poisonBolt,
		hitEffect,
		enemyEffect;
	
	TrailRenderer
		boltTrail;
	
	Transform
		target;
    	
    bool
        outOfSkill;
    
    int
        enemylayer,
        poisonApplied,
        poisonToApply = 5;
    
    bool
        waveStarted;
    
    float
        waveTime,
        waveDuration = 2.5f;
    
    bool
        positioned;
    
    Transform
        pivot;
	
	void StartMe()
	{
		if(bStarted)
			return;
        // Off-map parking spot: the instantiated effects sit here until they are used and return
        // here on reset.
        disposePosition = new Vector3(-5000.0f, -5000.0f, -5000.0f);
        
        skillTargets = GetComponentInChildren<SkillTargets>();
        skillPosition = GetComponentInChildren<SkillPosition>();
        skill = GetComponent<Skill>();
        heroAnimation = skill.hero.transform.FindChild("Graphics").GetComponent<Animation>();
		myTransform = transform;
		
		poisonBolt = (Transform)Instantiate(poisonBolt, disposePosition, Quaternion.identity);
		hitEffect = (Transform)Instantiate(hitEffect, disposePosition, Quaternion.identity);
		enemyEffect = (Transform)Instantiate(enemyEffect, disposePosition, Quaternion.identity);
		
		// The bolt is parented to skillPosition, so the wave that SkillPosition runs carries the
		// bolt with it.
		poisonBolt.parent = skillPosition.transform;
		poisonBolt.localPosition = Vector3.zero;
		
		boltTrail = poisonBolt.GetComponentInChildren<TrailRenderer>();
		boltTrail.enabled = false;
		
		// The enemy layer is the hero's opposite side. A hero on any other layer leaves enemylayer
		// unchanged.
		if (skill.hero.layer == LayerMask.NameToLayer("BlueSide"))
			enemylayer = LayerMask.NameToLayer("RedSide");
		else if (skill.hero.layer == LayerMask.NameToLayer("RedSide"))
			enemylayer = LayerMask.NameToLayer("BlueSide");
        
        bStarted = true;
	}
	
	public void ActivateSkill(int indexSkill)
	{
		if(isUsed) 
			return;
        // Only a call whose index matches this Skill's slot starts a cast. A repeat call while
        // isUsed is set is ignored.
        if (indexSkill != skill.indexSkill)
            return;
		
		skill.hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
		isUsed = true;
		positioned = false;
		state = SkillState.Activation;
		// Clearing timeOnSkill, target and the wave timer makes every cast replay the same
		// timeline in Update.
		timeOnSkill = 0.0f;
		target = null;
		waveStarted = false;
		waveTime = 0.0f;
		
		skill.hero.rigidbody.isKinematic = true;
		heroAnimation.Play("attack1");
	}
	
	void PositionSkill()
	{
		//Make the position happen after the animation starts (in my opinion it looks better this way)
		positioned = true;
		skillPosition.SetPositions();
	}
	
	void SkillPass1()
	{
		state = SkillState.SkillPass1;
		skillPosition.StartWave();
		boltTrail.enabled = true;
		waveStarted = true;
		
		skill.exitSkillState = true;
		skill.dontResetOnNextExit = true;
		outOfSkill = true;
		
		if (skill.sounds[0] != null)
			AudioManager.instance.Play(skill.heroAttributes.soundEffect, skill.sounds[0], false);
	}
	
	void SetTarget(Transform collision)
	{
		// Only the first enemy-layer hit counts. Once target is set, later calls do nothing until
		// ResetScript clears it.
		if (collision.gameObject.layer == enemylayer && target == null)
		{
			target = collision.transform;
			pivot = target.GetComponent<AttributesController>().PivotRip;
			
			enemyEffect.parent = pivot;
			enemyEffect.localPosition = Vector3.zero;
			
			hitEffect.parent = pivot;
			hitEffect.localPosition = Vector3.zero;
			
			hitEffect.BroadcastMessage("Activate" , SendMessageOptions.DontRequireReceiver);
			enemyEffect.BroadcastMessage("Activate", SendMessageOptions.DontRequireReceiver);
			
			skill.ApplyEffectCurrentAgent(target.gameObject);
			skill.ApplyHealthOverTimeAgent(target.gameObject);
			// With the default effectDuration of 5 s, the reset comes 6 s after the hit, and the
			// effects stay on the enemy until then.
			Invoke("ResetScript", effectDuration + 1.0f);
			
			boltTrail.enabled = false;
			
			skillPosition.StopWave();
			
			if (skill.sounds[1] != null)
				AudioManager.instance.Play(skillPosition.audio, skill.sounds[1], false);
			
			// Moving this object off the map right after the hit keeps it out of further contact.
			myTransform.position = disposePosition;
		}
	}
	
	void Update()
	{
		if(isUsed)
		{
			timeOnSkill += Time.deltaTime;
			
			// With timeToPass1 = 0.5, the skill is positioned at 0.38 s. Because positioned is
			// then true, the else-if launches the bolt on a later frame once 0.5 s is reached.
			if (timeOnSkill >= timeToPass1 - 0.12f && !positioned)
				PositionSkill();
			else if (timeOnSkill >= timeToPass1 && state == SkillState.Activation && positioned)
				SkillPass1();
			
			if (waveStarted)
			{
				waveTime += Time.deltaTime;
				
				// Handles a miss. With waveDuration 2.5 and the launch at 0.5 s, a bolt that set
				// no target ends the cast about 3 s in. After a hit, the Invoke scheduled in
				// SetTarget does the reset.
				if (waveTime >= waveDuration && target == null)
					ResetScript();
			}
		}
	}
	
	void ResetScript()
	{
		// A call that arrives when no cast is running goes to skill.FailSKill instead.
		if(isUsed)
		{
			// The cooldown is chosen by skill level, so cooldown needs an entry for every
			// indexLevel.
			skill.heroAttributes.SetCooldown (skill.indexSkill, cooldown[skill.indexLevel]);
			myTransform.position = disposePosition;
			
			//Variable reset
			target = null;
			waveStarted = false;
			waveTime = 0.0f;
			poisonApplied = 0;
			
			enemyEffect.parent = null;
			enemyEffect.position = disposePosition;
			enemyEffect.BroadcastMessage("Deactivate" , SendMessageOptions.DontRequireReceiver);
			
			hitEffect.parent = null;
			hitEffect.position = disposePosition;
			hitEffect.BroadcastMessage("Deactivate" , SendMessageOptions.DontRequireReceiver);
			
			isUsed = false;
			if (!outOfSkill)
				skill.exitSkillState = true;
				
			skill.ResetScriptz();
		}
		else {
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

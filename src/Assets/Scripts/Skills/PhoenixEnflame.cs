/*
 * Fires a homing fire shot at the opponent and then burns it over time. ActivateSkill takes the
 * opponent from skillPosition, or resets at once if there is none. Update launches the shot at 0.6
 * s, lets go of the skill state at 0.8 s and steers the shot each frame until it comes within
 * minDistance, where SkillPass2 pins the fire effects to the target and starts the damage timer.
 * When that timer reaches overtimeDuration, FinishSkill shrinks the effects, and the tween's
 * completion runs DismissEffect and then ResetScript.
 */
using UnityEngine;

public class PhoenixEnflame : MonoBehaviour 
{
	
	//		GLOBAL
	const string ACTIVATE = "Activate";
	const string DEACTIVATE = "Deactivate";
	
	//Hero's parts
	private GameObject hero;
	private Animation heroAnimation;
	private Transform heroTransform;
	private AttributesController heroAttributesController;
	
	//		SKILL'S GAME OBJECTS
	private Skill skill;
	private SkillPosition skillPosition;
	private SkillTargets skillTargets;
	
	//SKILL'S COOLDOWN
	public float[] cooldown;

	private Transform myTransform;
	private Vector3 disposePosition;
	private Transform target;
	
	//Skill's FX parts
	public Transform shot;
	public Transform trail;
	public bool didShot = false;
	public float speed;
	public float minDistance;
	public Transform fireEffect;
	private Vector3 fireEffectOriginalScale;
	public float overtimeDuration;
	public float timerOvertimeDuration;
	public Transform spinningFire;
	private Vector3 spinningFireOriginalScale;
	public Transform enflameHit;
	private bool doingDamage;
	private float effectFrequency;
	private float effectFrequencyTimer;
	
	//Skill's control variables
	public bool bStarted = false;
	private AttributesController targetAttributes;
	private bool didPass1;
	private bool didFinish;
	private bool isUsed = false;
	private float timeToSkill;
	private float timeToPass1 = .6f;
	private float timeToFinish = .8f;
	private int skillIndex = -1;
	float iTweenScaleTimer = .5f;

	
	//Initializes things are referenced in script
	private void StartMe()
	{
		if(bStarted)
		{
			return;
		}
		bStarted = true;
		
		disposePosition = new Vector3(0,-5000,0);
		
		skillTargets = GetComponentInChildren<SkillTargets>();
		skillPosition = GetComponentInChildren<SkillPosition>();

		skill = GetComponent<Skill>();
		hero = skill.hero;
		heroAnimation = hero.transform.FindChild("Graphics").GetComponent<Animation>();		
		heroTransform = hero.transform;
		heroAttributesController = hero.GetComponent<AttributesController>();
		
		myTransform = transform;
		
		didShot = false;
		
		trail.gameObject.SetActive(false);
		// Original scales are kept because FinishSkill shrinks both effects to zero and SkillPass2
		// must restore them on the next hit.
		spinningFireOriginalScale = spinningFire.localScale;
		fireEffectOriginalScale = fireEffect.localScale;
		shot.position = disposePosition;
		
		effectFrequency = 1;
		effectFrequencyTimer = 0;
	}
	
	//Called from SkillController when used, do what must be done to start this skill
	public void ActivateSkill(int indexSkill)
	{
		if(isUsed)//Prevents the skill to be used more than once
		{
			return;
		}
		
		if(indexSkill != skill.indexSkill)
		{
			return;
		}
		
		hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
		
		isUsed = true;
		
		didPass1 = false;
		didFinish = false;
		timeToSkill = 0;
		timerOvertimeDuration = 0;
		effectFrequencyTimer = 0;
		target = null;
		skillIndex = indexSkill;
		
		if(skillPosition.myOpponent != null)
		{
			target = skillPosition.myOpponent.transform;
		}
		
		// isUsed is already true here, so ResetScript takes its in-use branch and sets the
		// cooldown rather than calling FailSKill.
		if(target == null)
		{
			ResetScript();
			return;
		}
		targetAttributes = target.GetComponent<AttributesController>();
		
		hero.rigidbody.isKinematic = true;
		heroTransform.LookAt(target);
		effectFrequencyTimer = 0;
		
		heroAnimation.Play("enflame");

		fireEffect.position = disposePosition;
		spinningFire.position = disposePosition;
	}
	
	//Animation's first frame, use these first positions
	public void SkillPass1()
	{
		didPass1 = true;
		
		if(skill.sounds[0] != null)
		{
			AudioManager.instance.Play(skillTargets.audio,skill.sounds[0]);
		}	
		
		shot.parent = null;
		shot.position = new Vector3(heroTransform.position.x,.3f,heroTransform.position.z);
		shot.LookAt(target);
		// The shot starts 2 × speed units toward the target, e.g. 0.4 units for a speed of 0.2;
		// Update then advances it by speed each frame.
		shot.Translate(shot.forward * speed * 2, Space.World);
		didShot = true;
		trail.gameObject.SetActive(true);
	}
	
	public void SkillPass2()
	{
		if(skill.sounds[1] != null)
		{
			AudioManager.instance.Play(targetAttributes.soundEffect, skill.sounds[1], true);
		}
		// Targeting and positions are armed only at impact, not at activation.
		skillTargets.SetCanUseSkill(true);
		skillPosition.SetPositions();
		
		doingDamage = true;
		
		// Clearing didShot stops the homing in Update; the trail is left visible at the impact
		// point until DismissTrail hides it 0.5 s later.
		didShot = false;
		trail.position = shot.position;
		shot.position = disposePosition;
		shot.parent = myTransform;
		shot.localScale = Vector3.one;
		
		//PLAYS FIRE EFFECT
		fireEffect.localScale = fireEffectOriginalScale;
		fireEffect.parent = target;
		fireEffect.localPosition = Vector3.zero;
		fireEffect.animation.Play();
		fireEffect.BroadcastMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
		
		//PLAYS SPINNING FIRE
		spinningFire.localScale = spinningFireOriginalScale;
		spinningFire.parent = target;
		spinningFire.localPosition = new Vector3(0,.3f,0);
		spinningFire.BroadcastMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
		
		// The spinning fire grows from zero to the scale just restored over iTweenScaleTimer
		// seconds.
		iTween.ScaleFrom(spinningFire.gameObject, iTween.Hash("scale", Vector3.zero , "time" , iTweenScaleTimer));
		
		Invoke("DismissTrail",.5f);
	}
		
	public void FinishSkill()
	{
		// Any exception from this sound check is discarded, so the scale-down below still runs.
		try {
			if(skill.sounds[1] != null && targetAttributes.soundEffect != null && targetAttributes.soundEffect.clip != null && targetAttributes.soundEffect.clip == skill.sounds[1])
			{
				AudioManager.instance.FadeOutSource(targetAttributes.soundEffect);
			}
		}
		catch(System.Exception){}
		
		timerOvertimeDuration = 0;
		doingDamage = false;
		
		iTween.ScaleTo(fireEffect.gameObject, iTween.Hash("scale", Vector3.zero , "time" , iTweenScaleTimer));
		
		// Only this tween carries the completion callback, so the reset waits for the spinning
		// fire to finish shrinking.
		iTween.ScaleTo(spinningFire.gameObject, iTween.Hash("scale", Vector3.zero , "time" , iTweenScaleTimer , "oncomplete", "DismissEffect" , "oncompletetarget", gameObject));
	}
	
	public void DismissEffect()
	{
		if(!isUsed)
		{
			return;
		}
		ResetScript();
	}
	
	public void DismissTrail()
	{
		if(!isUsed)
		{
			return;
		}
		trail.gameObject.SetActive(false);
		trail.localPosition = Vector3.zero;
	}
	
	//Animation's most finished frame, use these third positions
	private void Finished()
	{
		// This releases the hero's skill state while the burn may still be running; Update keeps
		// going for as long as isUsed is true.
		didFinish = true;
		hero.rigidbody.isKinematic = false;
		skill.exitSkillState = true;
		skill.dontResetOnNextExit = true;
		
	}
	
	//Update is called once per frame when this skill is active
	//Change to FixedUpdate if things are not working properly
	void Update()
	{
		if(isUsed)
		{
			timeToSkill += Time.deltaTime;
			
			if(timeToSkill > timeToPass1 && !didPass1)
			{
				SkillPass1();
			}
			
			if(timeToSkill > timeToFinish && !didFinish)
			{
				Finished();
			}
			
			if(didShot)
			{
				shot.LookAt(target);
				shot.Translate(shot.forward * speed, Space.World);
				
				// A shot that moves more than minDistance per frame can step past the target, so
				// that check is measured again on every frame.
				if(Vector3.Distance(shot.position,target.position) <= minDistance )
				{
					enflameHit.BroadcastMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
					SkillPass2();
				}
			}
			
			if(doingDamage)
			{
				spinningFire.localRotation = Quaternion.Euler(Vector3.zero);
				effectFrequencyTimer += Time.deltaTime;
				timerOvertimeDuration += Time.deltaTime;
				
				if(timerOvertimeDuration >= overtimeDuration)
				{
					FinishSkill();
				}
			}
		}
	}
	
	//Resetting the script
	private void ResetScript()
	{
		if(isUsed)
		{
			// The sound is only stopped if the target's source still holds this skill's clip, so
			// another clip playing there is left alone.
			if(skill.sounds[1] != null && targetAttributes != null && targetAttributes.soundEffect != null && targetAttributes.soundEffect.clip != null && targetAttributes.soundEffect.clip == skill.sounds[1])
			{
				AudioManager.instance.Stop(targetAttributes.soundEffect, true);
			}
			
			myTransform.position = disposePosition;
			//SET FIRE AS INACTIVE
			fireEffect.parent = myTransform;
			fireEffect.position = disposePosition;
			fireEffect.BroadcastMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
			
			spinningFire.parent = myTransform;
			spinningFire.position = disposePosition;
			spinningFire.BroadcastMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
			
			// Uses the index saved at activation, with the cooldown picked by skill level.
			heroAttributesController.SetCooldown(skillIndex,cooldown[skill.indexLevel]);
			isUsed = false;
			skill.ResetScriptz();
		}
		else
		{
			skill.FailSKill();
		}
	}
}

/*
 * Summons an army that walks toward enemies for a fixed time. ActivateSkill pins the hero as
 * kinematic and plays the cast animation and hand glow, and Update counts time from there. At 1.2
 * s Pass1 starts the army's particles and raises its leader out of the ground, and at 2 s Finished
 * frees the hero. SetArmyTarget and UnsetArmyTarget maintain a queue of enemies. While armyStarted
 * is set, the army moves toward currTarget until armyDuration has passed, after which
 * FinishedSkill schedules ResetScript.
 */
using System.Collections.Generic;
using System;

using UnityEngine;

public class GhostEmperorEternalArmy : MonoBehaviour
{	
	private const string ACTIVATE = "Activate";
    private const string DEACTIVATE = "Deactivate";
	
	private GameObject hero;
	private Animation heroAnimation;
	private Transform heroTransform;
	
	private AttributesController heroAttributesController;
	private Skill skill;
	private SkillPosition skillPosition;
	private SkillTargets skillTargets;
	
	public float[] cooldown; // cooldown between PlayerSkill
	public float armyDuration = 8;
	private float damageTick = 1;
	
	private Transform myTransform;
	private bool armyMoving = false;
	private int skillIndex = -1;
	private bool armyStarted = false;
	public float speed;

	/// <summary>
	/// Holds only waiting enemies; the one being chased is kept in currTarget and removed from this
	/// list.
	/// </summary>
	public List<Collider> targets = new List<Collider>();	
	private Transform currTarget;
	private AttributesController currTargetAtt;
	
	bool bStarted;
	
	
	/// <summary>
	/// Instantiates the hand glow and army once, replacing the prefab fields, and parents the army
	/// under this object.
	/// </summary>
	private void StartMe()
	{
		if (bStarted == true) {
			return;
		}
		
		bStarted = true;
		
		disposePosition = new Vector3(0f, -5000f, 0f);
		skillTargets = GetComponentInChildren<SkillTargets>();
		skillPosition = GetComponentInChildren<SkillPosition>();
		currTarget = null;
		skill = GetComponent<Skill>();
		hero = skill.hero;
		heroAnimation = hero.GetComponentInChildren<Animation>();
		heroTransform = hero.transform;
		heroAttributesController = hero.GetComponent<AttributesController>();
		myTransform = transform;
		armyMoving = false;
		myTransform.position = disposePosition;
		targets.Clear();
		
		handGlow = (Transform)Instantiate(handGlow, disposePosition, Quaternion.identity);
		glow = handGlow.GetComponentsInChildren<Animation>();
		army = (Transform)Instantiate(army);
		army.parent = myTransform;
		army.localPosition = Vector3.zero;
		leaderArmy = army.FindChild("leader_army").GetComponent<Animation>();
		leaderArmyTransform = leaderArmy.transform;
		leaderArmy.Stop();
		
		pSystem = army.GetComponentsInChildren<ParticleEmitter>();
		foreach (ParticleEmitter p in pSystem)
		{
			p.emit = false;
		}
	}
		
	private float timeToPass1 = 1.2f;
	private float timeToFinish = 2f;

	private bool didPass1;
	private bool didFinish;
	
	private bool isUsed;
	
	private float timeToSkill;
	
	private float damageTickTimer;
	private float armyDurationTimer;
	
	private Vector3 disposePosition;
	
	public Transform army;
	private Animation leaderArmy;
	private Transform leaderArmyTransform;
	public Transform handGlow;
	
	private Animation[] glow;
	private ParticleEmitter[] pSystem;
		
	public void ActivateSkill(int indexSkill)
	{
		if(isUsed == true)
			return;
		
		if(indexSkill != skill.indexSkill)
			return;
		
		hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
		
		isUsed = true;
		
		targets.Clear();
		
		handGlow.parent = heroTransform.FindChild("Graphics");
		handGlow.localPosition = Vector3.zero;
		handGlow.localRotation = Quaternion.Euler(Vector3.zero);
		
		didPass1 = false;
		didFinish = false;
		
		timeToSkill = 0;
		damageTickTimer = 0;
		armyDurationTimer = 0;
		
		armyMoving = false;
		
		// The hero stays kinematic until Finished, so physics does not move the hero during the
		// cast.
		hero.rigidbody.isKinematic = true;
		skillIndex = indexSkill;
		
		army.parent = null;
		army.position = disposePosition;
		
		skillTargets.SetCanUseSkill(true);
		skillPosition.SetPositions();
		
		heroAnimation.CrossFade("skill4");
		
		foreach (Animation a in glow)
		{
			a.Play();
		}
		
		armyStarted = false;
		
		if (skill.sounds[0] != null)
		{
			AudioManager.instance.Play(skill.heroAttributes.soundEffect,  skill.sounds[0], false);
		}
		
		// The leader starts one unit down so Pass1 can raise it to 0 over one second.
		leaderArmyTransform.localPosition = new Vector3(leaderArmyTransform.localPosition.x, -1, leaderArmyTransform.localPosition.z);
	}
	
	public void Pass1()
	{
		didPass1 = true;
		
		foreach (ParticleEmitter p in pSystem)
		{
			p.emit = true;
		}
		
		leaderArmy.Play();
		
		armyStarted = true;
		
		iTween.ValueTo(gameObject, iTween.Hash("from", (float)-1, "to", 0, "time", 1,
										"onupdate", "UpdateArmyPosition", "easetype", iTween.EaseType.linear));
		
		if (skill.sounds[1] != null)
		{
			AudioManager.instance.Play(skillPosition.audio,  skill.sounds[1], true);
		}
	}
	
	void UpdateArmyPosition(float y)
	{
		leaderArmyTransform.localPosition = new Vector3(leaderArmyTransform.localPosition.x, y, leaderArmyTransform.localPosition.z);
	}
	
	private void Finished()
	{
		didFinish = true;
		hero.rigidbody.isKinematic = false;
		skill.exitSkillState = true;
	}
	
	/// <summary>
	/// Ignores colliders on the hero's layer or the Morto layer. A new enemy becomes the current
	/// target at once when none is set; otherwise it is queued once.
	/// </summary>
	public void SetArmyTarget(Collider targ)
	{
		if(targ.gameObject.layer != hero.layer &&
			targ.gameObject.layer != LayerMask.NameToLayer("Morto"))
		{
			if(!targets.Contains(targ))
				targets.Add(targ);
			
			if(currTarget == null)
			{
				currTarget = targ.transform;
				currTargetAtt = currTarget.GetComponent<AttributesController>();
				targets.Remove(targ);
			}
		}
	}
	
	/// <summary>
	/// Only queued enemies are dropped; the current target keeps being chased.
	/// </summary>
	public void UnsetArmyTarget(Collider targ)
	{
		if(targ.gameObject.layer != hero.layer && targets.Contains(targ))
			targets.Remove(targ);
	}
	/// <summary>
	/// Nothing advances while the game is paused with a time scale of zero.
	/// </summary>
	public void Update()
	{
		if(Time.timeScale > 0)
		{
			if(isUsed)
			{
				timeToSkill += Time.deltaTime;
				
				if(timeToSkill >= timeToPass1 && didPass1 == false)
				{
					Pass1();
				}
				
				if(timeToSkill >= timeToFinish && didFinish == false)
				{
					Finished();
				}			
				
				if(armyStarted)
				{
					if(currTarget != null)
					{
						armyMoving = true;
					}
					else
					{
						armyMoving = false;
					}
					
					// FinishedSkill clears armyStarted, so this block stops after the first time
					// the duration is reached.
					armyDurationTimer += Time.deltaTime;
					if(armyDurationTimer >= armyDuration)
					{
						armyDurationTimer = 0;
						armyMoving = false;
						FinishedSkill();				
					}
					
					// The army object follows this transform, which is the one that actually
					// moves.
					army.position = myTransform.position;
					if(armyMoving)
					{
						// Within 0.1 units the army stops. It moves on only once the target's hp
						// is zero or below; otherwise it waits at a living target.
						if(Vector3.Distance(myTransform.position, currTarget.position) <= 0.1f)
						{
							if(currTargetAtt != null && currTargetAtt.hpCurrent <= 0)
							{
								currTarget = null;
								NextTarget();
							}
						}
						else
						{
							transform.LookAt(currTarget.position);
							// Moves at one unit per second toward the target.
							transform.Translate(transform.forward*(1f*Time.smoothDeltaTime), Space.World);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Takes the oldest queued enemy and recursively skips any that are already dead or on the
	/// Morto layer.
	/// </summary>
	private void NextTarget()
	{
		if(targets.Count > 0)
		{
			currTarget = targets[0].transform;
			currTargetAtt = currTarget.GetComponent<AttributesController>();
			targets.RemoveAt(0);
			if(currTarget.gameObject.GetComponent<AttributesController>() != null)
				if(currTarget.gameObject.GetComponent<AttributesController>().hpCurrent <= 0 ||
					currTarget.gameObject.layer == LayerMask.NameToLayer("Morto"))
					NextTarget();
		}
	}
	
	/// <summary>
	/// ResetScript runs 0.7 s later; the queue is cleared now so no further targets are picked.
	/// </summary>
	private void FinishedSkill()
	{
		armyStarted = false;
		Invoke("ResetScript", 0.7f);
		targets.Clear();
	}
	
	/// <summary>
	/// Returns the army under this object at the disposal position and sets the cooldown using the
	/// index stored at activation. Without an active cast it only reports failure.
	/// </summary>
	private void ResetScript()
	{
		if(isUsed == true)
		{
			foreach (ParticleEmitter p in pSystem)
			{
				p.emit = false;
			}
			
			leaderArmy.Stop();
				
			didPass1 = false;
			didFinish = false;
			armyStarted = false;
			
			army.parent = base.transform.parent;
			
			AudioManager.instance.Stop(skillPosition.audio, false, true, 0.5f);
			
			currTarget = null;
			armyMoving = false;
			armyDurationTimer = 0;
			damageTickTimer = 0;
			
			army.parent = myTransform;
			base.transform.localPosition = Vector3.zero;
			myTransform.position = disposePosition;
			
			heroAttributesController.SetCooldown(skillIndex, cooldown[skill.indexLevel]);
			skill.ResetScriptz();
			isUsed = false;
			
			targets.Clear();
		}
		else
		{
			skill.FailSKill();
		}
	}
}

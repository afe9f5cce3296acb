/*
 * Teleports the hero, keeping it invincible during the move and applying a buff afterwards.
 * ActivateSkill marks the slot as used, and SkillPass1 runs after timeToActivate. SkillPass1 hides
 * the hero and picks a destination: the spawn point from the hero's FSM when isTowngate is set,
 * otherwise this skill object's ground position. It then tweens the hero there over movementTime.
 * CompleteTeleport, invoked after the same movementTime, snaps the hero onto the target, restores
 * visibility and physics and applies the buff. Update then counts buffDuration before ResetScript
 * applies the cooldown and parks the effects.
 */
using UnityEngine;

public class DarkElfVoidStep : MonoBehaviour
{
	//Constant names
	private const string
		PLAY = "Play",
		ACTIVATE = "Activate",
		DEACTIVATE = "Deactivate",
		SKILL_PASS_1 = "SkillPass1",
		ON_UPDATE = "onupdate",
		ON_COMPLETE = "oncomplete",
		UPDATE_POSITION = "UpdatePosition",
		COMPLETE_TELEPORT = "CompleteTeleport",
		TIME = "time",
		DELAY = "delay",
		EASE_TYPE = "easeType",
		FROM = "from",
		TO = "to";
	
	//Members
	Transform
		heroTransform;
	
	//Components
	Skill
		skill;
	
	SkillPosition
		skillPosition;
	
	//Variables
	
	public float[]
		cooldowns;
		
	public float
		buffDuration = 5.0f,
		timeToActivate = 1.0f,
		movementTime = 0.25f;
		
	public Transform
		FX1,
		FX2;
		
	//Skill Variables
	int
		skillIndex,
		team;
	
	//Player Components
	Transform
		myTransform;
	
	Vector3
		disposePosition;
		
	bool
		isUsed,
		outOfSKill,
		completedTeleport;
		
	Vector3
		teleportTarget;
		
	float
		timeWithBuff;
	
	public bool
		isTowngate;		//Only use this when the skill is spawned by the tower gate
		
	bool
		alreadyInvi = false;
	
	//Basic methods
	
	void StartMe()
	{
		skillPosition = GetComponentInChildren<SkillPosition>();
		skill = GetComponent<Skill>();
		
		myTransform = transform;
		heroTransform = skill.hero.transform;
		// Local offset under this object where FX1 and FX2 are parked between casts.
		disposePosition = new Vector3(0.0f, -6000.0f, 0.0f);
	}
		
	public void ActivateSkill(int indexSkill)
	{
		if(isUsed) 
			return;
			
		isUsed = true;		
		skill.hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
		skillIndex = indexSkill;
		skillPosition.SetPositions();
		
		// Default timing: SkillPass1 at 1 s, CompleteTeleport at 1.25 s, and the reset 5 s after
		// that, at about 6.25 s.
		Invoke(SKILL_PASS_1, timeToActivate);	
		skill.hero.rigidbody.isKinematic = true;
		
		skill.heroAttributes = skill.hero.GetComponent<AttributesController>();
		
		// Records whether the hero was already invincible, so CompleteTeleport removes only the
		// invincibility this skill added.
		alreadyInvi = false;
		if (skill.heroAttributes.isInvincible)
			alreadyInvi = true;
		
		if (!alreadyInvi)
			skill.heroAttributes.isInvincible = true;
		
		completedTeleport = false;
		
		timeWithBuff = 0.0f;
	}
    
	void UpdatePosition(Vector3 newPosition)
	{
		heroTransform.position = newPosition;
	}
	
	void CompleteTeleport()
	{
		if (!alreadyInvi)
			skill.heroAttributes.isInvincible = false;
		
		alreadyInvi = false;
		
		FX2.BroadcastMessage(ACTIVATE , SendMessageOptions.DontRequireReceiver);
		
		// Town-gate teleports play the hero's respawn sound. Ordinary teleports play the skill's
		// first sound on this object's audio.
		if (!isTowngate)
		{
			if (skill.sounds[0] != null)
				AudioManager.instance.Play(audio, skill.sounds[0], false);
		}
		else
		{
			if (skill.heroAttributes.respawAudio != null)
				AudioManager.instance.Play(skill.heroAttributes.soundEffect, skill.heroAttributes.respawAudio, false);
		}
		
		// Physics is switched back on unless the hero is on the "Morto" layer.
		if (skill.hero.layer != LayerMask.NameToLayer("Morto"))
			skill.hero.rigidbody.isKinematic = false;
		
		// The hero reappears 0.15 s after arriving.
		Invoke("ShowHero", 0.15f);
        heroTransform.position = teleportTarget;
        skill.hero.GetComponent<Interaction_Chase>().SetChaseTarget(skill.hero.GetComponent<AttributesController>().target);
        skill.hero.GetComponent<AttributesController>().target.transform.position = heroTransform.position;
        
		outOfSKill = true;
		skill.dontResetOnNextExit = true;
		skill.exitSkillState = true;
		
		completedTeleport = true;
		
		skill.ApplyEffectBuffAgent(skill.hero);
	}
	
	void ShowHero()
	{
		skill.heroAttributes.ActiveHeroRenderer(true);	
	}
    
    public void SkillPass1()
    {
		FX1.parent = null;
		// FX1 is detached and left at the departure point.
		FX1.position = (Vector3)(skill.heroAttributes.PivotRip.position);

		FX1.BroadcastMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
		
		if (skill.hero.layer != LayerMask.NameToLayer("Morto"))
			skill.hero.rigidbody.isKinematic = false;
		skill.heroAttributes.ActiveHeroRenderer(false);
		
		if (isTowngate)
			teleportTarget = skill.heroAttributes.behavior.Fsm.GetFsmGameObject("SpawnPoint").Value.transform.position;
		else
		{
			// FX2 is placed at height 0.5, and the hero's own destination is then set to y = 0.
			teleportTarget = new Vector3(skill.transform.position.x, 0.5f, skill.transform.position.z);
		}
		FX2.position = teleportTarget;
		teleportTarget.y = 0.0f;
		
		iTween.ValueTo(gameObject, iTween.Hash(FROM, heroTransform.position, TO, teleportTarget, 
			TIME, movementTime, EASE_TYPE, iTween.EaseType.linear, ON_UPDATE, UPDATE_POSITION));
		
		// Uses the same delay as the tween, so completion fires as the move ends. CompleteTeleport
		// then sets the exact final position.
		Invoke(COMPLETE_TELEPORT, movementTime);
        
        skill.hero.GetComponent<Interaction_Chase>().SetChaseTarget(skill.hero.GetComponent<AttributesController>().target);
        skill.hero.GetComponent<AttributesController>().target.transform.position = heroTransform.position;
		
		if (skill.sounds[0] != null)
			AudioManager.instance.Play(skill.heroAttributes.soundEffect, skill.sounds[0], false);
	}
	
	void Update()
	{
		if(!isUsed) return;
		
		// Buff time starts counting only after arrival. With buffDuration 5, the reset comes 5 s
		// after CompleteTeleport.
		if (completedTeleport)
		{
			timeWithBuff += Time.deltaTime;
			
			if (timeWithBuff >= buffDuration)
				ResetScript();
		}
	}
	
	void ResetScript()
	{
		if(isUsed)
		{
			isUsed = false;
			completedTeleport = false;
			
			skill.heroAttributes.SetCooldown (skill.indexSkill, cooldowns[skill.indexLevel]);
			
			// While idle, this object waits at (5000, 0, 0).
			myTransform.position = new Vector3(5000.0f, 0.0f, 0.0f);
			if (!outOfSKill)
				skill.exitSkillState = true;
				
			FX1.BroadcastMessage(DEACTIVATE , SendMessageOptions.DontRequireReceiver);
			// The effects are parented back under this object, so they follow it off-map until the
			// next cast.
			FX1.parent = myTransform;
			FX1.localPosition = disposePosition;
			
			FX2.BroadcastMessage(DEACTIVATE , SendMessageOptions.DontRequireReceiver);
			FX2.parent = myTransform;
			FX2.localPosition = disposePosition;

			outOfSKill = false;
			// Drops any Invoke still pending on this component, so none fires after the reset.
			CancelInvoke();
				
			skill.ResetScriptz();
		}
		else {
			// A call that arrives when no cast is running goes to skill.FailSKill.
			skill.FailSKill();
		}
	}
}

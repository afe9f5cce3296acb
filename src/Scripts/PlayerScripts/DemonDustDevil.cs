/*
 * Runs a pull-and-stun skill on one opponent, driven from Update by two clocks: fSkillPassDuration
 * restarts at each pass, and fCastingDuration runs from activation until ResetScript clears it. At
 * 0.75 s SkillPass2 stuns the opponent and tweens it to the hero's skillTarget over 1 s; 1 s later
 * Final plays an attack sound. The trail flags, FinishAnimation at 2.5 s and ToFinish at 4 s all
 * follow the casting clock. The effect is applied in SkillPass2 and again in FinishTrail at 1.8 s.
 * Range follows the hero's demonRain flag, and StartMe must run before all of this to fill the
 * cached references.
 */
using UnityEngine;

public class DemonDustDevil : MonoBehaviour {
	int skillIndex = -1;
	
	/// <summary>
	/// Steps of the cast in order; Update moves Activated to SkillPass2 and then to Final, which
	/// has no further step.
	/// </summary>
	enum SkillPass{
		Activated,
		SkillPass2,
		Final,
	}
	
	GameObject hero;
	float timeToSkill;
	
	
	bool isUsed;
	
	Skill skill;
	
	SkillPosition skillPosition;
	SkillTargets skillTargets;
	
	public float[] cooldown;
	
	Vector3 targetPosition;
	
	AttributesController heroAttributesController;
	
	Animation heroAnimation;
	
	GameObject myOpponent;
	public GameObject enemyEffectPivot;
	
	Transform skillTarget;
	Transform target;
	
	SkillPass currentPass;
	
	bool bStarted;

	void StartMe(){
		if(bStarted) return;
		
		skillTargets = GetComponentInChildren<SkillTargets>();
		skillPosition = GetComponentInChildren<SkillPosition>();
		
		skillPosition.audio.dopplerLevel = 1;
		skillPosition.audio.minDistance = 3;
		skillPosition.audio.maxDistance = 22;
		
		skill = GetComponent<Skill>();
		hero = skill.hero;
		heroAttributesController = hero.GetComponent<AttributesController>();
		
		heroAnimation = hero.transform.FindChild("Graphics").GetComponent<Animation>();
		skillTarget = hero.transform.FindChild("skillTarget");
		
		handFX1 = heroAnimation.transform.Find("Eletric DemonPelvis/Eletric DemonSpine1/Eletric DemonSpine2/Eletric DemonSpine3/Eletric DemonRibcage/Eletric DemonLCollarbone/Eletric DemonLUpperarm/Eletric DemonLForearm/Eletric DemonLPalm/skill3_start");
		handFX2 = heroAnimation.transform.Find("Eletric DemonPelvis/Eletric DemonSpine1/Eletric DemonSpine2/Eletric DemonSpine3/Eletric DemonRibcage/Eletric DemonRCollarbone/Eletric DemonRUpperarm/Eletric DemonRForearm/Eletric DemonRPalm/skill3_start");
		
		maraca1 = heroAnimation.transform.Find("Eletric DemonPelvis/Eletric DemonSpine1/Eletric DemonSpine2/Eletric DemonSpine3/Eletric DemonRibcage/Eletric DemonLCollarbone/Eletric DemonLUpperarm/Eletric DemonLForearm/Eletric DemonLPalm/skill2_item001");
		maraca2 = heroAnimation.transform.Find("Eletric DemonPelvis/Eletric DemonSpine1/Eletric DemonSpine2/Eletric DemonSpine3/Eletric DemonRibcage/Eletric DemonRCollarbone/Eletric DemonRUpperarm/Eletric DemonRForearm/Eletric DemonRPalm/skill2_item");
		
		bStarted = true;
	}
	public void StartTrail(){
		bStartedTrails = true;
	}
	public void FinishTrail(){
		bFinishedTrails = true;
		
		skill.ApplyEffectCurrent();
	}
	
	bool bStartedTrails;
	bool bFinishedTrails;
	bool bFinished;
	
	/// <summary>
	/// The two ranges Update switches between when the hero's demonRain flag changes.
	/// </summary>
	public float range;
	public float rangRain;
	
	Transform handFX1, handFX2;
	Transform maraca1, maraca2;
	public void ActivateSkill(int indexSkill){
		if(isUsed)
			return;
		
		if(indexSkill != skill.indexSkill)
			return;
		
		
		hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
		
		isUsed = true;
		activateSoundPlayed = false;
		
		
		// With no opponent on the skill position, target keeps whatever it held from an earlier
		// cast.
		if(skillPosition.myOpponent != null)
			target = skillPosition.myOpponent.transform;
		
		skillPosition.SetPositions();
		// Unlike DemonCallLightning, targets are enabled right at activation here.
		skillTargets.SetCanUseSkill(true);
			
		handFX1.renderer.enabled = true;
		handFX2.renderer.enabled = true;
			
		maraca1.renderer.enabled = true;
		maraca2.renderer.enabled = true;
		
		heroAnimation.gameObject.animation["skill3"].speed = 1.1f;
		heroAnimation.CrossFade("skill3");
		
		targetAttributes = target.GetComponent<AttributesController>();
		
		
		// Invoke with zero delay defers PlaySound; as the first call of the cast, it plays the
		// activation sound.
		Invoke("PlaySound", 0);
		
		didFinishAnimation = false;
		
		targetPosition = skillPosition.tmpLocation;
		targetPosition = new Vector3(targetPosition.x, 0, targetPosition.z);
		
		hero.rigidbody.isKinematic = true;
		
		myOpponent = skillPosition.myOpponent;
		enemyEffectPivot.transform.localPosition = Vector3.zero;
		
		// Only the pass clock restarts here; the casting clock is reset in ResetScript.
		fSkillPassDuration = 0;
		currentPass = SkillPass.Activated;
	}
	
	float timeSkillPass2 = 0.75f;
	float timeToFinishAnimation = 2.5f;
	
	float timeFinal = 1.0f;
	
	float timeStartTrail = 1.1f;
	float timeFinishTrail = 1.8f;
	
	float timeToFinish = 4f;
	
	public void SkillPass2(){
		
		
		fSkillPassDuration = 0;
		currentPass = SkillPass.SkillPass2;
		
		Invoke("PlaySound", 0);
		// StunEffect runs before the pull starts, so an opponent caught mid-skill has that skill
		// reset before it is moved.
		StunEffect(myOpponent.GetComponent<AttributesController>());
		
		// Moves the opponent linearly from where it stands to the hero's skillTarget over 1 s;
		// iTween calls UpdatePosition with each interpolated point.
		iTween.ValueTo(gameObject,iTween.Hash("from", myOpponent.transform.position,
			"to", skillTarget.position,
			"time", 1f, 
			"onupdate", "UpdatePosition",
			"easetype", iTween.EaseType.linear));
		// First of two effect applications; FinishTrail applies the second at about 1.8 s.
		skill.ApplyEffectCurrent();
	}
	
	void Final(){
		
		AudioManager.instance.Play(heroAttributesController.attackSound1);
		
		currentPass = SkillPass.Final;
		fSkillPassDuration = 0;
	}
	
	bool activateSoundPlayed;
	AttributesController targetAttributes;
	void PlaySound(){
		if(!isUsed)
			return;
		
		// The first call in a cast plays sounds[0] on the hero's source; later calls play
		// sounds[1] on the target's source, which ResetScript fades out.
		if(!activateSoundPlayed && skill.sounds[0] != null){
			
			AudioManager.instance.Play(skill.heroAttributes.soundEffect, skill.sounds[0], false);
			
			activateSoundPlayed = true;
		}else if(skill.sounds[1] != null){
			AudioManager.instance.Play(targetAttributes.soundEffect, skill.sounds[1], true);
		}
	}
	
	void UpdatePosition(Vector3 newPosition) {
		// Stops moving the opponent once the cast has ended or while the opponent is invincible,
		// though the tween itself keeps running.
		if(isUsed && !myOpponent.GetComponent<AttributesController>().isInvincible)
			myOpponent.transform.position = newPosition;
	}
	
	void StunEffect(AttributesController agent){

	    // Agents in these FSM states (dead, respawning, spawning and similar) are left alone.
	    if (agent.behavior.ActiveStateName == "Waiting Respawn"
		 || agent.behavior.ActiveStateName == "Dead"
		 || agent.behavior.ActiveStateName == "Zero HP"
		 || agent.behavior.ActiveStateName == "Spawn"
		 || agent.behavior.ActiveStateName == "Check Idle"
		 || agent.behavior.ActiveStateName == "start"
		){
            return;
        }
		
		if(agent.isInvisible)
			return;
		
		if(agent.gameObject.layer != LayerMask.NameToLayer("Morto") && !agent.isInvincible){
	        // An opponent in the middle of a skill has that skill's ResetScript sent to it, with
	        // the FSM's indexSkill picking the component.
	        if(agent.behavior.ActiveStateName == "Skill"){
	            agent.GetComponent<SkillController>().skill[agent.behavior.Fsm.GetFsmInt("indexSkill").Value].SendMessage("ResetScript");
	        }
	        // Stun lasts 0.5 + 2.1 = 2.6 s, and it is written before the ToStun event fires.
	        agent.behavior.Fsm.GetFsmFloat("stunTime").Value = 0.5f + 2.1f;
	        agent.behavior.Fsm.Event("ToStun");
		}
    }
	
	void ToFinish(){
		
		
		
		bFinished = true;
		
		
		ResetScript();
	}
	
	float fSkillPassDuration, fCastingDuration;
	
	void Update(){
		
		if(heroAttributesController != null && skill != null){
			if(heroAttributesController.demonRain){
				// Range changes only on a frame where it differs, so ChangeRange is not called
				// every frame.
				if(skill.skillRange != rangRain){
					skill.skillRange = rangRain;
					skill.ChangeRange();
				}
			}else if(skill.skillRange != range){
				skill.skillRange = range;
				skill.ChangeRange();	
			}
		}
		
		if(isUsed){
		
			if(myOpponent != null){
				// The hero faces the opponent until FinishAnimation at 2.5 s; the effect pivot
				// follows the opponent for the whole cast.
				if(hero != null && !didFinishAnimation)
					hero.transform.LookAt(myOpponent.transform);
				
				enemyEffectPivot.transform.position = myOpponent.transform.position;
			}
		
			if(currentPass == SkillPass.Activated && fSkillPassDuration >= timeSkillPass2){
				SkillPass2();	
			}
			
			if(currentPass == SkillPass.SkillPass2 && fSkillPassDuration >= timeFinal){
				Final();	
			}
			
			// Example: at fCastingDuration 1.8 s the trail has already started (1.1 s) and
			// FinishTrail fires; ToFinish follows at 4 s.
			if(fCastingDuration >= timeStartTrail && !bStartedTrails){
				StartTrail();
			}
			if(fCastingDuration >= timeFinishTrail && !bFinishedTrails){
				FinishTrail();
			}
			if(fCastingDuration >= timeToFinish && !bFinished){
				ToFinish();
			}
			
			if(fCastingDuration >= timeToFinishAnimation && !didFinishAnimation){
				FinishAnimation();
			}
		
			
			// Clocks advance after the checks, so a threshold crossed by this frame's increment is
			// acted on next frame.
			fSkillPassDuration += Time.deltaTime;
			fCastingDuration += Time.deltaTime;
		}

	}
		bool didFinishAnimation;
		void FinishAnimation(){
			didFinishAnimation = true;
			// Lets the hero leave the skill state at 2.5 s, while the cast itself runs until
			// ToFinish at 4 s.
			skill.exitSkillState = true;
			handFX1.renderer.enabled = false;
			handFX2.renderer.enabled = false;
			
			maraca1.renderer.enabled = false;
			maraca2.renderer.enabled = false;
		}
	
		
		void ResetScript(){
			if(isUsed){
				handFX1.renderer.enabled = false;
				handFX2.renderer.enabled = false;
				
				maraca1.renderer.enabled = false;
				maraca2.renderer.enabled = false;
				
				fSkillPassDuration = 0;
				fCastingDuration = 0;
				
				bStartedTrails = false;
				bFinished = false;
				bFinishedTrails = false;
				
				// Returns the pivot under this object, which is then parked at (5000, 0, 0).
				enemyEffectPivot.transform.parent = transform;
				enemyEffectPivot.transform.localPosition = Vector3.zero;
				
				transform.position = new Vector3(5000,0,0);
				
				isUsed = false;
				
				// Fades the target's source only if it still holds this skill's sounds[1] clip, so
				// other sounds on that source are not cut.
				if(skill.sounds[1] != null && targetAttributes.soundEffect != null &&
					targetAttributes.soundEffect.clip != null && targetAttributes.soundEffect.clip == skill.sounds[1])
					AudioManager.instance.FadeOutSource(targetAttributes.soundEffect);
				
				
				heroAttributesController.SetCooldown(skill.indexSkill, cooldown[skill.indexLevel]);
				
				skill.ResetScriptz();
			}else{
				// Reached with no cast running; the skill is reported as failed.
				skill.FailSKill();
			}
		}
		
			
		
}

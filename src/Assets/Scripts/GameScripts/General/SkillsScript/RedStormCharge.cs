/*
 * Drives a charge skill in which the hero rides a moving wave toward an opponent, then strikes on
 * arrival. ActivateSkill checks the skill index, marks the skill as in use, makes the hero
 * invincible and calls SkillPass1. SkillPass1 starts the wave, fixes the target and turns on the
 * charge visuals. Update pins the hero to the wave until it stops, then times the damage pass and
 * the finish from that moment. ResetScript restores the hero, clears the per-use flags and starts
 * the cooldown. StartMe must have run first, because every other method uses the references it
 * caches.
 */
using UnityEngine;

public class RedStormCharge : MonoBehaviour
{
		const string ACTIVATE = "Activate";
		const string DEACTIVATE = "Deactivate";
	
		/// <summary>
		/// Both delays are measured from the moment the wave stops, because Update sets timeToSkill
		/// back to zero at that point.
		/// </summary>
		float timeToPass2 = 0.4F;
		float timeToPass3 = 1.2F;
	
		GameObject hero;
		Animation heroAnimation;
		Transform heroTransform;

		AttributesController heroAttributesController;
	
		Skill skill;
	
		SkillPosition skillPosition;
		SkillTargets skillTargets;
	
		public float[] cooldown;
		public float distance; //Distancia da carga
	
		int skillIndex = -1;
	
		float timeToSkill = 0;
	
		bool didPass2 = false;
		bool didPass3 = false;
		bool isUsed = false;
	
		Collider heroColider; 
	
		public Transform[] chargeEffect = new Transform[2];
		Renderer glowWeapon;
		Animation glowAnimation;
				
		Transform explosion;
		
		/// <summary>
		/// A zero vector means no target has been taken yet; SkillPass1 acts only in that state,
		/// and ResetScript sets it back to zero.
		/// </summary>
		Vector3 target = Vector3.zero;
		
		bool isChasing = false;
		bool didCharge = false;
	
		SkillEffectManager skillEffectManager;
		
		Material standardMaterial;

		bool bStarted;

		void StartMe()
		{
			// The bStarted guard makes repeated calls cheap: the lookups and the audio settings
			// happen once per component.
			if(bStarted) return;

			bStarted = true;
		
			disposePosition = new Vector3(0,-5000,0);
			skillTargets = GetComponentInChildren<SkillTargets>();
			skillPosition = GetComponentInChildren<SkillPosition>();
			skillPosition.audio.dopplerLevel = 1.0F;
			skillPosition.audio.minDistance = 3.0F;
			skillPosition.audio.maxDistance = 22.0F;
			
			skill = GetComponent<Skill>();
			
			hero = skill.hero;
			
			heroAnimation = hero.transform.FindChild("Graphics").GetComponent<Animation>();
			heroTransform = hero.transform;
			heroAttributesController = hero.GetComponent<AttributesController>();
			glowWeapon = hero.transform.FindChild("Graphics/root/spine1/spine2/torax/r_cravicle/r_forarm/r_arm/r_hand/joint22/ultimate_glow_arma").renderer;
			glowAnimation = glowWeapon.animation;
			
			heroColider = hero.GetComponent<Collider>();
			explosion = hero.transform.FindChild("Graphics/charge/explosion");
			isChasing = false;
			skillEffectManager = GetComponentInChildren<SkillEffectManager>();
			
			chargeEffect[0] = hero.transform.FindChild("Graphics/charge/fx_horizontal");
			chargeEffect[1] = hero.transform.FindChild("Graphics/charge/fx_vertical");
			
			target = Vector3.zero;
			
			// The impact animation plays at twice its normal speed, so it fits inside the 0.4 s
			// before damage is applied.
			heroAnimation["chargeHit"].speed = 2.0F;
		}
		
		public void SetTarget(Transform targ) {
		    // Applies the damage effect directly to any given transform, with no timing check.
		    skillEffectManager.skillEffects[1].ApplyEffectCurrentAgent(targ.gameObject); //skillEffects[1] = DAMAGE
		}

	    
		public void ActivateSkill (int indexSkill) {
		
			// Ignores a request if a charge is already running, or if the request is for another
			// skill slot.
			if (isUsed)
	            return;
	        
	        if (indexSkill != skill.indexSkill)
	            return;

	        hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;

	        isUsed = true;
				
			timeToSkill = 0;
			didPass2 = false;
			didPass3 = false;
			didCharge = false;
			
			skillIndex = indexSkill;
			
			skillTargets.SetCanUseSkill(true);
			skillPosition.SetPositions();
			heroAnimation.CrossFade("charge");
			// Invincibility lasts from here until ResetScript clears it.
			heroAttributesController.isInvincible = true;

			if(skill.sounds[0] != null){
	            AudioManager.instance.Play(skillPosition.audio, skill.sounds[0], false);
	        }
			
			SkillPass1();
		}
		
		void SkillPass1 () {
			// Aims only once per use. The wave's current location becomes the target, and the
			// hero's collider stays off while the hero travels with the wave.
			if(target == Vector3.zero){
				skillPosition.StartWave();
				heroColider.enabled = false;
				target = skillPosition.tmpLocation;

				glowWeapon.enabled = true;
				glowAnimation.Play();
				
				// Fades the charge effects' tint alpha from 0 to 0.5 over half a second through
				// UpdateAlpha.
				iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.5F, "time", .5F, "onupdate", "UpdateAlpha", 
				"easetype", iTween.EaseType.linear));
				
				chargeEffect[0].SendMessage(ACTIVATE,SendMessageOptions.DontRequireReceiver);
				chargeEffect[1].SendMessage(ACTIVATE,SendMessageOptions.DontRequireReceiver);
				isChasing = true;
				heroTransform.LookAt(target);
				skillEffectManager.skillEffects[0].ApplyEffectCurrentAgent(skillPosition.myOpponent);
			}
		}

		void SkillPass2 () {
			if(skill.sounds[1] != null){
	            AudioManager.instance.Play(skillPosition.audio, skill.sounds[1], false);
	        }
			
			explosion.SendMessage(ACTIVATE,SendMessageOptions.DontRequireReceiver);
			skillEffectManager.skillEffects[1].ApplyEffectCurrentAgent(skillPosition.myOpponent); //skillEffects[1] = DAMAGE

			glowWeapon.enabled = false;
			glowAnimation.Stop();
		}
		
		void UpdateAlpha (float newAlpha) {
		    Color newColor = new Color(0.5F, 0.5F, 0.5F, newAlpha);           
		    chargeEffect[0].renderer.material.SetColor("_TintColor", newColor);
		    chargeEffect[1].renderer.material.SetColor("_TintColor", newColor);
		}

	    void Update () {
	        if(!isUsed)
	            return;
			
	        timeToSkill += Time.deltaTime;
	        
	        if(isChasing && !didCharge) {
				if(skillPosition.isWaveMoving){
					// While the wave moves, the hero copies its parent's pose every frame instead
					// of moving on its own.
					heroTransform.rotation = skillPosition.myParent.rotation;
					heroTransform.position = skillPosition.myParent.position;
				}else{
		            isChasing = false;
					heroAnimation.CrossFade("chargeHit");
					chargeEffect[0].SendMessage(DEACTIVATE,SendMessageOptions.DontRequireReceiver);
					chargeEffect[1].SendMessage(DEACTIVATE,SendMessageOptions.DontRequireReceiver);
					// Restarting the timer at impact times the later passes from the hit. For
					// example, if the wave stops at 0.9 s, damage lands at 1.3 s and the skill
					// ends at 2.1 s.
					timeToSkill = 0;
					didCharge = true;
					heroColider.enabled = true;
				}
	        }
	        
 	        // didCharge stops both passes from firing while the hero is still chasing, even if
 	        // timeToSkill is already past the threshold.
 	        if(didCharge && timeToSkill >= timeToPass2 && !didPass2){
	            SkillPass2();
	            didPass2 = true;
	        }
	            
			if(didCharge && timeToSkill >= timeToPass3 && !didPass3){
	            Finished();
	            didPass3 = true;
			}
	    }
		
		void Finished () {
			// Signals exit from the skill state, then resets straight away, so nothing in the
			// charge outlives this call.
			skill.exitSkillState = true;
			ResetScript();
		}

		Vector3 disposePosition;
		
	    void ResetScript () {
	        if(isUsed){
	            didPass2 = false;
	            didPass3 = false;
	            didCharge = false;
	        
				glowWeapon.enabled = false;
				heroAttributesController.isInvincible = false;
				// Moves this object to the disposePosition set in StartMe.
				base.transform.position = disposePosition;
				target = Vector3.zero;
									
				explosion.SendMessage(DEACTIVATE,SendMessageOptions.DontRequireReceiver);
					
				// The cooldown is read per skill level, so cooldown needs an entry for each level
				// that indexLevel can reach.
				heroAttributesController.SetCooldown(skillIndex, cooldown[skill.indexLevel]);
				skill.ResetScriptz();
				isUsed = false;
			}else{
	            // Reached only when no charge is running, and reported to Skill as a failure.
	            skill.FailSKill();
	        }
	    }
}

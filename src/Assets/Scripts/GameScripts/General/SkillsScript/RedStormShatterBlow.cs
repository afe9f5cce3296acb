/*
 * Runs an ultimate ground-slam skill that costs the hero health. ActivateSkill sets the
 * self-damage to 15% of maximum HP. Update fires the sound at 0.7 s, the blast at 1.09 s and the
 * state exit at 1.27 s. The blast detaches the effect object so it stays at the impact point, caps
 * the self-damage so the hero keeps 1 HP, and applies the skill's buff and current effects. It
 * then schedules the floor crack, whose rock fade ends by calling ResetScript, so the visuals and
 * isUsed outlast the skill state. StartMe must run first, because it caches the hero references
 * and the effect objects.
 */
using UnityEngine;

public class RedStormShatterBlow : MonoBehaviour
{
		const string ACTIVATE = "Activate";
		const string DEACTIVATE = "Deactivate";
	
		/// <summary>
		/// Times in seconds from activation; each is checked once per frame in Update.
		/// </summary>
		float timeToSound = 0.7F;
		float timeToPass1 = 1.09F;
		float timeToPass2 = 1.27F;
	
		GameObject hero;
		Animation heroAnimation;
		Transform heroTransform;

		AttributesController heroAttributesController;
	
		Skill skill;
	

		SkillPosition skillPosition;
		SkillTargets skillTargets;
	
		public float[] cooldown;
	
		int skillIndex;
	
		float timeToSkill = 0;
	
		bool didSound = false;
		bool didPass1 = false;
		bool didPass2 = false;
		bool isUsed = false;
	
		Renderer glowWeapon;
		Animation glowAnimation;
		
		Transform heroGraphics;
		Transform ultimateObject;
	
		Transform explosion;
		
		Renderer[] rocks = new Renderer[4];
		Animation[] rocksAnimation = new Animation[4];
		
		Renderer crack;
		Animation crackAnimation;
	
		Transform dust;
		
		public SkillEffect selfEffect;
		
		/// <summary>
		/// Holds the uncapped self-damage worked out at activation, as a negative number.
		/// </summary>
		float selfeffetValue;

		bool bStarted; 

		void StartMe()
		{
			if(bStarted) return;

			bStarted = true;
		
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
			
			heroGraphics = hero.transform.FindChild("Graphics");
			ultimateObject = hero.transform.FindChild("Graphics/ultimate");
			
			glowWeapon = hero.transform.FindChild("Graphics/root/spine1/spine2/torax/r_cravicle/r_forarm/r_arm/r_hand/joint22/ultimate_glow_arma").renderer;
			glowAnimation = glowWeapon.animation;
			explosion = hero.transform.FindChild("Graphics/ultimate/explosion");
			
			
			crack = hero.transform.FindChild("Graphics/ultimate/rachaduras").renderer;
			crackAnimation = crack.animation;
			
			rocks[0] = hero.transform.FindChild("Graphics/ultimate/pedras/peca1").renderer;
			rocks[1] = hero.transform.FindChild("Graphics/ultimate/pedras/peca2").renderer;
			rocks[2] = hero.transform.FindChild("Graphics/ultimate/pedras/peca3").renderer;
			rocks[3] = hero.transform.FindChild("Graphics/ultimate/pedras/peca4").renderer;
			
			// Caches the Animation on each rock so that CrackFloor can play all four.
			for (int i=0;i<rocks.Length;i++) {
				rocksAnimation[i] = rocks[i].animation;
			}
				
			dust = hero.transform.FindChild("Graphics/ultimate/explosion/dust");
		}
		

	    
		public void ActivateSkill (int indexSkill) {
		
			if (isUsed)
	            return;
	        
	        if (indexSkill != skill.indexSkill)
	            return;
	        
	        hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
				
			isUsed = true;

			timeToSkill = 0;
			didPass1 = false;
			didPass2 = false;
			didSound = false;
			
			// Recomputed on every use so that it follows the current maximum HP. For example, with
			// hpMax 1000 the value is -150, written into the self effect for the current level.
			selfeffetValue = -(heroAttributesController.hpMax * 0.15f);		
			selfEffect.effectHealthValue[skill.indexLevel] = selfeffetValue;
						
			skillIndex = indexSkill;
			
			skillTargets.SetCanUseSkill( true );
			skillPosition.SetPositions();
			heroAnimation.CrossFade("ultimate");
			glowWeapon.enabled = true;
			
			glowAnimation.Play();
		}

	    void Update () {
	        if(!isUsed)
	            return;
	       
	        timeToSkill += Time.deltaTime;
	        
	        if(timeToSkill >= timeToSound && !didSound){
	            PlaySound();
	            didSound = true;
	        }

			if(timeToSkill >= timeToPass1 && !didPass1){
	            SkillPass1();
				didPass1 = true;
	        }
	        
 	        if(timeToSkill >= timeToPass2 && !didPass2){
	            Finished();
	            didPass2 = true;
	        }
	       
	    }
	    

		void PlaySound () {
	        
	        if(skill.sounds[0] != null) {
	            AudioManager.instance.Play(skillTargets.audio, skill.sounds[0], false);
	        }
		}
		void SkillPass1 () {
			
			glowWeapon.enabled = false;
			glowAnimation.Stop();
				
			explosion.BroadcastMessage(ACTIVATE,SendMessageOptions.DontRequireReceiver);				
			dust.BroadcastMessage(ACTIVATE,SendMessageOptions.DontRequireReceiver);
			
			// Detaching the ultimate object leaves the crack and rocks at the impact spot, even if
			// the hero moves afterwards.
			ultimateObject.parent = null;
			ultimateObject.position = heroTransform.position;
				
			// Limits the self-damage so it can never take the hero below 1 HP. For example, with
			// hpCurrent 100 and a value of -150, the sum is -50, so the value becomes -99 and the
			// hero is left with 1 HP.
			if(heroAttributesController.hpCurrent + selfeffetValue < 1) {
				selfEffect.effectHealthValue[skill.indexLevel] = -(heroAttributesController.hpCurrent - 1);
			}
				
			skill.ApplyEffectBuff(); //Call APPLY of all EFFECTS of BUFF type
			skill.ApplyEffectCurrent(); //Call APPLY of all EFFECTS of CURRENT type
			// The floor cracks 0.1 s after the blast.
			Invoke("CrackFloor", 0.1F);
		}
		
		void CrackFloor () {
			// Checks isUsed because this runs on a delayed Invoke, which can land after the skill
			// has been reset.
			if(!isUsed)
				return;
			
			iTween.ShakePosition(Camera.main.gameObject,	iTween.Hash("y", 0.5, "time", .3, "delay", .05f));
			
			crack.enabled = true;
			crackAnimation.Play();
			for (int i=0;i<rocks.Length;i++) {
				rocks[i].enabled = true;
				rocksAnimation[i].Play();
			}
			
			// The rocks stay fully visible for 1.2 s, then fade out over 1.5 s. RemoveRocks runs
			// when the fade ends, about 2.7 s after the crack.
			iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "delay", 1.2F, "time", 1.5F,
				"onupdate", "UpdateAlpha", 
				"oncomplete", "RemoveRocks", 
				"easetype", iTween.EaseType.linear));

		}
		
		void UpdateAlpha (float newAlpha) {
		    Color newColor = new Color(0.5F, 0.5F, 0.5F, newAlpha);
		    for (int i=0;i<rocks.Length;i++) {
		    	// The rocks use the _Color property rather than _TintColor, and only their alpha
		    	// changes.
		    	rocks[i].material.SetColor("_Color", newColor);
		    }
		}
		
		void RemoveRocks () {
			// Ignores a tween completion that arrives after the skill has already been reset.
			if(!isUsed)
				return;
			
			ResetScript ();
		}

		void Finished () {
			// Ends only the skill state; the rocks keep fading, and isUsed holds until
			// RemoveRocks.
			skill.exitSkillState = true;
		}

	    void ResetScript () {
	        if(isUsed){
	           
				for (int i=0;i<rocks.Length;i++) {
					// Restores full alpha before hiding each rock, so the next use shows it opaque
					// at once.
					rocks[i].material.SetColor("_Color", new Color(0.5f, 0.5f, 0.5f, 1.0f) );
					rocks[i].enabled = false;
				}				
				
				explosion.BroadcastMessage(DEACTIVATE,SendMessageOptions.DontRequireReceiver);
				dust.BroadcastMessage(DEACTIVATE,SendMessageOptions.DontRequireReceiver);
				
				//reset paiu
				ultimateObject.parent = heroGraphics;
				
				// Once it is back under Graphics, the ultimate object is put at the Graphics
				// origin with no rotation, ready for the next detach in SkillPass1.
				ultimateObject.localPosition = Vector3.zero;
				ultimateObject.localRotation = Quaternion.Euler(Vector3.zero);
				
				
				didPass1 = false;
				didPass2 = false;
				didSound = false;
				
				
				glowWeapon.enabled = false;
				explosion.BroadcastMessage(DEACTIVATE,SendMessageOptions.DontRequireReceiver);
				dust.BroadcastMessage(DEACTIVATE,SendMessageOptions.DontRequireReceiver);
		           
				// Cooldown starts only after the rock fade ends, and it is read per skill level.
				heroAttributesController.SetCooldown(skillIndex, cooldown[skill.indexLevel]);
				skill.ResetScriptz();
				
				isUsed = false;
			}else{
	            skill.FailSKill();
	        }
	    }
		
}

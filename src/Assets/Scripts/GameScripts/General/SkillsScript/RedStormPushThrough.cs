/*
 * Runs a timed shield skill on the hero. ActivateSkill starts the push animation. Update shows the
 * shield renderers after 0.12 s and lets the skill state exit at 1.2 s. A separate Invoke timer,
 * set from duration for the current level, fades the shields out and then calls ResetScript. The
 * shield can therefore outlast the skill state; isUsed stays true until ResetScript, and it blocks
 * reactivation while the shield is up. StartMe has to run before activation, since it caches the
 * hero references and the three effect renderers.
 */
using UnityEngine;

public class RedStormPushThrough : MonoBehaviour
{
		const string ACTIVATE = "Activate";
		const string DEACTIVATE = "Deactivate";

		/// <summary>
		/// Seconds after activation: timeToPass1 shows the shield, and timeToPass2 only releases
		/// the skill state.
		/// </summary>
		float timeToPass1 = 0.12F;
		float timeToPass2 = 1.20F;
	

		GameObject hero;
		Animation heroAnimation;
	
		AttributesController heroAttributesController;
	
		Skill skill;
	

		SkillPosition skillPosition;
		SkillTargets skillTargets;
	
		public float[] cooldown;
		public float[] duration;
	
	
	
		int skillIndex;
	
		float timeToSkill = 0;
	
		/// <summary>
		/// The three renderers share one tint, and UpdateAlpha and ResetScript always change them
		/// together.
		/// </summary>
		Renderer[] effects = new Renderer[3];
		Transform sparkle;
	
		bool didPass1 = false;
		bool didPass2 = false;
		bool bStarted; 
	
		bool isUsed = false;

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
			heroAttributesController = hero.GetComponent<AttributesController>();

			effects[0] = hero.transform.FindChild("Graphics/push/escudos").renderer;
			effects[1] = hero.transform.FindChild("Graphics/push/escudos/arco").renderer;
			effects[2] = hero.transform.FindChild("Graphics/push/push_chao").renderer;
			sparkle = hero.transform.FindChild("Graphics/root/spine1/spine2/torax/r_cravicle/r_forarm/r_arm/r_hand/joint22/push_brilho_arma");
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
			
			skillIndex = indexSkill;

			skillTargets.SetCanUseSkill(true);
			skillPosition.SetPositions();
			heroAttributesController.isInvincible = true;
			// The push animation plays at double speed, and the visuals appear 0.12 s into it.
			heroAnimation.gameObject.animation["push"].speed = 2;
			heroAnimation.CrossFade("push");
			
		}

		void Update () {
	        if(!isUsed)
	            return;
	       
	        timeToSkill += Time.deltaTime;
	       
			// Each pass fires once per use; its flag holds it off until ResetScript clears it.
			if(timeToSkill >= timeToPass1 && !didPass1){
	            SkillPass1();
				didPass1 = true;
	        }
	        
 	        if(timeToSkill >= timeToPass2 && !didPass2){
	            Finished();
	            didPass2 = true;
	        }
	       
	    }

		void SkillPass1 () {
	        
	        if(skill.sounds[0] != null){
	            AudioManager.instance.Play(skillTargets.audio, skill.sounds[0], false);
	        }
			
			effects[0].enabled = true;
			effects[1].enabled = true;
			effects[2].enabled = true;
			
			sparkle.BroadcastMessage(ACTIVATE,SendMessageOptions.DontRequireReceiver);
			
			// Fades the shields from alpha 0 to 0.5 over 1 s, starting after a 0.5 s delay.
			// PlaySound is invoked at the same 0.5 s mark.
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.5F, "delay", .5F, "time", 1,
				"onupdate", "UpdateAlpha", 
				"easetype", iTween.EaseType.linear));
			
			Invoke("PlaySound", 0.5F);
			// Ends the shield after the level's duration, counted from this pass. For example,
			// with a duration of 3, the fade starts about 3.12 s after activation and ResetScript
			// runs about 1 s later.
			Invoke("FinishedSkill", duration[skill.indexLevel]);
		}
		
		void PlaySound() {
			// This runs half a second after SkillPass1, so it checks that the skill has not been
			// reset in the meantime.
			if(!isUsed)
				return;
			
				
			if(skill.sounds[1] != null){
	            // Plays the second sound with its last argument set to true, unlike the one-shot
	            // first sound.
	            AudioManager.instance.Play(skillTargets.audio, skill.sounds[1], true);
	        }
		}
		
		void UpdateAlpha (float newAlpha) {
		    Color newColor = new Color(0.5F, 0.5F, 0.5F, newAlpha);
		    effects[0].material.SetColor("_TintColor", newColor);
		    effects[1].material.SetColor("_TintColor", newColor);
		    effects[2].material.SetColor("_TintColor", newColor);
		}
		
		void FinishedSkill () {
			if(!isUsed)
				return;
			
			if(skill.sounds[1] != null) {
				AudioManager.instance.FadeOutSource(skillPosition.audio);
			}
			// The tween lives on the first shield object, but onupdatetarget and oncompletetarget
			// send UpdateAlpha and ResetScript back to this component. The alpha goes from 0.5 to
			// 0 over 1 s.
			iTween.ValueTo(effects[0].gameObject, iTween.Hash("from", 0.5F, "to", 0, "time", 1,
				"onupdate", "UpdateAlpha", "onupdatetarget", gameObject, 
				"easetype", iTween.EaseType.linear,
				"oncomplete", "ResetScript", "oncompletetarget", gameObject));
			
		}
		
		void Finished () {
			// Only releases the skill state; the shield and isUsed stay until the fade completes.
			skill.exitSkillState = true;
		}

	    void ResetScript () {
	        if(isUsed){
	            didPass1 = false;
	            didPass2 = false;
	        
	            if(skill.sounds[1] != null) {
					AudioManager.instance.Stop(skillPosition.audio, true);
				}
				
				sparkle.BroadcastMessage(DEACTIVATE,SendMessageOptions.DontRequireReceiver);
				heroAttributesController.isInvincible = false;
				
   				// Sets alpha to zero explicitly, so the next use starts its fade from transparent
   				// even if the tween never ended.
   				Color newColor = new Color(0.5F, 0.5F, 0.5F, 0);
			    effects[0].material.SetColor("_TintColor", newColor);
			    effects[1].material.SetColor("_TintColor", newColor);
			    effects[2].material.SetColor("_TintColor", newColor);
			    
   				effects[0].enabled = false;
				effects[1].enabled = false;
				effects[2].enabled = false;;
	            
	            // Cooldown starts only after the shield has faded, and it is indexed by level like
	            // duration.
	            heroAttributesController.SetCooldown(skillIndex, cooldown[skill.indexLevel]);
	            skill.ResetScriptz();

	            isUsed = false;
	        }else{
	            skill.FailSKill();
	        }
	    }
}

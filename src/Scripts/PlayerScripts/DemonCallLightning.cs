/*
 * Runs a timed area skill: once activated, Update advances a clock that captures the target point
 * at 0.25 s and reveals the staff and lightning at 0.5 s. Through Invoke, the explosion follows 2
 * s later and the reset 2 s after that. Every frame, Update also resizes the skill area from the
 * hero's demonRain flag, which DemonReapTheWhirlwind switches on while its rain lasts. StartMe
 * must run first: it caches every transform, component and hand effect the other methods use, and
 * it reparents the staff, without which Update returns early.
 */
using UnityEngine;

public class DemonCallLightning : MonoBehaviour {
	
	const string ACTIVATE = "Activate";
	const string DEACTIVATE = "Deactivate";
	
	GameObject hero;
	Animation heroAnimation;
	int skillIndex = -1;
	
	Transform heroTransform;
	AttributesController heroAttributesController;
	
	Skill skill;
	
	SkillPosition skillPosition;
	SkillTargets skillTargets;
	
	public float[] cooldown;
	
	Transform myTransform;
	
	/// <summary>
	/// Parking spot (0, -5000, 0) that ResetScript moves the skill object to once a cast ends.
	/// </summary>
	Vector3 disposePosition;
	
	Transform cajado;
	
	Transform raiosInicio;
	Transform raiosCajado;
	Transform cajadoRaios;
	Transform explosion;
	
	
	float height = 1.4f;
	float time = 0.6f;
		
	Vector3 targetPosition;
	
	bool bStarted;
	bool didPass1;
	bool didPass2;
	bool didFinish;
	bool isUsed;
	
	/// <summary>
	/// Seconds since activation for each step; timeToPass2 and timeToFinish are both 0.5, so the
	/// frame that passes 0.5 s runs SkillPass2 and Finished together.
	/// </summary>
	float timeToPass1 = 0.25f;
	float timeToPass2 = 0.5f;
	float timeToFinish = 0.5f;
	float timeToSkill;
	
	
	Transform handFX1, handFX2;
	
	public float explosionArea;
	public float explosionAreaRain;

	public void Update(){
		
		
		
		
		if(heroAttributesController != null && skillPosition != null){
			// Until StartMe has found the staff and parented it directly to this object, nothing
			// below runs, including the cast timeline.
			if(cajado == null || cajado.parent != transform){
				return;
			}
			if(heroAttributesController.demonRain){
				// Only x is compared because the scale is always set uniformly; ChangeArea runs
				// only when the size actually changes, e.g. once on the frame demonRain flips from
				// false to true, not every frame.
				if(skillPosition.transform.localScale.x != explosionAreaRain){
					skillPosition.transform.localScale = new Vector3(explosionAreaRain, explosionAreaRain, explosionAreaRain);
					skill.ChangeArea();
				}
			}else{
				if(skillPosition.transform.localScale.x != explosionArea){
					skillPosition.transform.localScale = new Vector3(explosionArea, explosionArea, explosionArea);
					skill.ChangeArea();
				}
			}
		}
		
		
		
		
		if(isUsed){
			// The staff follows the skill position on every frame of the cast.
			cajado.transform.position = skillPosition.transform.position;		
			
			timeToSkill += Time.deltaTime;
			if(timeToSkill > timeToPass1 && !didPass1){
					
				SkillPass1();
				
			}
			
			if(timeToSkill > timeToPass2 && !didPass2){
				SkillPass2();
			}
			
			if(timeToSkill > timeToFinish && !didFinish){
				Finished();
			}
			
			
		}
		
	}
	
	void StartMe(){
		if(bStarted)
			return;
		bStarted = true;		
		
		disposePosition = new Vector3(0, -5000, 0);
		
		skillTargets = GetComponentInChildren<SkillTargets>();
		skillPosition = GetComponentInChildren<SkillPosition>();
		
		skillPosition.audio.dopplerLevel = 1;
		skillPosition.audio.minDistance = 3;
		skillPosition.audio.maxDistance = 22;
		
		skill = GetComponent<Skill>();
		hero = skill.hero;
		heroAnimation = hero.transform.FindChild("Graphics").GetComponent<Animation>();
		
		heroTransform = hero.transform;
		
		heroAttributesController = hero.GetComponent<AttributesController>();
		
		myTransform = transform;
		
		cajado = myTransform.FindChild("TargetsPosition/skill1/cajado");
		cajadoRaios =myTransform.FindChild("TargetsPosition/skill1/cajado/raios");
		raiosInicio = myTransform.FindChild("TargetsPosition/skill1/skill1_cajado Inicio/dark");
		raiosCajado = myTransform.FindChild("TargetsPosition/skill1/parent/raios ceu");
		explosion = myTransform.FindChild("TargetsPosition/skill1/explosao");
		
		handFX1 = heroAnimation.transform.Find("Eletric DemonPelvis/Eletric DemonSpine1/Eletric DemonSpine2/Eletric DemonSpine3/Eletric DemonRibcage/Eletric DemonLCollarbone/Eletric DemonLUpperarm/Eletric DemonLForearm/Eletric DemonLPalm/skill3_start");
		handFX2 = heroAnimation.transform.Find("Eletric DemonPelvis/Eletric DemonSpine1/Eletric DemonSpine2/Eletric DemonSpine3/Eletric DemonRibcage/Eletric DemonRCollarbone/Eletric DemonRUpperarm/Eletric DemonRForearm/Eletric DemonRPalm/skill3_start");
		
		
		// Reparenting the staff directly under this object is what lets Update get past its guard.
		cajado.parent = transform;
		
		
		if(skillPosition.transform.localScale.x != explosionArea){
			skillPosition.transform.localScale = new Vector3(explosionArea, explosionArea, explosionArea);
			skill.ChangeArea();
		}
		
	}
	
	public void ActivateSkill(int indexSkill){
		// Ignores a second activation while a cast runs, and calls meant for another skill slot.
		if(isUsed)
			return;
		
		if(indexSkill != skill.indexSkill)
			return;
		
		
		hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
		
		isUsed = true;
		
		
		// Clearing the step flags and the clock makes Update replay SkillPass1, SkillPass2 and
		// Finished from zero.
		didPass1 = false;
		didPass2 = false;
		didFinish = false;
		timeToSkill = 0;
		
		handFX1.renderer.enabled = true;
		handFX2.renderer.enabled = true;
		
		raiosInicio.localPosition = new Vector3(0, 0,0);
		
		// All lightning, staff and explosion visuals start hidden; SkillPass2 and Explode turn
		// them back on in stages.
		raiosCajado.renderer.enabled = false;
		
		
		cajado.parent = transform;
		
		foreach(Renderer r in cajadoRaios.GetComponentsInChildren<Renderer>()){
			r.enabled = false;	
		}
		
		foreach(Renderer r in explosion.GetComponentsInChildren<Renderer>()){
			r.enabled = false;	
		}
		
		cajado.transform.renderer.enabled = false;
		raiosInicio.renderer.enabled = false;
		
		// The hero stays kinematic, so physics does not move it, until Finished releases it at 0.5
		// s.
		hero.rigidbody.isKinematic = true;

		
		// Kept for the SetCooldown call in ResetScript.
		skillIndex = indexSkill;
		
		skillPosition.SetPositions();
		
		heroAnimation.gameObject.animation["skill1"].speed = 1f;
		heroAnimation.CrossFade("skill1");
		
		
	}
	
	void SkillPass1(){
		
		didPass1 = true;
		
		// Snapshot of the chosen location, taken 0.25 s into the cast.
		targetPosition = skillPosition.tmpLocation;
		
	}
	
	void SkillPass2(){
		didPass2 = true;
		
		if(skill.sounds[0] != null)
			AudioManager.instance.Play(skillPosition.audio,skill.sounds[0],false);
		
		
		cajado.animation.Play();
		cajado.renderer.enabled = true;
		// Detonation comes 2 s after this step, about 2.5 s after activation.
		Invoke("Explode", 2f);
		
		raiosInicio.renderer.enabled = true;
		raiosInicio.BroadcastMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
		raiosInicio.animation.Play();
		
		foreach(Renderer r in cajadoRaios.GetComponentsInChildren<Renderer>()){
			r.enabled = true;	
		}
		
		cajadoRaios.BroadcastMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);

		
	}	
	
	void Explode(){
		
		raiosInicio.renderer.enabled = false;
		
		raiosCajado.renderer.enabled = true;
		raiosCajado.animation["raios ceu"].speed = 0.5f;
		raiosCajado.localPosition = new Vector3(-0.1457653f, 2.342385f, 0.2520941f);
		raiosCajado.animation.Play();
		
		// Targets become eligible only at detonation, just before ApplyEffectCurrent hits them.
		skillTargets.SetCanUseSkill(true);
		
		if(skill.sounds[1] != null)
			AudioManager.instance.Play(skillPosition.audio,skill.sounds[1],false);
		
		foreach(Animation a in explosion.GetComponentsInChildren<Animation>()){
			
			a.animation["plane_explosion"].speed = 0.5f;
			a.Play();
		}
		
		
		explosion.BroadcastMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
		
		skill.ApplyEffectCurrent();
		
		// ResetScript therefore runs about 4.5 s after activation.
		Invoke("ResetScript", 2f);
	}
	
	void Finished(){
		didFinish = true;
		hero.rigidbody.isKinematic = false;
		// Lets the hero leave the skill state at 0.5 s while the explosion still plays out through
		// Invoke.
		skill.exitSkillState = true;
		Invoke("RemoveEffect", 0.25f);
	}
	
	void RemoveEffect(){
		handFX1.renderer.enabled = false;
		handFX2.renderer.enabled = false;
	}
	
	
	void ResetScript(){
		if(isUsed){
			raiosCajado.animation.Stop();
			
			explosion.BroadcastMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
			
			myTransform.position = disposePosition;
			// cooldown needs an entry for every skill level, since it is indexed by
			// skill.indexLevel.
			heroAttributesController.SetCooldown(skillIndex, cooldown[skill.indexLevel]);
			
			
			skill.ResetScriptz();
			
			isUsed = false;
		}else{
			// Reached when ResetScript is invoked with no cast running; the skill is reported as
			// failed instead.
			skill.FailSKill();
		}
	}
	
}

/*
 * Runs a timed storm. Activation sets the hero's isRanged and demonRain flags, which
 * DemonCallLightning and DemonDustDevil read to switch to their rain area and range, and
 * ResetScript clears them. Update drives a clock from activation: at 1.5 s SkillPass1 flashes the
 * sky, fades the rain in over 2 s and enables targets. From then on, skill.ApplyEffectCurrent
 * fires roughly once a second and random sky flashes repeat every 2–5 s. After timeToFinish for
 * the skill level, Final fades the rain out and resets 1 s later. Cooldown is set both on
 * activation and in ResetScript.
 */
using UnityEngine;
using System.Collections.Generic;

public class DemonReapTheWhirlwind : MonoBehaviour {
	
	const string ACTIVATE = "Activate";
	const string DEACTIVATE = "Deactivate";
	const string FROM = "from";
	const string TO = "to";
	const string TIME = "time";
	const string ON_UPDATE = "onupdate";
	const string UPDATE_SCALE = "UpdateScale";
	const string EASY_TYPE = "easytype";
	
	GameObject hero;
	
		
		
	bool isUsed;
	
	Skill skill;
	
	SkillPosition skillPosition;
	SkillTargets skillTargets;
	
	public float[] cooldown;
	
	Transform myTransform;
	
	Vector3 targetPosition;
	
	AttributesController heroAttributesController;
	
	Animation heroAnimation;
	
	Transform bioShock;
	Transform handFX1;
	public Transform FX;
	
	List<Transform> lstHeroes = new List<Transform>();
	
	public Transform ceu;
	
	Vector3 initialScale;
	
	bool bStarted;
	
	int fxIndex;
	float scallingTime = 0.5f;
	
	/// <summary>
	/// Shows the sky flash for 0.1 s, after which RaioFim hides it.
	/// </summary>
	void Raio(){
		ceu.renderer.enabled = true;
		
		Invoke("RaioFim", 0.1f);
	}
	
	void RaioFim(){
		ceu.renderer.enabled = false;
	}
	
	void StartMe(){
		// The sky flash is hidden on every StartMe call, even after setup is done.
		ceu.renderer.enabled = false;
		
		if(bStarted) return;
		
		skillTargets = GetComponentInChildren<SkillTargets>();
		skillPosition = GetComponentInChildren<SkillPosition>();
		skill = GetComponent<Skill>();
		hero = skill.hero;
		heroAttributesController = hero.GetComponent<AttributesController>();
		
		heroAnimation = hero.transform.FindChild("Graphics").GetComponent<Animation>();
		
		bioShock = heroAnimation.transform.Find("hit");
		
		handFX1 = heroAnimation.transform.Find("Eletric DemonPelvis/Eletric DemonSpine1/Eletric DemonSpine2/Eletric DemonSpine3/Eletric DemonRibcage/Eletric DemonLCollarbone/Eletric DemonLUpperarm/Eletric DemonLForearm/Eletric DemonLPalm/tambor");
		handFX1.renderer.enabled = false;
		
		myTransform = transform;
		
		initialScale = new Vector3(0,0,0);
		
		bStarted = true;
	}
	
	public void ActivateSkill(int indexSkill){
		if(isUsed)
			return;
		
		if(indexSkill != skill.indexSkill)
			return;
		
		ceu.renderer.enabled = false;
		
		raioTimer = 0;
		
		didFinish = false;
		
		heroAnimation.wrapMode = WrapMode.Default;
		
		
		heroAttributesController.isRanged = true;
		heroAttributesController.demonRain = true;

		foreach(Renderer r in FX.GetComponentsInChildren<Renderer>()){
			// Rain starts fully transparent; the fade in SkillPass1 raises alpha to 0.5.
			r.material.SetColor("_TintColor", new Color(0.5f,0.5f,0.5f,0));	
		}
		
		timer = 0;
		
		myTransform.position = new Vector3(5000, 0,0);
		// The flash hangs under the main camera, 1 unit ahead and rolled -30°, so it covers the
		// view wherever the camera goes.
		ceu.parent.transform.parent = Camera.main.transform;
		ceu.parent.transform.localPosition = new Vector3(0, 0, 1);
		ceu.parent.transform.localEulerAngles = new Vector3(0,0,-30);
		
		
		isUsed = false;
		heroAttributesController.SetCooldown(skill.indexSkill, cooldown[skill.indexLevel]);
		didPass1 = false;
		didPass2 = false;
		timeToSkill = 0;
		
		base.transform.position = new Vector3(5000,0,0);
		
		// The first random flash falls 3–5 s into the cast; later ones use 2–5 s.
		timeToRaio = Random.Range(3f, 5f);
		
		handFX1.localPosition = new Vector3(-0.07274775f,-0.02895631f,-0.07764547f);
		handFX1.localEulerAngles = new Vector3(37.79366f,11.65938f,276.3279f);
	
		hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
		
		isUsed = true;
		drumSoundPlayed = false;
		
		heroAnimation.wrapMode = WrapMode.ClampForever;
		heroAnimation.gameObject.animation["skill4"].speed = 1f;
		heroAnimation.CrossFade("skill4");
		
		
		// The drum appears at 0.3 s, and PlaySound plays sounds[0] as the first sound of the cast.
		Invoke("EnableTambor", 0.3f);
		Invoke("PlaySound", 0f);
		
		
		targetPosition = skillPosition.tmpLocation;
		
		targetPosition = new Vector3(targetPosition.x, 0, targetPosition.z);
		
		Invoke("DisableShock", 2.3f);
	}
	
	void EnableTambor(){
		handFX1.renderer.enabled = true;
	}
	
		
	
	
	public void SkillPass1(){
		didPass1 = true;
		
		Raio();
		// Shock lands 0.5 s after this pass, about 2 s after activation, and DisableShock at 2.3 s
		// hides it, so the shock shows for roughly 0.3 s.
		Invoke("Shock", 0.5f);
		
		foreach(Renderer rend in FX.GetComponentsInChildren<Renderer>()){
			rend.enabled = true;	
		}
		
		iTween.ValueTo(gameObject,iTween.Hash(FROM, 0f, TO, 0.5f, TIME, 2f, ON_UPDATE, "UpdateAlphaChuva", "easetype", iTween.EaseType.linear));
		
		skillPosition.SetPositions();
		skillTargets.SetCanUseSkill(true);
		
		// This second PlaySound call, about 2.5 s into the cast, plays sounds[1].
		Invoke("PlaySound", 1f);
	}
	
	
	void Shock(){
		Raio();
		
		foreach(Renderer rend in bioShock.GetComponentsInChildren<Renderer>()){
			rend.enabled = true;	
		}
		handFX1.renderer.enabled = false;
	}
	
	
	bool drumSoundPlayed;


	
	
	void PlaySound(){
		
		if(!isUsed)
			return;
		
		if(!drumSoundPlayed && skill.sounds[0] != null){
			AudioManager.instance.Play(skill.heroAttributes.soundEffect, skill.sounds[0], false);
			drumSoundPlayed = true;
		}else if(skill.sounds[1] != null){
			AudioManager.instance.Play(skill.heroAttributes.soundEffect, skill.sounds[1], false);
		}
	}
	
	bool didPass1;
	bool didPass2;
	
	
	
	
	bool didFinish;

	float effectTimer;
	float timer;
	public float[] timeToFinish;
	
	
	float raioTimer;
	float timeToRaio;
	
	float timeToPass1 = 1.5f;
	float timeToPass2 = 5f;
	
	float timeToSkill;
	
	void Update(){
		
		
		if(isUsed){
			timeToSkill += Time.deltaTime;
			
			if(timeToSkill > timeToPass1 && !didPass1){
				
				SkillPass1();
			}
			
			if(timeToSkill > timeToPass2 && !didPass2){
				SkillPass2();
			}
			
			// didFinish stops new flashes once Final has begun fading out.
			if(raioTimer >= timeToRaio && !didFinish){
				Raio();
				raioTimer = 0;
				timeToRaio = Random.Range(2f, 5f);
			}
			
			
			// The effect is applied each time a full second has built up on effectTimer.
			if(effectTimer >= 1.0f){
				effectTimer = 0;
				skill.ApplyEffectCurrent();
			}
			
			// timeToFinish holds one duration per skill level; e.g. with 8 s at the current level,
			// Final starts on the first frame past 8 s and ResetScript follows 1 s later.
			if(timer > timeToFinish[skill.indexLevel] && !didFinish){
				didFinish = true;
				Final();
			}
			
			effectTimer += Time.deltaTime;
			timer += Time.deltaTime;
			raioTimer += Time.deltaTime;
		}
		
		
	}
	
	void SkillPass2(){
		didPass2 = true;
	}
	void DisableShock(){
		foreach(Renderer rend in bioShock.GetComponentsInChildren<Renderer>()){
			rend.enabled = false;	
		}
	
		// Lets the hero leave the skill state at 2.3 s while the storm keeps running in Update.
		skill.exitSkillState = true;
	}
	
	void Final(){

		// Fades rain alpha from 0.5 back to 0 over 0.5 s, finishing before ResetScript hides the
		// renderers at 1 s.
		iTween.ValueTo(gameObject,iTween.Hash(FROM, 0.5f, TO, 0f, TIME, 0.5f, ON_UPDATE, "UpdateAlphaChuva", "easetype", iTween.EaseType.linear));
			
		Invoke("ResetScript", 1f);
	}
	
	void UpdateAlphaChuva(float newAlpha){
		// Called by iTween with each interpolated alpha; the grey tint itself stays fixed.
		Color c = new Color(0.5f, 0.5f, 0.5f, newAlpha);
		foreach(Renderer rend in FX.GetComponentsInChildren<Renderer>()){
			rend.material.SetColor("_TintColor", c);	
		}
	}
	
		
	void ResetScript(){
		if(isUsed){
			heroAttributesController.isRanged = false;
			heroAttributesController.demonRain = false;

			foreach(Renderer r in FX.GetComponentsInChildren<Renderer>()){
				r.enabled = false;
			}
			
			myTransform.position = new Vector3(5000, 0,0);
			
			
			// Fades the hero's source only if it still holds sounds[1], so another clip playing on
			// it is not cut.
			if(skill.sounds[1] != null && skill.heroAttributes.soundEffect != null &&
					skill.heroAttributes.soundEffect.clip != null &&
					skill.heroAttributes.soundEffect.clip == skill.sounds[1])
					AudioManager.instance.FadeOutSource(skill.heroAttributes.soundEffect);
					
			isUsed = false;
			heroAttributesController.SetCooldown(skill.indexSkill, cooldown[skill.indexLevel]);
			didPass1 = false;
			didPass2 = false;
			timeToSkill = 0;
			
			// Both branches stop the skill position from tracking and park this object at (5000,
			// 0, 0).
			skillPosition.updatePosition = false;
			
			base.transform.position = new Vector3(5000,0,0);
			
			timer = 0;
			
			skill.ResetScriptz();
		}else{
			skillPosition.updatePosition = false;
			base.transform.position = new Vector3(5000,0,0);
			// Reached without an active cast; the skill is reported as failed after parking.
			skill.FailSKill();
		}
	}
	
}

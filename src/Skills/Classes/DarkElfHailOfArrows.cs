/*
 * Runs a timed, multi-stage arrow skill. StartMe builds the visual pieces once and spawns them at
 * a far-off dispose position: pentagram, target markers, falling arrows, six enemy effects and a
 * launch arrow. ActivateSkill marks the skill as in use, attaches the launch arrow to the hero and
 * starts a chain of launch shots. Update then advances a time-driven state machine: targets and
 * falling arrows at 0.5 s, effect application at 1.1 s and 2.05 s, and reset with cooldown at 5 s.
 * StartMe must run before ActivateSkill.
 */
using UnityEngine;

public class DarkElfHailOfArrows : MonoBehaviour {
	
	/// <summary>
	/// Update only moves from each state to the next one, so each pass runs once per activation.
	/// </summary>
	enum SkillState{Activation, SkillPass1, SkillPass1b, SkillPass2, SkillPass3, Finished};
	
	public Transform arrowLaunch, pentagramAssets, enemyEffectPrefab;
	float timeOnSkill = 0;
	
	/// <summary>
	/// Shots fired so far in the current ArrowUp chain.
	/// </summary>
	int launchedArrows = 0;
	Skill skill;
	SkillPosition skillPosition;
	SkillTargets skillTargets;
	
	public float[] cooldown;
	
	/// <summary>
	/// Delay from the start of each falling-arrow animation to its impact, indexed by arrow number
	/// minus one.
	/// </summary>
	float[] fallingTimes;
	
	Transform[] enemyEffects;
	
	Transform myTransform;
	Animation heroAnimation;
	
	bool isUsed = false;
	
	bool bStarted = false;
	
	Animation[] arrowsFalling;
	Renderer[] arrowTargets;
	Renderer pentagram, circle;
	
	Animation arrowLaunchAnim;
	TrailRenderer arrowLaunchTrail;
	
	/// <summary>
	/// Thresholds in seconds since activation, compared against timeOnSkill in Update.
	/// </summary>
	float	timeToPass1 = 0.5f,
			timeToPass1b = 1.1f,
			timeToPass2 = 2.05f,
			timeToPass3 = 5f;
			
	Color tmpTargetColor;
	Color tmpPentagramColor;
	
	/// <summary>
	/// currentArrow is 1-based and builds the clip names and fallingTimes indices. currentImpact
	/// counts the impacts shown so far.
	/// </summary>
	int totalArrows = 5,
		currentArrow = 1,
		currentImpact = 0;
	
	float	targetsAlphaTiming = 0.3f,
			pentagramAlphaTiming = 0.3f;
	
	Vector3 disposePosition;
	
	SkillState state;
	
	/// <summary>
	/// Set in SkillPass2 after exitSkillState is raised, so that ResetScript does not raise it a
	/// second time.
	/// </summary>
	bool outOfSkill = false;
	
	/// <summary>
	/// Only the first call builds anything. The Skill's hero needs a "Graphics" child with an
	/// Animation.
	/// </summary>
	void StartMe(){
		
		if(bStarted)
			return;
		
		disposePosition = new Vector3(-5000,-5000,-5000);
		skillTargets = GetComponentInChildren<SkillTargets>();
		skillPosition = GetComponentInChildren<SkillPosition>();
		skill = GetComponent<Skill>();
		
		heroAnimation = skill.hero.transform.FindChild("Graphics").animation;
		
		myTransform = transform;
		
		// Replaces the prefab reference with the spawned instance and places it at skillPosition's
		// origin.
		pentagramAssets = Instantiate(pentagramAssets, disposePosition, Quaternion.identity) as Transform;
		pentagramAssets.parent = skillPosition.transform;
		pentagramAssets.localPosition = Vector3.zero;
		Transform pentagramAssetsChild = pentagramAssets.FindChild("Effects");
		pentagram = pentagramAssetsChild.FindChild("pentagrama_darkelf").renderer;
		circle = pentagramAssetsChild.FindChild("circle").renderer;
		arrowTargets = pentagramAssetsChild.FindChild("targets").GetComponentsInChildren<Renderer>();
		
		// Each child whose name contains "arrow_skill2" fills the next slot in order and is sent
		// "Deactivate".
		arrowsFalling = new Animation[5];
		int i = 0;
		foreach(Transform trans in pentagramAssetsChild){
			if(trans.name.Contains("arrow_skill2")){
				arrowsFalling[i] = trans.animation;
				trans.BroadcastMessage("Deactivate", SendMessageOptions.DontRequireReceiver);
				i++;
			}
		}
		
		
		// Six pooled enemy effects, reused round-robin in SkillPass2.
		enemyEffects = new Transform[]{
			Instantiate(enemyEffectPrefab, disposePosition, Quaternion.identity) as Transform,
			Instantiate(enemyEffectPrefab, disposePosition, Quaternion.identity) as Transform,
			Instantiate(enemyEffectPrefab, disposePosition, Quaternion.identity) as Transform,
			Instantiate(enemyEffectPrefab, disposePosition, Quaternion.identity) as Transform,
			Instantiate(enemyEffectPrefab, disposePosition, Quaternion.identity) as Transform,
			Instantiate(enemyEffectPrefab, disposePosition, Quaternion.identity) as Transform,
		};
		
		fallingTimes = new float[]{
			0.25f,
			0.57f,
			0.89f,
			1.53f,
			1.21f,
		};
		
		arrowLaunch = Instantiate(arrowLaunch, disposePosition, Quaternion.identity) as Transform;
		arrowLaunchAnim = arrowLaunch.GetComponentInChildren<Animation>();
		arrowLaunchTrail = arrowLaunch.GetComponentInChildren<TrailRenderer>();
		
		bStarted = true;
	}
	
	/// <summary>
	/// Ignored while a previous activation is still running. Otherwise it marks the hero's skill
	/// slot as Using, restarts the timer and state, and sets target and pentagram alpha to zero
	/// before they are shown. The first launch shot comes 0.45 s later.
	/// </summary>
	public void ActivateSkill(int indexSkill){
		if(isUsed)
			return;
		
		skill.hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
		
		isUsed = true;
		state = SkillState.Activation;
		
		arrowLaunch.position = heroAnimation.transform.position;
		arrowLaunch.parent = heroAnimation.transform;
		arrowLaunch.rotation = heroAnimation.transform.rotation;
		
		timeOnSkill = 0;
		
		UpdateTargetsAlpha(0);
		UpdatePentagramAlpha(0);
		
		//show targets and effects
		skillPosition.SetPositions();
		
		skillTargets.SetCanUseSkill(true);
		skill.hero.rigidbody.isKinematic = true;
		
		heroAnimation.CrossFade("skill2");
		
		Invoke("ArrowUp", 0.45f);
	}
	
	/// <summary>
	/// Turning the trail off and on clears the previous shot's trail. The method reschedules itself
	/// every 0.2 s until totalArrows shots have fired, giving shots at 0.45, 0.65, 0.85, 1.05 and
	/// 1.25 s. The counter is then reset for the next activation.
	/// </summary>
	void ArrowUp(){
		
		arrowLaunchTrail.enabled = false;
		arrowLaunchTrail.enabled = true;
		arrowLaunchAnim.Play("big_arrow");
		launchedArrows++;
		if(skill.sounds[0] != null)
			AudioManager.instance.Play(skill.heroAttributes.soundEffect, skill.sounds[0], false);
		if(launchedArrows < totalArrows){
			Invoke("ArrowUp", 0.2f);
		}
		else{
			launchedArrows = 0;
		}
	}
	
	/// <summary>
	/// Applies the alpha to "_TintColor" on every target renderer and the circle. iTween also calls
	/// it with the tweened value.
	/// </summary>
	void UpdateTargetsAlpha(float alpha){
		foreach(Renderer target in arrowTargets){
			tmpTargetColor = target.material.GetColor("_TintColor");
			tmpTargetColor.a = alpha;
			target.material.SetColor("_TintColor", tmpTargetColor);
		}
		tmpTargetColor = circle.material.GetColor("_TintColor");
		tmpTargetColor.a = alpha;
		circle.material.SetColor("_TintColor", tmpTargetColor);
	}
	
	void UpdatePentagramAlpha(float alpha){
		tmpPentagramColor = pentagram.material.GetColor("_TintColor");
		tmpPentagramColor.a = alpha;
		pentagram.material.SetColor("_TintColor", tmpPentagramColor);
	}
	
	/// <summary>
	/// Fades the targets from 0 to 0.5 alpha over 0.3 s and enables each target. It then starts
	/// clips "1 - arrow_skill2" through "5 - arrow_skill2" and schedules one impact per arrow. For
	/// example, arrow 4 lands 1.53 s later.
	/// </summary>
	void SkillPass1(){
		state = SkillState.SkillPass1;
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0f,
			"to", 0.5f,
			"time", targetsAlphaTiming,
			"onupdate", "UpdateTargetsAlpha",
			"easetype", iTween.EaseType.linear
			));
		
		//aqui tem q mostrar as mirinhas
		foreach(Renderer target in arrowTargets){
			target.enabled = true;
			target.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
			target.SendMessage("Play", "out_symbol", SendMessageOptions.DontRequireReceiver);
			target.SendMessage("Play", "in_symbol", SendMessageOptions.DontRequireReceiver);
		}
		currentArrow = 1;
		currentImpact = 0;
		foreach(Animation arrowFalling in arrowsFalling){
			arrowFalling.Play(currentArrow+ " - arrow_skill2");
			PrepareArrowImpact();
			currentArrow++;
		}
	}
	
	void SkillPass1b(){
		state = SkillState.SkillPass1b;
		skill.ApplyEffectCurrent();
	}
	
	/// <summary>
	/// Must be called before currentArrow is incremented, because it reads
	/// fallingTimes[currentArrow - 1].
	/// </summary>
	void PrepareArrowImpact(){
		Invoke("ShowArrowImpact", fallingTimes[currentArrow-1]);
	}
	
	/// <summary>
	/// Impacts go to arrows in the order the timers fire, not by the arrow that scheduled them. The
	/// fourth timer to fire (1.21 s, scheduled by arrow 5) activates arrowsFalling[3].
	/// </summary>
	void ShowArrowImpact(){
		if(skill.sounds[1] != null)
			AudioManager.instance.Play(skill.heroAttributes.soundEffect, skill.sounds[1], false);
		arrowsFalling[currentImpact].BroadcastMessage("Activate", SendMessageOptions.DontRequireReceiver);
		currentImpact++;
	}
	
	/// <summary>
	/// Applies the skill effect a second time and attaches one pooled effect to each enemy target.
	/// It raises the exit flags and schedules fade-outs after 1.5 s. The targets' fade ends by
	/// explicitly setting alpha to 0.
	/// </summary>
	void SkillPass2(){
		state = SkillState.SkillPass2;
		pentagram.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
		if(skill.sounds[2] != null)	
			AudioManager.instance.Play(skillPosition.audio, skill.sounds[2], false);
		
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0f,
			"to", 0.5f,
			"time", pentagramAlphaTiming,
			"onupdate", "UpdatePentagramAlpha",
			"easetype", iTween.EaseType.linear
			));
		
		skill.ApplyEffectCurrent();
		
		int i = 0;
		foreach(GameObject target in skillTargets.GetEnemyTargets()){
			enemyEffects[i].parent = target.transform;
			enemyEffects[i].localPosition = Vector3.zero;
			enemyEffects[i].BroadcastMessage("Activate", SendMessageOptions.DontRequireReceiver);
			i++;
			// Wraps around, so a seventh target takes the first effect away from the first target.
			if(i >= enemyEffects.Length)
				i = 0;
		}
		skill.exitSkillState = true;
		outOfSkill = true;
		skill.dontResetOnNextExit = true;
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0.5f,
			"to", 0f,
			"delay", 1.5f,
			"time", pentagramAlphaTiming,
			"onupdate", "UpdatePentagramAlpha",
			"easetype", iTween.EaseType.linear
			));
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0.5f,
			"to", 0f,
			"delay", 1.5f,
			"time", targetsAlphaTiming,
			"onupdate", "UpdateTargetsAlpha",
			"oncomplete", "UpdateTargetsAlpha",
			"oncompleteparams", 0f,
			"easetype", iTween.EaseType.linear
			));
	}
	
	void SkillPass3(){
		state = SkillState.SkillPass3;
		ResetScript();
	}
	
	/// <summary>
	/// The checks run in sequence within one frame, and each needs the state set by the previous
	/// one. A long frame can therefore pass several stages. For example, reaching 1.2 s straight
	/// from Activation runs SkillPass1 and then SkillPass1b.
	/// </summary>
	void Update(){
		if(isUsed){
			timeOnSkill += Time.deltaTime;
			
			if(timeOnSkill >= timeToPass1 && state == SkillState.Activation){
				SkillPass1();
			}
			if(timeOnSkill >= timeToPass1b && state == SkillState.SkillPass1){
				SkillPass1b();
			}
			if(timeOnSkill >= timeToPass2 && state == SkillState.SkillPass1b){
				SkillPass2();
			}
			if(timeOnSkill >= timeToPass3 && state == SkillState.SkillPass2){
				SkillPass3();
			}
		}
	}
	
	/// <summary>
	/// When the skill is in use, it sets the cooldown for the current level and parks this object,
	/// the launch arrow and the enemy effects. It also hides and stops the targets and clears
	/// isUsed. When the skill is not in use, it calls FailSKill instead.
	/// </summary>
	void ResetScript(){
		if(isUsed){
			skill.heroAttributes.SetCooldown(skill.indexSkill, cooldown[skill.indexLevel]);
			myTransform.position = disposePosition;
			pentagram.SendMessage("Deactivate", SendMessageOptions.DontRequireReceiver);
			arrowLaunch.transform.parent = null;
			arrowLaunch.transform.position = disposePosition;
			foreach(Transform target in enemyEffects){
				target.parent = null;
				target.position = disposePosition;
			}
			
			foreach(Renderer target in arrowTargets){
				target.enabled = false;
				target.SendMessage("Stop", SendMessageOptions.DontRequireReceiver);
			}
			
			isUsed = false;
			
			if(!outOfSkill)
				skill.exitSkillState = true;
			
			skill.ResetScriptz();
		}else{
			skill.FailSKill();
		}
	}
}

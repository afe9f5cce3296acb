/*
 * Runs an area item that changes the health of every unit, and optionally every structure, on the
 * chosen sides anywhere in the scene. ActivateSkill locks the item, places it, confirms the use
 * and cooldown with ItemManager, optionally shakes the main camera and starts the sound. 0.2 s
 * later SkillPass1 gathers the targets by layer once, and SkillPass2 then applies damage to them
 * effectTimes times, effectInterval seconds apart, moving pooled hit effects onto them. SkillPass3
 * then resets both the Skill and this script so the item can be used again.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemEarthquake : MonoBehaviour {
	
	private const string PLAY = "Play";
	private const string ACTIVATE = "Activate";
	private const string DEACTIVATE = "Deactivate";
	private const string SKILL_PASS_1 = "SkillPass1";
	private const string SKILL_PASS_2 = "SkillPass2";
	private const string SKILL_PASS_3 = "SkillPass3";
	
	// tween constants
	private const string ON_UPDATE = "onupdate";
	private const string ON_COMPLETE = "oncomplete";
	private const string UPDATE_VALUE = "UpdateValue";
	private const string COMPLETE_TWEEN = "CompleteTween";
	private const string TIME = "time";
	private const string DELAY = "delay";
	private const string EASE_TYPE = "easeType";
	private const string FROM = "from";
	private const string TO = "to";
	
	
	private GameObject hero;
	private bool isUsed;
	private Skill skill;
	
	private SkillPosition skillPosition;
	private SkillTargets skillTargets;
	private int skillIndex = -1;
	
	/// <summary>
	/// Pool of hit effects reused round-robin over the targets. Start fills it with eight instances
	/// only when affectedEffectPrefab is set; otherwise it stays empty and SkillPass2 skips the
	/// visuals.
	/// </summary>
	public List<Transform> affectedEffects = new List<Transform>();
	
	/// <summary>
	/// Far-off point where unused effects are parked, both when they are spawned and after
	/// ResetScript.
	/// </summary>
	private Vector3 disposePosition;
	
	/// <summary>
	/// effectTimes passes run effectInterval seconds apart. With 3 passes and 1 s, the passes land
	/// at 0.2, 1.2 and 2.2 s after activation, and the cooldown is 3*1+1.5 = 4.5 s.
	/// </summary>
	public float effectInterval = 1f;
	public int effectTimes = 1;
	/// <summary>
	/// Targets are gathered once per activation in SkillPass1, so units that arrive later are not
	/// hit. ResetScript clears the list.
	/// </summary>
	private List<AttributesController> affectedUnits = new List<AttributesController>();
	
	private int team;
	
	
	private bool affectEnemies;
	private bool affectAllies;
	private int enemyLayer;
	private int enemyStructures;
	private int allyLayer;
	private int allyStructures;
	
	public bool affectStructures;
	public bool affectUnits;
	
	public bool shakeCamera;
	public bool playSoundInLoop = true;
	
	public Transform affectedEffectPrefab;
	
	/// <summary>
	/// Counts the passes done in the current activation. It is compared to effectTimes and set back
	/// to zero in ResetScript.
	/// </summary>
	private int effectedTimes;
	
	private int damage;
	
	
	// Use this for initialization
	void Start () {
		skillTargets = GetComponentInChildren<SkillTargets>();
		skillPosition = GetComponentInChildren<SkillPosition>();
		skill = GetComponent<Skill>();
		hero = skill.hero;
		
		disposePosition = new Vector3(5000, -5000, 5000);
		
		if (affectedEffectPrefab != null){
			for (int i=0; i<8; i++){
				affectedEffects.Add((Transform)Instantiate(affectedEffectPrefab, disposePosition, Quaternion.identity));
			}
		}
		
		SkillEffect[] effs = GetComponentsInChildren<SkillEffect>();
		foreach (SkillEffect sk in effs){
			// Both flags can end up true if the children include effects of both target types.
			if (sk.targetType == SkillEffect.typeTarget.AllyTeam) affectAllies = true;
			else if (sk.targetType == SkillEffect.typeTarget.EnemyTeam) affectEnemies = true;
			
			// Each SkillEffect with a non-zero health value at the skill's current level
			// overwrites damage, so the last such effect wins. The value is read only here, so
			// later level changes do not reach this script.
			if (sk.effectHealthValue[skill.indexLevel] != 0) damage = Mathf.RoundToInt(sk.effectHealthValue[skill.indexLevel]);
		}
	}
	
	public void SetUserTeam(int userTeam){
		team = userTeam;
	}
	
	/// <summary>
	/// Derives the side layers from the hero's layer. A BlueSide hero makes the red layers the
	/// enemies, and any other layer is treated as the red side. This must run before SkillPass1,
	/// which filters targets with these layers.
	/// </summary>
	public void SetUserHero(GameObject userHero){
		hero = userHero;
		allyLayer = hero.layer;
		if (allyLayer == LayerMask.NameToLayer ("BlueSide")){
			enemyLayer = LayerMask.NameToLayer ("RedSide");
			enemyStructures = LayerMask.NameToLayer ("RedStructures");
			allyStructures = LayerMask.NameToLayer ("BlueStructures");
		}else{
			enemyLayer = LayerMask.NameToLayer ("BlueSide");
			enemyStructures = LayerMask.NameToLayer ("BlueStructures");
			allyStructures = LayerMask.NameToLayer ("RedStructures");
		}
	}
	
	public void ActivateSkill(int indexSkill){
		
		// Ignores activations while a previous one is still running; ResetScript clears the flag.
		if (isUsed) return;
		isUsed = true;
		skillIndex = indexSkill;
		
		skillTargets.SetCanUseSkill(true);

		skillPosition.SetPositions();
		Invoke(SKILL_PASS_1, 0.2f);
		
		skill.exitSkillState = true;	
		
		ItemManager.instance.ConfirmItemActivation(team, skillIndex);
		ItemManager.instance.SetCooldown(team, indexSkill, effectTimes*effectInterval+1.5f);
		
		
		if (shakeCamera) ShakePosition ();
		
		AudioManager.instance.Play (skillPosition.audio, playSoundInLoop, true);
	}
	
	public void SkillPass1(){
		// Scans every AttributesController in the scene, not only those inside the skill area. An
		// object is kept when its layer matches an enabled side and an enabled kind, unit or
		// structure.
		AttributesController[] effecteds = FindObjectsOfType(typeof(AttributesController)) as AttributesController[];
		
		foreach (AttributesController agent in effecteds){
			
			if (affectAllies){
				if (affectUnits && agent.gameObject.layer == allyLayer) affectedUnits.Add(agent);
				if (affectStructures && agent.gameObject.layer == allyStructures) affectedUnits.Add(agent);
			}
			if (affectEnemies){
				if (affectUnits && agent.gameObject.layer == enemyLayer) affectedUnits.Add(agent);
				if (affectStructures && agent.gameObject.layer == enemyStructures) affectedUnits.Add(agent);
			}
		}
		SkillPass2();
		
	}
	
	private void SkillPass2(){
		if (affectedEffects.Count > 0){
			int currentEffect = 0;
			foreach (AttributesController agent in affectedUnits){
				// Wraps back to the first effect once all are in use. With 8 effects and 10
				// targets, targets 9 and 10 take effects 0 and 1 away from targets 1 and 2.
				if (currentEffect >= affectedEffects.Count) currentEffect = 0;
				agent.SetCurrentHealth(damage, true);
				affectedEffects[currentEffect].parent = agent.transform;
				affectedEffects[currentEffect].localPosition = Vector3.zero;
				affectedEffects[currentEffect].BroadcastMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
				currentEffect+=1;
			}
		}else{
			foreach (AttributesController agent in affectedUnits){
				agent.SetCurrentHealth(damage, true);
			}
		}
		effectedTimes+=1;
		// Schedules itself again until effectTimes passes are done. With effectTimes 1, the reset
		// runs right after the first pass.
		if (effectedTimes < effectTimes) Invoke(SKILL_PASS_2, effectInterval);
		else SkillPass3();
	}
	
	private void SkillPass3(){
		skill.ResetScriptz();
		ResetScript ();
	}
	
	private void ShakePosition(){
		// The shake lasts the whole effect plus half a second; for example, 3 passes of 1 s give
		// 3.5 s.
		iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("x", 2, "y", 2, "z", 2, TIME, effectInterval*effectTimes+0.5f));
		iTween.ShakeRotation(Camera.main.gameObject, iTween.Hash("x", 2, "y", 2, "z", 2, TIME, effectInterval*effectTimes+0.5f));
	}
	
	private void ResetScript (){
	    isUsed = false;
	    
	    // Drops any pending SkillPass2, so an early reset stops further passes.
	    CancelInvoke();
	    
	    
	    AudioManager.instance.Stop (skillPosition.audio, false);
	    
	    
	    skillPosition.updatePosition = false;
	    transform.position = new Vector3(5000, 0, 0);
	    skill.exitSkillState = true;
	    
	    // Effects are reparented back to this object and placed at disposePosition in local space
	    // before they are told to deactivate.
	    foreach (Transform effect in affectedEffects){
	    	effect.parent = transform;
			effect.localPosition = disposePosition;
			effect.BroadcastMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
	    }
	    
	    affectedUnits.Clear();
	    effectedTimes = 0;
	}
}

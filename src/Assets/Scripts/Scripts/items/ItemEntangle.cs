/*
 * Runs an area item that roots its targets. 0.2 s after ActivateSkill, it applies the skill's
 * effect to the enemies and/or allies that SkillTargets reports, makes their rigidbodies kinematic
 * and plays a pooled entangle animation at each one. While the effect runs, SetTarget catches
 * further objects on the affected sides and skips any already caught. After effectDuration,
 * ResetScript hides the visuals, parks the object and resets the Skill. Start builds the visuals
 * once: it attaches the area graphics to SkillPosition and pools eight target graphics.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemEntangle : MonoBehaviour {
	
	private const string PLAY = "Play";
	private const string ACTIVATE = "Activate";
	private const string DEACTIVATE = "Deactivate";
	private const string SKILL_PASS_1 = "SkillPass1";
	private const string SKILL_PASS_2 = "SkillPass2";
	
	
	
	private GameObject hero;
	private bool isUsed;
	private Skill skill;
	
	private SkillPosition skillPosition;
	private SkillTargets skillTargets;
	private int fxIndex;
	
	private Vector3 disposePosition;
	private Vector3 skillArea;
	
	public float effectDuration;
	
	/// <summary>
	/// Objects already caught in the current activation. SetTarget uses this list to avoid applying
	/// the effect twice; it is cleared on activation and on reset.
	/// </summary>
	private List <GameObject> affectedTargets = new List<GameObject>();
	
	private int team;
	
	
	private bool affectEnemies;
	private bool affectAllies;
	/// <summary>
	/// True only between SkillPass1 and ResetScript; it gates SetTarget.
	/// </summary>
	private bool startedEffect;
	private int enemyLayer;
	private int allyLayer;
	
	public Transform graphics;
	public Transform affectedGraphics;
	public string affectedGraphicsAnim;
	/// <summary>
	/// Next pool slot to use. Both loops in SkillPass1 and SetTarget share it, and activation does
	/// not reset it, so the rotation carries over between uses.
	/// </summary>
	private int currentFX;
	
	private Transform myTransform;
	
	private ParticleEmitter[] particles;
	
	private List <Transform> affectedTrans = new List<Transform>();
	private List <Animation> affectedAnims= new List<Animation>();
	
	private float radius;
	
	// Use this for initialization
	void Start () {
		skillTargets = GetComponentInChildren<SkillTargets>();
		skillPosition = GetComponentInChildren<SkillPosition>();
		radius = skillPosition.transform.localScale.x*skillPosition.GetComponent<SphereCollider>().radius;
		skillArea = skillPosition.transform.localScale;
		SkillEffect[] effs = GetComponentsInChildren<SkillEffect>();
		foreach (SkillEffect sk in effs){
			if (sk.targetType == SkillEffect.typeTarget.AllyTeam) affectAllies = true;
			else if (sk.targetType == SkillEffect.typeTarget.EnemyTeam) affectEnemies = true;
		}
		
		skill = GetComponent<Skill>();
		hero = skill.hero;
		myTransform = transform;
		disposePosition = new Vector3(0, -5000, 0);
		
		// The field is replaced by its spawned instance, so later code works on that copy. Its
		// emitters start switched off and are turned on in SkillPass1.
		graphics = (Transform)Instantiate(graphics, disposePosition, Quaternion.identity);
		particles = graphics.GetComponentsInChildren<ParticleEmitter>();
		foreach (ParticleEmitter particle in particles){
			particle.emit = false;
		}
		
		graphics.eulerAngles = new Vector3(270, 0, 0);
		
		
		graphics.parent = skillPosition.transform;
		graphics.localPosition = Vector3.zero;
		// The Area child is moved under SkillPosition with unit local scale, so it takes its size
		// from SkillPosition's scale.
		Transform area = graphics.FindChild("Area");
		area.parent = skillPosition.transform;
		area.localScale = Vector3.one;
		
		// Pools eight target graphics. Each pass clones the current value of affectedGraphics,
		// which the previous pass set to its new instance.
		for (int i=0; i<8; i++){
			affectedGraphics = (Transform)Instantiate(affectedGraphics, disposePosition, Quaternion.identity);
			affectedTrans.Add(affectedGraphics);
			
			affectedAnims.Add(affectedGraphics.GetComponentInChildren<Animation>());
		}
		
		startedEffect = false;
	}
	
	public void SetUserTeam(int userTeam){
		team = userTeam;
	}
	
	/// <summary>
	/// A BlueSide hero makes RedSide the enemy layer; any other hero layer is treated as the red
	/// side.
	/// </summary>
	public void SetUserHero(GameObject userHero){
		hero = userHero;
		allyLayer = hero.layer;
		if (allyLayer == LayerMask.NameToLayer ("BlueSide")){
			enemyLayer = LayerMask.NameToLayer ("RedSide");
		}else{
			enemyLayer = LayerMask.NameToLayer ("BlueSide");
		}
	}
	
	public void ActivateSkill(int indexSkill){
		
		if (isUsed) return;
		isUsed = true;
		// Clears state from any previous run before targets are taken again.
		startedEffect = false;
		affectedTargets.Clear();
		
		
		skillTargets.SetCanUseSkill(true);

		skillPosition.SetPositions();
		
		ItemManager.instance.ConfirmItemActivation(team, skill.indexSkill);
		// The cooldown covers the effect plus 0.45 s; for example, a 3 s duration gives 3.45 s.
		ItemManager.instance.SetCooldown(team, skill.indexSkill, effectDuration+0.45f);
		Invoke(SKILL_PASS_1, 0.2f);
	}
	
	public void SkillPass1(){
		
		if (skill.sounds[0] != null){
			AudioManager.instance.Play (skillPosition.audio, skill.sounds[0], false);
		}
		
		skillPosition.BroadcastMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
		
		foreach (ParticleEmitter particle in particles){
			particle.emit = true;
		}
		
		if (affectEnemies)
		foreach (GameObject agent in skillTargets.GetEnemyTargets(allyLayer)){
			affectedTargets.Add(agent);
			skill.ApplyEffectCurrentAgent (agent);
			
			// A kinematic rigidbody is no longer moved by physics forces, which holds the target
			// in place.
			agent.rigidbody.isKinematic = true;
			affectedTrans[currentFX].position = agent.transform.position;
			affectedTrans[currentFX].rotation = Quaternion.identity;
			affectedAnims[currentFX].Play(affectedGraphicsAnim);
			
			
			currentFX+=1;
			// Wraps after the eighth graphic, so a ninth target reuses the first graphic and moves
			// it away.
			if (currentFX >= affectedTrans.Count) currentFX = 0;
		}
		
		if (affectAllies)
		foreach (GameObject agent in skillTargets.GetAllyTargets(allyLayer)){
			affectedTargets.Add(agent);
			skill.ApplyEffectCurrentAgent (agent);
			
			agent.rigidbody.isKinematic = true;
			affectedTrans[currentFX].position = agent.transform.position;
			affectedTrans[currentFX].rotation = Quaternion.identity;
			affectedAnims[currentFX].Play(affectedGraphicsAnim);
			
			currentFX+=1;
			if (currentFX >= affectedTrans.Count) currentFX = 0;
		}
		
		startedEffect = true;
		
		skill.exitSkillState = true;
		skill.dontResetOnNextExit = true;
		
		// Ends the entangle effectDuration seconds after it starts, which is about effectDuration
		// + 0.2 s after activation.
		Invoke("ResetScript", effectDuration);
	}
	
	private void SetTarget (Transform targ){
		if (startedEffect){
			// && binds tighter than ||, so this reads (affectEnemies and on the enemy layer) or
			// (affectAllies and on the ally layer).
			if (affectEnemies && targ.gameObject.layer == enemyLayer || affectAllies && targ.gameObject.layer == allyLayer){
				// Ignores a target that is already caught, so an object that triggers again is not
				// affected twice.
				if (affectedTargets.Contains(targ.gameObject)) return;
				
		affectedTargets.Add(targ.gameObject);
		skill.ApplyEffectCurrentAgent (targ.gameObject);
		             
		targ.rigidbody.isKinematic = true;
		affectedTrans[currentFX].position = targ.position;  
		affectedTrans[currentFX].rotation = Quaternion.identity; 
		affectedAnims[currentFX].Play(affectedGraphicsAnim);
		
		currentFX+=1;
		if (currentFX >= affectedTrans.Count) currentFX = 0;
				
				
			}
		}
	}
	
	
	private void ResetScript(){
		
		// The guard makes a second call do nothing once the item has already reset.
		if (isUsed){
			affectedTargets.Clear();
			skillPosition.BroadcastMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
			
			foreach (Transform traf in affectedTrans){
				traf.position = disposePosition;
			}
			
			foreach (ParticleEmitter particle in particles){
				particle.emit = false;
			}
			
			skillPosition.updatePosition = false;
			myTransform.position = disposePosition;
			isUsed = false;
			startedEffect = false;
			
			skill.exitSkillState = true;
			skill.ResetScriptz();
		}
	}
}

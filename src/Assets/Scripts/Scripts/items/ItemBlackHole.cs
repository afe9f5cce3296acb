/*
 * Runs an item skill that pulls targets toward the skill position and applies the skill's current
 * effect to them a fixed number of times. Start caches the components, spawns the blackHole prefab
 * and sizes it and its particles to the area. ActivateSkill resets the per-use state and schedules
 * SkillPass1 at 0.25 s. SkillPass1 tweens the targets found at that moment toward the centre and
 * starts the self-repeating ApplyEffect chain, which ends through SkillPass2 and ResetScript.
 * Update counts timeActive, so targets entering later in SetTarget get a shorter tween that ends
 * at the same moment.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemBlackHole : MonoBehaviour
{
	const string PLAY = "Play";
	const string ACTIVATE = "Activate";
	const string DEACTIVATE = "Deactivate";
	const string SKILL_PASS_1 = "SkillPass1";
	const string SKILL_PASS_2 = "SkillPass2";
	const string ON_UPDATE = "onupdate";
	const string ON_UPDATE_PARAMS = "onupdateparams";
	const string ON_COMPLETE = "oncomplete";
	const string UPDATE_VALUE = "UpdateValue";
	const string COMPLETE_TWEEN = "CompleteTween";
	const string TIME = "time";
	const string POSITION = "position";
	const string DELAY = "delay";
	const string EASE_TYPE = "easeType";
	const string FROM = "from";
	const string TO = "to";
	
	private GameObject hero;
	private bool isUsed;
	private Skill skill;
	private SkillPosition skillPosition;
	private SkillTargets skillTargets;
	
	// privates
	private int fxIndex;
	private Vector3 disposePosition;
	private Vector3 skillArea;
	private Vector3 destinationPos = new Vector3();
	private Vector3 destinationDir = new Vector3();
	private int skillIndex = -1;
	
	// exposed
	public iTween.EaseType easeType;
	public LayerMask collisionDetectionLayer;
  	public Transform blackHole;
  	
	private int team;
	private Transform myTransform;
	private bool affectEnemies;
	private bool affectAllies;	//Needed for dynamic applied effects.
	private int enemyLayer;
	private int allyLayer;
	private float moveAmount;
	private float radius;
	private List<GameObject> affectedTargets = new List<GameObject>();
	/// <summary>
	/// Start overwrites this with intervalBetweenEffects * timesToApplyEffect; the defaults give
	/// 0.5 × 5 = 2.5 s.
	/// </summary>
	private float ImpulseDuration = 1f;
	public int timesToApplyEffect = 5;
	public float intervalBetweenEffects = 0.5f;
	private bool bStartedEffect = false;
	private float timeActive;
	private int timesEffected;
	private ParticleEmitter[] particles;

	// Use this for initialization
	void Start () 
	{
		skillTargets = GetComponentInChildren<SkillTargets>();
		skillPosition = GetComponentInChildren<SkillPosition>();
		// World-space radius is the scale x times the sphere collider radius; for example, scale
		// 10 and radius 0.5 give 5.
		radius = skillPosition.transform.localScale.x * skillPosition.GetComponent<SphereCollider>().radius;
		skillArea = skillPosition.transform.localScale;
	
		foreach (SkillEffect effect in GetComponentsInChildren<SkillEffect>())
		{
			if(effect.targetType == SkillEffect.typeTarget.AllyTeam)
			{
				affectAllies = true;
			}
			else if(effect.targetType == SkillEffect.typeTarget.EnemyTeam)
			{
				affectEnemies = true;
			}
		}
		
		skill = GetComponent<Skill>();
		hero = skill.hero;
		
		myTransform = transform;
		disposePosition = new Vector3(0.0f, -5000.0f, 0.0f);
		
		ImpulseDuration = intervalBetweenEffects * timesToApplyEffect;
		
		// From this line on, blackHole refers to a spawned instance, rotated 270° about X and
		// parked at disposePosition, not to the prefab.
		blackHole = Instantiate(blackHole, disposePosition, Quaternion.Euler(new Vector3(270f, 0.0f, 0.0f))) as Transform;
		particles = blackHole.GetComponentsInChildren<ParticleEmitter>();
		
		foreach (ParticleEmitter particle in particles) {
       		// Sizes are scaled relative to 5.2; a position scale x of 10.4 doubles the particle
       		// sizes, and the instance scale on the next lines follows the same ratio.
       		particle.maxSize *= skillPosition.transform.localScale.x / 5.2f;
			particle.minSize *= skillPosition.transform.localScale.x / 5.2f;
			particle.emit = false;
		}
		
		blackHole.localScale = skillPosition.transform.localScale / 5.2f;
		blackHole.parent = skillPosition.transform;
		blackHole.localPosition = Vector3.zero;
	}
	
	public void SetUserTeam(int userTeam)
	{
		team = userTeam;
	}
	
	public void SetUserHero(GameObject userHero) {
		hero = userHero;
		allyLayer = hero.layer;
		if (allyLayer == LayerMask.NameToLayer("BlueSide")) {
			enemyLayer = LayerMask.NameToLayer("RedSide");
		} else {
			enemyLayer = LayerMask.NameToLayer("BlueSide");
		}
	}
	
	public void ActivateSkill(int indexSkill)
	{
		if(isUsed)
			return;
			
		skillIndex = indexSkill;
		
		isUsed = true;
		bStartedEffect = false;
		timeActive = 0.0f;
		timesEffected = 0;
		affectedTargets.Clear();
		skillTargets.SetCanUseSkill(true);
		skillPosition.SetPositions();
		Invoke(SKILL_PASS_1, 0.25f);
		skill.exitSkillState = true;
		
		ItemManager.instance.ConfirmItemActivation(team, skillIndex);
		// With the defaults, the cooldown is 2.5 + 0.45 = 2.95 s.
		ItemManager.instance.SetCooldown(team, indexSkill, ImpulseDuration + 0.45f);
		
		foreach (ParticleEmitter particle in particles) {
       		particle.emit = true;
		}
	}
	
	/// <summary>
	/// Applies the effect to every tracked target, counts the pass, then either reschedules itself
	/// or ends. With the defaults, passes run at 0, 0.5, 1.0, 1.5 and 2.0 s after SkillPass1, and
	/// ResetScript follows 0.15 s after the last pass.
	/// </summary>
	void ApplyEffect(){
		
		foreach (GameObject target in affectedTargets)
		{
			skill.ApplyEffectCurrentAgent(target);	
		}
		
		timesEffected ++;
		if (timesEffected < timesToApplyEffect){
			Invoke ("ApplyEffect", intervalBetweenEffects);
		} else {
			SkillPass2 ();
		}
	}
	
	public void SkillPass1()
	{
		if(isUsed)
		{
			// The pull destination is fixed here, so targets added later head to the same point.
			destinationPos = skillPosition.transform.position;
			
			// Reading sounds[0] requires the array to have at least one entry; only a null entry
			// is skipped.
			if (skill.sounds[0] != null) {
				AudioManager.instance.Play(skillPosition.audio, skill.sounds[0], false);
			}
			
			foreach (ParticleEmitter particle in particles) {
	       		particle.Emit();
			}
			
			// TARGETS
			foreach (GameObject targ in skillTargets.GetEnemyTargets(allyLayer))
			{
				affectedTargets.Add(targ);
				targ.rigidbody.isKinematic = false;
				iTween.MoveTo (targ, iTween.Hash (POSITION, destinationPos, "name","itemblackhole", TIME, ImpulseDuration, EASE_TYPE, easeType));
			}
			
			// This flag gates SetTarget, UnsetTarget and the timeActive count in Update.
			bStartedEffect = true;
			ApplyEffect ();
		}
	}
	
	void Update(){
		if (isUsed && bStartedEffect) {
			timeActive += Time.deltaTime;
		}
	}
	
	void SetTarget(Transform targ)
	{
		// A late target joins only while the pull is still running. For example, a target entering
		// at 1.0 s of a 2.5 s pull gets a 1.5 s tween, so it arrives together with the others.
		if (isUsed && bStartedEffect && timeActive < ImpulseDuration) {
			
			if((affectEnemies && targ.gameObject.layer == enemyLayer) || (affectAllies && targ.gameObject.layer == allyLayer))
			{
				affectedTargets.Add(targ.gameObject);
				iTween.MoveTo (targ.gameObject, iTween.Hash (POSITION, destinationPos, "name","itemblackhole", TIME, ImpulseDuration - timeActive, EASE_TYPE, easeType));
			}
		}
	}
	
	void UnsetTarget(Transform targ)
	{
		if (isUsed && bStartedEffect) {
			affectedTargets.Remove(targ.gameObject);
			// Stops only the named pull tween, so other tweens on the target keep running.
			iTween.StopByName(targ.gameObject, "itemblackhole");
		}
	}
	
	void SkillPass2()
	{
		Invoke("ResetScript", 0.15f);
	}

	void ShakePosition(){
		// Shakes the main camera by 0.6 on x and y for 0.5 s.
		iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("x", 0.6f,"y", 0.6f, TIME,0.5f));
	}
	
	void ResetScript()
	{
		// The guard turns a second pending reset into a no-op.
		if(isUsed)
		{
			timesEffected = 0;
			bStartedEffect = false;
			affectedTargets.Clear();
			skillPosition.updatePosition = false;
			myTransform.position = disposePosition;
			
			// Drops any ApplyEffect or ResetScript invoke that is still pending.
			CancelInvoke();
			skill.exitSkillState = true;
			isUsed = false;
			skill.ResetScriptz();
		}
	}
}

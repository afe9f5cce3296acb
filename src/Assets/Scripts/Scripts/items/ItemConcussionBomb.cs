/*
 * Runs an item skill that, 0.25 s after activation, plays a sound, bursts its particles, shakes
 * the camera and pushes every target found outward. Each target first receives the skill's current
 * effect, then is tweened over explosionImpulseTime toward the edge of the area. A raycast on
 * collisionDetectionLayer stops the move at a wall. SkillPass2 at timeToFinish + 0.25 s moves the
 * object away and schedules ResetScript, which clears isUsed so the item can be activated again.
 */
using UnityEngine;

public class ItemConcussionBomb : MonoBehaviour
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
	public Color FXColor;
	
	// privates
	private int fxIndex;
	private Vector3 disposePosition;
	private Vector3 skillArea;
	private Vector3 destinationPos = new Vector3();
	private Vector3 destinationDir = new Vector3();
	private int skillIndex = -1;
	
	// exposed
	public iTween.EaseType easeType;
	public float timeToFinish;
	public float explosionImpulseTime = 0.8f;
	public LayerMask collisionDetectionLayer;
  	public ParticleEmitter[] particles;
	
	private int team;
	private Transform myTransform;
	private bool affectEnemies;
	private bool affectAllies;	//Needed for dynamic applied effects.
	private int enemyLayer;
	private int allyLayer;
	private float moveAmount;
	private float radius;
	private RaycastHit hit;

	// Use this for initialization
	void Start () 
	{
		skillTargets = GetComponentInChildren<SkillTargets>();
		skillPosition = GetComponentInChildren<SkillPosition>();
		// World-space radius is the scale x times the sphere radius; for example, 6 × 0.5 = 3.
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
		
		// Overwrites any emitters assigned in the Inspector with every emitter found in the
		// children.
		particles = GetComponentsInChildren<ParticleEmitter>();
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
		// Activation is ignored while a run is in progress; isUsed is cleared in ResetScript.
		if(isUsed)
			return;
			
		skillIndex = indexSkill;
		
		isUsed = true;
		skillTargets.SetCanUseSkill(true);
		skillPosition.SetPositions();
		Invoke(SKILL_PASS_1, 0.25f);
		Invoke(SKILL_PASS_2, timeToFinish + 0.25f);
		skill.exitSkillState = true;
		
		ItemManager.instance.ConfirmItemActivation(team, skillIndex);
		// The cooldown ends 0.2 s after SkillPass2 runs.
		ItemManager.instance.SetCooldown(team, indexSkill, timeToFinish + 0.45f);
	}
	
	public void SkillPass1()
	{
		if(isUsed)
		{
			// Uses sounds[1], so the array needs at least two entries.
			AudioManager.instance.Play(skill.sounds[1]);
			foreach (ParticleEmitter particle in particles) {
	       		particle.Emit();
			}
			ShakePosition();
			// TARGETS
			foreach (GameObject targ in skillTargets.GetEnemyTargets(allyLayer))
			{
				skill.ApplyEffectCurrentAgent(targ);
				targ.rigidbody.isKinematic = false;
				// This is the unit direction from the bomb to the target. A target exactly at the
				// centre gets a zero vector and stays in place.
				destinationDir = (targ.transform.position - myTransform.position).normalized;
				// With radius 3 and a target 1 away, the target moves (3 − 1) × 0.9 = 1.8 outward.
				// At 4 away the value is −0.9, and the destination is computed before the sign
				// flip, so the target moves 0.9 inward.
				moveAmount = ((radius - Vector3.Distance(myTransform.position, targ.transform.position))*0.9f);
				destinationPos = targ.transform.position + (destinationDir * moveAmount);
				if (moveAmount < 0f)
					moveAmount *= -1f;
				// The absolute moveAmount is the ray length. A hit within it along destinationDir
				// replaces the destination with the hit point.
				if (Physics.Raycast(targ.transform.position, destinationDir,out hit ,moveAmount, collisionDetectionLayer)){
					destinationPos = hit.point;
				}
				iTween.MoveTo (targ, iTween.Hash (POSITION, destinationPos, TIME, explosionImpulseTime, EASE_TYPE, easeType));
			}
		}
	}
	
	void SkillPass2()
	{
		// Parks the object far away on X; ResetScript repeats this 0.15 s later.
		myTransform.position = new Vector3(5000.0f, 0.0f, 0.0f);
		skill.exitSkillState = true;
		Invoke("ResetScript", 0.15f);
	}
	
	void ShakePosition(){
		iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("x", 0.6f,"y", 0.6f, TIME,0.5f));
	}
	
	void ResetScript()
	{
		// The guard makes the reset run only once per activation.
		if(isUsed)
		{
			skillPosition.updatePosition = false;
			myTransform.position = new Vector3(5000.0f, 0.0f, 0.0f);
			
			isUsed = false;
			skill.ResetScriptz();
		}
	}
}

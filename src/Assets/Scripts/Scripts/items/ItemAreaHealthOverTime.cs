/*
 * Runs an area item skill that, once activated, reapplies the skill's current effect every second
 * until a finish timer fires, while tinted effect objects follow the hero and each valid target.
 * Start caches the child components and records whether any child SkillEffect aims at allies or
 * enemies. SetUserHero must run before targets are filtered, because it fills in the ally and
 * enemy layers. ActivateSkill schedules a repeating SkillPass1 and a single SkillPass2, and
 * SkillPass2 ends the run through ResetScript. SetTarget and UnsetTarget lend pooled FXTargets to
 * targets, and lstTargets records which targets currently hold one.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemAreaHealthOverTime : MonoBehaviour {
	
	const string PLAY = "Play";
	const string ACTIVATE = "Activate";
	const string DEACTIVATE = "Deactivate";
	const string SKILL_PASS_1 = "SkillPass1";
	const string SKILL_PASS_2 = "SkillPass2";
	const string ON_UPDATE = "onupdate";
	const string ON_COMPLETE = "oncomplete";
	const string UPDATE_VALUE = "UpdateValue";
	const string COMPLETE_TWEEN = "CompleteTween";
	const string TIME = "time";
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
	public List<Transform> FXTargets = new List<Transform>();
	public Transform FX1;
	public Transform areaFX;
	public float areaFXScalingTime = 0.3f;
	
	// privates
	private int fxIndex;
	private Vector3 disposePosition;
	private Vector3 skillArea;
	private int skillIndex = -1;
	private List<Transform> lstTargets = new List<Transform>();
	
	// exposed
	public float timeToFinish;
	
	private int team;
	private Transform myTransform;
	private bool affectEnemies;
	private bool affectAllies;	//Needed for dynamic applied effects.
	private int enemyLayer;
	private int allyLayer;
	private Transform otherParent;

	// Use this for initialization
	void Start () {
		skillTargets = GetComponentInChildren<SkillTargets>();
		skillPosition = GetComponentInChildren<SkillPosition>();
		// The area effect grows from zero up to this full local scale when the skill is activated.
		skillArea = skillPosition.transform.localScale;
	
		// Both flags can end up true. Effects aimed at any other target type set neither flag.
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
		// Unused effect objects are parked here, far below the map.
		disposePosition = new Vector3(0.0f, -5000.0f, 0.0f);
		
		if (FX1 != null)
			FX1.GetComponentInChildren<Renderer>().material.SetColor("_TintColor", FXColor);
		foreach (Transform t in FXTargets){
			t.GetComponentInChildren<Renderer>().material.SetColor("_TintColor", FXColor);
		}
		if (areaFX != null)
			areaFX.GetComponentInChildren<Renderer>().material.SetColor("_TintColor", FXColor);
	}
	
	public void SetUserTeam(int userTeam)
	{
		team = userTeam;
	}
	
	public void SetUserHero(GameObject userHero) {
		hero = userHero;
		allyLayer = hero.layer;
		// Only a BlueSide hero gets RedSide as the enemy layer; a hero on any other layer gets
		// BlueSide as the enemy.
		if (allyLayer == LayerMask.NameToLayer("BlueSide")) {
			enemyLayer = LayerMask.NameToLayer("RedSide");
		} else {
			enemyLayer = LayerMask.NameToLayer("BlueSide");
		}
	}
	
	public void ActivateSkill(int indexSkill)
	{
		// isUsed is cleared only in ResetScript, so a second activation during a run is ignored.
		if(isUsed)
			return;
			
		skillIndex = indexSkill;
		
		isUsed = true;
		skillTargets.SetCanUseSkill(true);
		skillPosition.SetPositions();
		Invoke(SKILL_PASS_1, 0.2f);
		// For example, with timeToFinish 3 the end pass fires at 3.25 s, and the cooldown set
		// below is 3.35 s.
		Invoke(SKILL_PASS_2, timeToFinish + 0.25f);
		skill.exitSkillState = true;
		if (areaFX != null)
			areaFX.localScale = Vector3.zero;
		// FX1 is reparented to the hero so it moves with the hero; ResetScript puts it back under
		// this object.
		FX1.parent = hero.transform;
		FX1.localPosition = Vector3.zero;
		FX1.BroadcastMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
		ItemManager.instance.ConfirmItemActivation(team, skillIndex);
		ItemManager.instance.SetCooldown(team, indexSkill, timeToFinish + 0.35f);
		if (areaFX != null)
			iTween.ValueTo(gameObject, iTween.Hash(FROM, Vector3.zero, TO, skillArea, TIME, areaFXScalingTime, EASE_TYPE, iTween.EaseType.linear, ON_UPDATE, UPDATE_VALUE));
	}
	
	void UpdateValue(Vector3 newValue)
	{
		areaFX.localScale = newValue;
	}
	
	/// <summary>
	/// Reschedules itself every 1.0 s while isUsed is true. With timeToFinish 3, passes run at 0.2,
	/// 1.2, 2.2 and 3.2 s, and the end pass follows at 3.25 s.
	/// </summary>
	public void SkillPass1()
	{
		if(isUsed)
		{
			skillPosition.SetPositions();
			skill.ApplyEffectCurrent();
			Invoke(SKILL_PASS_1, 1.0f);
		}
	}
	
	void SkillPass2()
	{
		myTransform.position = new Vector3(5000.0f, 0.0f, 0.0f);
		skill.exitSkillState = true;
		skill.ResetScriptz();
		ResetScript();
	}
	
	public void SetTarget(Transform targ)
	{
		// A target gets an effect object only if it is on the ally layer with an ally effect
		// present, or on the enemy layer with an enemy effect present.
		if (((targ.gameObject.layer == allyLayer) && affectAllies) || ((targ.gameObject.layer == enemyLayer) && affectEnemies))
		{
		// FXTargets is used as a ring. With three effect objects, a fourth target takes the first
		// object away from its current target.
		if (FXTargets.Count > 0){
			FXTargets[fxIndex].parent = targ;
			FXTargets[fxIndex].localPosition = Vector3.zero;
			FXTargets[fxIndex].BroadcastMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
			lstTargets.Add(targ);
			fxIndex ++;
			if(fxIndex >= FXTargets.Count){
				fxIndex = 0;
			}
		}
		}
	}
	
	public void UnsetTarget(Transform targ)
	{
		lstTargets.Remove(targ);
		// Returns and parks any effect object whose parent is neither this object nor a
		// still-tracked target. This also covers objects still parented to a target that has since
		// been removed.
		foreach (Transform t in FXTargets){
			otherParent = t.parent;
			if (otherParent != myTransform && !lstTargets.Contains (otherParent)){
				t.parent = myTransform;
				t.BroadcastMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
				t.position = disposePosition;
			}
		}
	}
	
	void ResetScript()
	{
		skillPosition.updatePosition = false;
		
		transform.position = new Vector3(5000.0f, 0.0f, 0.0f);
		FX1.BroadcastMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
		FX1.parent = myTransform;
		// FX1 is parked at disposePosition as a local offset, while FXTargets go back to local
		// zero.
		FX1.localPosition = disposePosition;
		lstTargets.Clear();
		
		foreach (Transform t in FXTargets){
			t.BroadcastMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
			t.parent = myTransform;
			t.localPosition = Vector3.zero;
		}
		
		// Drops any pending SkillPass1 or SkillPass2 so that an old timer cannot fire into a later
		// activation.
		CancelInvoke();
		isUsed = false;
	}
}

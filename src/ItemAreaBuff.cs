/*
 * Runs an item's area buff from activation to reset. ActivateSkill places the skill area, reports
 * the activation and a cooldown to ItemManager, attaches FX1 to the hero and grows the area effect
 * from zero scale to the SkillPosition child's starting scale. Two timed calls follow: SkillPass1
 * repositions the area after 0.2 s, and SkillPass2 resets Skill and this script after timeToFinish
 * + 0.25 s. Between them, SetTarget and UnsetTarget move pooled FXTargets effects onto qualifying
 * targets and back. The layer tests in SetTarget rely on SetUserHero having set allyLayer and
 * enemyLayer.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemAreaBuff : MonoBehaviour
{
	/// <summary>
	/// The method names here are resolved by string through Invoke, BroadcastMessage and iTween, so
	/// they must match the methods below exactly.
	/// </summary>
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
	private Skill skill;
	private SkillPosition skillPosition;
	private SkillTargets skillTargets;
	public Color FXColor;
	public Transform FX1;
	public List<Transform> FXTargets = new List<Transform>();
	public Transform areaFX;
	private int fxIndex;
	public float areaFXScalingTime = 0.3f;
	private Vector3 disposePosition;
	public float timeToFinish;
	private int team;
	private Vector3 skillArea;
	private Transform myTransform;
	
	private List<Transform> lstTargets = new List<Transform>();
	
	private bool affectEnemies;
	private bool affectAllies;
	private int skillIndex = -1;
	private int enemyLayer;

	private int allyLayer;
	
	private bool isUsed;
	
	private Transform otherParent;
	
	#region monobehaviour

	void Start ()
	{
		skillTargets = GetComponentInChildren<SkillTargets>();
		skillPosition = GetComponentInChildren<SkillPosition>();
		// The area's scale is read once at start-up and becomes the end value of the area effect's
		// grow tween.
		skillArea = skillPosition.transform.localScale;
		
		skill = GetComponent<Skill>();
		
		hero = skill.hero;
		
		myTransform = transform;
		
		// Each SkillEffect child can add a side, so both flags may end up true and SetTarget then
		// accepts targets from either side.
		foreach (SkillEffect effect in GetComponentsInChildren<SkillEffect>())
		{
			if(effect.targetType == SkillEffect.typeTarget.AllyTeam)
			{
				affectAllies = true;
			}else if(effect.targetType == SkillEffect.typeTarget.EnemyTeam)
			{
				affectEnemies = true;
			}
		}
		
		disposePosition = new Vector3(0f, - 5000f, 0f);
		
		if(FX1 != null)
		{
			FX1.GetComponentInChildren<Renderer>().material.SetColor("_TintColor", FXColor);
		}
		
		foreach (Transform child in FXTargets)
		{
			child.GetComponentInChildren<Renderer>().material.SetColor("_TintColor", FXColor);
		}
		
		if(areaFX != null)
		{
			areaFX.GetComponentInChildren<Renderer>().material.SetColor("_TintColor", FXColor);
		}
	}
	#endregion
	
	#region methods
	public void SetUserTeam(int userTeam)
	{
		team = userTeam;
	}
	
	public void SetUserHero(GameObject userHero)
	{
		hero = userHero;
		allyLayer = hero.layer;
		
		// Any hero layer other than BlueSide makes BlueSide the enemy layer.
		if(allyLayer == LayerMask.NameToLayer("BlueSide"))
		{
			enemyLayer = LayerMask.NameToLayer("RedSide");
		}
		else
		{
			enemyLayer = LayerMask.NameToLayer("BlueSide");
		}
	}
	
	public void ActivateSkill(int indexSkill)
	{
		// Activation is refused until ResetScript clears the flag.
		if(isUsed) return;
		
		isUsed = true;
		
		skillIndex = indexSkill;
		
		skillTargets.SetCanUseSkill(true);
		
		skillPosition.SetPositions();
		Invoke(SKILL_PASS_1, 0.2f);
		
		// The cooldown is 0.1 s longer than the time to reset. For example, with timeToFinish 5
		// the reset runs at 5.25 s and the cooldown lasts 5.35 s.
		Invoke(SKILL_PASS_2, timeToFinish + 0.25f);
		
		skill.exitSkillState = true;
		
		// Confirm activation.
		
		FX1.parent = hero.transform;
		FX1.localPosition = Vector3.zero;
		ItemManager.instance.ConfirmItemActivation(team, skillIndex);
		ItemManager.instance.SetCooldown(team, indexSkill, timeToFinish + 0.35f);
		
		FX1.BroadcastMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
		
		if(areaFX != null)
		{
			// iTween calls UpdateValue each frame, growing the area effect linearly from zero to
			// skillArea over areaFXScalingTime.
			iTween.ValueTo(
				gameObject, iTween.Hash(
					FROM, Vector3.zero,
					TO, skillArea,
					TIME, areaFXScalingTime,
					EASE_TYPE, iTween.EaseType.linear,
					ON_UPDATE, UPDATE_VALUE
					)
				);
		}
	}
	
	void UpdateValue(Vector3 newValue)
	{
		areaFX.localScale = newValue;
	}
	
	public void SkillPass1()
	{
		skillPosition.SetPositions();
	}
	
	void SkillPass2()
	{
		skill.ResetScriptz();
		ResetScript();
	}
	
	public void SetTarget(Transform targ)
	{
		if((targ.gameObject.layer == allyLayer && affectAllies) || (targ.gameObject.layer == enemyLayer && affectEnemies))
		{
			// Effects are handed out in turn. With three effects, the fourth target takes effect 0
			// from the first target. A target is listed only when at least one effect exists.
			if(FXTargets.Count > 0)
			{
				FXTargets[fxIndex].parent = targ;
				FXTargets[fxIndex].localPosition = Vector3.zero;
				FXTargets[fxIndex].BroadcastMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
				
				lstTargets.Add(targ);
				
				fxIndex++;
				
				if(fxIndex >= FXTargets.Count)
				{
					fxIndex = 0;
				}
			}
		}
	}
	
	public void UnsetTarget(Transform targ)
	{
		lstTargets.Remove(targ);
		
		// An effect goes back to this object only when its current parent is no longer a listed
		// target, so effects on remaining targets stay attached.
		foreach (Transform child in FXTargets)
		{
			otherParent = child.parent;
			
			if(otherParent != myTransform && !lstTargets.Contains(otherParent))
			{
				child.parent = myTransform;
				child.BroadcastMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
				child.position = disposePosition;
			}
		}
	}
	
	void ResetScript()
	{
		isUsed = false;
		
		// Pending SkillPass calls are cancelled so a reset cannot be followed by a stale pass.
		CancelInvoke();
		
		skillPosition.updatePosition = false;
		transform.position = new Vector3(5000f, 0f, 0f);
		skill.exitSkillState = true;
		myTransform.position = disposePosition;
		FX1.SendMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
		FX1.parent = myTransform;
		if (areaFX != null)
			areaFX.localScale = Vector3.zero;
		lstTargets.Clear();
		
		
		foreach (Transform child in FXTargets)
		{
			child.BroadcastMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
			child.parent = myTransform;
			child.localPosition = Vector3.zero;
		}
	}
	#endregion
}

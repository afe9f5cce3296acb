/*
 * Runs an area item that heals and buffs. ActivateSkill shows both effect renderers and schedules
 * both phases at once: SkillPass1 after delayToActivate applies the skill's current effect and its
 * buff, and SkillPass2 timeToFinish seconds later resets the Skill and this script. The cooldown
 * covers both delays plus 0.1 s.
 */
using UnityEngine;

public class ItemHealthAndBuff : MonoBehaviour {
	
	private const string PLAY = "Play";
	private const string ACTIVATE = "Activate";
	private const string DEACTIVATE = "Deactivate";
	private const string SKILL_PASS_1 = "SkillPass1";
	private const string SKILL_PASS_2 = "SkillPass2";
	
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
	
	private bool isUsed;
	
	private Skill skill;
	
	private SkillPosition skillPosition;
	private SkillTargets skillTargets;
	
	public Color FXColor;
	public Renderer FX1;
	public Renderer FX2;
	public Transform areaFX;
	
	private int team;
	
	public float areaFXScalingTime = 0.3F;
	
	private Transform myTransform;
	
	public float timeToFinish;
	
	public float delayToActivate = 0.25F;
	
	private int skillIndex = -1;
	
	// Use this for initialization
	void Start () {
		skillTargets = GetComponentInChildren<SkillTargets>();
		skillPosition = GetComponentInChildren<SkillPosition>();
		skill = GetComponent<Skill>();
		myTransform = transform;
		
		if (FX1 != null){
			FX1.material.SetColor("_TintColor", FXColor);
		}
		
		if (FX2 != null){
			FX2.material.SetColor("_TintColor", FXColor);
		}
		
		if (areaFX != null){
			areaFX.GetComponentInChildren<Renderer>().material.SetColor("_TintColor", FXColor);
		}
	}
	
	public void SetUserTeam(int userTeam){
		team = userTeam;
	}
	
	public void SetUserHero(GameObject userHero){
	}
	
	public void ActivateSkill(int indexSkill){
		// Ignores activations while a previous one is running; ResetScript clears the flag.
		if (isUsed) return;
		skillIndex = indexSkill;
		isUsed = true;
		
		skillTargets.SetCanUseSkill(true);
		skillPosition.SetPositions();
		Invoke(SKILL_PASS_1, delayToActivate);
		// With timeToFinish 2 and delayToActivate 0.25, SkillPass1 runs at 0.25 s, SkillPass2 at
		// 2.25 s, and the cooldown is 2.35 s.
		Invoke(SKILL_PASS_2, timeToFinish+delayToActivate);
		skill.exitSkillState = true;	
		
		FX1.enabled = true;
		FX1.SendMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
		FX2.enabled = true;
		FX2.SendMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
		ItemManager.instance.ConfirmItemActivation(team, skillIndex);
		ItemManager.instance.SetCooldown(team, indexSkill, timeToFinish+delayToActivate+0.1F);
	}
	
	private void UpdateValue(Vector3 newValue){
		areaFX.localScale = newValue;
	}
	
	public void SkillPass1(){
		// Skips the effect if the item was reset before the delay ran out.
		if (isUsed){
			skillPosition.SetPositions();
			FX2.enabled = true;
			FX2.SendMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
			skill.ApplyEffectCurrent();
			skill.ApplyEffectBuff();
		}
	}
	
	private void SkillPass2(){
		
		myTransform.position = new Vector3(5000, 0, 0);
		skill.exitSkillState = true;
		skill.ResetScriptz();
		ResetScript ();
	}
	
	private void ResetScript (){
	    skillPosition.updatePosition = false;
	    transform.position = new Vector3(5000, 0, 0);
	    
	    // The broadcast reaches the components on each renderer's object and all its children.
	    FX1.BroadcastMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
		FX2.BroadcastMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
		
		// Cancels whichever scheduled pass is still pending.
		CancelInvoke();
		
	    
	    isUsed = false;
	}
}

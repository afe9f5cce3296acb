/*
 * Runs an instant area item. ActivateSkill shows and plays the tinted effect renderers, grows the
 * optional area effect from zero to SkillPosition's scale, and confirms the use with a fixed 1 s
 * cooldown. 0.2 s later SkillPass1 applies the skill's current effect once. After a further
 * timeToFinish seconds, SkillPass2 resets the Skill and this script.
 */
using UnityEngine;

public class ItemHealth : MonoBehaviour {
	
	private const string PLAY = "Play";
	private const string ACTIVATE = "Activate";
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
	
	private Skill skill;
	private SkillPosition skillPosition;
	private SkillTargets skillTargets;
	
	
	public Color FXColor;
	public Renderer[] FX;
	public Transform areaFX;
	
	private int team;
	
	
	private Vector3 skillArea;
	public float areaFXScalingTime = 0.3F;
	
	private Transform myTransform;
	
	public float timeToFinish;
	
	private bool isUsed;
	
	private int skillIndex = -1;
	// Use this for initialization
	void Start () {
		skillTargets = GetComponentInChildren<SkillTargets>();
		skillPosition = GetComponentInChildren<SkillPosition>();
		skillArea = skillPosition.transform.localScale;
		skill = GetComponent<Skill>();
		myTransform = transform;
		
		foreach (Renderer fx in FX){
			// Tints each renderer's own material instance through its _TintColor property; areaFX
			// gets the same tint below.
			fx.material.SetColor("_TintColor", FXColor);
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
		isUsed = true;
		skillIndex = indexSkill;
		
		skillPosition.SetPositions();
		skillTargets.SetCanUseSkill(true);
		
		foreach (Renderer fx in FX){
			fx.enabled = true;
			fx.SendMessage(PLAY, "skill_feedback_itens", SendMessageOptions.DontRequireReceiver);
			fx.SendMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
		}
		
		Invoke(SKILL_PASS_1, 0.2f);
		ItemManager.instance.ConfirmItemActivation(team, skillIndex);
		// The cooldown is a fixed 1 s, whatever timeToFinish is.
		ItemManager.instance.SetCooldown(team, indexSkill, 1);
		
		if (areaFX != null){
			// iTween calls UpdateValue each frame with a vector moving from zero to skillArea,
			// scaling areaFX up over areaFXScalingTime seconds.
			iTween.ValueTo(gameObject, iTween.Hash(
		          FROM, Vector3.zero, 
		          TO, skillArea,
		          TIME, areaFXScalingTime,
		          EASE_TYPE, iTween.EaseType.linear,
		          ON_UPDATE, UPDATE_VALUE));
		}
		
		
	}
	
	private void UpdateValue(Vector3 newValue){
		areaFX.localScale = newValue;
	}
	
	public void SkillPass1(){
		skill.ApplyEffectCurrent();
		skillPosition.SetPositions();
		
		// A timeToFinish of 2 s puts the reset 2.2 s after activation.
		Invoke(SKILL_PASS_2, timeToFinish);
		skill.exitSkillState = true;
	}
	
	private void SkillPass2(){
		myTransform.position = new Vector3(5000, 0, 0);
		skill.exitSkillState = true;
		skill.ResetScriptz();
		ResetScript ();
	}
	
	private void ResetScript (){
		isUsed = false;
	    skillPosition.updatePosition = false;
	    transform.position = new Vector3(5000, 0, 0);
	    
	    foreach (Renderer fx in FX){
			fx.enabled = false;
		}
		
		// Cancels any SkillPass call that is still pending.
		CancelInvoke();
	}
}

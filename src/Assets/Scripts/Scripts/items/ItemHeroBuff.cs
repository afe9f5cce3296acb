/*
 * Runs an item that buffs the user's hero. ActivateSkill shows and plays the tinted effect
 * renderers and sets the cooldown to timeToFinish + 0.35 s. 0.2 s later SkillPass1 applies the
 * buff to hero, and timeToFinish seconds after that SkillPass2 resets the Skill and this script.
 */
using UnityEngine;

public class ItemHeroBuff : MonoBehaviour {
	
	private const string PLAY = "Play";
	private const string ACTIVATE = "Activate";
	private const string SKILL_PASS_1 = "SkillPass1";
	private const string SKILL_PASS_2 = "SkillPass2";
	
	
	/// <summary>
	/// Taken from the Skill in Start and replaced by SetUserHero; SkillPass1 buffs whichever value
	/// was set last.
	/// </summary>
	GameObject hero;
	bool isUsed;
	
	private Skill skill;
	
	private SkillPosition skillPosition;
	private SkillTargets skillTargets;
	
	
	public Color FXColor;
	public Renderer[] FX;
	
	private int team;
	
	private Transform myTransform;
	
	public float timeToFinish;
	
	private int skillIndex = -1;
	
	// Use this for initialization
	void Start () {
		skillTargets = GetComponentInChildren<SkillTargets>();
		skillPosition = GetComponentInChildren<SkillPosition>();
		skill = GetComponent<Skill>();
		hero = skill.hero;
		myTransform = transform;
		
		foreach (Renderer fx in FX){
			fx.material.SetColor("_TintColor", FXColor);
		}
	}
	
	public void SetUserTeam(int userTeam){
		team = userTeam;
	}
	
	public void SetUserHero(GameObject userHero){
		hero = userHero;
	}
	
	public void ActivateSkill(int indexSkill){
		
		// Ignores activations while a previous one is running; ResetScript clears the flag.
		if (isUsed) return;
		isUsed = true;
		skillIndex = indexSkill;
		
		
		skillPosition.SetPositions();
		skillPosition.SetCanUseSkill(true);
		skillTargets.SetCanUseSkill(true);
		
		
		foreach (Renderer fx in FX){
			fx.enabled = true;
			fx.SendMessage(PLAY, "skill_feedback_itens", SendMessageOptions.DontRequireReceiver);
			fx.SendMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
		}
		
		ItemManager.instance.ConfirmItemActivation(team, skillIndex);
		ItemManager.instance.SetCooldown(team, indexSkill, timeToFinish+0.35f);
		Invoke(SKILL_PASS_1, 0.2f);
	}
	
	public void SkillPass1(){
		skill.ApplyEffectBuffAgent(hero);
		skillPosition.SetPositions();
		
		
		// A timeToFinish of 2 s puts the reset 2.2 s after activation, 0.15 s before the cooldown
		// ends.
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
		
		// Cancels SkillPass2 if the reset came before it ran.
		CancelInvoke();
		
	    
	}
}

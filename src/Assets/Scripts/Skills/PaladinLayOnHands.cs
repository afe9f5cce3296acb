/*
 * Runs a timed healing skill. ActivateSkill marks the skill as Using, arms the targeting and plays
 * the heal animation; Update then adds up elapsed time and runs SkillPass1 after 0.5 s and
 * SkillPass2 after 1.5 s, each once thanks to its did flag. SkillPass1 lights the sword effect,
 * attaches pooled healing effects to the ally targets and applies the skill's effect, while
 * SkillPass2 plays a sound and hands off to ResetScript, which sets the cooldown, parks everything
 * and clears isUsed. StartMe has to have filled the references and the pool before activation.
 */
using UnityEngine;

public class PaladinLayOnHands : MonoBehaviour 
{
	//		GLOBAL
	const string ACTIVATE = "Activate";
	
	
	//		SKILL'S GAME OBJECTS
	private GameObject hero;
	private Skill skill;
	private SkillPosition skillPosition;
	private SkillTargets skillTargets;
	
	//HEALING FX PREFAB AND USE COOLDOWN
	public Transform healingFXPrefab;
	/// <summary>
	/// A fixed pool of eight effects reused in ring order; fxIndex is the next one to hand out and
	/// is never cleared by ResetScript, so a new cast carries on from where the last stopped.
	/// </summary>
	private Transform[] healingFX = new Transform[8];
	private int fxIndex=0;
	public float[] cooldown;
	private AttributesController heroAttributesController;
	
	//Skill's parts
	private Transform myTransform;
	private Animation heroAnimator;
	private Renderer FX2;
	private Vector3 disposePosition;
	
	//Skill control
	private bool bStarted = false;
	private bool isUsed = false;
	private float timeToSkill;
	private float timeToPass1 = .5f;
	private float timeToPass2 = 1.5f;
	
	private bool didPass1;
	private bool didPass2;
	
	//Initializes things are referenced in script
	private void StartMe()
	{
		if(bStarted)
		{
			return;
		}
		
		disposePosition = new Vector3(0,5000,0);
		
		skillTargets = GetComponentInChildren<SkillTargets>();
		skillPosition = GetComponentInChildren<SkillPosition>();

		skill = GetComponent<Skill>();
		hero = skill.hero;
		heroAttributesController = hero.GetComponent<AttributesController>();
		myTransform = transform;
		
		FX2 = hero.transform.FindChild("Graphics/root/spine/chest/r_cravicle/r_forarm/r_arm/r_hand/sword/sword0/heal_sword").GetComponent<Renderer>();
		heroAnimator = hero.transform.FindChild("Graphics").GetComponent<Animation>();
		
		// The pool is built once here; the bStarted guard keeps this from repeating, and the
		// prefab reference is dropped afterwards.
		for(int i=0;i<8;i++)
		{
			healingFX[i] = Instantiate(healingFXPrefab) as Transform;
		}
		healingFXPrefab = null;
		
		bStarted = true;
	}
	
	//Update is called once per frame when this skill is active
	//Change to FixedUpdate if things are not working properly
	void Update()
	{
		if(isUsed)
		{
			timeToSkill += Time.deltaTime;
			
			if(timeToSkill > timeToPass1 && !didPass1)
			{
				SkillPass1();
			}
			
			if(timeToSkill > timeToPass2 && !didPass2)
			{
				SkillPass2();	
			}
		}
	}
	
	//Called from SkillController when used, do what must be done to start this skill
	public void ActivateSkill(int indexSkill)
	{
		if(isUsed)//Prevents the skill to be used more than once
		{
			return;
		}
		
		if(indexSkill != skill.indexSkill)
		{
			return;
		}
		
		hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
		
		isUsed = true;
			
		timeToSkill = 0;
		didPass1 = false;
		didPass2 = false;
		
		skillPosition.SetPositions();
		skillTargets.SetCanUseSkill(true);
		
		heroAnimator.CrossFade("heal");
	}
	
	//Animation's first frame, use these first positions
	public void SkillPass1()
	{
		didPass1 = true;
		
		FX2.enabled = true;
		FX2.SendMessage(ACTIVATE);
		// With more than eight allies the index wraps: the ninth ally takes healingFX[0] away from
		// the first, since reparenting moves the effect.
		foreach(GameObject target in skillTargets.GetAllyTargets(hero.layer))
		{
			healingFX[fxIndex].parent = target.GetComponent<AttributesController>().PivotRip;
			healingFX[fxIndex].localPosition = Vector3.zero;
			healingFX[fxIndex].SendMessage(ACTIVATE,SendMessageOptions.DontRequireReceiver);
			fxIndex++;
			if(fxIndex >= healingFX.Length)
			{
				fxIndex = 0;
			}
		}
			
		skill.ApplyEffectCurrent();
		// PlaySound checks isUsed, so a reset within the 0.1 s delay skips the sound.
		Invoke("PlaySound",0.1f);
	}
	
	private void PlaySound()
	{
		if(!isUsed)
		{
			return;
		}
		
		if(skill.sounds[0] != null)
		{
			AudioManager.instance.Play(skillTargets.audio,skill.sounds[0]);
		}	
	}
	
	private void SkillPass2()
	{
		didPass2 = true;
		
		if(skill.sounds[2] != null)
		{
			AudioManager.instance.Play(skillTargets.audio,skill.sounds[2]);
		}
		
		skill.exitSkillState = true;
		ResetScript();
	}
	
	//Resetting the script
	private void ResetScript()
	{
		// A reset while not in use reports failure to the Skill instead of applying a cooldown.
		if(isUsed)
		{
			heroAttributesController.SetCooldown(skill.indexSkill,cooldown[skill.indexLevel]);
			
			timeToSkill = 0;
			didPass1 = false;
			didPass2 = false;
			myTransform.position = disposePosition;
			
			FX2.enabled = false;
			
			foreach(Transform fx in healingFX)
			{
				if(fx == null)
				{
					continue;
				}
				fx.parent = null;
				fx.position = disposePosition;
				fx.renderer.enabled = false;
			}
			
			skill.ResetScriptz();
			isUsed = false;
		}
		else
		{
			skill.FailSKill();
		}
	}
}

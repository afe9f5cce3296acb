using UnityEngine;

/// <summary>
/// Sweep skill. Trails turn on at 0.25 s. At 1.25 s the effect is applied and the skill resets in
/// the same frame.
/// </summary>
public class PaladinSweep : MonoBehaviour 
{
	//		GLOBAL
	const string ACTIVATE = "Activate";
	
	
	//		SKILL'S GAME OBJECTS
	private GameObject hero;
	private Skill skill;
	private SkillPosition skillPosition;
	private SkillTargets skillTargets;
	public TrailRenderer[] trails;
	private Renderer FX;

	
	//SKILL'S COOLDOWN
	public float[] cooldown;

	private Vector3 targetPosition;
	private AttributesController heroAttributesController;
	
	//Hero's parts
	private Transform myTransform;
	private Animation heroAnimation;
	
	private bool bStarted = false;
	private bool isUsed = false;
	private float timeToSkill;
	private float timeToPass1 = .25f;
	private float timeToPass2 = 1.25f;
	
	private bool didPass1;
	private bool didPass2;
		
	//Initializes things are referenced in script
	private void StartMe()
	{
		if(bStarted)
		{
			return;
		}
		
		skillTargets = GetComponentInChildren<SkillTargets>();
		skillPosition = GetComponentInChildren<SkillPosition>();

		skill = GetComponent<Skill>();
		hero = skill.hero;
		heroAttributesController = hero.GetComponent<AttributesController>();
		heroAnimation = hero.transform.FindChild("Graphics").GetComponent<Animation>();
		
		// Replaces the inspector array with every TrailRenderer under the hero.
		trails = hero.GetComponentsInChildren<TrailRenderer>();
		myTransform = transform;
		
		FX =  hero.transform.FindChild("Graphics/root/spine/chest/r_cravicle/r_forarm/r_arm/r_hand/sword/sword0/sword_mesh").renderer;
		
		bStarted = true;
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
		
		// The first sound plays at activation. sounds[1] follows 0.1 s after Pass1.
		if(skill.sounds[0] != null)
		{
			AudioManager.instance.Play(skillTargets.audio,skill.sounds[0]);
		}	
		
		heroAnimation.CrossFade("sweep");
		FX.enabled = true;
		FX.SendMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
		
		skillPosition.SetPositions();
		
		skillTargets.SetCanUseSkill(true);
	}
	
	//Animation's first frame, use these first positions
	public void SkillPass1()
	{
		didPass1 = true;
		
		if(trails.Length > 0)
		{
			for(int i=0;i<trails.Length;i++)
			{
				if(trails[i] != null)
				{
					trails[i].enabled = true;
				}
			}
		}
		
		targetPosition = skillPosition.tmpLocation;
		targetPosition = new Vector3(targetPosition.x, 0f, targetPosition.z);
		
		Invoke("PlaySound",0.1f);
	}
	
	//play the first sound
	private void PlaySound()
	{
		if(!isUsed)
		{
			return;
		}
		
		if(skill.sounds[1] != null)
		{
			AudioManager.instance.Play(skillTargets.audio,skill.sounds[1]);
		}		
	}
	
	//Animation's most finished frame, impact, play impact end effect and damage
	private void SkillPass2()
	{
		if(skill.sounds[2] != null)
		{
			AudioManager.instance.Play(skillTargets.audio,skill.sounds[2]);
		}
		
		didPass2 = true;
		
		skill.ApplyEffectCurrent();
		skill.exitSkillState = true;
		
		ResetScript();
	}
	
	//Checks to pass the skill's moments and activate necessary methods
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
	
	//Resetting the script
	void ResetScript()
	{
		if(isUsed)
		{
			if(trails.Length > 0)
			{
				for(int i=0;i<trails.Length;i++)
				{
					if(trails[i] != null)
					{
						trails[i].enabled = false;
					}
				}
			}
			
			myTransform.position = new Vector3(5000,0,0);
			
			// cooldown needs an entry for every level index.
			heroAttributesController.SetCooldown(skill.indexSkill,cooldown[skill.indexLevel]);
			
			FX.enabled = false;
			
			skill.ResetScriptz();
			isUsed = false;
			// ActivateSkill does not clear these flags, so the next use relies on this reset.
			didPass1 = false;
			didPass2 = false;
			timeToSkill = 0;
		}
		else
		{
			skill.FailSKill();
		}
	}
}

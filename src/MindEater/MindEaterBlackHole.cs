/*
 * Runs a pulling skill: a brain animation and ray and wave effects play on the hero while each
 * non-invincible target from GetEnemyTargets is pushed toward the hero by physics forces.
 * ActivateSkill resets the pass flags and starts the visuals. Update begins the pull after
 * timeToPass1, and once the brain animation time has also passed it calls DeactivateBrain and
 * FinishSkill. FinishSkill applies the skill effect and calls ResetScript. The aim point is copied
 * from skillPosition once, in SkillPass1, so the hero keeps facing that spot while pulling.
 * StartMe has to run first, as it caches the hero parts and sets up the positional audio.
 */
using UnityEngine;

public class MindEaterBlackHole:MonoBehaviour
{
	private const string ACTIVATE 			= "Activate";
	private const string DEACTIVATE 		= "Deactivate";
	private const float timeToPass1 		= 0.1f;
	
	private GameObject hero;
	private Skill skill;
	private int skillIndex 					= -1;
	private SkillPosition skillPosition;
	private SkillTargets skillTargets;
	
	//EFFECT VARIABLES
	public float suckingForce 				= 2.2f;
	public float effectDuration 			= 2;
	public float[] cooldown;
	
	private Vector3 disposePosition;
	private Animation brain;
	private Transform blackholeWaves;
	private Renderer rays;
	public Material brainMaterial;
	public Material raysMaterial;
	
	private float animDuration;
	
	private bool suckingEnemies;
	
	private Vector3 direction;
	private Vector3 targetPosition;
	
	//ANIMATION STUFF
	private bool bStarted;
	private bool didPass1;
	private bool finishedSkill;
	private bool didDeactivateBrain;
	private float timeToSkill;
	private bool isUsed;
	
	private void StartMe ()
	{
		if (!bStarted)
		{
			bStarted = true; 
			
			disposePosition 				= new Vector3(0f,-5000,0f); 
			skillTargets					= GetComponentInChildren<SkillTargets> ();
			skillPosition					= GetComponentInChildren<SkillPosition> ();
			skillPosition.audio.dopplerLevel= 1f;
			skillPosition.audio.minDistance	= 3f;
			skillPosition.audio.maxDistance	= 22f;
			skill 							= GetComponent<Skill> ();
			hero 							= skill.hero;
			
			blackholeWaves					= (hero.transform.FindChild("Graphics/root/blackhole_waves")); 
			brain 							= hero.transform.FindChild("Graphics/root/brain").GetComponent<Animation>();
			rays							= hero.transform.FindChild("Graphics/root/rays").GetComponent<Renderer>();

			// Three plays of the cerebro_alpha clip; a 0.5 s clip gives 1.5 s.
			animDuration					= brain.GetClip("cerebro_alpha").length * 3;
		}
	}
	
	void ActivateSkill (int indexSkill)
	{
		if (isUsed)
			return; 
		
		if (indexSkill != skill.indexSkill)
			return;
		
		hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using; 
		skillIndex 						= indexSkill; 

		timeToSkill 					= 0;
		didPass1 						= false;
		didDeactivateBrain				= false;
		finishedSkill 					= false; 
		isUsed 							= true; 
		
		skillTargets.SetCanUseSkill(true);
		skillPosition.SetPositions();
		hero.transform.LookAt(skillPosition.tmpLocation); 
		
		rays.material					= raysMaterial; 
		rays.SendMessage("SetMaterial",raysMaterial,SendMessageOptions.DontRequireReceiver);
		rays.SendMessage(ACTIVATE,SendMessageOptions.DontRequireReceiver);
		
		brain.renderer.material 		=  brainMaterial; 
		brain.renderer.enabled 			= true; 
		brain.Stop();
		brain.Play("cerebro_alpha");	
		
		blackholeWaves.SendMessage(ACTIVATE,SendMessageOptions.DontRequireReceiver);

		if(skill.sounds[1] != null)
			AudioManager.instance.Play(hero.GetComponent<AttributesController>().soundEffect,skill.sounds[1],false);	
	}
	
	void Update ()
	{
		if (isUsed)
		{
			timeToSkill += Time.deltaTime;
			
			// didPass1 makes SkillPass1 run once per activation, although the condition stays true
			// on every later frame.
			if (timeToSkill > timeToPass1 && !didPass1)
			{
				didPass1 = true; 
				SkillPass1(); 
			}
			
			// Example: with animDuration 1.5, the skill ends once the timer passes 1.7 s.
			if (timeToSkill > timeToPass1+0.1f+animDuration && !didDeactivateBrain) 
			{
				didDeactivateBrain = true; 
				DeactivateBrain();
				FinishSkill();
			}

			#region SUCKING EFFECT 
			if (suckingEnemies)
			{
				hero.transform.LookAt(targetPosition);
				
				foreach (GameObject target in skillTargets.GetEnemyTargets(hero.layer))
				{
					AttributesController targetAttributes = target.GetComponent<AttributesController>();
					if(!targetAttributes.isInvincible)
					{
						// direction points from the hero to the target, so the negated force pulls
						// the target in. At suckingForce 2.2 and a 0.016 s frame, the force is
						// about 3.5 per frame.
						direction = Vector3.Normalize(target.transform.position - hero.transform.position);
						// Clearing isKinematic is required, since AddForce has no effect on a
						// kinematic rigidbody.
						target.rigidbody.isKinematic = false;
						target.rigidbody.AddForce(-direction * suckingForce * 100 * Time.smoothDeltaTime,ForceMode.Force);
					}
				}
			}
			#endregion
		}
	}
	
	void SkillPass1 ()
	{		
		if(skill.sounds[0] != null)
			AudioManager.instance.Play(skillPosition.audio,skill.sounds[0],false);		
		
		suckingEnemies = true; 
		targetPosition = skillPosition.tmpLocation; 
	}
	
	/// <summary>
	/// Acts only while the brain's material name contains "blackhole", so a brain showing another
	/// material is left as is.
	/// </summary>
	void DeactivateBrain ()
	{
		if (brain.renderer.material.name.Contains("blackhole"))
		{
			brain.Stop();
			
			brain.renderer.enabled = false; 
			rays.SendMessage(DEACTIVATE,SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void FinishSkill ()
	{
		skillPosition.transform.localPosition = new Vector3(skillPosition.transform.localPosition.x,skillPosition.transform.localPosition.y,1f);
		suckingEnemies = false; 
		
		//BUFF CASTERS MIND 
		skill.ApplyEffectCurrent();

		//SET SCRIPT CAN BE USED 
		skill.exitSkillState = true;
		ResetScript();
	}

	void ResetScript ()
	{
		if (isUsed)
		{
			skillPosition.transform.localPosition = new Vector3(skillPosition.transform.localPosition.x,skillPosition.transform.localPosition.y,1.5f);
			
			DeactivateBrain();
			// Stops the hero's sound only if it still holds this skill's clip, so a sound started
			// by something else is not cut off.
			if(skill.sounds[1] != null && hero.GetComponent<AttributesController>().soundEffect.clip == skill.sounds[1])
				AudioManager.instance.Stop(hero.GetComponent<AttributesController>().soundEffect,true);

			if(skill.sounds[0] != null)
				AudioManager.instance.Stop(skillPosition.audio,true);
			
			DeactivateBrain();
			
			hero.rigidbody.isKinematic = false; 
			suckingEnemies = false; 
			transform.position = disposePosition; 
			blackholeWaves.SendMessage(DEACTIVATE,SendMessageOptions.DontRequireReceiver); 
			
			AttributesController attributes = hero.GetComponent<AttributesController>();
			
			// skillIndex is the index saved by ActivateSkill.
			attributes.SetCooldown(skillIndex,cooldown[skill.indexLevel]);
			
			skill.ResetScriptz();
			isUsed = false; 
		}
		else
			skill.FailSKill();
	}

}

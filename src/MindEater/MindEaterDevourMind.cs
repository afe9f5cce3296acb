/*
 * Runs a skill that plays a brain and ray effect on the hero and attaches stun effects above enemy
 * targets while it lasts. StartMe collects up to twelve children named "devour_stun" into a pool
 * and works out the opposing layer from the hero's layer. SetTarget and UnsetTarget move pool
 * entries onto and off an enemy's PivotTop. Update raises exitSkillState after timeToPass1, hides
 * the brain after animDuration and ends the skill at timeToPass1 plus the level's effectDuration.
 * ResetScript returns every pooled effect to this object, starts the cooldown and hands control
 * back to Skill.
 */
using UnityEngine;

public class MindEaterDevourMind:MonoBehaviour
{
	private const string ACTIVATE 			= "Activate";
	private const string DEACTIVATE 		= "Deactivate";
	private const float timeToPass1 		= 0.5f;
	
	private GameObject hero;
	private Skill skill;
	private int skillIndex 					= -1;
	private SkillPosition skillPosition;
	private SkillTargets skillTargets;
	
	//EFFECT VARIABLES
	public float[] cooldown;
	
	private Vector3 disposePosition;
	private Animation brain;
	private Renderer rays;
	private Transform devourCircle;
	public Material brainMaterial;
	public Material raysMaterial;
	
	public float[] effectDuration;
	private float animDuration;
	
	public Transform[] devourStun;
	private Vector3 devourStunScale;
	private int stunIndex;
	private Transform pivot;
	
	private int enemyLayer;
	
	//ANIMATION STUFF
	private bool bStarted;
	private bool didPass1;
	private bool didPass2;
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
			
			
			brain 							= hero.transform.FindChild("Graphics/root/brain").GetComponent<Animation>();
			rays							= hero.transform.FindChild("Graphics/root/rays").GetComponent<Renderer>();
			devourCircle					= hero.transform.FindChild("Graphics/root/devour_circle"); 

			animDuration					= brain.GetClip("cerebro_alpha").length * 3;

			// Replaces any array set in the inspector with a pool filled from children named
			// "devour_stun"; any such children beyond twelve are ignored.
			devourStun						= new Transform[12];
			
			int i = 0;
			
			foreach (Transform child in transform)
			{
				if (child.name == "devour_stun")
				{
					devourStun[i] = child;
					i++;
					
					if (i >= devourStun.Length)
						break;
				}
			}
			
			// A hero on neither side leaves enemyLayer at its default of 0.
			if (hero.layer == LayerMask.NameToLayer("BlueSide"))			
				enemyLayer = LayerMask.NameToLayer("RedSide");
			else if (hero.layer == LayerMask.NameToLayer("RedSide"))			
				enemyLayer = LayerMask.NameToLayer("BlueSide");
			
			// Needs at least one pooled effect, because the first one's scale is the one restored
			// on every detach.
			devourStunScale 				= devourStun[0].localScale; 
		}
	}
	
	void ActivateSkill (int indexSkill)
	{
		if (isUsed)
			return; 
		
		if (indexSkill != skill.indexSkill)
			return;
		
		hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using; 
		
		timeToSkill 					= 0;
		didPass1 						= false;
		didPass2 						= false; 
		didDeactivateBrain				= false; 
		isUsed 							= true; 
		skillIndex 						= indexSkill; 
		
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
		
		devourCircle.SendMessage(ACTIVATE,SendMessageOptions.DontRequireReceiver); 
		
		if(skill.sounds[0] != null)
			AudioManager.instance.Play(skillPosition.audio,skill.sounds[0],false);
		
		if(skill.sounds[1] != null)
			AudioManager.instance.Play(hero.GetComponent<AttributesController>().soundEffect,skill.sounds[1],false);
	}
	
	void SkillPass1 ()
	{
		didPass1 = true; 
		pivot = null; 

		skill.exitSkillState = true; 
	}
	
	void SkillPass2 ()
	{
		didPass2 = true;
		
		ResetScript();
	}
	
	void Update ()
	{
		if (isUsed)
		{
			timeToSkill += Time.deltaTime;

			if (timeToSkill > timeToPass1 && !didPass1)
				SkillPass1();
			
			// Example: with a 0.5 s clip, animDuration is 1.5, so the brain is hidden at 1.5 s.
			// With effectDuration 3, the skill ends at 3.5 s.
			if (timeToSkill > animDuration && !didDeactivateBrain) 
				DeactivateBrain();
			
			if (timeToSkill > timeToPass1+effectDuration[skill.indexLevel] && !didPass2)
				SkillPass2();
		}
	}
	
	void DeactivateBrain ()
	{
		didDeactivateBrain = true; 
		// didDeactivateBrain is set before the check, so Update tries this only once per
		// activation even when the material is not this skill's.
		if (brain.renderer.material.name.Contains("devour"))
		{
			brain.Stop();
			
			brain.renderer.enabled = false; 
			rays.SendMessage(DEACTIVATE,SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Ignores targets not on the enemy layer, and an empty pool slot also makes the call do
	/// nothing.
	/// </summary>
	void SetTarget (Transform target)
	{
		if (target.gameObject.layer != enemyLayer)
			return; 
		
		// Wraps round, so a thirteenth target takes slot 0 and pulls that effect away from the
		// first target.
		if (stunIndex >= devourStun.Length)
			stunIndex = 0; 
		
		if (devourStun[stunIndex] == null)
			return;
		
		pivot = target.GetComponent<AttributesController>().PivotTop;
		
		// Parenting keeps the world scale, which changes localScale; UnsetTarget and ResetScript
		// put the stored scale back.
		devourStun[stunIndex].parent = pivot;
		devourStun[stunIndex].localPosition = Vector3.zero; 
		devourStun[stunIndex].SendMessage(ACTIVATE,SendMessageOptions.DontRequireReceiver);
		
		stunIndex++;
	}
	
	void UnsetTarget (Transform target)
	{
		if (target.gameObject.layer != enemyLayer)
			return; 

		// Detaches every pooled effect hanging under this target's PivotTop, not just the latest
		// one.
		pivot = target.GetComponent<AttributesController>().PivotTop;
		
		foreach (Transform child in devourStun)
		{
			if (child != null && child.parent == pivot)
			{
				child.parent = transform;
				child.SendMessage(DEACTIVATE,SendMessageOptions.DontRequireReceiver);
				child.localScale = devourStunScale; 
			}
		}
	}
	
	void ResetScript ()
	{
		if (isUsed)
		{
			skillPosition.updatePosition	= false; 
			transform.position 				= new Vector3(5000,0,0); 
			isUsed 							= false; 
			
			//DESACTIVATE DEVOUR EFFECT
			foreach (Transform child in devourStun)
			{
					if (child == null)
						continue;
					child.parent = transform;
					child.SendMessage(DEACTIVATE,SendMessageOptions.DontRequireReceiver);
					child.localScale = devourStunScale; 
			}
			
			DeactivateBrain();
			
			transform.position = disposePosition; 
			
			AttributesController attributes = hero.GetComponent<AttributesController>();
			// The cooldown array needs an entry for the current level.
			attributes.SetCooldown(skillIndex,cooldown[skill.indexLevel]);
			
			skill.ResetScriptz();
			
		}
		else
			skill.FailSKill();
	}

}

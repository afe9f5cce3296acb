/*
 * Runs a timed skill on the hero and on allies that share the hero's layer. ActivateSkill starts a
 * clock that Update advances each frame. After 0.25 s, SkillPass1 plays a sound and turns on the
 * self effect. After 0.5 s, SkillPass2 swaps in the effect skin, calls ApplyEffectCurrent and
 * exits the skill state. While the skill is in use, SetTarget records each qualifying transform
 * and pins a pooled pair of effects to its PivotTop. Once buffDuration for the level has also
 * passed, Debuff caps every recorded hero's hp at hpMax, restores the skin and schedules
 * DeactiveBirds, whose ResetScript returns the effects, parks this object and starts the cooldown.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Phoenix flame of hope.
/// </summary>
public class PhoenixFlameOfHope : MonoBehaviour
{
	#region Constants
	private const string ACTIVATE = "Activate";
	private const string DEACTIVATE = "Deactivate";
	private const string MAIN_TEX = "_MainTex";
	private const string DEBUFF = "Debuff";
	#endregion
	
	#region Private members.
	private GameObject hero; // The hero game object.
	private Transform heroTransform;
	private Animation heroAnimation;
	
	
	private AttributesController heroAttributesController;
	/// <summary>
	/// The hero's current skin material, captured in StartMe. Debuff and ResetScript put it back
	/// after SkillPass2 swaps in effectTexture.
	/// </summary>
	private Material standardTexture;
	private SkillPosition skillPosition;
	private SkillTargets skillTargets;
	private Skill skill;
	/// <summary>
	/// Next slot in FXTargets/FX2Targets to hand out. It wraps to 0, so with 3 slots a fourth
	/// target takes slot 0 away from the first.
	/// </summary>
	private int fxIndex;
	/// <summary>
	/// Point (0, -5000, 0) where this object is parked while idle.
	/// </summary>
	private Vector3 disposePosition;
	private Transform myTransform;
	#endregion
	#region Public members.
	public Animation explosion;
	/// <summary>
	/// Both arrays are indexed by skill.indexLevel, so each needs an entry for every level the
	/// skill can reach.
	/// </summary>
	public float[] cooldown, buffDuration;
	/// <summary>
	/// bes started.
	/// </summary>
	public bool bStarted;
	/// <summary>
	/// The effect.
	/// </summary>
	private Transform effect;
	/// <summary>
	/// The effect texture.
	/// </summary>
	public Material[] effectTexture;
	/// <summary>
	/// The heroes list.
	/// </summary>
	private List<Transform> lstHeroes = new List<Transform>();
	/// <summary>
	/// The list of FX targets.
	/// </summary>
	public List<Transform> FXTargets = new List<Transform>(),FX2Targets = new List<Transform>();
	#endregion
	#region Time schedules
	/// <summary>
	/// The parameters of the skill.
	/// </summary>
	private float timeToPass1 = 0.25f;
	/// <summary>
	/// Debuff fires at timeToPass2 plus buffDuration[level]. With a buffDuration of 3, that is 3.5
	/// s after activation.
	/// </summary>
	private float timeToPass2 = 0.5f;
	/// <summary>
	/// pass1 already done?
	/// </summary>
	private bool didPass1, didPass2, didDebuff;
	/// <summary>
	/// True from ActivateSkill until ResetScript. It blocks a second activation and gates
	/// SetTarget, Debuff and DeactiveBirds.
	/// </summary>
	private bool isUsed;
	private int skillIndex = -1;
	/// <summary>
	/// Calculates the time from the begining of the method.
	/// </summary>
	private float timeToSkill;
	/// <summary>
	/// Reused by UnsetTarget and Debuff to hold the hero whose hp is being capped.
	/// </summary>
	private AttributesController affectedAtt;
	#endregion
	
	#region Unity methods
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		// The clock runs only while the skill is in use. Each pass flag makes its step fire once,
		// even though the threshold stays exceeded on later frames.
		if(isUsed)
		{
			timeToSkill += Time.deltaTime;
			if(timeToSkill>timeToPass1 && !didPass1)
				SkillPass1();
			
			if(timeToSkill>timeToPass2 && !didPass2)
				SkillPass2();
			if(timeToSkill>timeToPass2 + buffDuration[skill.indexLevel] && !didDebuff)
				Debuff();
		}
	}
	
	/// <summary>
	/// Caches the Skill, its hero and the child components, and deactivates the pooled FX2 effects
	/// and the self effect. bStarted makes later calls do nothing, and ActivateSkill needs this to
	/// have run because it dereferences skill and hero.
	/// </summary>
	private void StartMe()
	{
		if(bStarted)
		{
			return;
		}
		
		bStarted = true;
		
		foreach(Transform tr in FX2Targets)
		{
			tr.BroadcastMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
		}
		
		skillTargets = GetComponentInChildren<SkillTargets>();
		skillPosition = GetComponentInChildren<SkillPosition>();
		skill = GetComponent<Skill>();
		
		hero = skill.hero;
		heroTransform = hero.transform;
		heroAttributesController = hero.GetComponent<AttributesController>();
		heroAnimation = hero.transform.FindChild("Graphics").GetComponent<Animation>();
		
		// The material is read at this moment, so it is this skin that gets restored later.
		standardTexture = heroAttributesController.skins[heroAttributesController.skinIndex].skinMaterial;
		
		myTransform = transform;
		disposePosition = new Vector3(
			0,
			-5000,
			0);
		
		// The self effect sits under the hero's Graphics rather than under this skill. It stays
		// deactivated until SkillPass1.
		effect = heroTransform.FindChild("Graphics/Rebirth/selfExplosion");
		effect.SendMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
	}
	#endregion
	
	/// <summary>
	/// Activates the skill.
	/// Also treats this skill, since the cool down until the skill can be activated.
	/// </summary>
	/// <param name="indexSkill">Index skill.</param>
	public void ActivateSkill(int indexSkill)
	{
		// Activation is ignored while running or when the index belongs to another skill. Only a
		// matching index marks the SkillController slot as Using.
		if(isUsed) return;
		if(indexSkill!=skill.indexSkill) return;
		hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
		
		isUsed = true;
		
		// Clearing the flags and the clock makes Update replay every pass from zero for this
		// activation.
		didPass1 = false;
		didPass2 = false;
		didDebuff = false;
		timeToSkill = 0f;
		
		skillIndex = indexSkill;
		
		heroAnimation.CrossFade("flameOfHope");
		
		skillIndex = indexSkill;
		skillTargets.SetCanUseSkill(true);
		skillPosition.SetPositions();
		explosion.Play();
	}
	
	#region Skill events
	/// <summary>
	/// Calls when skill at pass1.
	/// </summary>
	public void SkillPass1()
	{
		didPass1 = true;
		
		if(skill.sounds[0]!=null) 
			AudioManager.instance.Play(skillTargets.audio, skill.sounds[0], false);
		
		effect.BroadcastMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Calls when skill at pass2.
	/// </summary>
	private void SkillPass2()
	{
		didPass2 = true;
		
		// The effect material is chosen with the same skinIndex, so effectTexture needs one entry
		// per skin.
		heroAttributesController.skins[heroAttributesController.skinIndex].SwitchMaterial(effectTexture[heroAttributesController.skinIndex]);
		skill.ApplyEffectCurrent();
		// The skill state is exited at 0.5 s, while the effects and recorded targets stay until
		// Debuff and ResetScript.
		skill.exitSkillState = true;
	}
	
	
	#endregion
	/// <summary>
	/// Sets the target of the skill.
	/// </summary>
	/// <param name="targ">Targ.</param>
	public void SetTarget(Transform targ)
	{
		if(!isUsed) return;
		// Accepts only transforms other than the hero that are on the hero's layer and not yet
		// recorded. Repeat calls for the same target do nothing.
		if(targ!=heroTransform && skill.hero.layer == targ.gameObject.layer && !lstHeroes.Contains(targ))
		{
			lstHeroes.Add(targ);
			if(FXTargets.Count > 0)
			{
				Transform trt = targ.GetComponent<AttributesController>().PivotTop;
				
				// Each effect follows its target by being reparented to the target's PivotTop and
				// zeroed. FX2Targets uses the same fxIndex, so it must hold at least as many
				// entries as FXTargets.
				FXTargets[fxIndex].parent = trt;
				FXTargets[fxIndex].localPosition = Vector3.zero;
				FXTargets[fxIndex].LookAt(Camera.main.transform);
				FXTargets[fxIndex].animation.Play();
				
				FX2Targets[fxIndex].parent = trt;
				FX2Targets[fxIndex].localPosition = Vector3.zero;
				FX2Targets[fxIndex].BroadcastMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
				FX2Targets[fxIndex].animation.Play();
				
				fxIndex++;
				if(fxIndex >= FXTargets.Count)
					fxIndex = 0;
			}
		}
	}
	
	#region Target events
	/// <summary>
	/// Unsets the target.
	/// </summary>
	/// <param name="targ">Targ.</param>
	private void UnsetTarget(Transform targ)
	{
		// Returns every effect pinned to this target's PivotTop back under this object,
		// deactivated. It then caps the target's hp and drops it from the list.
		Transform trt = targ.GetComponent<AttributesController>().PivotTop;
		
		foreach(Transform tr in FX2Targets)
		{
			if(tr.parent == trt)
			{
				tr.parent = myTransform;
				tr.localPosition = Vector3.zero;
				tr.BroadcastMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		foreach(Transform tr in FXTargets)
		{
			if(tr.parent == trt)
			{
				tr.parent = myTransform;
				tr.localPosition = Vector3.zero;
				tr.BroadcastMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		affectedAtt = targ.GetComponent<AttributesController>();
		
		// Hp above hpMax is cut to hpMax. The health bar is restarted at hpMax and set to that
		// value so the two match.
		if(affectedAtt.hpCurrent > affectedAtt.hpMax)
		{
			affectedAtt.hpCurrent = affectedAtt.hpMax;
			affectedAtt.healthManager.StartHealth(affectedAtt.hpMax);
			affectedAtt.healthManager.SetHp(affectedAtt.hpCurrent);
		}
		lstHeroes.Remove(targ);
	}
	
	public void Debuff()
	{
		if(!isUsed) return;
		didDebuff = true;
		// Only effects still attached to a target, meaning their parent is not this transform,
		// play the deactivate animation.
		foreach(Transform tr in FX2Targets)
		{
			if(tr.parent != myTransform)
			{
				tr.animation.Play("flame_of_hope_deactive1");
			}
		}
		
		foreach(Transform tr in lstHeroes)
		{
			affectedAtt = tr.GetComponent<AttributesController>();
			
			if(affectedAtt.hpCurrent > affectedAtt.hpMax)
			{
				affectedAtt.hpCurrent = affectedAtt.hpMax;
				affectedAtt.healthManager.StartHealth(affectedAtt.hpMax);
				affectedAtt.healthManager.SetHp(affectedAtt.hpCurrent);
			}
		}
		
		// The list is cleared, but isUsed stays true until DeactiveBirds, so SetTarget can still
		// record targets during the 0.5 s before ResetScript.
		lstHeroes.Clear();
		
		Invoke("DeactiveBirds", 0.5f);
		// The hero's own hp is capped too, but here only the label is refreshed, not the health
		// bar.
		if(heroAttributesController.hpCurrent > heroAttributesController.hpMax)
		{
			heroAttributesController.hpCurrent = heroAttributesController.hpMax;
		}
		heroAttributesController.RefreshHPLabel();
		heroAttributesController.skins[heroAttributesController.skinIndex].SwitchMaterial(standardTexture);
	}
	
	public void DeactiveBirds()
	{
		if(!isUsed) return;
		ResetScript();
	}
	
	/// <summary>
	/// Reset the specified skill.
	/// This method can be call by the skill method or even for the skill controller if the player
	/// already have skill points (<seealso cref="ResetScriptz"/>.
	/// </summary>
	private void ResetScript()
	{
		// In use: return all effects, park the object, restore the skin and start the level's
		// cooldown. Otherwise: only park the object and report FailSKill.
		if(isUsed)
		{
			foreach(Transform tr in FX2Targets)
			{
				if(tr.parent != myTransform)
				{
					tr.parent = myTransform;
					tr.localPosition = Vector3.zero;
					tr.BroadcastMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
				}
			}
			
			foreach(Transform tr in FXTargets)
			{
				if(tr.parent != myTransform)
				{
					tr.parent = myTransform;
					tr.localPosition = Vector3.zero;
					tr.BroadcastMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
				}
			}
			
			transform.localPosition = disposePosition;
			heroAttributesController.RefreshHPLabel();
			
			lstHeroes.Clear();
			
			skillPosition.updatePosition = false;
			myTransform.position = disposePosition;
			heroAttributesController.skins[heroAttributesController.skinIndex].SwitchMaterial(standardTexture);
			effect.BroadcastMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
			
			// The cooldown length comes from cooldown[skill.indexLevel]. It is keyed by the skill
			// index saved in ActivateSkill.
			heroAttributesController.SetCooldown(skillIndex, 
				cooldown[skill.indexLevel]);
			skill.ResetScriptz();
			isUsed = false;
		}
		else
		{
			skillPosition.updatePosition = false;
			myTransform.position = disposePosition;
			skill.FailSKill();
		}
	}
	#endregion
}

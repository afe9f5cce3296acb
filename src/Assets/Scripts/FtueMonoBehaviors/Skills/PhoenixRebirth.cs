/*
 * Runs a timed skill that turns the hero into an egg that later hatches. ActivateSkill makes the
 * hero invincible and kinematic and starts a clock. Update then fires SkillPass1 (sound and self
 * effect) after 0.4 s and SkillPass3 (yellow phoenix, effect skin, egg animation blend) after 1.1
 * s. SkillPass4 follows after 2.5 s, hiding the hero and showing the egg. After buffDuration
 * seconds as an egg, SkillPass5 hatches it with explosions, ApplyEffectCurrent and a camera shake,
 * then schedules SkillPass6 two seconds later; that calls Finished, whose ResetScript restores the
 * hero and starts the cooldown.
 */
using System;
using UnityEngine;

/// <summary>
/// Phoenix rebirth.
/// </summary>
public class PhoenixRebirth : MonoBehaviour
{
	#region Constants
	private const string ACTIVATE = "Activate";
	private const string DEACTIVATE = "Deactivate";
	private const string DEBUFF = "Debuff";
	#endregion
	#region Private members.
	private GameObject hero; // The hero game object.
	
	private Transform heroTransform;
	private Animation heroAnimation;
	
	
	private AttributesController heroAttributesController;
	private Material standardMaterial;
	private SkillPosition skillPosition;
	private SkillTargets skillTargets;
	private int skillIndex = -1;
	private Vector3 disposePosition;
	/// <summary>
	/// Set by ActivateSkill and cleared by ResetScript. Together with isEgg, it gates the hatch
	/// countdown in Update.
	/// </summary>
	private bool didIt;
	/// <summary>
	/// True only from SkillPass4 until the hatch or a reset, while timerCounter counts toward
	/// buffDuration.
	/// </summary>
	private bool isEgg;
	private Skill skill; // Skill.
	private Transform myTransform;
	private Transform yellowPhoenix;
	#endregion
	#region Public members.
	/// <summary>
	/// Indexed by skill.indexLevel in ResetScript, so it needs one entry per level.
	/// </summary>
	public float[] cooldown;
	private Transform effect;
	private SkillEffectManager effectManager;
	/// <summary>
	/// The effect material.
	/// </summary>
	public Material[] effectMaterial;
	private Animation fireUp;
	private Animation explosion1, explosion2, explosion3;
	private Transform rebirthFireBall;
	private Animation rebirthEggHit;
	private GameObject rebirthEgg;
	/// <summary>
	/// Seconds spent as an egg. SkillPass4 zeroes it before setting isEgg, so a leftover value
	/// never shortens the next countdown.
	/// </summary>
	private float timerCounter;
	private float effectFrequency;
	private float effectFrequencyTimer;
	#endregion
	private bool bStarted;
	/// <summary>
	/// Scale and local position of the hero's Graphics transform as of StartMe. SkillPass4,
	/// SkillPass5 and ResetScript write them back.
	/// </summary>
	private Vector3 originalScale;
	private Vector3 originalPosition;
	/// <summary>
	/// Seconds the egg stays before hatching, a single value rather than one per level. With 5, the
	/// hatch comes about 2.5 + 5 = 7.5 s after activation, and Finished about 2 s after that.
	/// </summary>
	public float buffDuration = 5f;
	
	#region Time schedules
	/// <summary>
	/// The parameters of the skill.
	/// </summary>
	private float timeToPass1 = 0.4f;
	/// <summary>
	/// There is no pass 2; the schedule goes from pass 1 straight to pass 3.
	/// </summary>
	private float timeToPass3 = 1.1f;
	private float timeToPass4 = 2.5f;
	/// <summary>
	/// pass1 already done?
	/// </summary>
	private bool didPass1, didPass3, didPass4;
	/// <summary>
	/// Is already using
	/// </summary>
	private bool isUsed;
	/// <summary>
	/// Calculates the time from the begining of the method.
	/// </summary>
	private float timeToSkill;
	#endregion
	#region Unity methods.
	/// <summary>
	/// Inits this instance.
	/// </summary>
	private void StartMe()
	{
		// Runs once. It caches every child transform and animation the passes use, so it must
		// precede ActivateSkill.
		if(bStarted)
		{
			return;
		}
		myTransform = transform;
		bStarted = true;
		disposePosition = new Vector3(
			0,
			-5000,
			0);
		skillTargets = GetComponentInChildren<SkillTargets>();
		skillPosition = GetComponentInChildren<SkillPosition>();
		effectManager = GetComponentInChildren<SkillEffectManager>();
		skill = GetComponent<Skill>();
		
		hero = skill.hero;
		heroTransform = hero.transform;
		
		// Each path is looked up once. If a child is missing, FindChild returns null and the
		// property access that follows throws.
		effect = heroTransform.FindChild("Graphics/Rebirth/selfExplosion");
		effect.SendMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
		
		fireUp = myTransform.FindChild("rebirth_egg/fireeffect").animation;
		
		explosion1 = myTransform.FindChild("TargetsPosition/Explosions/rebirth_explosion1").animation;
		explosion2 = myTransform.FindChild("TargetsPosition/Explosions/rebirth_explosion2").animation;
		explosion3 = myTransform.FindChild("TargetsPosition/Explosions/rebirth_explosion3").animation;
		
		rebirthFireBall = heroTransform.FindChild("Graphics/Rebirth/rebirth_fireball");
		rebirthEggHit = myTransform.FindChild("HitPivot").animation;
		
		rebirthEgg = myTransform.FindChild("rebirth_egg").gameObject;
		yellowPhoenix = heroTransform.FindChild("Graphics/Rebirth/rebirth_yellowphoenix/phoenix/sparckles");
		
		heroAttributesController = hero.GetComponent<AttributesController>();
		heroAnimation = heroTransform.FindChild("Graphics").animation;
		// The saved values come from the Graphics transform before any rebirth animation has
		// played on it.
		originalScale = heroAnimation.transform.localScale;
		originalPosition = heroAnimation.transform.localPosition;
		
		// The hero's current skin material, restored in Finished and ResetScript.
		standardMaterial = heroAttributesController.skins[heroAttributesController.skinIndex].skinMaterial;
		
		rebirthFireBall.SendMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
		
		rebirthEgg.BroadcastMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
		
		effectFrequency = 1;
		effectFrequencyTimer = effectFrequency;
		
		// The egg and the hit pivot start hidden and are turned on only in SkillPass4.
		rebirthEgg.SetActive(false);
		rebirthEggHit.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Activates the skill.
	/// Also treats this skill, since the cool down until the skill can be activated.
	/// </summary>
	/// <param name="indexSkill">Index skill.</param>
	public void ActivateSkill(int indexSkill)
	{
		// Activation is ignored while running or when the index belongs to another skill.
		if(isUsed) return;
		if(indexSkill!=skill.indexSkill) return;
		hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
		
		isUsed = true;
		
		timeToSkill = 0f;
		
		didPass1 = false;
		didPass3 = false;
		didPass4 = false;
		
		effectFrequencyTimer = effectFrequency;
		
		
		skillIndex = indexSkill;
		skillIndex = indexSkill;
		didIt = true;
		skillTargets.SetCanUseSkill(true);
		
		heroAnimation.CrossFade("rebirth");
		// isEgg starts false, so the hatch countdown in Update waits for SkillPass4.
		isEgg = false;
		// Invincibility holds until SkillPass5 hatches the egg or ResetScript runs.
		heroAttributesController.isInvincible = true;
		hero.rigidbody.isKinematic = true;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		if(isUsed)
		{
			timeToSkill += Time.deltaTime;
			if(timeToSkill>timeToPass1 && !didPass1)
				SkillPass1();
			if(timeToSkill>timeToPass3 && !didPass3)
				SkillPass3();
			if(timeToSkill>timeToPass4 && !didPass4)
				SkillPass4();
			
			// The countdown runs only in the egg phase. Clearing isEgg after SkillPass5 makes the
			// hatch happen once per activation.
			if(didIt && isEgg)
			{
				timerCounter+=Time.deltaTime;
				if(timerCounter >= buffDuration)
				{
					timerCounter = 0f;
					
					SkillPass5();
					isEgg = false;
				}
			}
		}
	}
	#endregion
	
	#region Skill events
	/// <summary>
	/// Calls on pass1.
	/// </summary>
	public void SkillPass1()
	{
		didPass1 = true;
		if(skill.sounds[0]!=null) 
			AudioManager.instance.Play(skillTargets.audio, skill.sounds[0], false);
		effect.SendMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Calls on pass3.
	/// </summary>
	public void SkillPass3()
	{
		didPass3 = true;
		if(skill.sounds[2]!=null) 
			AudioManager.instance.Play(skillTargets.audio, skill.sounds[2], false);
		yellowPhoenix.SendMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
		
		// effectMaterial is indexed by skinIndex, so it needs one entry per skin.
		heroAttributesController.skins[heroAttributesController.skinIndex].SwitchMaterial(effectMaterial[heroAttributesController.skinIndex]);
		heroAnimation.CrossFade("idle");
		heroAnimation.Blend("rebirth_to_egg");
	}
	
	/// <summary>
	/// Calls on the pass4.
	/// </summary>
	public void SkillPass4()
	{
		didPass4 = true;
		
		if(skill.sounds[3]!=null) 
			AudioManager.instance.Play(skillTargets.audio, skill.sounds[3], true);
		
		// The hero renderer stays hidden for the whole egg phase. SkillPass5 turns it back on.
		heroAttributesController.ActiveHeroRenderer(false);
		
		effect.SendMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
		
		heroAnimation.transform.localScale = originalScale;
		heroAnimation.transform.localPosition = originalPosition;
		yellowPhoenix.SendMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
		
		timerCounter = 0f;
		rebirthEgg.SetActive(true);
		rebirthEggHit.gameObject.SetActive(true);
		rebirthEggHit.Play();
		rebirthEgg.BroadcastMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
		fireUp.transform.localScale = Vector3.one;
		
		isEgg = true;
		
		// Skill positions are set here, when the egg appears, rather than at activation.
		skillPosition.SetPositions();
	}
	
	/// <summary>
	/// Calls on pass5.
	/// </summary>
	public void SkillPass5()
	{
		// Stops whatever the egg phase was playing on skillTargets.audio before the hatch sound.
		AudioManager.instance.Stop(skillTargets.audio, true);
		if(skill.sounds[4]!=null) 
			AudioManager.instance.Play(skillTargets.audio, skill.sounds[4], false);
		
		fireUp.Play();
		explosion1.Play();
		explosion2.Play();
		explosion3.Play();
		
		// The fireball is placed 0.6 units above its parent's origin before it is activated.
		rebirthFireBall.localPosition = new Vector3(0, 0.6f, 0);
		rebirthFireBall.SendMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
		heroAnimation.Play("idle");
		skill.ApplyEffectCurrent();
		heroAnimation.transform.localScale = originalScale;
		heroAnimation.transform.localPosition = originalPosition;
		
		heroAttributesController.skins[heroAttributesController.skinIndex].SwitchMaterial(effectMaterial[heroAttributesController.skinIndex]);
		heroAttributesController.ActiveHeroRenderer(true);
		
		// Invincibility ends at the hatch, not at Finished.
		heroAttributesController.isInvincible = false;
		rebirthEgg.SetActive(false);
		
		iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("y", 0.5f,"time", 0.3f, "delay", 0.05f));
		
		// Pass 6 comes through Invoke 2 s later, not from the clock in Update.
		Invoke("SkillPass6", 2f);
	}
	
	public void SkillPass6()
	{
		if(skill.sounds[5]!=null) 
			AudioManager.instance.Play(skillTargets.audio, skill.sounds[5], false);
		
		Finished();	
	}
	#endregion
	
	#region Other methods
	/// <summary>
	/// Finished this instance.
	/// </summary>
	private void Finished()
	{
		heroAttributesController.skins[heroAttributesController.skinIndex].SwitchMaterial(standardMaterial);
		hero.rigidbody.isKinematic = false;
		
		// Reading sounds[6] means the sounds array needs at least seven entries.
		if(skill.sounds[6]!=null) 
			AudioManager.instance.Play(skillTargets.audio, skill.sounds[6], false);
		
		skill.exitSkillState = true;
		ResetScript();
	}
	
	/// <summary>
	/// Disables the hit.
	/// </summary>
	private void DisableHit()
	{
		// Hides the hit pivot that SkillPass4 shows.
		rebirthEggHit.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Reset the specified skill.
	/// This method can be call by the skill method or even for the skill controller if the player
	/// already have skill points (<seealso cref="ResetScriptz"/>.
	/// </summary>
	private void ResetScript()
	{
		// In use: stop audio, restore the hero's physics, transform, material and vulnerability,
		// clear the egg state, then start the level's cooldown.
		if(isUsed)
		{
			AudioManager.instance.Stop(skillTargets.audio, true);
			skillPosition.updatePosition = false;
			// The object moves to (5000, 0, 0) here, but myTransform is this same transform and is
			// set to disposePosition below, so this path ends at (0, -5000, 0).
			transform.position = new Vector3(5000, 0, 0);
			heroAttributesController.isInvincible = false;
			
			hero.rigidbody.isKinematic = false;
			heroAnimation.transform.localScale = originalScale;
			heroAnimation.transform.localPosition = originalPosition;
			
			heroAttributesController.skins[heroAttributesController.skinIndex].SwitchMaterial(standardMaterial);
			myTransform.position = disposePosition;
			timerCounter = 0f;
			didIt = false;
			isEgg = false;
			effect.SendMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
			
			rebirthEgg.BroadcastMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
			
			heroAttributesController.SetCooldown(skillIndex, 
				cooldown[skill.indexLevel]);
			skill.ResetScriptz();
			isUsed = false;
		}
		else
		{
			// Not in use: the object is only moved to (5000, 0, 0), not disposePosition, and
			// FailSKill is reported.
			skillPosition.updatePosition = false;
			transform.position = new Vector3(5000, 0, 0);
			skill.FailSKill();
		}
	}
	#endregion
}

/*
 * Runs a timed area skill for the hero. Activation caches the effect's health value, starts the
 * cast animation and sets the cooldown, and Update then drives the skill from accumulated frame
 * time. After 0.1 s SkillPass1 shows the dome effect and enables targeting, and after 1 s
 * SkillPass2 turns off the hand effects. Every second the current effect is applied, and after
 * timeToFinish for the current level Final fades the dome and schedules ResetScript. StartMe must
 * have run before ActivateSkill, because the skill, hero, animation and effect transforms it
 * caches are used without checks.
 */
using System.Collections.Generic;

using UnityEngine;

public class DemonStaticField : MonoBehaviour
{
	private const string ACTIVATE = "Activate";
	private const string DEACTIVATE = "Deactivate";
	private const string FROM = "from";
	private const string TO = "to";
	private const string TIME = "time";
	private const string ON_UPDATE = "onupdate";
	private const string UPDATE_SCALE = "UpdateScale";
	private const string EASY_TYPE = "easytype";
	
	private GameObject hero;
	private bool isUsed;
	private Skill skill;
	private SkillPosition skillPosition;
	private SkillTargets skillTargets;
	
	public TrailRenderer[] trails;
	public Transform FX;
	public float[] timeToFinish;
	private float effectTimer;
	private float timer;
	public float[] cooldown; // cooldown between PlayerSkill
	
	private Vector3 targetPosition;
	private AttributesController heroAttributesController;
	private Transform myTransform;
	private Animation heroAnimation;
	private Vector3 initialScale;
	
	private bool bStarted;
	
	private float timeToSkill;
	private bool didPass1;
	private bool didPass2;
	private bool didFinish;
	private bool activateSoundPlayed;
	
	private Transform bioShock;
	private Transform handFX1;
	private Transform handFX2;
	private int fxIndex;
	
	public SkillEffect effect;
	public float rainMult;
	private float tmpHealth;
	private float tmpHealthRain;
	
	private bool exitingSkill;
	
	private float timeToPass1 = 0.1f;
	private float timeToPass2 = 1f;
	
	private List<Transform> lstHeroes = new List<Transform>();
	private float scallingTime = 0.5f;
	
	/// <summary>
	/// Caches references once; the bStarted guard makes later calls return without repeating the
	/// child lookups.
	/// </summary>
	private void StartMe()
	{
		if (bStarted == true) {
			return;
		}
		
		skillTargets = GetComponentInChildren<SkillTargets>();
		skillPosition = GetComponentInChildren<SkillPosition>();
		skill = GetComponent<Skill>();
		hero = skill.hero;
		heroAttributesController = hero.GetComponent<AttributesController>();
		heroAnimation = hero.transform.FindChild("Graphics").GetComponent<Animation>();
		bioShock = heroAnimation.transform.Find("hit");
		handFX1 = heroAnimation.transform.Find("Eletric DemonPelvis/Eletric DemonSpine1/Eletric DemonSpine2/Eletric DemonSpine3/Eletric DemonRibcage/Eletric DemonLCollarbone/Eletric DemonLUpperarm/Eletric DemonLForearm/Eletric DemonLPalm/skill3_start");
		handFX2 = heroAnimation.transform.Find("Eletric DemonPelvis/Eletric DemonSpine1/Eletric DemonSpine2/Eletric DemonSpine3/Eletric DemonRibcage/Eletric DemonRCollarbone/Eletric DemonRUpperarm/Eletric DemonRForearm/Eletric DemonRPalm/skill3_start");
		
		myTransform = transform;
		
		initialScale = new Vector3(0f, 0f, 0f);
		
		bStarted = true;
	}
	
	/// <summary>
	/// Ignored while a cast is already running or when the index belongs to another skill.
	/// tmpHealth keeps the level's base health value so Update can swap in the rain value and
	/// ResetScript can restore it; for example, a base of 10 with rainMult 1.5 gives 15.
	/// </summary>
	public void ActivateSkill(int indexSkill)
	{
		if(isUsed == true)
			return;
		
		if(indexSkill != skill.indexSkill)
			return;
		
		tmpHealth = effect.effectHealthValue[skill.indexLevel];
		tmpHealthRain = tmpHealth * rainMult;
		
		didFinish = false;
		heroAnimation.wrapMode = WrapMode.Default;
		
		// Resets every dome renderer to grey at half alpha, undoing the fade that Final left at
		// zero, then hides them until SkillPass1.
		foreach(Renderer fx in FX.GetComponentsInChildren<Renderer>())
		{
			fx.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
		}
		
		foreach(Renderer fx in FX.GetComponentsInChildren<Renderer>())
		{
			fx.enabled = false;
		}
		
		timer = 0;
		myTransform.position = new Vector3(5000f, 0f, 0f);
		isUsed = false;
		heroAttributesController.SetCooldown(skill.indexSkill, cooldown[skill.indexLevel]);
		didPass1 = false;
		didPass2 = false;
		activateSoundPlayed = false;
		timeToSkill = 0;
		transform.position = new Vector3(5000f, 0f, 0f);
		
		handFX1.renderer.enabled = true;
		handFX2.renderer.enabled = true;
		
		hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
		
		isUsed = true;
		
		heroAnimation.wrapMode = WrapMode.ClampForever;
		heroAnimation.animation["skill2"].speed = 0.6f;
		heroAnimation.CrossFade("skill2");
		
		// With no delay this call plays sounds[0] once and sets activateSoundPlayed, so the later
		// call from SkillPass1 plays the looping sounds[1] instead.
		Invoke("PlaySound", 0f);
		
		// The dome follows the hero until ResetScript parents it back to this object.
		FX.parent = hero.transform;
		FX.localPosition = new Vector3(0f, 0f, 0f);
		
		targetPosition = skillPosition.tmpLocation;
		targetPosition = new Vector3(targetPosition.x, 0f, targetPosition.z);
	}
	
	/// <summary>
	/// Called once per cast from Update; the Shock at 0.5 s and the sound at 1.8 s are timed from
	/// here.
	/// </summary>
	public void SkillPass1()
	{
		Invoke("Shock", 0.5f);
		
		foreach(Renderer fx in FX.GetComponentsInChildren<Renderer>())
		{
			fx.enabled = true;
		}
		
		FX.BroadcastMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
		FX.animation["dome_start"].speed = 1f;
		FX.animation.Play("dome_start");
		
		skillPosition.SetPositions();
		skillTargets.SetCanUseSkill(true);
		
		didPass1 = true;
		
		Invoke("PlaySound", 1.8f);
	}
	
	void Shock()
	{
		foreach(Renderer fx in bioShock.GetComponentsInChildren<Renderer>())
		{
			fx.enabled = true;
		}
	}
	
	/// <summary>
	/// Does nothing once the skill has been reset. If sounds[0] is null, even the first call skips
	/// straight to the looping sounds[1].
	/// </summary>
	void PlaySound()
	{
		if(!isUsed)
			return;
		
		if(!activateSoundPlayed && skill.sounds[0] != null)
		{
			AudioManager.instance.Play(skill.heroAttributes.soundEffect, skill.sounds[0], false);
			activateSoundPlayed = true;
			return;
		}
		
		if(skill.sounds[1] != null)
		{
			AudioManager.instance.Play(skill.heroAttributes.soundEffect, skill.sounds[1], true);
		}
	}
	
	/// <summary>
	/// Runs only between ActivateSkill and ResetScript. The shared effect value is rewritten on any
	/// frame where it differs, so toggling demonRain mid-cast switches between the rain and base
	/// values.
	/// </summary>
	void Update()
	{
		if(isUsed)
		{
			if(heroAttributesController != null)
			{
				if(heroAttributesController.demonRain)
				{
					if(effect.effectHealthValue[skill.indexLevel] != tmpHealthRain)
						effect.effectHealthValue[skill.indexLevel] = tmpHealthRain;
				}
				else if(effect.effectHealthValue[skill.indexLevel] != tmpHealth)
				{
					effect.effectHealthValue[skill.indexLevel] = tmpHealth;
				}
			}
			
			timeToSkill += Time.deltaTime;
			
			if(timeToSkill > timeToPass1 && didPass1 == false)
			{
				SkillPass1();
			}
			
			if(timeToSkill > timeToPass2 && didPass2 == false)
			{
				SkillPass2();
			}
			
			// Checked before effectTimer is advanced, so a tick fires on the frame after the timer
			// reaches one second, and the timer then restarts from zero.
			if(effectTimer >= 1f)
			{
				effectTimer = 0;
				skill.ApplyEffectCurrent();
			}
			
			// didFinish stops Final from being called again on each later frame before ResetScript
			// runs.
			if(timer > timeToFinish[skill.indexLevel] && didFinish == false)
			{
				didFinish = true;
				Final();
			}
			
			effectTimer += Time.deltaTime;
			timer += Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Ends the hand effects at 1 s; DisableShock runs 1.3 s later, marks the skill state as
	/// exitable and hides the shock effect.
	/// </summary>
	void SkillPass2()
	{
		Invoke("DisableShock", 1.3f);
		
		handFX1.renderer.enabled = false;
		handFX2.renderer.enabled = false;
		
		exitingSkill = true;
		didPass2 = true;
	}
	
	void DisableShock()
	{
		skill.exitSkillState = true;
		
		foreach(Renderer fx in bioShock.GetComponentsInChildren<Renderer>())
		{
			fx.enabled = false;
		}
	}
	
	/// <summary>
	/// Fades the tint alpha from 0.5 to 0 over half a second, and resets half a second after the
	/// fade ends.
	/// </summary>
	void Final()
	{
		iTween.ValueTo(gameObject, iTween.Hash(FROM, 0.5f, TO, 0f, TIME, 0.5f,
												ON_UPDATE, "UpdateAlpha", "easetype", iTween.EaseType.linear));
		Invoke("ResetScript", 1f);
	}
	
	void UpdateAlpha(float newAlpha)
	{
		Color fxColor = new Color(0.5f, 0.5f, 0.5f, newAlpha);
		
		foreach(Renderer fx in FX.GetComponentsInChildren<Renderer>())
		{
			fx.material.SetColor("_TintColor", fxColor);
		}
	}
	
	/// <summary>
	/// Puts back the base health value so the rain multiplier does not persist after the cast. The
	/// looping sound is faded only if the hero's source still holds sounds[1], so a clip started by
	/// something else keeps playing. Without an active cast it only parks the object and reports
	/// failure.
	/// </summary>
	void ResetScript()
	{
		if(isUsed == true)
		{
			effect.effectHealthValue[skill.indexLevel] = tmpHealth;
			
			FX.parent = transform;
			
			foreach(Renderer fx in FX.GetComponentsInChildren<Renderer>())
			{
				fx.enabled = false;
			}
			
			exitingSkill = false;
			myTransform.position = new Vector3(5000f, 0f, 0f);
			
			if(skill.sounds[1] != null && skill.heroAttributes.soundEffect != null &&
				skill.heroAttributes.soundEffect.clip != null &&
				skill.heroAttributes.soundEffect.clip == skill.sounds[1])
			{
				AudioManager.instance.FadeOutSource(skill.heroAttributes.soundEffect);
			}
			
			isUsed = false;
			heroAttributesController.SetCooldown(skill.indexSkill, cooldown[skill.indexLevel]);
			didPass1 = false;
			didPass2 = false;
			timeToSkill = 0;
			skillPosition.updatePosition = false;
			transform.position = new Vector3(5000f, 0f, 0f);
			timer = 0;
			skill.ResetScriptz();
		}
		else
		{
			skillPosition.updatePosition = false;
			transform.position = new Vector3(5000f, 0f, 0f);
			skill.FailSKill();
		}
	}
}

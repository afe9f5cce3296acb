/*
 * Drives a sword skill whose wave travels outward, then slows and widens until it stops, and deals
 * more damage the faster it moves. Update advances a clock started by ActivateSkill. At 0.45 s the
 * trail and sound start, at 0.7 s the wave starts, and at 1.07 s Finished ends the skill state.
 * Every updateTick the wave slows and widens until it reaches minSpeed, and ResetScript runs only
 * after both the 1.07 s mark and the stop have happened. Start reads values cached by StartMe, so
 * StartMe must run first.
 */
using UnityEngine;

public class RedStormCaladbolg : MonoBehaviour {

	private const string ACTIVATE = "Activate";
	private const string DEACTIVATE = "Deactivate";
	
	private GameObject hero;
	private Animation heroAnimation;
	private AttributesController heroAttributesController;
	private Skill skill;
	private SkillPosition skillPosition;
	private SkillTargets skillTargets;
	public float[] cooldown;
	private int skillIndex;

	private Transform myTransform;
	private Vector3 disposePosition;
	
	/* Skill specific properties. */
	private float timeToPass1 = .45f, timeToPass2 = .7f, timeToPass3 = 1.07f;
	private float timeToSkill;
	private bool didPass1, didPass2, didPass3;
	private bool isUsed;	
	private Vector3 originalScale;
	private float originalSpeed;
	private bool isMoving;
	/// <summary>
	/// Interval between slowdown steps, in seconds.
	/// </summary>
	public float updateTick = .1f;
	private float updateTimer;
	/// <summary>
	/// These per-level arrays are indexed by skill.indexLevel.
	/// </summary>
	public float[] scaleFactor;
	public float[] speedFactor;
	public float[] minSpeed;
	public float[] damageMultiplier;
	public float[] constDamage;
	private TrailRenderer trail;
	private GameObject glowWeapon;
	public SkillEffect damageEffect;
	public Transform wave;
	
	private bool bStarted;
	
	void Start()
	{
		// Baseline scale and speed, which ResetScript restores after the slowdown has changed
		// them.
		originalScale = skillPosition.transform.localScale;
		originalSpeed = skill.waveSpeed;
	}
	
	private void StartMe()
	{	
		if ( bStarted ) return;
		
		bStarted = true;	
		
		disposePosition = new Vector3(0f, -5000f, 0f);
		skillTargets = GetComponentInChildren<SkillTargets>();
		skillPosition = GetComponentInChildren<SkillPosition>();
		skillPosition.audio.dopplerLevel = 1f;
		skillPosition.audio.minDistance = 3f;
		skillPosition.audio.maxDistance = 22f;		
		skill = GetComponent<Skill>();
		hero = skill.hero;
		heroAnimation = hero.transform.FindChild("Graphics").GetComponent<Animation>();
		heroAttributesController = hero.GetComponent<AttributesController>();
		myTransform = transform;
		
		isMoving = false;
		
		trail = hero.transform.FindChild("Graphics/root/spine1/spine2/torax/r_cravicle/r_forarm/r_arm/r_hand/joint22/trail_caladbolg").GetComponent<TrailRenderer>();
		glowWeapon = hero.transform.FindChild("Graphics/root/spine1/spine2/torax/r_cravicle/r_forarm/r_arm/r_hand/joint22/caladbolg_fire").gameObject;
	}
	
	public void ActivateSkill(int indexSkill) 
	{	
		if ( isUsed ) return;
		
		if ( indexSkill != skill.indexSkill ) return;
			
		hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;		
		isUsed = true;
		
		timeToSkill = 0f;
		didPass1 = false;
		didPass2 = false;
		didPass3 = false;
		
		skillIndex = indexSkill;
		
		skillTargets.SetCanUseSkill(true);
		skillPosition.SetPositions();
		heroAnimation.CrossFade("caladbolg");
		
		// The large duration keeps the wave alive until the slowdown in Update sets it to 0.
		skill.waveDuration = 1000;
		updateTimer = 0;
		glowWeapon.SendMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
	}
	
	private void SkillPass1()
	{
		if ( skill.sounds[0] != null ) AudioManager.instance.Play(skillTargets.audio, skill.sounds[0]);
		trail.enabled = true;
	}
	
	private void SkillPass2()
	{
		skillPosition.StartWave();
		isMoving = true;
		wave.SendMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
		skill.ApplyEffectCurrent();
	}
	
	private void UpdateAlpha(float newAlpha)
	{
		Color _tintColor = new Color(0.5f, 0.5f, 0.5f, newAlpha);
		wave.renderer.material.SetColor("_TintColor", _tintColor);
	}
	
	void Update()
	{
		if ( isUsed )
		{
			timeToSkill += Time.deltaTime;
			
			if ( timeToSkill >= timeToPass1 && !didPass1 )
			{
				SkillPass1();
				didPass1 = true;
			}
			if ( timeToSkill >= timeToPass2 && !didPass2 )
			{
				SkillPass2();
				didPass2 = true;
			}
			if ( timeToSkill >= timeToPass3 && !didPass3 )
			{
				Finished();
				didPass3 = true;
				// If the wave has already stopped, reset now; otherwise the stop branch below
				// performs the reset.
				if ( !isMoving ) ResetScript();
			}
				
			if ( isMoving )
			{
				updateTimer += Time.deltaTime;
				if ( updateTimer >= updateTick )
				{
					updateTimer = 0;
					skill.waveSpeed *= speedFactor[skill.indexLevel];
					// Alpha falls from 0.5 toward 0 as speed drops to minSpeed. For example, with
					// original speed 10, minSpeed 2 and speedFactor 0.8, one step gives speed 8
					// and alpha (8-2)/(10-2)*0.5 = 0.375.
					UpdateAlpha((skill.waveSpeed - minSpeed[skill.indexLevel]) / (originalSpeed - minSpeed[skill.indexLevel]) * 0.5f);
					// Widens x and z by scaleFactor on each step while y stays unchanged.
					skillPosition.transform.localScale = new Vector3(skillPosition.transform.localScale.x * scaleFactor[skill.indexLevel], skillPosition.transform.localScale.y, skillPosition.transform.localScale.z * scaleFactor[skill.indexLevel]);
					// The wave stops only once speed reaches minSpeed, so with a positive starting
					// speed it needs speedFactor below 1 and minSpeed above 0.
					if ( skill.waveSpeed <= minSpeed[skill.indexLevel] )
					{
						skill.waveDuration = 0;
						isMoving = false;
						if ( didPass3 ) ResetScript();
					}
				}
			}
		}	
	}	
	
	private void SetTarget(Transform target)
	{
		if ( isMoving )
		{
			// Damage is recomputed for each hit from the current speed. For example, speed 8,
			// constDamage 2 and damageMultiplier 3 give a health change of -30, so earlier hits
			// hurt more. The value is written into the shared effect for this level before it is
			// applied.
			damageEffect.effectHealthValue[skill.indexLevel] = -((skill.waveSpeed + constDamage[skill.indexLevel]) * damageMultiplier[skill.indexLevel]);
			damageEffect.ApplyEffectCurrentAgent(target.gameObject);
		}
	}	
	
	private void Finished()
	{
		trail.enabled = false;
		skill.exitSkillState = true;
	}	
	
	private void ResetScript()
	{
		if ( isUsed )
		{
			didPass1 = false;
			didPass2 = false;
			didPass3 = false;
			trail.enabled = false;
			
			myTransform.position = disposePosition;
			glowWeapon.SendMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
			wave.SendMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
			myTransform.position = disposePosition;
			heroAttributesController.SetCooldown(skillIndex, cooldown[skill.indexLevel]);
			
			// Restores the values captured in Start so the next use begins at full speed and
			// original scale.
			skill.waveSpeed = originalSpeed;
			skillPosition.transform.localScale = originalScale;
			
			skill.ResetScriptz();
			isUsed = false;
		}
		else
		{
			skill.FailSKill();
		}
	}
} 

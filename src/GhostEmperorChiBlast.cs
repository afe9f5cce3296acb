/*
 * Casts a projectile skill in which a dragon head effect flies from the hero's head along the
 * hero's facing. ActivateSkill fades an energy sphere in and out on the hero and plays the cast
 * animation. Once 0.7 s have passed, Update starts the dragon's fade, movement and trail and calls
 * SkillPass1, which applies the effect once. SkillPass2 follows after one effect interval, and
 * FinishSkill comes one second later and resets the script. The state field keeps Update's launch
 * step from running more than once per cast.
 */
using UnityEngine;

public class GhostEmperorChiBlast : MonoBehaviour
{
	private const float timeToSkillPass1 = 0.7f;
	enum SkillState {Activation, SkillPass1, SkillPass2, Finished};
	private GameObject hero;
	
	private float timeInSkill;
	private Skill skill;
	private SkillPosition skillPosition;
	private SkillTargets skillTargets;
	
	private bool didEffect;
	public int timesToEffect;
	public float timeEffectInterval;
	public float[] cooldown; // cooldown between PlayerSkill
	
	public Transform dragonHead;
	public Animation energySphere;
	
	private float range;
	
	private Transform myTransform;
	private MeshRenderer[] dragonEffects;
	private TrailRenderer dragonTrail;
	private MeshRenderer[] sphereEffects;
	private ParticleEmitter particlesTrail;
	private Animation heroAnimation;
	
	private Vector3 destinyPosition;
	private Vector3 disposePosition;
	
	private int effectedTimes;
	
	private bool isUsed;
	private Color fxColor;
	
	private bool bStarted;
	
	private SkillState state;
	
	/// <summary>
	/// Replaces the two prefab fields with their own instances, so they must not be instantiated
	/// again. The particle lifetime covers the whole effect window; for example, an interval of 0.5
	/// s and 4 effects gives 2 s. Range is the full depth of the position collider, so an extent of
	/// 3 on z gives 6.
	/// </summary>
	private void StartMe()
	{
		if (bStarted == true) {
			return;
		}
		
		disposePosition = new Vector3(5000f, -5000f, 5000f);
		
		dragonHead = (Transform)Instantiate(dragonHead, new Vector3(0, -5000, 0), Quaternion.identity);
		dragonEffects = dragonHead.GetComponentsInChildren<MeshRenderer>();
		dragonTrail = dragonHead.GetComponentInChildren<TrailRenderer>();
		
		energySphere = (Animation)Instantiate(energySphere, new Vector3(0, -5000, 0), Quaternion.identity);
		sphereEffects = energySphere.GetComponentsInChildren<MeshRenderer>();
		
		particlesTrail = dragonHead.GetComponentInChildren<ParticleEmitter>();
		particlesTrail.maxEnergy = timeEffectInterval * timesToEffect;
		particlesTrail.minEnergy = timeEffectInterval * timesToEffect;
		particlesTrail.emit = false;
		
		skillTargets = GetComponentInChildren<SkillTargets>();
		skillPosition = GetComponentInChildren<SkillPosition>();
		skill = GetComponent<Skill>();
		hero = skill.hero;
		heroAnimation = hero.transform.FindChild("Graphics").GetComponent<Animation>();
		
		myTransform = transform;
		
		range = 2 * skillPosition.collider.bounds.extents.z;
		
		bStarted = true;
	}
	
	public void ActivateSkill (int indexSkill)
	{
		if(isUsed == true)
			return;
		
		if(indexSkill != skill.indexSkill)
			return;
		
		hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
		
		isUsed = true;
		timeInSkill = 0;
		
		skillPosition.SetPositions();
		state = SkillState.Activation;
		effectedTimes = 0;
		
		particlesTrail.emit = false;
		
		// Keeps the dragon invisible until Update fades it in.
		FadeDragon(0);
		
		dragonHead.position = hero.GetComponent<AttributesController>().PivotHead.position;
		dragonHead.BroadcastMessage("Activate", SendMessageOptions.DontRequireReceiver);
		
		energySphere.transform.parent = heroAnimation.transform;
		energySphere.transform.localPosition = Vector3.zero;
		energySphere.Play("skill1_dummy");
		
		heroAnimation.CrossFade("skill1");
		
		// Fixed at activation, so turning the hero afterwards does not change where the dragon
		// flies.
		destinyPosition = dragonHead.position + heroAnimation.transform.forward * range;
		
		// Fades the sphere in over 0.25 s; the second tween waits 0.5 s, then fades it out over
		// 0.5 s.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.25f,
												"onupdate", "FadeSphere", "easetype", iTween.EaseType.linear));
		
		iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0,"delay",0.5f ,"time", 0.5f,
												"onupdate", "FadeSphere", "easetype", iTween.EaseType.linear));
		
		Invoke("PlayAudio", 0.6f);
		
		if (skill.sounds[2] != null)
		{
			AudioManager.instance.Play(skill.heroAttributes.soundEffect,  skill.sounds[2], false);
		}
		
	}
	
	void PlayAudio()
	{
		AudioManager.instance.Play(skill.heroAttributes.soundEffect, skill.sounds[0], false);
	}
	
	/// <summary>
	/// effectedTimes is 1 after the increment, so SkillPass2 runs one timeEffectInterval later.
	/// </summary>
	void SkillPass1()
	{
		state = SkillState.SkillPass1;
		skill.ApplyEffectCurrent();		
		skill.ApplyHealthOverTime();
		effectedTimes++;
		Invoke("SkillPass2", effectedTimes * timeEffectInterval);
	}
	
	void SkillPass2()
	{
		state = SkillState.SkillPass2;
		Invoke("FinishSkill", 1);
	}
	
	/// <summary>
	/// Changes only the alpha and keeps each material's tint colour; fxColor is scratch space
	/// shared with FadeDragon.
	/// </summary>
	void FadeSphere(float alpha)
	{
		
		foreach(MeshRenderer fx in sphereEffects)
		{
			fxColor = fx.material.GetColor("_TintColor");
			fxColor.a = alpha;
			fx.material.SetColor("_TintColor", fxColor);
		}
	}
	
	void FadeDragon(float alpha)
	{
		
		foreach(MeshRenderer fx in dragonEffects)
		{
			fxColor = fx.material.GetColor("_TintColor");
			fxColor.a = alpha;
			fx.material.SetColor("_TintColor", fxColor);
		}
	}
	
	/// <summary>
	/// Turning before moving points the head along its travel direction from the previous spot.
	/// </summary>
	void MoveDragon(Vector3 newPosition)
	{
		dragonHead.LookAt(newPosition);
		dragonHead.position = newPosition;
	}
	
	void FinishSkill()
	{
		state = SkillState.Finished;
		ResetScript();
	}
	
	void StartParticles()
	{
		particlesTrail.emit = true;
	}
	
	void StopParticles()
	{
		particlesTrail.emit = false;
	}
	
	/// <summary>
	/// Only the Activation state is acted on; SkillPass1 changes the state, so this block runs once
	/// per cast.
	/// </summary>
	void Update ()
	{
		if(isUsed)
		{
			timeInSkill += Time.deltaTime;
			
			if(state == SkillState.Activation && timeInSkill >= timeToSkillPass1)
			{	
				skill.exitSkillState = true;
				
				AudioManager.instance.Play(skillPosition.audio, skill.sounds[1], true);
				
				// The dragon fades to 0.5 alpha over 0.25 s and back out from 0.5 s, while it
				// travels to destinyPosition in 0.75 s; particles emit from 0.2 s until the move
				// completes.
				iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.5f, "time", 0.25f,
												"onupdate", "FadeDragon", "easetype", iTween.EaseType.linear));
		
				iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 0,"delay",0.5f ,"time", 0.25f,
												"onupdate", "FadeDragon", "easetype", iTween.EaseType.linear));
				
				iTween.ValueTo(gameObject, iTween.Hash("from", dragonHead.position, "to", destinyPosition,
														"time", 0.75f, "onupdate", "MoveDragon", 
														"oncomplete", "StopParticles",
														"easetype", iTween.EaseType.linear));
				Invoke("StartParticles", 0.2f);
				
				SkillPass1();				
			}
		}
	}
	
	/// <summary>
	/// Parks the dragon and this object at disposePosition, stops the looping sound started in
	/// Update and starts the cooldown. Without an active cast it only reports failure.
	/// </summary>
	void ResetScript()
	{
		if(isUsed == true)
		{	
			timeInSkill = 0;
			myTransform.position = disposePosition;
			dragonHead.position = disposePosition;
			dragonHead.BroadcastMessage("Deactivate", SendMessageOptions.DontRequireReceiver);
			AudioManager.instance.Stop(skillPosition.audio, false, true, 0.8f);
			skill.heroAttributes.SetCooldown(skill.indexSkill, cooldown[skill.indexLevel]);
			particlesTrail.emit = false;
			effectedTimes = 0;
			skill.ResetScriptz();
			isUsed = false;
		}
		else
		{
			skill.FailSKill();
		}
	}
}

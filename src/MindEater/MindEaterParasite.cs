/*
 * Drives a targeted skill. After a short delay the hero fires a homing shot at its current
 * opponent. On impact a parasite model is attached to the opponent's head and the skill effect is
 * applied, and everything resets once the stun duration plus one second has passed. StartMe must
 * run once first to cache the hero's child transforms and park the shot, splash and parasite far
 * away. ActivateSkill starts the timeline, Update moves the shot and the timers, SkillPass1 fires,
 * SkillPass2 attaches on hit, and ResetScript restores everything and sets the cooldown.
 */
using UnityEngine;

public class MindEaterParasite : MonoBehaviour 
{
	const string ACTIVATE = "Activate";
	const string DEACTIVATE = "Deactivate";
	GameObject hero;
	Animation heroAnimation;
	Transform heroTransform;
	AttributesController heroAttributesController;
	Skill skill;
	SkillPosition skillPosition;
	SkillTargets skillTargets;
	public float[] cooldown;
	int skillIndex = -1;
	Vector3 disposePosition;
	Transform target;
	Transform shot;
	public bool didShot = false;
	public float minDistance;
	public SkillEffect skillEffect;
	float effectDuration;
	Transform attackPivot;
	public Transform parasiteParent;
	public Animation parasiteHead;
	public Animation parasite;
	public SkinnedMeshRenderer parasiteRenderer;
	Animation brain;
	Transform splash1;
	Transform splash2;
	Transform pivot;
	Vector3 parasiteOffset;
	float speed = 6f;
	private bool doingDamage;
	float timerDuration;
	float timerTick;
	float effectTick = 1f;
	bool bStarted = false;
	bool isUsed = false;
	float fSkillPassDuration;
	bool bActivateSound;
	float timeSkillPass1 = 0.5f;
	bool didPass1 = false;
	float timeToSkill = 0;
	bool applyDamage = false;
	
	void StartMe()
	{
		if (!bStarted)
		{
			disposePosition 	= new Vector3(0, -5000, 0);
			parasiteOffset 		= new Vector3(0, 0.1f, 0);
			skillTargets 		= GetComponentInChildren<SkillTargets>();
			skillPosition 		= GetComponentInChildren<SkillPosition>();
			skillPosition.audio.dopplerLevel = 1;
			skillPosition.audio.minDistance = 3;
			skillPosition.audio.maxDistance = 22;
			skill 				= GetComponent<Skill>();
			hero 				= skill.hero;
			heroAnimation 		= hero.transform.FindChild("Graphics").GetComponent<Animation>();
			heroTransform 		= hero.transform;
			attackPivot 		= heroTransform.FindChild("Graphics/AttackPivot");
			shot 				= heroTransform.FindChild("Graphics/gosma");
			// Parks the shot at the disposal position until SkillPass1 moves it to the attack
			// pivot.
			shot.position 		= disposePosition;
			heroAttributesController = hero.GetComponent<AttributesController>();
			
			splash1				= heroTransform.FindChild("Graphics/root/parasite_splash");
			splash2				= heroTransform.FindChild("Graphics/splash2");
			splash2.position 	= disposePosition;
			
			parasiteParent			= heroTransform.FindChild("Graphics/parasita");
			parasiteHead			= parasiteParent.GetComponentInChildren<Animation>();
			// The parasite animation is the last child of the head that has an Animation
			// component.
			foreach(Transform child in parasiteHead.transform)
			{
				if (child.GetComponent<Animation>() != null) parasite = child.GetComponent<Animation>();
			}
			parasiteRenderer		= parasite.GetComponentInChildren<SkinnedMeshRenderer>();
			parasiteRenderer.transform.position = disposePosition;
			didShot = false;
			
			bStarted = true;
		}
	}

	public void ActivateSkill(int indexSkill)
	{
		if (isUsed) return;
		// Ignored while the skill is already running or when the index names another skill slot.
		if (indexSkill != skill.indexSkill) return;
		hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
		timeToSkill = 0;
		didPass1 = false;
		isUsed = true;
		skillIndex = indexSkill;

		skillPosition.SetPositions();
		skillTargets.SetCanUseSkill(true);
		splash2.parent = null;
		skillPosition.SetPositions();
		target = null;
		if (skillPosition.myOpponent != null) target = skillPosition.myOpponent.transform;
		// Without an opponent the skill resets at once; because isUsed is already set, the reset
		// still applies the cooldown.
		if (target == null)
		{
			ResetScript();
			return;
		}

		// The reset waits for this per-level stun duration plus one second after impact.
		effectDuration = skillEffect.stunDuration[skill.indexLevel];
		heroTransform.rigidbody.isKinematic = true;
		heroAttributesController.target.transform.position = target.position;
		heroTransform.LookAt(target);
		heroAnimation.Play("parasite");
	}
	
	void SkillPass1()
	{
		heroTransform.LookAt(target);
		splash1.SendMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);		
		shot.parent = null;
		shot.position = attackPivot.position;
		shot.gameObject.SetActive(true);
		shot.SendMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
		didShot = true;
		skill.exitSkillState = true;
		skill.dontResetOnNextExit = true;
		if (skill.sounds[0] != null) AudioManager.instance.Play(skillPosition.audio, skill.sounds[0], false);
	}
	
	void SkillPass2()
	{
		pivot = target.GetComponent<AttributesController>().PivotHead;
		// Reparents the head to the opponent's head pivot so it follows them, 0.1 units above the
		// pivot.
		parasiteHead.transform.parent = pivot;
		parasiteHead.transform.rotation = pivot.rotation;
		parasiteHead.transform.localPosition = parasiteOffset;
		parasiteRenderer.enabled = true;
		parasite.Play("reaver");
		splash2.position = parasiteHead.transform.position;
		splash2.SendMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
		skill.ApplyEffectCurrent();
		applyDamage = true;
	}
	
	public void Update()
	{
		if (isUsed)
		{
			timeToSkill += Time.deltaTime;
			// Fires once, on the first frame at or after 0.5 s.
			if (timeToSkill >= timeSkillPass1 && !didPass1)
			{
				didPass1 = true;
				SkillPass1();
			}
			if (didShot)
			{
				shot.LookAt(target);
				// Moves the shot along its facing at speed units per second, for example 6 × 0.016
				// ≈ 0.1 units in one 60 fps frame.
				shot.Translate(shot.forward * speed * Time.smoothDeltaTime, Space.World);
				// Coming within minDistance counts as a hit; the shot is hidden, and SkillPass2
				// runs only once because didShot is cleared.
				if (Vector3.Distance(shot.position, target.position) <= minDistance) 
				{
					if (skill.sounds[1] != null) AudioManager.instance.Play(skillPosition.audio, skill.sounds[1], false);
					if (skill.sounds[2] != null) AudioManager.instance.Play(target.GetComponent<AttributesController>().soundEffect, skill.sounds[2], true);
					
					didShot = false;
					shot.gameObject.SetActive(false);
					SkillPass2();
				}
			}
			if (applyDamage)
			{
				timerDuration += Time.deltaTime;
				// With a 2 s stun, the reset runs 3 s after the hit.
				if (timerDuration >= effectDuration + 1f)
				{
					timerDuration = 0f;
					applyDamage = false;
					print ("parasite");
					ResetScript();
				}
			}
		}
	}
	
	void ResetScript()
	{
		// A reset while the skill is not in use reports a failed skill.
		if (isUsed)
		{
			// Fades the opponent's audio source only if the skill has a third sound and a target
			// was found.
			if (skill.sounds[2] != null && target != null) AudioManager.instance.FadeOutSource(target.GetComponent<AttributesController>().soundEffect);
			timerDuration = 0;
			timerTick = 0;
			transform.position = disposePosition;
			shot.SendMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
			// Reattaches the head under its original parent before that parent is moved away.
			parasiteHead.transform.parent = parasiteParent;
			parasiteParent.position = disposePosition;
			parasiteRenderer.enabled = false;
			parasite.Stop();
			pivot = null;
			splash2.position = disposePosition;
			heroAttributesController.SetCooldown(skillIndex, cooldown[skill.indexLevel]);
			skill.exitSkillState = true;
			skill.ResetScriptz();
			isUsed = false;
		}
		else skill.FailSKill();
	}
}

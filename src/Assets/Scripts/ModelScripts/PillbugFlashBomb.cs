/*
 * Drives a skill in which the hero lifts a bomb, throws it in an arc to a targeted point and
 * explodes it there. Update advances a clock started by ActivateSkill. At 0.25 s SkillPass1 shows
 * the held bomb and records the target, at 0.5 s SkillPass2 launches the thrown bomb with iTween,
 * and at 1.25 s Finished releases the hero. The throw lands after 0.6 s and calls Explode, which
 * schedules ResetScript one second later, about 2.1 s after activation. StartMe must have cached
 * the hero parts first.
 */
using UnityEngine;

public class PillbugFlashBomb : MonoBehaviour {

	private const string ACTIVATE = "Activate";
	private const string DEACTIVATE = "Deactivate";
	
	private GameObject hero;
	private Animation heroAnimation;
	private Transform heroTransform;
	private AttributesController heroAttributesController;
	private Skill skill;
	private SkillPosition skillPosition;
	private SkillTargets skillTargets;
	public float[] cooldown;
	private int skillIndex = -1;

	private Transform myTransform;
	private Vector3 disposePosition;
	
	/* Skill specific properties. */
	
	private Renderer holdingBomb;
	private Transform flashBomb;
	private float height = 1.4f;
	private float time = 0.6f;
	private Animation explosion;
	private Vector3 targetPosition;
	
	private bool bStarted;
	
	/// <summary>
	/// Seconds after activation for showing the held bomb, throwing it and releasing the hero.
	/// </summary>
	private float timeToPass1 = 0.25f, timeToPass2 = 0.5f, timeToFinish = 1.25f;
	private bool didPass1, didPass2, didFinish;
	private bool isUsed;
	private float timeToSkill;	
		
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
		heroTransform = hero.transform;
		heroAttributesController = hero.GetComponent<AttributesController>();
		myTransform = transform;
		
		
		// holdingBomb stays null for any other hero, so every later use of it repeats this name
		// check.
		if ( heroAttributesController.sName == "Pill Bug" )
			holdingBomb = heroTransform.FindChild("Graphics/PillbugPelvis/PillbugSpine1/PillbugSpine2/PillbugSpine3/PillbugRibcage/PillbugRCollarbone/PillbugRUpperarm/PillbugRForearm/PillbugRPalm/Flash_bomb").renderer;
		
		flashBomb = myTransform.FindChild("FlashBomb_pivot");
		explosion = myTransform.FindChild("TargetsPosition/explosion_pivot/FlashBomb_explosion").animation;
		
		// The thrown bomb stays hidden until SkillPass2 launches it.
		flashBomb.gameObject.SetActive(false);
	}
	
	public void ActivateSkill(int indexSkill) 
	{	
		if ( isUsed ) return;
		
		if ( indexSkill != skill.indexSkill ) return;
			
		hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;		
		isUsed = true;
		
		didPass1 = false;
		didPass2 = false;
		didFinish = false;
		timeToSkill = 0f;
		// Kinematic so physics doesn't move the hero during the throw; Finished turns it back off.
		hero.rigidbody.isKinematic = true;
		
		skillIndex = indexSkill;
		
		skillTargets.SetCanUseSkill(true);
		skillPosition.SetPositions();
		
		if ( heroAttributesController.sName == "Pill Bug" )
		{
			// Plays the throw clip at 1.8x speed so it fits the short pass timings.
			heroAnimation.gameObject.animation["flashbomb"].speed = 1.8f;
			heroAnimation.CrossFade("flashbomb");
		}
	}
	
	public void Update()
	{
		if ( isUsed )
		{
			timeToSkill += Time.deltaTime;
			
			// Each pass sets its own flag, so it runs once per use even though Update checks it
			// every frame.
			if ( timeToSkill > timeToPass1 && !didPass1 ) SkillPass1();
			if ( timeToSkill > timeToPass2 && !didPass2 ) SkillPass2();
			if ( timeToSkill > timeToFinish && !didFinish ) Finished();
		}	
	}	
	
	private void SkillPass1()
	{
		didPass1 = true;
		if ( heroAttributesController.sName == "Pill Bug" )
			holdingBomb.enabled = true;
		// The target is fixed here, a quarter second before the throw, and the bomb lands on this
		// stored point.
		targetPosition = skillPosition.tmpLocation;		
	}
	
	private void SkillPass2()
	{
		didPass2 = true;
		if ( skill.sounds[0] != null ) AudioManager.instance.Play(skillPosition.audio, skill.sounds[0]);	
		if ( heroAttributesController.sName == "Pill Bug" )
			holdingBomb.enabled = false;
		flashBomb.rotation = heroTransform.rotation;
		flashBomb.gameObject.SetActive(true);	
		// The two MoveBy tweens form the vertical arc: up 1.4 over 0.3 s, then down 1.4 starting
		// at 0.27 s, while the ValueTo below moves the bomb sideways.
		iTween.MoveBy(flashBomb.gameObject, iTween.Hash("y", height, "time", time / 2f, "easeType", iTween.EaseType.easeOutCirc));
		iTween.MoveBy(flashBomb.gameObject, iTween.Hash("y", -height, "time", time / 2f, "delay", time / 2f - 0.03f, "easeType", iTween.EaseType.easeInSine));
		// The tween runs on the bomb, but its update and completion callbacks go to this object's
		// UpdatePosition and Explode.
		iTween.ValueTo(flashBomb.gameObject, iTween.Hash("from", hero.transform.position, "to", targetPosition, "time", time, "onupdate", "UpdatePosition", "onupdatetarget", gameObject, "oncomplete", "Explode", "oncompletetarget", gameObject, "easeType", iTween.EaseType.linear));
	}
	
	private void UpdatePosition(Vector3 newPosition)
	{
		// Only x and z come from the horizontal tween; y is kept so the MoveBy arc isn't
		// overwritten.
		flashBomb.position = new Vector3(newPosition.x, flashBomb.position.y, newPosition.z);
	}
	
	private void Explode()
	{
		if ( skill.sounds[1] != null ) AudioManager.instance.Play(skillPosition.audio, skill.sounds[1]);	
		flashBomb.gameObject.SetActive(false);
		explosion.Play();
		explosion.BroadcastMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
		skill.ApplyEffectCurrent();
		// Leaves the explosion playing for one second before cleanup.
		Invoke("ResetScript", 1f);
	}	
	
	private void Finished()
	{
		didFinish = true;
		hero.rigidbody.isKinematic = false;
		skill.exitSkillState = true;
	}	
	
	private void ResetScript()
	{
		// Outside a use, a reset reports failure to the Skill instead of clearing state.
		if ( isUsed )
		{
			explosion.Stop();
			explosion.BroadcastMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
			myTransform.position = disposePosition;
			if ( heroAttributesController.sName == "Pill Bug" )
				holdingBomb.enabled = false;
			// The cooldown length is chosen by the current skill level.
			heroAttributesController.SetCooldown(skillIndex, cooldown[skill.indexLevel]);
			skill.ResetScriptz();
			isUsed = false;
		}
		else
		{
			skill.FailSKill();
		}
	}
} 

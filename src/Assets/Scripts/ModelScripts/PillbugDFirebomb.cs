/*
 * Drives a timed skill in which the hero rolls into a ball, chases a moving wave, explodes where
 * it stops and hops back to its starting point. ActivateSkill arms the skill and starts a clock
 * that Update advances each frame. SkillPass1 fires at 0.5 s, and the chase runs until the wave
 * ends. MovePillBugBack then tweens the hero home with iTween, and its completion callback
 * FinishSkill restarts the clock for the exit phase, where Finished releases the hero and
 * ResetScript restores the visuals and starts the cooldown. StartMe must have cached the hero
 * parts before ActivateSkill runs.
 */
using UnityEngine;

public class PillbugDFirebomb : MonoBehaviour {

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
	/// <summary>
	/// Stays -1 until the first activation; ResetScript uses it as the cooldown slot.
	/// </summary>
	private int skillIndex = -1;

	private Transform myTransform;
	/// <summary>
	/// Far-away spot (y = -5000) where the skill object is parked after each use.
	/// </summary>
	private Vector3 disposePosition;
	public SkillEffect[] skillEffectManager;
	
	/* Skill specific properties. */
		
	private Collider heroCollider;
	private Transform ultimatePivot;
	private Renderer ballTrail;
	private Renderer yellowBall;
	private Animation arcBall;
	/// <summary>
	/// Captured once so ResetScript can put the arc ball back to its starting scale.
	/// </summary>
	private Vector3 arcBallOriginalScale;
	private Vector3 target;
	private bool isChasing;
	private Vector3 initialPosition;
	/// <summary>
	/// Peak of the hop back in world units, and the total duration of the return tween in seconds.
	/// </summary>
	private float height = 1.4f;
	private float time = 0.6f;
	private Transform explosionSpriteSheet;
	private TrailRenderer trail;
	/// <summary>
	/// Only the x scale is stored, and ResetScript writes it back to all three axes.
	/// </summary>
	private float positionOriginalScale;
	public float explosionArea = 4;
	
	private bool bStarted;
	
	/// <summary>
	/// Both thresholds run on the same timeToSkill clock, but pass 2 is only checked after
	/// FinishSkill has reset that clock to zero, so Finished runs 0.4 s after the hero lands.
	/// </summary>
	private float timeToPass1 = 0.5f;
	private float timeToPass2 = 0.4f;
	private float timeToSkill;
	private bool didPass1, didPass2, didChase;
	private bool movedBack;
	
	private bool isUsed;
	private bool didFinished;
		
	private void StartMe()
	{	
		// Repeated calls keep the references cached by the first call.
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
		heroAnimation["UltimateBall"].speed = 1.5f;
		heroAttributesController = hero.GetComponent<AttributesController>();
		myTransform = transform;
				
		heroCollider = hero.GetComponent<Collider>();
		ultimatePivot = heroTransform.FindChild("Graphics/ultimate_ball");
		yellowBall = heroTransform.FindChild("Graphics/ultimate_ball/Pillbug_UltimateBall").renderer;
		ballTrail = heroTransform.FindChild("Graphics/ultimate_ball/Ultimate_BallTrail").renderer;
		arcBall = heroTransform.FindChild("Graphics/ultimate_ball/Plane001").animation;
		explosionSpriteSheet = heroTransform.FindChild("Graphics/ultimate_ball/explosion");
		trail = heroTransform.FindChild("Graphics/pillbug_trail").GetComponent<TrailRenderer>();
		// The trail and ball visuals start hidden and are shown only during the skill's own
		// phases.
		trail.enabled = false;
		
		arcBallOriginalScale = arcBall.transform.localScale;
		
		yellowBall.enabled = false;		
		ballTrail.enabled = false;		
		arcBall.renderer.enabled = false;
		positionOriginalScale = skillPosition.transform.localScale.x;	
	}
	
	public void ActivateSkill(int indexSkill) 
	{	
		// A second activation while the skill is running is ignored, and so is an index that
		// belongs to another skill.
		if ( isUsed ) return;
		
		if ( indexSkill != skill.indexSkill ) return;
			
		hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;		
		isUsed = true;
		
		// Phase flags are cleared here as well as in ResetScript, so every activation starts from
		// a clean timeline.
		timeToSkill = 0f;
		didPass1 = false;
		didPass2 = false;
		didChase = false;
		movedBack = false;
		didFinished = false;
		// Kinematic so physics doesn't move the hero while the script writes its position directly
		// during the chase and the return.
		hero.rigidbody.isKinematic = true;
		
		// The return tween in MovePillBugBack brings the hero back to this point.
		initialPosition = heroTransform.position;
		
		skillIndex = indexSkill;
		
		skillTargets.SetCanUseSkill(true);
		skillPosition.SetPositions();
		heroAnimation.CrossFade("ultimatein");
	}
	
	private void SkillPass1()
	{
		if ( skill.sounds[0] != null ) AudioManager.instance.Play(skillPosition.audio, skill.sounds[0], true);
		skillPosition.StartWave();
		isChasing = true;
		heroCollider.enabled = false;
		// The target is read once, when the chase starts, and is then used for LookAt and for the
		// arrival check.
		target = skillPosition.tmpLocation;
		heroAnimation.CrossFade("UltimateBall");
		yellowBall.enabled = true;
		ballTrail.enabled = true;
		arcBall.renderer.enabled = true;
		// Fades the tint alpha of the ball visuals from 0 to 0.5 over 0.2 s through UpdateAlpha.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", .5f, "time", .2f, "onupdate", "UpdateAlpha", "easetype", iTween.EaseType.linear));
	}
	
	void Update()
	{
		if ( isUsed )
		{
			timeToSkill += Time.deltaTime;
			
			// didPass1 stays true until ResetScript, so the clock reset in FinishSkill doesn't
			// fire this pass again.
			if ( timeToSkill >= timeToPass1 && !didPass1 )
			{
				didPass1 = true;
				SkillPass1();
			}
			// Exit phase: FinishSkill sets movedBack and zeroes the clock, so Finished runs 0.4 s
			// after landing and ResetScript runs 1.4 s after landing.
			if ( movedBack )
			{
				if ( timeToSkill >= timeToPass2 && !didPass2 ) 
				{
					didPass2 = true;
					Finished();
				}
				if ( timeToSkill >= timeToPass2 + 1f && !didFinished )
				{
					didFinished = true;
					ResetScript();
				}
			}
			
			if ( isChasing )
			{
				// The chase ends when the hero is within waveMinDistance of the captured target or
				// when the wave has already stopped, whichever happens first.
				if ( Vector3.Distance(heroTransform.position, target) <= skill.waveMinDistance || !skillPosition.isWaveMoving  )
				{
					AudioManager.instance.Stop(skillPosition.audio, true);
					if ( skill.sounds[1] != null ) AudioManager.instance.Play(skillPosition.audio, skill.sounds[1]);	
					if ( skill.sounds[2] != null ) AudioManager.instance.Play(heroAttributesController.soundEffect, skill.sounds[2]);
					skillPosition.transform.localScale = new Vector3(explosionArea, explosionArea, explosionArea);
					skillEffectManager[1].ApplyEffectCurrent();
					// Reparenting the ball pivot to the skill position leaves the explosion at the
					// impact point while the hero hops away; FinishSkill reparents it back.
					ultimatePivot.parent = skillPosition.transform;
					trail.enabled = true;
					arcBall.Play();	
					explosionSpriteSheet.SendMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
					skillPosition.StopWave();
					// isChasing is cleared before the return starts, so this branch runs once per
					// use.
					isChasing = false;
					MovePillBugBack();
					didChase = true;
				}
				else
				{
					heroTransform.LookAt(target);
					// While chasing, the hero is snapped to the wave carrier each frame and turned
					// to face the target.
					heroTransform.position = skillPosition.myParent.position;
				}
			}
		}	
	}	
	
	public void SetTarget(Transform targ)
	{
		// Hits reported outside the chase are ignored, so only targets touched while rolling
		// receive the first effect.
		if ( isChasing ) skillEffectManager[0].ApplyEffectCurrentAgent(targ.gameObject);
	}
	
	private void MovePillBugBack()
	{	
		yellowBall.enabled = false;
		ballTrail.enabled = false;
		
		// The hop moves only the Graphics child: up 1.4 over 0.3 s, then down 1.4 starting at 0.27
		// s, overlapping by 0.03 s, while the root is tweened separately below.
		iTween.MoveBy(heroAnimation.gameObject, iTween.Hash("y", height, "time", time / 2f, "easeType", iTween.EaseType.easeOutCirc));
		iTween.MoveBy(heroAnimation.gameObject, iTween.Hash("y", -height, "time", time / 2f, "delay", time / 2f - 0.03f, "easeType", iTween.EaseType.easeInSine));
		 
		// A linear 0.6 s tween from the impact point back to initialPosition; each step goes
		// through UpdatePosition, and completion calls FinishSkill.
		iTween.ValueTo(gameObject, iTween.Hash("from", heroTransform.position, "to", initialPosition, "time", time, "onupdate", "UpdatePosition", "onupdatetarget", gameObject, "oncomplete", "FinishSkill", "oncompletetarget", gameObject, "easeType", iTween.EaseType.linear));		
		iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("y", .5f, "time", .3f));
	}
	
	private void UpdatePosition(Vector3 newPosition)
	{
		heroTransform.position = newPosition;
	}
	
	private void FinishSkill()
	{
		// Ignores a completion callback that arrives after the skill has already been reset.
		if ( !isUsed ) return;
		ultimatePivot.parent = heroAnimation.transform;
		arcBall.renderer.enabled = false;
		heroCollider.enabled = true;
		movedBack = true;
		timeToSkill = 0f;
		heroAnimation.Play("ultimateout");
	}
	
	private void UpdateAlpha(float newAlpha)
	{
		// A grey tint where only the alpha varies, shared by the trail, ball and arc materials.
		Color _tintColor = new Color(0.5f, 0.5f, 0.5f, newAlpha);
		ballTrail.renderer.material.SetColor("_TintColor", _tintColor);
		yellowBall.renderer.material.SetColor("_TintColor", _tintColor);
		arcBall.renderer.material.SetColor("_TintColor", _tintColor);
	}
	
	private void Finished()
	{
		hero.rigidbody.isKinematic = false;
		trail.enabled = false;
		explosionSpriteSheet.SendMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
		skill.exitSkillState = true;
	}	
	
	private void ResetScript()
	{
		// Outside a use, a reset reports failure to the Skill instead of clearing state.
		if ( isUsed )
		{
			didPass1 = false;
			didPass2 = false;
			didChase = false;
			movedBack = false;
			trail.enabled = false;
			timeToSkill = 0f;
			hero.rigidbody.isKinematic = false;
			arcBall.renderer.enabled = false;
			heroCollider.enabled = true;
			yellowBall.enabled = false;		
			ballTrail.enabled = false;
			explosionSpriteSheet.SendMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
			myTransform.position = disposePosition;							
			skillPosition.transform.localScale = new Vector3(positionOriginalScale, positionOriginalScale, positionOriginalScale);
			AudioManager.instance.Stop(skillPosition.audio, true);
			arcBall.transform.localScale = arcBallOriginalScale;
			
			myTransform.position = disposePosition;
			// The cooldown length is chosen by the current skill level, so cooldown needs an entry
			// for each level.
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

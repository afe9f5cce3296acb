/*
 * Runs a thrown hornet-nest area skill, driven by a per-frame timer. StartMe caches the hero and
 * helper components and builds a pool of hornet instances. ActivateSkill marks the skill in use,
 * turns the hero toward the chosen location and starts its animation. Update plays the cast sound
 * and launches the nest with iTween; the tween's completion callback, SkillPass2, attaches one
 * hornet to each enemy found and applies the health-over-time and the buff. Once effectDuration
 * has passed, Update fades the looping target sounds, and ResetScript parks every object, sets the
 * cooldown and clears isUsed, which gates every stage.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoultakerHornetNest : MonoBehaviour
{		
	private const string ACTIVATE		= "Activate";
	private const string DEACTIVATE		= "Deactivate";
	private const string ON_UPDATE		= "onupdate";
	private const string ON_COMPLETE	= "oncomplete";
	private const string UPDATE_POSITION= "UpdatePosition";
	private const string SKILL_PASS_2	= "SkillPass2";
	private const string TIME			= "time";
	private const string DELAY			= "delay";
	private const string EASE_TYPE		= "easeType";
	private const string FROM			= "from";
	private const string TO				= "to";
	private GameObject hero;
	private Animation heroAnimation;
	private Transform heroTransform;
	private Skill 		skill;
	private int 		skillIndex 	= -1;
	private SkillPosition skillPosition;
	private SkillTargets skillTargets;
	public float[] cooldown;
	private Transform attackPivot;
	
	/// <summary>
	/// Parking point far below the scene for the pooled hornets, the nest and its pivot whenever
	/// they are not in play.
	/// </summary>
	private Vector3 disposePosition;
	private Vector3 target;
	public Transform hornetNestPivot;
	public Transform hornetNest;
	public List<Transform> hornets = new List<Transform>();
	public Transform explosionFX;
	public float effectDuration;
	private float durationTimer;

	/// <summary>
	/// Sets the pool size. StartMe keeps the first list entry and adds maximumHornets - 1 clones,
	/// so one entry set in the inspector and the default of 8 give 8 hornets. That count also caps
	/// how many enemies SkillPass2 can mark.
	/// </summary>
	public int maximumHornets = 8;
	private float hornetHeight 		= 1.4f;
	private float movementTime 		= .6f;
	private bool bStarted;
	private bool isUsed;

	private float fSkillPassDuration;
	private SkillPass currentPass;
	private bool bActivateSound;
	public bool applyDamage;
	private float timerEffect;


	private enum SkillPass
	{
		Activated,
		SkillPass1,
		SkillPass2,
	}
	
	private List<GameObject> affectedTargets = new List<GameObject>();
	
	[SerializeField] private float timeActivated	= .35f;
	[SerializeField] private float timeSkillPass1	= .5f;
	[SerializeField] private float timeSkillPass2	= .5f;
	[SerializeField] private float timerTick	= 1f;

	/// <summary>
	/// Its body runs once, guarded by bStarted. Every other method reads the references it caches,
	/// so it has to run before ActivateSkill.
	/// </summary>
	private void StartMe()
	{
		if( !bStarted )
		{						
			bStarted = true;
			disposePosition = new Vector3( 0, -5000, 0 );
			skillTargets	= GetComponentInChildren<SkillTargets>() as SkillTargets;
			skillPosition	= GetComponentInChildren<SkillPosition>() as SkillPosition;
			skillPosition.audio.dopplerLevel = 1;
			skillPosition.audio.minDistance = 3;
			skillPosition.audio.maxDistance = 22;
			
			skill 			= GetComponent<Skill>();
			hero			= skill.hero;
			heroAnimation	= hero.transform.FindChild("Graphics").GetComponent<Animation>();
			heroTransform	= hero.transform;
			attackPivot		= heroTransform.FindChild( "Graphics/AttackPivot" );
			
			// The first entry is replaced by a live instance and activated before cloning, so the
			// extra hornets are copies of that instance and not of the original list entry.
			hornets[0] = (Transform)Instantiate( hornets[0], disposePosition, Quaternion.identity );
			hornets[0].BroadcastMessage( ACTIVATE, SendMessageOptions.DontRequireReceiver );
			
			for( int i = 1; i < maximumHornets; i++ )
			{
				hornets.Add( (Transform)Instantiate( hornets[0], disposePosition, Quaternion.identity ) );
			}
			
		}
	}

	private void ActivateSkill( int indexSkill )
	{	
		if( isUsed )
		{
			return;
		}

		fSkillPassDuration										= 0;
		currentPass 											= SkillPass.Activated;
		hero.GetComponent<SkillController>().skillState[indexSkill] 	= SkillController.state.Using;
		isUsed															= true;
		
		skillPosition.SetPositions();
		skillTargets.SetCanUseSkill( true );
		heroTransform.rigidbody.isKinematic = true;
		heroTransform.LookAt( skillPosition.tmpLocation );
		heroAnimation.CrossFade( "hornet nest" );
		
	}
	
	private void Update()
	{
		if( isUsed )
		{			
			fSkillPassDuration += Time.deltaTime;
			if ( currentPass == SkillPass.Activated )
			{
				// With the defaults the sound plays at 0.35 s and the launch follows at 0.5 s.
				// bActivateSound limits the sound to one play per use and is cleared in
				// ResetScript.
				if ( fSkillPassDuration >= timeActivated && !bActivateSound ) 
				{
					bActivateSound = true;
					PlaySound();
				}
				if ( fSkillPassDuration >= timeSkillPass1 )
				{
					SkillPass1();
				}
			}
			
			if( applyDamage )
			{
				// The damage window starts only once SkillPass2 sets applyDamage, so
				// effectDuration is measured from the hit, not from activation.
				durationTimer	+= Time.deltaTime;
				timerEffect		+= Time.deltaTime;
				if( durationTimer >= effectDuration )
				{
					for( int i = 0; i < affectedTargets.Count; i++ )
					{
						// Fades only sources still playing this skill's hornet clip, leaving a
						// target's source alone if it now plays something else.
						if ( ( skill.sounds[2] != null ) &&
							( affectedTargets[i].GetComponent<AttributesController>().soundEffect != null ) &&
							( affectedTargets[i].GetComponent<AttributesController>().soundEffect.clip == skill.sounds[2] ) )
						{
							AudioManager.instance.FadeOutSource( affectedTargets[i].GetComponent<AttributesController>().soundEffect );
						}
					}
					applyDamage = false;
					ResetScript();
				}
			}
		}
	}
	
	private void PlaySound()
	{
		if ( skill.sounds[0] != null )
		{
			AudioManager.instance.Play( skillPosition.audio, skill.sounds[0] );
		}
	}
	
	private void SkillPass1()
	{
		fSkillPassDuration		= 0;
		currentPass 			= SkillPass.SkillPass1;
		
		hornetNest.localPosition= Vector3.zero;
		target					= skillPosition.tmpLocation;
		
		// The rise and the fall each take half of movementTime, and the fall starts 0.03 s early.
		// With 0.6 s the rise runs from 0 to 0.3 s and the fall from 0.27 to 0.57 s, just inside
		// the 0.6 s ValueTo.
		iTween.MoveBy( hornetNest.gameObject, iTween.Hash( "y", hornetHeight, TIME, movementTime / 2, EASE_TYPE, iTween.EaseType.easeOutQuad ) );
		iTween.MoveBy( hornetNest.gameObject, iTween.Hash( "y", -hornetHeight, TIME, movementTime / 2, DELAY, ( movementTime / 2 ) - .03f, EASE_TYPE, iTween.EaseType.easeInOutQuad ) );
		// iTween sends each interpolated position to UpdatePosition, which moves hornetNestPivot,
		// and calls SkillPass2 by name when the travel ends.
		iTween.ValueTo( gameObject, iTween.Hash( FROM, attackPivot.position, TO, target, TIME, movementTime,  ON_UPDATE, UPDATE_POSITION, ON_COMPLETE, SKILL_PASS_2, EASE_TYPE, iTween.EaseType.easeInOutQuad ) );
	}
	
	private void SkillPass2()
	{
		if( !isUsed )
		{
			return;
		}

		fSkillPassDuration		= 0;
		currentPass 			= SkillPass.SkillPass2;
		skill.exitSkillState	= true;
		
		if ( skill.sounds[1] != null )
		{
			AudioManager.instance.Play( skillPosition.audio, skill.sounds[1] );
		}

		// Enemies beyond the hornet pool are skipped: with 10 enemies and 8 hornets, only the
		// first 8 become affected targets, each carrying the hornet at the same index.
		for( int i = 0; i < skillTargets.GetEnemyTargets( hero.layer ).Count; i++ )
		{
			if( i < hornets.Count )
			{
				affectedTargets.Add( skillTargets.GetEnemyTargets( hero.layer )[i] );
				if ( skill.sounds[2] != null )
				{
					AudioManager.instance.Play( affectedTargets[i].GetComponent<AttributesController>().soundEffect, skill.sounds[2], true );
				}
				hornets[i].parent			= affectedTargets[i].transform;
				hornets[i].localPosition	= Vector3.zero;
				hornets[i].eulerAngles		= Vector3.zero;
			}
		}
		
		applyDamage				= true;
		skill.ApplyHealthOverTime();
		
		skill.ApplyEffectBuff();
		explosionFX.SendMessage( ACTIVATE, SendMessageOptions.DontRequireReceiver );
		hornetNestPivot.position= disposePosition;
		hornetNest.position		= disposePosition;
	}

	private void UpdatePosition( Vector3 newPosition )
	{
		hornetNestPivot.position = newPosition;
	}
	
	private void ResetScript()
	{
		if( isUsed )
		{
			bActivateSound = false;
			AttributesController heroAttributesController = hero.GetComponent<AttributesController>();
			heroAttributesController.SetCooldown( skill.indexSkill, cooldown[ skill.indexLevel ] );
			durationTimer		= 0;
			timerEffect		= 0;
			for( int i = 0; i < affectedTargets.Count; i++ )
			{
				if ( (skill.sounds[2] != null) &&
					(affectedTargets[i].GetComponent<AttributesController>().soundEffect != null) &&
					(affectedTargets[i].GetComponent<AttributesController>().soundEffect.clip == skill.sounds[2]) )
				{
					AudioManager.instance.Stop( affectedTargets[i].GetComponent<AttributesController>().soundEffect, true );
				}
			}
			affectedTargets.Clear();
			foreach( Transform fTransform in hornets )
			{
				fTransform.parent	= null;
				fTransform.position	= disposePosition;
			}
			// Stopping the tweens on both objects keeps an unfinished launch from moving the
			// parked pivot again or firing SkillPass2.
			iTween.Stop( gameObject );
			iTween.Stop( hornetNest.gameObject );
			hornetNestPivot.position	= disposePosition;
			skill.ResetScriptz();
			isUsed				= false;
		}
		else
		{
			skill.FailSKill();
		}
	}
}

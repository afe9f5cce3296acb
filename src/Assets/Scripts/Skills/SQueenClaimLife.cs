/*
 * Plays a life-draining area skill timed by two clocks. ActivateSkill starts the claimlife
 * animation. After timeSkillPass2, Update runs SkillPass2, which plays the sound, fades the effect
 * tint in, shows both hero effects and enables SkillTargets. SetTarget records each qualifying
 * enemy and hangs one of the FXTargets objects on it. The second clock, timeToSkill, triggers
 * three more steps: SkillPass3 at timeToEffect applies the effect to the gathered targets and the
 * hero, SkillPass4 at timeToFinish fades the tint out, and SkillPass5 one second later resets
 * everything and sets the cooldown.
 */
using UnityEngine;
using System.Collections.Generic;

public class SQueenClaimLife : MonoBehaviour {

	private GameObject 	hero;
	private float 		timeToSkill;
	private bool 		isUsed;
	private Skill 		skill;
	private int 		skillIndex = -1;
	private SkillPosition skillPosition;
	private SkillTargets skillTargets;
	private bool didEffect;
	private bool didEffect2;
	private bool didPass5;
	
	private GameObject explosion;
	private GameObject explosion2;
	public float timeToFinish;
	public float timeToEffect;
	public float[] cooldown;
	public List<Transform> FXTargets = new List<Transform>();
	
	private Vector3 targetPosition;
	private AttributesController heroAttributesController;
	private List<Transform> affectedTargets = new List<Transform>();

	private Transform 	myTransform;
	private Animation 	heroAnimation;
	private TrailRenderer[] trailRenderer;
	private int fxIndex;
	private bool bStarted;
	private float fSkillPassDuration;
	[SerializeField] private float timeSkillPass2 = .33f;
	private SkillPass currentPass;
	private bool bActivateSound;

	private enum SkillPass
	{
		Activated,
		SkillPass2,
		SkillPass3,
		SkillPass5
	}
	
	private void StartMe()
	{
		if( bStarted )
		{
			return;
		}
		
		bStarted = true;
		skillTargets = GetComponentInChildren<SkillTargets>() as SkillTargets;
		skillPosition = GetComponentInChildren<SkillPosition>() as SkillPosition;
		skillPosition.audio.dopplerLevel = 1;
		skillPosition.audio.minDistance = 3;
		skillPosition.audio.maxDistance = 22;
		skill 				= GetComponent<Skill>();
		hero 				= skill.hero;
		
		heroAttributesController	= hero.GetComponent<AttributesController>();
		
		heroAnimation 		= hero.transform.FindChild("Graphics").GetComponent<Animation>();
		explosion 			= hero.transform.FindChild("Graphics/claimlife_ball").gameObject;
		explosion2 			= hero.transform.FindChild("Graphics/claimlife_in").gameObject;

		myTransform 	= transform;
		
		didEffect 		= false;
		didEffect2 		= false;
		didPass5 		= false;
	}
	
	public void ActivateSkill( int indexSkill )
	{		
		if( isUsed )
		{
			return;
		}
		
		if( indexSkill != skill.indexSkill )
		{
			return;
		}
		
		hero.GetComponent<SkillController>().skillState[indexSkill] 	= SkillController.state.Using;
		fSkillPassDuration 												= 0;
		currentPass 													= SkillPass.Activated;
		skillIndex 														= indexSkill;
		isUsed															= true;
		
		heroAnimation.gameObject.animation["claimlife"].speed = 1;
		heroAnimation.CrossFade( "claimlife" );
	}
	
	/// <summary>
	/// Returns without effect when the hero is gone.
	/// </summary>
	public void SkillPass2()
	{
		if ( hero == null )
		{
			return;
		}
		
		fSkillPassDuration	= 0;
		currentPass 		= SkillPass.SkillPass2;
		if ( skill.sounds[0] != null )
		{
			AudioManager.instance.Play( heroAttributesController.soundEffect, skill.sounds[0] );
		}
		targetPosition = skillPosition.tmpLocation;
		targetPosition = new Vector3 ( targetPosition.x, 0, targetPosition.z );
		// Fades the tint alpha from 0 to 0.5 over 0.5 s; iTween passes each value to UpdateAlpha
		// by name.
		iTween.ValueTo( gameObject, iTween.Hash( "from", 0f, "to", .5f, "time", .5f,  "onupdate", "UpdateAlpha", "easetype", iTween.EaseType.easeInOutQuad ) );
		explosion.renderer.enabled = true;
		explosion.SendMessage( "Activate" );
		
		explosion2.renderer.enabled = true;
		explosion2.SendMessage( "Activate" );
		
		skillPosition.SetPositions();
		skillTargets.SetCanUseSkill( true );
	}

	private void SkillPass3()
	{
		fSkillPassDuration	= 0;
		currentPass 		= SkillPass.SkillPass3;
		didEffect 			= true;
		heroAnimation.CrossFade( "idle" );
		skill.exitSkillState	= true;
		// Each target receives the effect once, then the hero receives it once per target plus
		// once more: with 3 targets the hero gets 4 applications.
		foreach( Transform fTransform in affectedTargets )
		{
			skill.ApplyEffectCurrentAgent( fTransform.gameObject );
		}
		
		for( int i = 0; i < affectedTargets.Count; i++ )
		{
			skill.ApplyEffectCurrentAgent( hero );
		}
		
		skill.ApplyEffectCurrentAgent( hero );
		
		affectedTargets.Clear();
		
		myTransform.position 	= new Vector3( 5000, 0, 0 );
	}
	
	private void SkillPass4()
	{
		iTween.ValueTo( gameObject, iTween.Hash( "from", .5f, "to", 0, "time", 1f,  "onupdate", "UpdateAlpha", "easetype", iTween.EaseType.easeInOutQuad ) );
	}

	private void SkillPass5()
	{
		didPass5		= true;
		timeToSkill 	= 0;
		ResetScript();
	}
	
	private void Update()
	{
		if( isUsed )
		{
			timeToSkill 		+= Time.deltaTime;
			fSkillPassDuration 	+= Time.deltaTime;
			
			// SkillPass3 moves currentPass away from Activated, so SkillPass2 runs only if
			// timeSkillPass2 elapses before timeToEffect.
			if ( currentPass == SkillPass.Activated )
			{					
				if ( fSkillPassDuration >= timeSkillPass2 )
				{
					SkillPass2();
				}
			}
			
			// The didEffect, didEffect2 and didPass5 flags make each timeToSkill stage fire once
			// per use, and ResetScript clears them. timeToSkill itself is zeroed only by
			// SkillPass5 and ResetScript.
			if ( timeToSkill > timeToEffect && !didEffect )
			{
				SkillPass3();
			}
			
			if( timeToSkill > timeToFinish && !didEffect2 )
			{
				didEffect2	= true;
				SkillPass4();
			}
			
			// With timeToFinish at 2, the fade-out starts just past 2 s and the reset just past 3
			// s, which gives the 1 s fade of SkillPass4 time to finish.
			if( timeToSkill > (timeToFinish + 1f) && !didPass5 )
			{
				SkillPass5();
			}
		}
	}
	
	public void SetTarget( Transform targ )
	{
		// Targets are accepted only while a use is active. Objects on the hero's layer or the
		// "Morto" layer are not recorded, and neither is any target when FXTargets is empty, yet
		// the object is still moved away.
		if( !isUsed )
		{
			return;
		}
		
		if( FXTargets.Count > 0 && targ.gameObject.layer != heroAttributesController.myLayer && targ.gameObject.layer != LayerMask.NameToLayer( "Morto" ) )
		{
			if( !affectedTargets.Contains( targ ) )
			{
				affectedTargets.Add( targ );
			}
			
			// FX objects are handed out in turn and wrap around. With 4 of them, the fifth target
			// takes the first one, reparenting it away from the first target, and a repeated
			// target still takes another FX.
			FXTargets[ fxIndex ].parent			= targ;
			FXTargets[ fxIndex ].localPosition	= Vector3.zero;
			FXTargets[ fxIndex ].BroadcastMessage( "Activate",SendMessageOptions.DontRequireReceiver );
			fxIndex ++;
			
			if( fxIndex >= FXTargets.Count )
			{
				fxIndex = 0;
			}
		}
		
		transform.position	= new Vector3( 5000, 0, 0 );
	}

	private void UpdateAlpha( float newAlpha )
	{
		// Every tinted material gets the same grey and only the alpha changes, so the FX objects
		// and both hero effects fade together.
		Color a = new Color( .5f, .5f, .5f, newAlpha );
		foreach( Transform fTransform in FXTargets )
		{
			fTransform.GetComponentInChildren<Renderer>().material.SetColor( "_TintColor", a );
		}
		explosion.renderer.material.SetColor( "_TintColor", a );
		explosion2.renderer.material.SetColor( "_TintColor", a );
		
	}
	
	private void ResetScript()
	{		
		if( isUsed )
		{
			affectedTargets.Clear();
			explosion.SendMessage( "Deactivate" );
			explosion2.SendMessage( "Deactivate" );
			explosion.renderer.enabled 		= false;
			explosion2.renderer.enabled 	= false;
			foreach( Transform fTransform in FXTargets )
			{
				fTransform.BroadcastMessage( "Deactivate", SendMessageOptions.DontRequireReceiver );
				// FX objects return under this object at zero offset, ready to be handed out again
				// from fxIndex 0.
				fTransform.parent		= myTransform;
				fTransform.localPosition= Vector3.zero;
			}
			
			// The cooldown slot uses the skillIndex saved by ActivateSkill, and the length comes
			// from the array indexed by skill level.
			heroAttributesController.SetCooldown( skillIndex, cooldown[ skill.indexLevel ] );
			timeToSkill 		= 0;
			isUsed				= false;
			didEffect			= false;
			didEffect2			= false;
			didPass5			= false;
			fxIndex 			= 0;
			transform.position	= new Vector3( 5000, 0, 0 );
			skill.ResetScriptz();
		}
		else
		{
			skill.FailSKill();
		}
	}
}

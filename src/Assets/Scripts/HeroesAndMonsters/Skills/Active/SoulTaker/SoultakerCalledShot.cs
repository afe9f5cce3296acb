/*
 * Fires a homing shot at the hero's current opponent and puts a timed paralyzing effect on it when
 * the shot hits. ActivateSkill locks the skill in use, faces the opponent and plays the attack
 * animation. It ends at once through ResetScript if there is no opponent or the opponent is on the
 * "Morto" layer. Update then steps through the passes: sound after 0.1 s, launch after 0.3 s,
 * homing each frame until the shot is within minDistance, the effect on the target for the level's
 * effectDuration, and a 0.2 s tail before ResetScript sets the cooldown and clears isUsed.
 */
using UnityEngine;

public class SoultakerCalledShot : MonoBehaviour
{	
	private const string ACTIVATE		= "Activate";
	private const string DEACTIVATE		= "Deactivate";
	
	private GameObject 	hero;
	private Animation 	heroAnimation;
	private Transform	heroTransform;
	
	private Skill 		skill;
	private int 		skillIndex 	= -1;

	private SkillPosition skillPosition;
	private SkillTargets skillTargets;	
	public float[] cooldown;
	
	private Transform myTransform;
	private Vector3 disposePosition;

	private Transform target;

	public Transform shot;
	private float speed	= 6;
	public bool didShot;
	public float minDistance;
	public float[] effectDuration;
	private float timeSkillPass3;
	public Transform hitEffect;
	public Transform paralyzeEffect;
	public Transform attackPivot;
	private bool doingDamage;
	private float timeActivated		= .1f;
	private float timeSkillPass1	= .3f;
	private float timeToFinish		= .2f;
	
	private bool bStarted;
	private bool isUsed;
	private float fSkillPassDuration;
	private SkillPass currentPass;
	private bool bActivateSound;

	private enum SkillPass
	{
		Activated,
		SkillPass1,
		SkillPass2,
		SkillPass3,
	}
	
	private void StartMe()
	{
		if( !bStarted )
		{			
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

			paralyzeEffect	= transform.FindChild( "GFX_ParalyzeFX" );
			hitEffect		= transform.FindChild("Hit_Effect");
			myTransform		= transform;
			didShot			= false;
			bStarted 		= true;
		}
	}
	
	public void ActivateSkill( int indexSkill )
	{
		if( isUsed )
		{
			return;
		}
		
		// Ignores activation requests meant for another skill slot.
		if( indexSkill != skill.indexSkill )
		{
			return;
		}
		
		hero.GetComponent<SkillController>().skillState[indexSkill] 	= SkillController.state.Using;
		isUsed 															= true;
		
		target						= null;
		// The effect length is read once per use, from the array indexed by the current skill
		// level.
		timeSkillPass3				= effectDuration[skill.indexLevel];
		skillTargets.SetCanUseSkill( true );
		skillPosition.SetPositions();
		heroTransform.rigidbody.isKinematic = true;
		heroTransform.LookAt( skillPosition.tmpLocation );
		heroAnimation.gameObject.animation[ "attack3" ].speed = 1.6f;
		heroAnimation.Play ("attack3");
		
		fSkillPassDuration			= 0;
		currentPass					= SkillPass.Activated;
		
		if( skillPosition.myOpponent != null )
		{
			target					= skillPosition.myOpponent.transform;
		}
		
		// Both early exits go through the full ResetScript while isUsed is already true, so an
		// aborted cast still gets its cooldown.
		if( target == null )
		{
			ResetScript();
			return;
		}
		
		if( target.gameObject.layer == LayerMask.NameToLayer( "Morto" ) )
		{
			ResetScript();
			return;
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
		skillPosition.SetPositions();
		if ( target != null )
		{
			shot.gameObject.SetActive( true );
			shot.position = attackPivot.position;
			shot.BroadcastMessage( ACTIVATE, SendMessageOptions.DontRequireReceiver );
			didShot		= true;
		}
		
		fSkillPassDuration		= 0;
		currentPass 			= SkillPass.SkillPass1;
		skill.dontResetOnNextExit	= true;
		skill.exitSkillState	= true;
	}
	
	private void SkillPass2()
	{
		shot.BroadcastMessage( DEACTIVATE, SendMessageOptions.DontRequireReceiver );
		if ( paralyzeEffect != null )
		{
			paralyzeEffect.parent		= target;
			// Places the paralyze effect at the bottom of the target's collider bounds: a center
			// at y 1 with a half-height of 1 puts it at y 0.
			paralyzeEffect.position	= target.collider.bounds.center - new Vector3( 0, target.collider.bounds.extents.y, 0 );
		}
		skill.ApplyEffectBuffAgent( target.gameObject );
		skill.ApplyEffectCurrent();
		fSkillPassDuration		= 0;
		currentPass 			= SkillPass.SkillPass2;
	}

	private void SkillPass3()
	{
		if ( paralyzeEffect != null )
		{
			paralyzeEffect.parent		= myTransform;
			// Reparents the effect to this object and offsets it by disposePosition in local
			// space, which takes it out of play until the next hit.
			paralyzeEffect.localPosition	= disposePosition;
		}
		fSkillPassDuration	= 0;
		currentPass 		= SkillPass.SkillPass3;
	}

	public void Update()
	{
		if( !isUsed )
		{
			return;
		}
		
		
		if ( currentPass == SkillPass.Activated )
		{
			if ( !bActivateSound && fSkillPassDuration > timeActivated)
			{
				bActivateSound	= true;
				PlaySound();
			}
			
			if ( fSkillPassDuration > timeSkillPass1 )
			{
				SkillPass1();
			}
		}
		else if ( currentPass == SkillPass.SkillPass1 && didShot )
		{
			// Calling LookAt every frame makes the shot home on a moving target. At speed 6, a
			// target 12 units away is reached in about 2 s, less the minDistance margin.
			shot.LookAt( target );
			shot.Translate( shot.forward * speed * Time.smoothDeltaTime, Space.World );
			if( Vector3.Distance( shot.position, target.position ) <= minDistance ) //Se o tiro chegar perto do player. Ataque vira Hit... Ou Dano.
			{
				didShot = false;
				if( hitEffect != null )
				{
					if ( skill.sounds[1] != null )
					{
						AudioManager.instance.Play( skillPosition.audio, skill.sounds[1] );
					}
					hitEffect.position = target.collider.bounds.center;
					hitEffect.BroadcastMessage( ACTIVATE, SendMessageOptions.DontRequireReceiver );
				}
				
				shot.gameObject.SetActive( false );
				SkillPass2();
			}
		}
		else if ( currentPass == SkillPass.SkillPass2 )
		{
			// timeSkillPass3 holds the level's effectDuration, so the paralysis lasts that long
			// after the hit, not after activation.
			if ( fSkillPassDuration > timeSkillPass3 )
			{
				SkillPass3();
			}
		}
		else if( currentPass == SkillPass.SkillPass3 && fSkillPassDuration >= timeToFinish )
		{
			ResetScript ();
		}
		// The timer advances after the checks, so each check in a frame compares the time
		// accumulated up to the previous frame, and a freshly zeroed pass sees 0 on its first
		// frame.
		fSkillPassDuration += Time.deltaTime;
	}
	
	private void ResetScript()
	{
		if( isUsed )
		{
			// Deactivation is broadcast even when the shot never fired, because an aborted
			// activation also lands here.
			shot.BroadcastMessage( DEACTIVATE, SendMessageOptions.DontRequireReceiver );
			hitEffect.BroadcastMessage( DEACTIVATE, SendMessageOptions.DontRequireReceiver );
			if ( paralyzeEffect != null )
			{
				paralyzeEffect.parent			= myTransform;
				paralyzeEffect.localPosition	= disposePosition;
			}
			bActivateSound = false;
			AttributesController heroAttributesController = hero.GetComponent<AttributesController>();
			heroAttributesController.SetCooldown( skill.indexSkill, cooldown[ skill.indexLevel ] );
			skill.ResetScriptz();
			isUsed			= false;
			target			= null;
		}
		else
		{
			// Reached only when no use is active; the Skill is told the cast failed.
			skill.FailSKill();
		}
	}
}

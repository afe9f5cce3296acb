using UnityEngine;

/// <summary>
/// Timed skill driven by Update. Each phase runs once, on the first frame where timeToSkill passes
/// its threshold. ActivateSkill starts the sequence and ResetScript ends it.
/// </summary>
public class PaladinEagleFlight : MonoBehaviour 
{
	//UTILITIES 
	private const string EAGLE_START = "eaglestart" ; 
	private const string EAGLE_END = "eagleend" ; 
	private const string FX_EAGLE_START = "EagleFlight _anima"; 
	private const string FX_EAGLE_END = "EagleFlight _end_anima" ; 
	private const string TARGET = "target"; 
	private const string ACTIVATE = "Activate";
	private const string DEACTIVATE = "Deactivate";
	private const string ON_UPDATE = "onupdate";
	private const string UPDATE_POSITION = "UpdatePosition";
	private const string SKILL_PASS_2 = "SkillPass2";
	private const string TIME = "time";
	private const string DELAY = "delay";
	private const string EASE_TYPE = "easeType";
	private const string FROM = "from";
	private const string TO = "to";
	
	//SKILL'S GAME OBJECTS
	private GameObject hero;
	private Skill skill;
	private SkillPosition skillPosition;
	private SkillTargets skillTargets;
	
	//SKILL'S COOLDOWN
	public float[] cooldown;

	private Transform heroTransform;
	private Vector3 targetPosition;
	private AttributesController heroAttributes;
	
	//USED PARTS
	private Animation animator;
	private Animation eagleEffect;
	private GameObject blindingBall;
	private Transform target;
	
	//BRIGHT SWORD OF HEAVENS VARIABLES
	private Transform brightAndMagicSwordOfHeavens;
	private Transform sword;
	
	private Transform cometa;
	private Transform explosion;
	private Transform fire;
	private Transform graphics;

	//SCRIPTS CONTROL VARIALBES
	private bool bStarted = false;
	private bool isUsed = false;
	private float timeToSkill;
	
	private bool didPass1;
	private bool didImpactFX;
	private bool didPass2;
	private bool didPass3;
	private bool didReset;
	/// <summary>
	/// The flight starts at Pass1 (0.85 s), so it ends at about 1.2 s, before ImpactFX at 1.3 s.
	/// Pass2 also delays the camera shake by this value, so the shake starts at about 1.35 s.
	/// </summary>
	private float flightTime = 0.35f;
	
	//lob jump values
	private float lobHeight = 5f;
	private float lobTime = 1f;
	
	//sword fx fade out timing
	public float fadeOutDelay = 1f;
	public float fadeOutTime=1f ;

	/// <summary>
	/// Thresholds are not in declaration order: Pass1 0.85 s, Pass2 1.0 s, ImpactFX 1.3 s, Pass3
	/// 1.5 s, reset 2.0 s. A long frame that crosses several thresholds runs them in Update's code
	/// order in that one frame.
	/// </summary>
	private float timeToPass1 = 0.85f;
	private float timeToImpactFX = 1.3f;
	private float timeToPass2 = 1f;
	private float timeToPass3 = 1.5f;
	private float timeToReset = 2f;
	/*========================================================================
							SKILL'S SCRIPTS
	========================================================================*/
	//Initializes things are referenced in script
	private void StartMe()
	{
		// Runs once. Later calls return, so references and the sword's parenting are not set up
		// again.
		if(bStarted)
		{
			return;
		}
		
		skillTargets = GetComponentInChildren<SkillTargets>();
		skillPosition = GetComponentInChildren<SkillPosition>();

		skill = GetComponent<Skill>();
		hero = skill.hero;
	
		heroTransform = hero.transform;
		heroAttributes = hero.GetComponent<AttributesController>();
		
		animator = heroTransform.FindChild("Graphics").GetComponent<Animation>();
		eagleEffect = heroTransform.FindChild("Graphics/EagleFlight").GetComponent<Animation>();
		blindingBall = heroTransform.FindChild("Graphics/blindingball").gameObject;
		
		brightAndMagicSwordOfHeavens  = transform.FindChild("BrightSword");
		sword = transform.FindChild("BrightSword/big_sword");	
		
		cometa = transform.FindChild("BrightSword/big_sword/swordcometa");
		explosion = transform.FindChild("BrightSword/big_sword/swordexplosion");
		fire = transform.FindChild("BrightSword/big_sword/pivotFire/swordfire");

		graphics = animator.transform;
		
		// Keeps the sword parented to the skill and hidden until Pass1 shows it.
		DeactivateSword();
		
		bStarted = true;
	}
	
	//Update is called once per frame when this skill is active
	//Change to FixedUpdate if things are not working properly
	void Update()
	{
		if(isUsed)
		{
			timeToSkill += Time.deltaTime;
			
			if(timeToSkill > timeToPass1 && !didPass1)
			{
				SkillPass1(); //Activate skill capacity using the first position
			}
			
			if(timeToSkill > timeToImpactFX && !didImpactFX)
			{
				ImpactFX(); //Applies the skill's effect and plays the impact fx
			}
			
			if(timeToSkill > timeToPass2 && !didPass2)
			{
				SkillPass2(); //Plays the impact sound and the ending animations
			}
			
			if(timeToSkill > timeToPass3 && !didPass3)
			{
				SkillPass3(); //Tells the SkillController that this skill is done
			}
			
			if(timeToSkill > timeToReset && !didReset)
			{
				ResetScript(); //Everything should done at the end of this skill
			}
			
		}
	}
	
	//Called from SkillController when used, do what must be done to start this skill
	public void ActivateSkill(int indexSkill)
	{
		if(isUsed)//Prevents the skill to be used more than once
		{
			return;
		}
		
		// Ignores activation requests for any other skill slot.
		if(indexSkill != skill.indexSkill)
		{
			return;
		}
		
		hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
		
		// Needs the FSM "target" variable to hold an object. Pass1 later moves that object to the
		// landing point.
		target = skill.heroAttributes.behavior.Fsm.GetFsmGameObject(TARGET).Value.transform;
		
		isUsed = true;
		
		// Clears every phase flag so a new use replays all phases from zero.
		timeToSkill = 0;
		didPass1 = false;
		didImpactFX = false;
		didPass3 = false;
		didReset = false;
		didPass2 = false;
		
		animator.CrossFade(EAGLE_START);
		eagleEffect.renderer.enabled = true;
		eagleEffect.CrossFade(FX_EAGLE_START);
		
		//Putting player straight
		heroTransform.eulerAngles = new Vector3(0, heroTransform.eulerAngles.y, 0);
		
		//Putting sword on the graphics bone and ressetting its position
		brightAndMagicSwordOfHeavens.parent = graphics;
		// After reparenting, the sword sits at the origin of the graphics bone.
		brightAndMagicSwordOfHeavens.localPosition = Vector3.zero;
		
		//Lobbing effect
		iTween.MoveBy(animator.gameObject, iTween.Hash("y",lobHeight,
									  TIME,lobTime/2,
										DELAY,lobTime/2,
									  EASE_TYPE,iTween.EaseType.easeOutCubic));
		// blindingBall is a child of Graphics. Moving it the opposite way offsets the parent's
		// lob.
		iTween.MoveBy(blindingBall, iTween.Hash("y",-lobHeight,
                                      TIME, lobTime / 2,
                                      DELAY, lobTime / 2,
                                      EASE_TYPE,iTween.EaseType.easeOutCubic));
		
		skillPosition.SetPositions();
		
		skillTargets.SetCanUseSkill(true);	
		
		// Stays invincible until ResetScript, about 2 s later.
		heroAttributes.isInvincible = true;
		// PlaySound runs 0.4 s later and does nothing if the skill was reset before then.
		Invoke("PlaySound",0.4f);
	}
	
	//$iTween called to move the player
	//newPosition => Position to be applied to the hero
	private void UpdatePosition(Vector3 newPosition)
	{
		// iTween calls this by the name in UPDATE_POSITION on every flight step, so renaming it
		// stops the flight. Only the sword's yaw follows the hero.
		heroTransform.position = newPosition;
		heroTransform.LookAt(targetPosition);
		brightAndMagicSwordOfHeavens.eulerAngles = new Vector3 (0,heroTransform.eulerAngles.y,0);
	}
	
	//Animation's first frame, use these first positions
	public void SkillPass1()
	{
		didPass1 = true;
		ActivateSword();
		
		hero.rigidbody.isKinematic = false; //This is here jus because the ressurection scene will not be affected by the bokspeodocentro
		targetPosition = skillPosition.tmpLocation;
		// The landing point is flattened to ground height, y = 0.
		targetPosition = new Vector3(targetPosition.x,0,targetPosition.z);
		target.position = targetPosition;
		heroTransform.LookAt(targetPosition);
		
		//Return player do ground position
		iTween.MoveBy(animator.gameObject, iTween.Hash("y",-lobHeight,
									                   TIME,lobTime/2,
                                                       EASE_TYPE,iTween.EaseType.easeInCubic));
		// Mirrors the descent on blindingBall so it keeps its height while the graphics come down.
		iTween.MoveBy(blindingBall, iTween.Hash("y",lobHeight,
                                                TIME,lobTime/2,
                                                EASE_TYPE,iTween.EaseType.easeInCubic));
		
		//$iTween to apply player's flying 
		iTween.ValueTo(gameObject,iTween.Hash(FROM, hero.transform.position,
                                              TO, targetPosition,
                                              TIME, flightTime,
                                              ON_UPDATE, UPDATE_POSITION,
                                              EASE_TYPE, iTween.EaseType.linear));
	}
	
	//Plays the first sound
	private void PlaySound()
	{
		if(!isUsed)
		{
			return;
		}
		
		if(skill.sounds[0] != null)
		{
			AudioManager.instance.Play(skillTargets.audio,skill.sounds[0]);
		}	
	}
	
	
	//Does the graphic part of the sword, also cometa is animated on editor, so only explosion and fire anims are activated
	private void ActivateSword()
	{
		brightAndMagicSwordOfHeavens.gameObject.SetActive(true);
		cometa.SendMessage (ACTIVATE, SendMessageOptions.DontRequireReceiver);
		// 0.5 matches the starting value of the fade in SkillPass3, so the fade does not jump.
		UpdateFXAlpha(0.5f);
	}
	
	/// <summary>
	/// Also run by name through Invoke 2 s after ResetScript. The sword is reparented before it is
	/// deactivated, so it comes back under the skill.
	/// </summary>
	private void DeactivateSword()
	{
		//Putting sword on the skill's bone and ressetting its position
		brightAndMagicSwordOfHeavens.parent = transform;
		brightAndMagicSwordOfHeavens.localPosition = Vector3.zero;
		
		cometa.SendMessage (DEACTIVATE, SendMessageOptions.DontRequireReceiver);
		fire.SendMessage (DEACTIVATE, SendMessageOptions.DontRequireReceiver);
		explosion.SendMessage (DEACTIVATE, SendMessageOptions.DontRequireReceiver);
		
		brightAndMagicSwordOfHeavens.gameObject.SetActive(false);
	}
	
	//Animation's second frame, use these second positions
	public void SkillPass2()
	{
		didPass2 = true;
		
		//Plays the sound of the impact of the sword
		if(skill.sounds[2] != null)
		{
			AudioManager.instance.Play(skillTargets.audio,skill.sounds[2]);
		}
		
		// The shake is delayed by flightTime: 1.0 s + 0.35 s, so it starts at about 1.35 s after
		// activation.
		iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("y",.8,
                                                                 TIME,.3,
                                                                 DELAY,flightTime));
		animator.CrossFade(EAGLE_END);
		eagleEffect.CrossFade(FX_EAGLE_END);
	}
	
	//Does the effect's impact and the impact's fx
	private void ImpactFX()
	{
		didImpactFX = true;
		// Applies the skill's effect at 1.3 s, after the flight has landed.
		skill.ApplyEffectCurrent();
		cometa.SendMessage (DEACTIVATE, SendMessageOptions.DontRequireReceiver);
		explosion.SendMessage (ACTIVATE, SendMessageOptions.DontRequireReceiver);
		fire.SendMessage (ACTIVATE, SendMessageOptions.DontRequireReceiver);
		// Keeps only the yaw so the sword stands upright at impact.
		brightAndMagicSwordOfHeavens.eulerAngles = new Vector3(0,brightAndMagicSwordOfHeavens.eulerAngles.y,0);
	}
	
	//Animation's most finished frame, use these third positions
	private void SkillPass3()
	{
		didPass3 = true;
		
		//Plays the skill's ending sound
		if(skill.sounds[3] != null)
		{
			AudioManager.instance.Play(skillTargets.audio,skill.sounds[3]);
		}
		
		//Starts the ressetting of the script
		brightAndMagicSwordOfHeavens.parent = null;
		skill.exitSkillState = true;
		// With the defaults, the fade runs from 2.5 s to 3.5 s, and DeactivateSword hides the
		// sword at 4 s (reset 2 s + 2 s). fadeOutDelay + fadeOutTime above 2.5 s means the sword
		// is hidden mid-fade. "UpdateFXAlpha" is called by name.
		iTween.ValueTo(gameObject,iTween.Hash(FROM, 0.5f,
                                              TO, 0,
                                              DELAY, fadeOutDelay,
                                              TIME, fadeOutTime, 
                                              ON_UPDATE, "UpdateFXAlpha",
                                              EASE_TYPE, iTween.EaseType.linear));
	}
	
	//Updates all the shader "_TintColor" for the four textures determinating them alpha
	private void UpdateFXAlpha(float newAlpha)
	{
		// RGB stays at mid grey and only alpha changes. Reading renderer.material gives each
		// renderer its own material instance.
		Color newColor = new Color(.5f,.5f,.5f,newAlpha);
		sword.renderer.material.SetColor("_TintColor", newColor);
		cometa.renderer.material.SetColor("_TintColor", newColor);
		explosion.renderer.material.SetColor("_TintColor", newColor);
		fire.renderer.material.SetColor("_TintColor", newColor);
	}
	
	//Resetting the script
	private void ResetScript()
	{
		if(isUsed)
		{
			// didReset stays true until the next activation. isUsed becomes false below, so Update
			// stops either way.
			didReset = true;
			didPass1 = false;
			didImpactFX = false;
			didPass3 = false;
			didPass2 = false;
			
			heroAttributes.isInvincible = false;
			
			Invoke("DeactivateSword",2f);
			
			// Parks the skill object far away at x = 5000.
			transform.position = new Vector3(5000,0,0);
			
			// If cooldown has no entry for indexLevel, the exception is swallowed, no cooldown is
			// set, and the reset still finishes.
			try
			{
				heroAttributes.SetCooldown(skill.indexSkill,cooldown[skill.indexLevel]);
			}
			catch(System.Exception)
			{
			}
			// Snaps the hero back to ground height.
			heroTransform.position = new Vector3(heroTransform.position.x,0,heroTransform.position.z);
			
			// Undoes the lob offsets that iTween left on the graphics and blindingBall.
			animator.transform.localPosition = Vector3.zero;
			blindingBall.transform.localPosition = Vector3.zero;
			eagleEffect.renderer.enabled = false;
			
			skill.ResetScriptz();
			isUsed = false;
		}	
		else
		{
			// Reached only when reset is requested while the skill is not in use.
			skill.FailSKill();
		}
	}

}

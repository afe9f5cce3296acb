/*
 * Drives a timed blinding-light skill on the hero. After activation, Update counts time and fires
 * two passes and a final reset at fixed thresholds. StartMe has to run once first, to cache the
 * hero's components and the four effect renderers under the hero's Graphics object. The first pass
 * grows the light ball from zero to its authored scale through an iTween callback, shows the
 * renderers and plays the sky animation. The second pass lets the hero leave the skill state and
 * hides the sky mesh, and ResetScript hides everything, parks this object far away, sets the
 * cooldown and hands control back to Skill.
 */
using UnityEngine;

public class PaladinBlindingLight : MonoBehaviour
{
    private const string ACTIVATE = "Activate";
    private const string SKY_LIGHT_ANIM = "blinding_sky_anima";
    private const string FROM = "from";
    private const string TO = "to";
    private const string TIME = "time";
    private const string ON_UPDATE = "onupdate";
    private const string UPDATE_SCALE = "UpdateScale";
    private const string EASY_TYPE = "easetype";

    private GameObject hero;
    private bool isUsed;
    private Skill skill;
    private SkillPosition skillPosition;
    private SkillTargets skillTargets;

    public TrailRenderer[] trails;
    public float[] timeToFinish;

    private float effectTimer;
    private float timer;


    public float[] cooldown;

    private Vector3 targetPosition;
    private AttributesController heroAttributesController;
    private Transform myTransform;
    private Transform FxTransform;
    private Animation heroAnimation;
    private Animation skyLight;
    private Transform blindingBall;
    private Renderer[] FX = new Renderer[4];
    private Vector3 initialScale, finalScale;
	
	private bool bStarted = false;
	
    private float timeToSkill;
    private bool didPass1;
    private bool didPass2;
    private bool exitingSkill;
	
    private float timeToPass1 = 0.5f;
    private float timeToPass2 = 1.25f;
    private float scallingTime = 0.5f;
	
	/// <summary>
	/// The bStarted guard makes repeat calls do nothing. Most other methods read the references
	/// cached here, so StartMe has to run before ActivateSkill.
	/// </summary>
	void StartMe()
	{
		if( bStarted )
			return;
		
	    skillTargets = GetComponentInChildren<SkillTargets>();
	    skillPosition = GetComponentInChildren<SkillPosition>();

	    skill = GetComponent<Skill>();
	    hero = skill.hero;
	    heroAttributesController = hero.GetComponent<AttributesController>();
		heroAnimation = hero.transform.FindChild("Graphics").GetComponent<Animation>();
		 
	    myTransform = transform;
	
	    blindingBall = hero.transform.FindChild("Graphics/blindingball");
	
	    FX[0] = hero.transform.FindChild("Graphics/blindingball/blinding_fire").renderer;
	    FX[1] = hero.transform.FindChild("Graphics/blindingball/blinding_plane2").renderer;
	    FX[2] = hero.transform.FindChild("Graphics/blindingball/blinding_plane1").renderer;
	    FX[3] = hero.transform.FindChild("Graphics/blinding_meshsky").renderer;
	
	    // FX[2]'s parent is the blindingball transform, so scaling it scales the fire and both
	    // planes together. The sky mesh sits directly under Graphics and is not scaled.
	    FxTransform = FX[2].transform.parent;
	    initialScale = new Vector3(0, 0, 0);
	    // finalScale keeps the authored scale, and the grow tween in SkillPass1 runs from the zero
	    // initialScale up to this value.
	    finalScale = FxTransform.localScale;


	    skyLight = FX[3].GetComponent<Animation>();
		
		bStarted = true;
	}
	
	public void ActivateSkill(int indexSkill)
	{
		// A second activation while the skill is running is ignored, and so is a call meant for
		// another skill index.
		if( isUsed )
			return;
		
		if (indexSkill != skill.indexSkill)
            return;
			
	    // The skill starts hidden and parked at x = 5000, and the renderers only appear in
	    // SkillPass1.
	    for (int i = 0; i < FX.Length; i++)
	    {
	        FX[i].enabled = false;
	    }
	    timer = 0;
	    myTransform.position = new Vector3(5000, 0, 0);
	    FxTransform.localScale = finalScale;
		isUsed = false;
        // The cooldown starts at activation, and ResetScript sets it again when the skill ends.
        heroAttributesController.SetCooldown(skill.indexSkill, cooldown[skill.indexLevel]);
	    didPass1 = false;
	    didPass2 = false;
        timeToSkill = 0;
        skillPosition.updatePosition = false;
	    transform.position = new Vector3(5000, 0, 0);

        hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
		// isUsed is what lets Update advance the timeline.
		isUsed = true;

        heroAnimation.CrossFade("blinding");

	    targetPosition = skillPosition.tmpLocation;
		// The target is flattened to ground height, y = 0.
		targetPosition = new Vector3(targetPosition.x, 0f, targetPosition.z);
	}

	public void SkillPass1()
	{
	    // The scale is set to zero before the tween starts so the ball does not show at full size
	    // on the first frame.
	    FxTransform.localScale = initialScale;
	    // ValueTo calls UpdateScale on this object with the interpolated scale at every step, and
	    // reaches finalScale after scallingTime (0.5 s).
	    iTween.ValueTo(gameObject, iTween.Hash(FROM, initialScale, TO, finalScale, TIME, scallingTime, ON_UPDATE, UPDATE_SCALE, EASY_TYPE, iTween.EaseType.linear));
	    for (int i = 0; i < FX.Length; i++)
	    {
	        FX[i].enabled = true;
	        // DontRequireReceiver lets objects without an Activate handler be skipped without an
	        // error.
	        FX[i].BroadcastMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
	    }
		
	    skyLight.Play(SKY_LIGHT_ANIM);
		
	    skillPosition.SetPositions();
	    skillTargets.SetCanUseSkill(true);
		
	    didPass1 = true;
		
		// The sound is delayed by 0.1 s. PlaySound checks isUsed because the skill may have been
		// reset in that gap.
		Invoke("PlaySound", 0.1f);
	}
	
	void PlaySound()
	{
		if( !isUsed )
			return;
			
	    if (skill.sounds[0] != null)
	        AudioManager.instance.Play(skillTargets.audio, skill.sounds[0]);
	}

	void UpdateScale(Vector3 newScale)
	{
	    FxTransform.localScale = newScale;
	}

	void Update()
	{
		// Example: with timeToFinish[indexLevel] = 3, SkillPass1 fires on the first frame past 0.5
		// s and SkillPass2 on the first frame past 1.25 s. ResetScript runs one frame after timer
		// passes 3 s, because timer is increased after the check.
		if( isUsed )
		{
		    timeToSkill += Time.deltaTime;
		
		    if (timeToSkill > timeToPass1 && !didPass1)
		    {
				SkillPass1();
		    }
		
		    if (timeToSkill > timeToPass2 && !didPass2)
		    {
		        SkillPass2();
		    }
			
		    if (timer > timeToFinish[skill.indexLevel])
		    {
		        ResetScript();
		    }
	
		    // This resets the ball's world rotation every frame so the ball does not turn with the
		    // hero.
		    blindingBall.rotation = Quaternion.identity;
	
		    effectTimer += Time.deltaTime;
		    timer += Time.deltaTime;
		}
	}

	void SkillPass2()
	{
	    // At 1.25 s the hero may leave the skill state, while the light keeps running until
	    // timeToFinish.
	    skill.exitSkillState = true;
	    exitingSkill = true;
	    FX[3].enabled = false;
	    didPass2 = true;
	}

	void ResetScript()
	{
		// Update only calls this while isUsed is true. The else branch covers a call made when the
		// skill is not running and reports failure to Skill.
		if( isUsed )
		{
		    for (int i = 0; i < FX.Length; i++)
		    {
		        FX[i].enabled = false;
		    }

		    exitingSkill = false;
		    myTransform.position = new Vector3(5000, 0, 0);
		    FxTransform.localScale = finalScale;
		    isUsed = false;
		    heroAttributesController.SetCooldown(skill.indexSkill, cooldown[skill.indexLevel]);
		    didPass1 = false;
		    didPass2 = false;
		    timeToSkill = 0;
		    skillPosition.updatePosition = false;
		    transform.position = new Vector3(5000, 0, 0);
		    timer = 0;
		    skill.ResetScriptz();
		}
		else
		{
		    skillPosition.updatePosition = false;
		    transform.position = new Vector3(5000, 0, 0);
			
			skill.FailSKill();
		}
	}
}

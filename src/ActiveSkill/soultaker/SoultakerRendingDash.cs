/*
 * Runs a dash skill for a hero as a timed state machine driven by Update. ActivateSkill freezes
 * the hero's physics, faces the chosen location, plays the start animation and makes the hero
 * invisible. After a wind-up, SkillPass1 starts a moving wave on SkillPosition, and the hero is
 * snapped to it every frame while chasing. The chase ends on arrival, when the wave stops, or on a
 * collision; SkillPass2 then fades the blades out before ResetScript restores the hero and starts
 * the cooldown. StartMe must run first, since it caches the references the other methods use.
 */
using UnityEngine;

public class SoultakerRendingDash : MonoBehaviour
{
    private const string ACTIVATE = "Activate";
    private const string DEACTIVATE = "Deactivate";
    /// <summary>
    /// Phase of the current use, which Update checks each frame to decide which timer applies.
    /// </summary>
    private enum SkillPass
    {
        Activated,
        SkillPass1,
        SkillPass2,
        SkillPass3
    }
    
    private GameObject hero;
    private Animation heroAnimation;
    private Transform heroTransform;
    private AttributesController heroAttributesController;
	private Skill skill;
    private SkillPosition skillPosition;
    private SkillTargets skillTargets;
	private int skillIndex = -1;
	/// <summary>
	/// Cooldown per skill level, indexed by skill.indexLevel when the skill resets, so it needs an
	/// entry for every level the skill can reach.
	/// </summary>
	public float[] cooldown;
    
    /// <summary>
    /// Left and right blade animations; StartMe overwrites both entries with the ones found under
    /// the hero's hands.
    /// </summary>
    public Animation[] blades = new Animation[2];
    float timeActivated = 0.25f;
    /// <summary>
    /// Seconds spent in the Activated phase before the dash starts; timeToFinish is the seconds
    /// spent in SkillPass2 before the reset.
    /// </summary>
    float timeSkillPass1 = 0.4f;
    float timeToFinish = 0.3f;
    
    private Collider heroColider;
    private Vector3 target;
    /// <summary>
    /// True while the hero is carried by the wave. Update and OnCollisionEnter both end the chase
    /// and clear it, so SkillPass2 is entered once per chase.
    /// </summary>
    private bool isChasing;
    private SkillEffectManager skillEffectManager;
    public Transform trails;
    
	private bool bStarted = false;
    /// <summary>
    /// Set for the whole use; it blocks a second activation, and Update does nothing while it is
    /// false.
    /// </summary>
    private bool isUsed = false;
    /// <summary>
    /// Seconds since the current phase began; each pass sets it to 0 and Update adds the frame time
    /// after its checks.
    /// </summary>
    private float fSkillPassDuration;
    private SkillPass currentPass;

    private bool bActivateSound;

    /// <summary>
    /// Point far below the level where the skill object is parked when a collision ends the chase.
    /// </summary>
    private Vector3 disposePosition;
    
	/// <summary>
	/// Applies each effect held by the skill's effect manager to the given transform's object;
	/// skillEffectManager is only set by StartMe.
	/// </summary>
	public void SetTarget(Transform targ)
	{
		foreach(SkillEffect skt in this.skillEffectManager.skillEffects){
            skt.ApplyEffectCurrentAgent(targ.gameObject);
		}
	}

    private void StartMe()
    {
        // The guard makes the lookups run once even if StartMe is called again.
        if (bStarted == false)
        {
            disposePosition = new Vector3(0, -5000, 0);
            
            bStarted = true;
            
            skillTargets = GetComponentInChildren<SkillTargets>();
            skillPosition = GetComponentInChildren<SkillPosition>();
            // Spatial audio for the skill's sounds: volume stays full within 3 units and stops
            // attenuating past 22.
            skillPosition.audio.dopplerLevel = 1.0f;
            skillPosition.audio.minDistance = 3.0f;
            skillPosition.audio.maxDistance = 22.0f;
            skill = GetComponent<Skill>();

            this.hero = skill.hero;
            this.heroAnimation = this.hero.transform.FindChild("Graphics").GetComponent<Animation>();
            this.heroTransform = this.hero.transform;
            this.heroAttributesController = this.hero.GetComponent<AttributesController>();
            
            this.heroColider = this.hero.GetComponent<Collider>();
            this.isChasing = false;
            this.skillEffectManager = GetComponentInChildren<SkillEffectManager>();

            // The blade paths follow the hero rig's bone hierarchy; if a bone is renamed FindChild
            // returns null and the GetComponent call on it throws.
            this.blades[0] = this.hero.transform.FindChild("Graphics/Base HumanPelvis/Base HumanSpine1/Base HumanSpine2/Base HumanSpine3/Base HumanRibcage/Base HumanLCollarbone/Base HumanLUpperarm/Base HumanLForearm/Base HumanLPalm/rending leap_knife").GetComponent<Animation>();
	        this.blades[1] = this.hero.transform.FindChild("Graphics/Base HumanPelvis/Base HumanSpine1/Base HumanSpine2/Base HumanSpine3/Base HumanRibcage/Base HumanRCollarbone/Base HumanRUpperarm/Base HumanRForearm/Base HumanRPalm/rending leap_knife").GetComponent<Animation>();

            this.trails = this.hero.transform.FindChild("Graphics/rending_dash_trails");

            this.target = new Vector3();
        }
    }

    public void ActivateSkill(int indexSkill)
    {
        // Ignores a second press while a use is in progress, and ignores calls meant for a
        // different skill slot.
        if (isUsed == true)
        {
            return;
        }

        if (indexSkill != skill.indexSkill)
        {
            return;
        }
        
        // Marks the slot as in use on the hero's SkillController before anything else changes.
        this.hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
        this.isUsed = true;

        skillTargets.SetCanUseSkill(true);
        skillPosition.SetPositions();
        // Kinematic so that physics does not fight the position writes made while chasing.
        this.skill.hero.rigidbody.isKinematic = true;
        
		this.heroTransform.LookAt(this.skillPosition.tmpLocation);

        this.heroAnimation.gameObject.animation["rending leap_start"].speed = 2.5f;
        this.heroAnimation.CrossFade("rending leap_start");

        fSkillPassDuration = 0;
        this.currentPass = SkillPass.Activated;

        heroAttributesController.isInvisible = true;
    }
    
    private void SkillPass1()
    {
        // Resets the phase timer. Update has no timer branch for SkillPass1, so the chase, not a
        // timer, ends this phase.
        fSkillPassDuration = 0;
        this.currentPass = SkillPass.SkillPass1;
        
        if (skill.sounds[0] != null)
        {
            AudioManager.instance.Play(skillPosition.audio, skill.sounds[0]);
        }
        
        // StartWave sets the wave moving; Update then follows skillPosition.myParent each frame
        // until arrival or until isWaveMoving turns false.
        this.skillPosition.StartWave();
        // The hero's collider is off for the dash and is turned back on when the chase ends.
        this.heroColider.enabled = false;
        // Fixes the destination at the location picked when the skill was activated.
        this.target = this.skillPosition.tmpLocation;

        // Blades start half transparent; SkillPass2 fades them from the same 0.5 down to 0.
        this.UpdateAlpha(0.5f);

        // RequireReceiver makes Unity log an error if no component on the blade handles Activate.
        blades[0].SendMessage(ACTIVATE, SendMessageOptions.RequireReceiver);
        blades[0].Play();

        blades[1].SendMessage(ACTIVATE, SendMessageOptions.RequireReceiver);
        blades[1].Play();
        
        trails.BroadcastMessage(ACTIVATE, SendMessageOptions.RequireReceiver);
        
        this.isChasing = true;
    }
    
    private void SkillPass2()
    {
        fSkillPassDuration = 0;
        this.currentPass = SkillPass.SkillPass2;

        // Trails stop here, and ResetScript sends Deactivate to them again.
        trails.BroadcastMessage(DEACTIVATE, SendMessageOptions.RequireReceiver);

        // iTween calls UpdateAlpha by name with the eased value at each step, going from 0.5 to 0
        // over 0.6 seconds.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0.5f,
            "to", 0,
            "time", 0.6f,
            "onupdate", "UpdateAlpha",
            "easetype", iTween.EaseType.easeOutQuad));

    }

    private void UpdateAlpha(float newAlpha)
    {
        // Grey tint whose alpha carries the fade; reading renderer.material gives each blade its
        // own material instance.
        Color c = new Color(0.5f, 0.5f, 0.5f, newAlpha);
        blades[0].renderer.material.SetColor("_TintColor", c);
        blades[1].renderer.material.SetColor("_TintColor", c);
    }

    // Update is called once per frame
    private void Update()
    {
        if (isUsed == false)
        {
            return;
        }
        
        // Only the Activated and SkillPass2 phases end on a timer. With timeSkillPass1 at 0.4, the
        // dash starts on the first frame whose accumulated time reaches 0.4 seconds.
        if (this.currentPass == SkillPass.Activated)
        {
            if (fSkillPassDuration >= timeSkillPass1)
            {
                SkillPass1();
            }
        }
        else if (this.currentPass == SkillPass.SkillPass2)
        {
            if (fSkillPassDuration >= timeToFinish)
            {
                Finished();
            }
        }
        
        if (this.isChasing)
        {   
            // Ends the chase when the hero is within skill.waveMinDistance of the target, or as
            // soon as the wave has stopped on its own.
            if(Vector3.Distance(this.heroTransform.position, this.target) <= skill.waveMinDistance ||
                this.skillPosition.isWaveMoving == false)
            {
                // Snaps to the exact target so the hero does not stop up to waveMinDistance short
                // of it.
                this.heroTransform.position = this.target;
                this.skillPosition.StopWave();
                this.isChasing = false;
                this.heroAnimation.CrossFade("rending leap_end");
                this.heroColider.enabled = true;
                this.hero.rigidbody.isKinematic = true;
                SkillPass2();
            }
            else
            {
                // While chasing, the hero's position is copied from the wave each frame instead of
                // being moved by physics.
                this.heroTransform.position = skillPosition.myParent.position;
            }
        }

        // Added after the checks, so the frame that changes phase already counts toward the new
        // phase's timer.
        fSkillPassDuration += Time.deltaTime;
    }

    private void Finished()
    {
        ResetScript();
    }

    private void ResetScript()
    {
        // With no active use there is nothing to undo, so the failure path on Skill is taken
        // instead.
        if (isUsed == true)
        {
            trails.BroadcastMessage(DEACTIVATE, SendMessageOptions.RequireReceiver);

            blades[1].SendMessage(DEACTIVATE, SendMessageOptions.RequireReceiver);
            blades[0].SendMessage(DEACTIVATE, SendMessageOptions.RequireReceiver);

            this.heroColider.enabled = true;
            // Physics is handed back to the hero only here; the end of the chase kept it
            // kinematic.
            this.hero.rigidbody.isKinematic = false;
            
            this.skill.exitSkillState = true;
            this.isChasing = false;
            this.heroAttributesController.isInvisible = false;
            
            this.skillPosition.isWaveMoving = false;
            //Dispose the skill drawing because its not used everywhere
            this.transform.position = new Vector3(0, -5000, 0);
            

            // Starts the cooldown for this slot on the AttributesController, using the entry for
            // the current skill level.
            this.heroAttributesController.SetCooldown(skill.indexSkill, this.cooldown[skill.indexLevel]);
            

            // Cleared before Skill.ResetScriptz, so a new activation is accepted from then on.
            this.isUsed = false;
            
            this.skill.ResetScriptz();
        }
        else
        {
            this.skill.FailSKill();
        }
    }
    
    /// <summary>
    /// A collision during the chase ends it early at the hero's current position; the skill object
    /// is parked at disposePosition and the hero is not snapped to the target.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (this.isChasing)
        {
        	this.transform.position = disposePosition;
            this.skillPosition.StopWave();
            this.isChasing = false;
            this.heroAnimation.CrossFade("rending leap_end");
            this.heroColider.enabled = true;
            this.hero.rigidbody.isKinematic = true;
            SkillPass2();
        }
    }
}

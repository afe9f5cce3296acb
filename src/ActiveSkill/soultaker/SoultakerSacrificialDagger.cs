/*
 * Runs a homing dagger skill that applies effects to one target and the caster over several
 * seconds. ActivateSkill plays the throw animation and takes the opponent from SkillPosition,
 * aborting through ResetScript when there is none or it is on the Morto layer. After a timed
 * wind-up, SkillPass1 launches the shot and Update steers it onto the target. On contact,
 * SkillPass2 attaches glow effects to target and caster and applies buff and health-over-time
 * effects to both. ApplyDamage then re-invokes itself once a second until the level's tick count
 * is reached, fades the glow, and Finished resets the skill and starts its cooldown.
 */
using UnityEngine;

public class SoultakerSacrificialDagger : MonoBehaviour
{
    private const string ACTIVATE = "Activate";
    private const string DEACTIVATE = "Deactivate";
    
    /// <summary>
    /// Keys and method names passed to iTween hashes; the method names must match methods of this
    /// class, because iTween calls them by name.
    /// </summary>
    private const string ON_UPDATE = "onupdate";
    private const string ON_COMPLETE = "oncomplete";

    private const string UPDATE_POSITION = "UpdatePosition";
    private const string TIME = "time";
    private const string DELAY = "delay";

    private const string EASE_TYPE = "easeType";

    private const string FROM = "from";
    private const string TO = "to";

    private enum SkillPass
    {
        Activated,
        SkillPass1,
        SkillPass2
    }

    private GameObject hero;
    private Animation heroAnimation;
    private Transform heroTransform;
	private Skill skill;
    private SkillPosition skillPosition;
    private SkillTargets skillTargets;
    private SkillEffectManager skillEffectManager;

    private int skillIndex = -1;

    public float[] cooldown;

    /// <summary>
    /// Shot travel speed in units per second, scaled by Time.smoothDeltaTime in Update.
    /// </summary>
    private float speed = 6;
    /// <summary>
    /// Seconds after activation at which the throw sound plays and the shot is launched.
    /// </summary>
    private float timeActivated = 0.35f;
    private float timeSkillPass1 = 0.55f;
    public Transform shot;
    /// <summary>
    /// True while the shot is in flight; Update steers it only while this is set.
    /// </summary>
    public bool didShot;
    /// <summary>
    /// Distance from the target at which the shot counts as a hit.
    /// </summary>
    public float minDistance;

    /// <summary>
    /// Number of one-second ApplyDamage ticks for each skill level, compared against effectTimes.
    /// </summary>
    public float[] effectDuration;
    public float effectTimes;

    public Transform hitEffect;
    public Transform attackPivot;

    public Transform enemyEffect;
    public Renderer enemyEffectRenderer;
    private ParticleEmitter enemyEffectParticles;

    public Transform casterEffect;
    private ParticleEmitter casterEffectParticles;

    private bool affecting;
    /// <summary>
    /// Last alpha written while pulsing, used as the start of the final fade so the glow does not
    /// jump.
    /// </summary>
    private float fxAlpha;

    private bool bStarted = false;
    private bool isUsed = false;
    /// <summary>
    /// Set by the iTween completion after the fade-in; while it is true, Update overrides the alpha
    /// every frame.
    /// </summary>
    private bool pulse;
    private float fSkillPassDuration;
    private SkillPass currentPass;

    private bool bActivateSound;

    private Transform target;

    private Vector3 disposePosition;

    private void StartMe()
    {
        if (bStarted == false)
        {
            // Each instantiated effect starts here, out of view and not emitting.
            disposePosition = new Vector3(-5000, -5000, -5000);

            // The prefab fields are replaced by their instances, so the bStarted guard is what
            // stops a later call from cloning the clones.
            enemyEffect = (Transform)Instantiate(enemyEffect, disposePosition, Quaternion.identity);
            enemyEffectRenderer = enemyEffect.GetComponentInChildren<MeshRenderer>() as Renderer;
            enemyEffectParticles = enemyEffect.GetComponentInChildren<ParticleEmitter>() as ParticleEmitter;
            enemyEffectParticles.emit = false;

            casterEffect = (Transform)Instantiate(casterEffect, disposePosition, Quaternion.identity);
            casterEffectParticles = casterEffect.GetComponentInChildren<ParticleEmitter>() as ParticleEmitter;
            casterEffectParticles.emit = false;

            skillTargets = GetComponentInChildren<SkillTargets>();
            skillPosition = GetComponentInChildren<SkillPosition>();
            skillPosition.audio.dopplerLevel = 1.0f;
            skillPosition.audio.minDistance = 3.0f;
            skillPosition.audio.maxDistance = 22.0f;
            skill = GetComponent<Skill>();
            skillEffectManager = GetComponent<SkillEffectManager>();

            this.hero = skill.hero;
            this.heroAnimation = this.hero.transform.FindChild("Graphics").GetComponent<Animation>();
            this.heroTransform = this.hero.transform;
            this.attackPivot = this.heroTransform.FindChild("Graphics/AttackPivot");

            hitEffect = transform.FindChild("Hit_Effect");

            didShot = false;

            bStarted = true;
        }
    }
    
    public void ActivateSkill(int indexSkill)
    {
        if (isUsed == true)
        {
            return;
        }

        if (indexSkill != skill.indexSkill)
        {
            return;
        }
        
        this.hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
        this.isUsed = true;

        // Cleared so that a target from a previous use is not reused.
        this.target = null;

        skillTargets.SetCanUseSkill(true);
        skillPosition.SetPositions();
        this.heroTransform.rigidbody.isKinematic = true;
		this.heroTransform.LookAt(this.skillPosition.tmpLocation);

        this.heroAnimation.Play("attack4");

        fSkillPassDuration = 0;
        this.currentPass = SoultakerSacrificialDagger.SkillPass.Activated;

        // The target is the opponent SkillPosition reports after SetPositions. A missing or
        // dead-layer target ends the use at once through ResetScript, which still starts the
        // cooldown.
        if (skillPosition.myOpponent != null)
        {
            target = skillPosition.myOpponent.transform;
        }

        if (target == null)
        {
            ResetScript();
            return;
        }
        else
        {
            if (target.gameObject.layer == LayerMask.NameToLayer("Morto"))
            {
                ResetScript();
                return;
            }
        }
    }

    private void PlaySound()
    {
        if (skill.sounds[0] != null)
        {
            AudioManager.instance.Play(skillPosition.audio, skill.sounds[0]);
        }
    }
    
    private void SkillPass1()
    {
        fSkillPassDuration = 0;
        this.currentPass = SoultakerSacrificialDagger.SkillPass.SkillPass1;

        // Grab collect objects after wave has expired
        skillPosition.SetPositions();

        // The shot is launched only when there is a target, starting at the hero's AttackPivot.
        if (target != null)
        {
            shot.gameObject.SetActive(true);
            shot.position = attackPivot.position;
            shot.BroadcastMessage(ACTIVATE, SendMessageOptions.RequireReceiver);

            didShot = true;
        }

        skill.exitSkillState = true;
        skill.dontResetOnNextExit = true;
    }

    private void SkillPass2()
    {
        fSkillPassDuration = 0;
        this.currentPass = SoultakerSacrificialDagger.SkillPass.SkillPass2;
        shot.BroadcastMessage(DEACTIVATE, SendMessageOptions.RequireReceiver);

        // Alpha goes from 0 to 0.5 over one second, then Pulse hands control of it to Update.
        UpdateFXAlpha(0);
        iTween.ValueTo(gameObject, iTween.Hash(
            FROM, 0,
            TO, 0.5f,
            TIME, 1,
            ON_UPDATE, "UpdateFXAlpha",
            ON_COMPLETE, "Pulse",
            EASE_TYPE, iTween.EaseType.easeInOutQuad));

        // The enemy glow is parented to the target so that it follows it; the caster glow follows
        // the hero the same way.
        enemyEffect.parent = target;
        enemyEffect.localPosition = Vector3.zero;
        enemyEffect.localEulerAngles = Vector3.zero;
        enemyEffectParticles.emit = true;

        casterEffect.parent = heroTransform;
        casterEffect.localPosition = Vector3.zero;
        casterEffectParticles.emit = true;

        // Buff and health-over-time effects go to both the target and the caster.
        skill.ApplyEffectBuffAgent(target.gameObject);
        skill.ApplyEffectBuffAgent(hero);

        affecting = true;
        skill.ApplyHealthOverTimeAgent(target.gameObject);
        skill.ApplyHealthOverTimeAgent(hero);
        // The first tick runs at once; the later ticks come from Invoke.
        ApplyDamage();
    }

    private void ApplyDamage()
    {
        // Stops the tick chain once ResetScript has cleared isUsed.
        if (isUsed == false)
        {
            return;
        }

        effectTimes++;

        // Example: with effectDuration 3 at this level and effectTimes starting at 0, ticks run at
        // 0, 1 and 2 seconds. The third tick makes effectTimes 3 and starts the one-second fade to
        // 0 that ends in Finished.
        if (effectTimes < effectDuration[skill.indexLevel])
        {
            Invoke("ApplyDamage", 1);
        }
        else
        {
            // Pulsing stops first so that Update does not overwrite the fade.
            pulse = false;
            iTween.ValueTo(gameObject, iTween.Hash(
                FROM, fxAlpha,
                TO, 0.0f,
                TIME, 1,
                ON_UPDATE, "UpdateFXAlpha",
                ON_COMPLETE, "Finished",
                EASE_TYPE, iTween.EaseType.easeInOutQuad));
        }
    }

    private void Pulse()
    {
        pulse = true;
    }
    
    private void Finished()
    {
        // The fade can complete after a reset; this guard keeps ResetScript from taking its
        // failure path then.
        if (isUsed == false)
        {
            return;
        }

        ResetScript();
    }

	// Update is called once per frame
	public void Update ()
    {
        if (isUsed == false)
        {
            return;
        }

        if (this.currentPass == SkillPass.Activated)
        {
            // bActivateSound makes the throw sound play once per use; ResetScript clears it.
            if(fSkillPassDuration >= timeActivated && bActivateSound == false)
            {
                bActivateSound = true;
                PlaySound();
            }

            if (fSkillPassDuration >= timeSkillPass1)
            {
                SkillPass1();
            }
        }
        else if (this.currentPass == SkillPass.SkillPass1)
        {
            if (didShot == true)
            {
                // The shot is re-aimed each frame, so it homes in even if the target moves.
                shot.LookAt(target);
                // The tick count is held at 0 while the shot flies, so ApplyDamage counts from 0
                // after impact.
                effectTimes = 0;
                shot.Translate(shot.forward * speed * Time.smoothDeltaTime, Space.World);

                // On reaching minDistance, the hit effect and the second sound play at the target,
                // the shot is hidden and SkillPass2 starts.
                if(Vector3.Distance(shot.position, target.position) <= minDistance)
                {
                    didShot = false;
                    if (hitEffect != null)
                    {
                        if (skill.sounds[1] != null)
                        {
                            AudioManager.instance.Play(skillPosition.audio, skill.sounds[1], true);
                        }

                        hitEffect.position = target.position;
                        hitEffect.BroadcastMessage(ACTIVATE, SendMessageOptions.RequireReceiver);
                    }

                    shot.gameObject.SetActive(false);

                    SkillPass2();
                }
            }
        }

        if (pulse)
        {
            // Alpha ping-pongs between 0.2 and 0.6. At Time.time 1, PingPong(0.5, 0.4) is 0.3,
            // which gives 0.5.
            fxAlpha = 0.2f + (Mathf.PingPong(Time.time * 0.5f, 0.4f));
            UpdateFXAlpha(fxAlpha);
        }

        fSkillPassDuration += Time.deltaTime;
    }

    private void ResetScript()
    {
        if (isUsed == true)
        {
            //Reset the usage of the skill
            this.isUsed = false;
            bActivateSound = false;
            shot.BroadcastMessage(DEACTIVATE, SendMessageOptions.RequireReceiver);
            pulse = false;
            target = null;

            // Stops whatever is playing on the skill's audio source.
            AudioManager.instance.Stop(skillPosition.audio);

            affecting = false;
            // Effects are detached and parked so they no longer follow the target or the hero.
            enemyEffect.parent = null;
            enemyEffect.position = disposePosition;
            enemyEffectParticles.emit = false;

            casterEffect.parent = null;
            casterEffect.position = disposePosition;
            casterEffectParticles.emit = false;

            AttributesController attributesController = this.hero.GetComponent<AttributesController>();
            // Starts the cooldown for this slot, using the entry for the current skill level.
            attributesController.SetCooldown(skill.indexSkill, this.cooldown[skill.indexLevel]);

            this.skill.ResetScriptz();
        }
        else
        {
            //Some fail on the animation that cancels this skill, usualy done by death
            this.skill.FailSKill();
        }
    }

    private void UpdateFXAlpha(float newAlpha)
    {
        Color c = new Color(0.5f, 0.5f, 0.5f, newAlpha);
        // Only the enemy effect's renderer is tinted; the caster effect gets no alpha change.
        enemyEffectRenderer.material.SetColor("_TintColor", c);
    }
        
}

/*
 * Plays a heavy melee swing on a fixed timeline driven by Update. ActivateSkill starts the skill1
 * animation at half speed. Trails turn on past 0.25 s, the explosion particle fires and the marker
 * is positioned past 0.5 s, damage lands past timeToEffect, and the skill ends past timeToFinish.
 * Each pass runs once per use, guarded by its own flag or by the reset, and ResetScript sets the
 * cooldown when the swing ends. StartMe has to run first, to cache the hero's trails and the
 * explosion particle.
 */
using UnityEngine;

public class OrcViciousSwing : MonoBehaviour
{
    private GameObject hero;
    private float timeToSkill;
    private Skill skill;
    private SkillPosition skillPosition;
    private SkillTargets skillTargets;
    private bool didEffect;
    private TrailRenderer[] trails;
    private GameObject explosion;

    public float timeToFinish;
    public float timeToEffect;
    public float[] cooldown;

    private Vector3 targetPosition;
    private AttributesController heroAttributesController;
    private Transform myTransform;
    private Animation heroAnimation;
    private TrailRenderer[] trailRenderer;
    private bool didTrail;
    private bool didFX;
    private bool isUsed;
    private float timeToTrail = 0.25f;
    private float timeToFX = 0.5f;
	
	private bool bStarted = false;
	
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
	    explosion = hero.transform.FindChild("Graphics/ViciousSwing_particle").gameObject;

	    trails = hero.GetComponentsInChildren<TrailRenderer>();
	
	    myTransform = transform;
		
		bStarted = true;
	}
	
	public void ActivateSkill(int indexSkill)
	{
		if( isUsed )
			return;
		
		if (indexSkill != skill.indexSkill)
            return;
			
		hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
		isUsed = true;
		
	    if (skill.sounds[0] != null)
	        AudioManager.instance.Play(heroAttributesController.soundEffect, skill.sounds[0]);

	    // didTrail and didFX are only reset here. ResetScript leaves them set, so they stay true
	    // between uses.
	    didTrail = false;
	    didFX = false;

	    // Half speed lengthens the animation, but the thresholds in Update are fixed seconds and
	    // do not scale with it.
	    heroAnimation.gameObject.animation["skill1"].speed = 0.5f;
	    heroAnimation.CrossFade("skill1");
	    didEffect = false;
	}

	public void SkillPass1()
	{
	    didTrail = true;
	    if (trails.Length > 0)
	    {
	        for (int i = 0; i < trails.Length; i++)
	        {
	            if( trails[i] != null )
					trails[i].renderer.enabled = true;
	        }
	    }
	}

	public void SkillPass2()
	{
	    didFX = true;
	    if (skill.sounds[2] != null)
	        AudioManager.instance.Play(skillTargets.audio, skill.sounds[2]);

	    // The hero switches to idle at the moment the explosion fires.
	    heroAnimation.CrossFade("idle");

	    targetPosition = skillPosition.tmpLocation;
		targetPosition = new Vector3(targetPosition.x, 0f, targetPosition.z);
	    explosion.renderer.enabled = true;
	    explosion.SendMessage("Activate");
	    skillPosition.SetPositions();
	}

	void SkillPass3()
	{
	    if (skill.sounds[3] != null)
	        AudioManager.instance.Play(skillTargets.audio, skill.sounds[3]);

	    didEffect = true;
	    // The damage is applied once per swing, after didEffect has been set.
	    skill.ApplyEffectCurrent();
	    myTransform.position = new Vector3(5000, 0, 0);
	    if (trails.Length > 0)
	    {
	        for (int i = 0; i < trails.Length; i++)
	        {
	            if( trails[i] != null )
					trails[i].renderer.enabled = false;
	        }
	    }
	}

	void SkillPass4()
	{
	    if (skill.sounds[4] != null)
	        AudioManager.instance.Play(skillTargets.audio, skill.sounds[4]);

	    skill.exitSkillState = true;
	    timeToSkill = 0;
		ResetScript();
	}

	void Update()
	{
		if( isUsed )
		{
		    timeToSkill += Time.deltaTime;

		    // Example: with timeToEffect 0.75 and timeToFinish 1.2, trails start past 0.25 s, the
		    // explosion past 0.5 s, damage past 0.75 s and the end past 1.2 s. If one frame
		    // crosses several thresholds, all of those passes run in that frame in this order.
		    if (timeToSkill > timeToTrail && !didTrail)
		    {
		        SkillPass1();
		    }
		
		    if (timeToSkill > timeToFX && !didFX)
		    {
		        SkillPass2();
		    }

		    if (timeToSkill > timeToEffect && !didEffect)
		    {
		        SkillPass3();
		    }

		    // This check needs no flag, because SkillPass4 resets the skill and clears isUsed,
		    // which stops Update.
		    if (timeToSkill > timeToFinish)
		    {
		        SkillPass4();
		    }
		}
	}

	void ResetScript()
	{
		if( isUsed )
		{
		    // The cooldown begins when the swing ends.
		    heroAttributesController.SetCooldown(skill.indexSkill, cooldown[skill.indexLevel]);
		
		    explosion.renderer.enabled = false;
		    timeToSkill = 0;
		    didEffect = false;
		    if (trails.Length > 0)
		    {
		        for (int i = 0; i < trails.Length; i++)
		        {
		            if( trails[i] != null )
						trails[i].renderer.enabled = false;
		        }
		    }
			
			skill.ResetScriptz();
			isUsed = false;
		}
		else
		{
			// A call made while the skill is not running only reports failure to Skill.
			skill.FailSKill();
		}
	}
}

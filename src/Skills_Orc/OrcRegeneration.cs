/*
 * Runs a timed healing skill. After activation, Update applies health-over-time once at 0.5 s,
 * replays the healing FX every effectFrequency seconds, and ends the skill after the level's
 * timeToFinish. The cooldown is set at activation, and ResetScript only clears the timing state
 * before handing control back to Skill. StartMe has to run first, to create the FX instance under
 * skillPosition.
 */
using UnityEngine;

public class OrcRegeneration : MonoBehaviour
{
    private const string RAGE = "rage";
    private const string ACTIVATE = "Activate";

    private GameObject hero;
    private float timeToSkill;
    private bool isUsed;
    private Skill skill;
    private SkillPosition skillPosition;
    private SkillTargets skillTargets;
    private bool isFinished;

    public GameObject FX;
    public float[] timeToFinish;
    public float timeToEffect;
    public float effectFrequency;
    private float effectFrequencyTimer;
    public float[] cooldown;

    private AttributesController heroAttributes;
    private Animation animator;
	
	private bool bStarted = false;
	
	void StartMe()
	{
		if( bStarted )
			return;
		
        if (FX != null)        
        {
            Vector3 pos = new Vector3(transform.position.x, transform.position.y + 0.6f, transform.position.z);
            // The prefab reference is replaced by its instance.
            FX = (GameObject)Instantiate(FX, pos, transform.rotation);
        }
	
	    skillTargets = GetComponentInChildren<SkillTargets>();
	    skillPosition = GetComponentInChildren<SkillPosition>();
	    FX.transform.parent = skillPosition.transform;

	    skill = GetComponent<Skill>();
	    hero = skill.hero;
	    heroAttributes = hero.GetComponent<AttributesController>();
	    animator = hero.transform.FindChild("Graphics").GetComponent<Animation>();
		
		bStarted = true;
	}
	
	public void ActivateSkill(int indexSkill)
	{
		if (indexSkill != skill.indexSkill)
            return;

		if( isUsed )
			return;
		
        hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
		isUsed = true;

	    if (skill.sounds[0] != null)
	        AudioManager.instance.Play(heroAttributes.soundEffect, skill.sounds[0]);

	    animator.CrossFade(RAGE);
	    skillPosition.SetPositions();
        // The cooldown starts at activation, not when the skill ends.
        heroAttributes.SetCooldown(skill.indexSkill, cooldown[skill.indexLevel]);
	}

	public void SkillPass1()
	{
	    if (skill.sounds[1] != null)
	        AudioManager.instance.Play(skillTargets.audio, skill.sounds[1]);

	    skillPosition.SetPositions();
	    // The heal is applied once, and exitSkillState lets the hero act again while the heal
	    // continues.
	    skill.ApplyHealthOverTime();	    
	    skill.exitSkillState = true;
	}

	public void SkillPass2()
	{
	    if (skill.sounds[2] != null)
	        AudioManager.instance.Play(skillTargets.audio, skill.sounds[2]);

        FX.renderer.enabled = true;
        FX.SendMessage(ACTIVATE);
	}

	void SkillPass3()
	{
	    if (skill.sounds[3] != null)
	        AudioManager.instance.Play(skillTargets.audio, skill.sounds[3]);

	    timeToSkill = 0;
        transform.position = new Vector3(5000, 0, 0);
		ResetScript();
	}

	void Update()
	{
		if( isUsed )
		{
		    timeToSkill += Time.deltaTime;
		    // effectFrequencyTimer is never zeroed on activation or reset. Time left over from a
		    // previous use can therefore bring the first pulse forward.
		    effectFrequencyTimer += Time.deltaTime;
		    // isFinished marks that SkillPass1 has run, not that the skill has ended.
		    if (timeToSkill >= 0.5f && !isFinished)
		    {
		        SkillPass1();
		        isFinished = true;
		    }

		    // Example: with effectFrequency 1 and timeToFinish[indexLevel] 4, the FX replays about
		    // once per second. SkillPass3 ends the skill on the first frame past 4 s.
		    if (effectFrequencyTimer >= effectFrequency)
		    {
		        effectFrequencyTimer = 0;
		        SkillPass2();
		    }

		    if (timeToSkill > timeToFinish[skill.indexLevel])
		    {
		        SkillPass3();
		    }
		}
	}

	void ResetScript()
	{
		if( isUsed )
		{
	        skillPosition.updatePosition = false;
	        transform.position = new Vector3(5000, 0, 0);
	        timeToSkill = 0;		
	        // Clearing isFinished lets SkillPass1 heal again on the next use.
	        isFinished = false;
			skill.ResetScriptz();
			isUsed = false;
		}
		else
		{
			skillPosition.updatePosition = false;
	        transform.position = new Vector3(5000, 0, 0);
			skill.FailSKill();
		}		
	}
}

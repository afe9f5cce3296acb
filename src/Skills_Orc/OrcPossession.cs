/*
 * Transforms the hero for a timed rage buff. ActivateSkill runs SkillPass1 straight away, which
 * swaps the skin material, tweens the Graphics scale up by effectScallingProportion and applies
 * the buff. Update lets the hero leave the skill state once the growth time has passed. After the
 * level's timeToFinish plus that growth time, Update starts SkillPass2, which tweens the scale
 * back. Completion of the shrink tween calls Finished, which restores the material, resets state
 * through ResetScript and removes the buff, while the reseted flag, shared with UpdateScale, pins
 * the scale to normal once a reset has happened.
 */
using UnityEngine;

public class OrcPossession : MonoBehaviour
{
    private const string RAGE = "rage";
    private const string MAIN_TEX = "_MainTex";
    private const string ACTIVATE = "Activate";
    private const string FROM = "from";
    private const string TO = "to";
    private const string TIME = "time";
    private const string ON_UPDATE = "onupdate";
    private const string UPDATE_SCALE = "UpdateScale";
    private const string EASY_TYPE = "easetype";
    private const string ON_COMPLETE = "oncomplete";
    private const string FINISHED = "Finished";

    private GameObject hero;
    private float timeToSkill;
    private Skill skill;
    private SkillPosition skillPosition;
    private SkillTargets skillTargets;

    public GameObject FX;
    public float[] timeToFinish;
    public float timeToEffect;
    public float[] cooldown;
    public float effectScallingTime;
    public float effectScallingProportion;

    private Vector3 standardScale;
    private Material standardTexture;
    public Material[] effectTexture;
    private bool did;
    private AttributesController heroAttributes;
    private Transform heroGraphics;
    private Animation animator;

    private bool reseted;
	private bool bStarted = false;
	private bool isUsed = false;
	
	void StartMe()
	{
		if( bStarted )
			return;
		
        if (FX != null)
        {
            Vector3 pos = new Vector3(transform.position.x, transform.position.y + 1, transform.position.z);
            // The prefab reference is replaced by its instance, which is parented under
            // skillPosition on activation.
            FX = (GameObject)Instantiate(FX, pos, transform.rotation);
        }

	    skill = GetComponent<Skill>();
	    skillTargets = GetComponentInChildren<SkillTargets>();
	    skillPosition = GetComponentInChildren<SkillPosition>();
	    skillPosition.renderer.enabled = false;

	    hero = skill.hero;
	    heroAttributes = hero.GetComponent<AttributesController>();
	    heroGraphics = hero.transform.FindChild("Graphics");
	    animator = heroGraphics.GetComponent<Animation>();

	    // The material and scale are captured once here. What gets restored later is the skin that
	    // was in use when StartMe ran.
	    standardTexture = heroAttributes.skins[heroAttributes.skinIndex].skinMaterial;
	    standardScale = heroGraphics.localScale;
		
		bStarted = true;
	}
	
	public void ActivateSkill(int indexSkill)
	{
		if (indexSkill != skill.indexSkill)
            return;

		if( isUsed )
			return;

		// Clearing reseted lets UpdateScale follow the tween again after a previous reset.
		reseted = false;
        hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
		isUsed = true;
		
	    if (skill.sounds[0] != null)
	        AudioManager.instance.Play(heroAttributes.soundEffect, skill.sounds[0]);

	    if (FX != null)
	    {
	        FX.transform.parent = skillPosition.transform;
	    }

	    animator.CrossFade(RAGE);
	    SkillPass1();
	}

	void UpdateScale(Vector3 newScale)
	{
	    // A tween step that arrives after ResetScript puts back the normal scale instead of the
	    // tween value.
	    heroGraphics.localScale = reseted ? standardScale : newScale;
	}

	public void SkillPass1()
	{
	    if (skill.sounds[1] != null)
	        AudioManager.instance.Play(skillTargets.audio, skill.sounds[1]);
		
	    skillPosition.SetPositions();
	    // effectTexture is indexed by skinIndex, so it needs an entry for every skin the hero can
	    // use.
	    heroAttributes.skins[heroAttributes.skinIndex].SwitchMaterial(effectTexture[heroAttributes.skinIndex]);

		
	    // Example: a standard scale of (1,1,1) with a proportion of 1.5 grows to (1.5,1.5,1.5)
	    // over effectScallingTime.
	    iTween.ValueTo(gameObject, iTween.Hash(FROM, standardScale, TO, standardScale * effectScallingProportion, TIME, effectScallingTime, ON_UPDATE, UPDATE_SCALE, EASY_TYPE, iTween.EaseType.linear));

	    skill.ApplyEffectBuff();

	    if (FX != null)
	    {
	        FX.renderer.enabled = true;
	        FX.SendMessage(ACTIVATE);
	    }
	}

	public void SkillPass2()
	{
	    if (skill.sounds[2] != null)
	        AudioManager.instance.Play(skillTargets.audio, skill.sounds[2]);

	    iTween.ValueTo(gameObject, iTween.Hash(FROM, standardScale * effectScallingProportion, TO, standardScale, TIME, effectScallingTime, ON_UPDATE, UPDATE_SCALE,
            ON_COMPLETE, FINISHED, EASY_TYPE, iTween.EaseType.linear));
	    // Zeroing timeToSkill makes Update wait another full interval before it could call this
	    // again. As long as timeToFinish is above zero, Finished has ended the skill by then.
	    timeToSkill = 0;
		
	    skillPosition.SetPositions();	    
		
	    if (FX != null)
	    {
	        FX.renderer.enabled = true;
	        FX.SendMessage(ACTIVATE);
	    }
	}

	void Finished()
	{
	    if (skill.sounds[3] != null)
	        AudioManager.instance.Play(skillTargets.audio, skill.sounds[3]);

		skillPosition.transform.position = new Vector3(5000, 0, 0);
	    heroAttributes.skins[heroAttributes.skinIndex].SwitchMaterial(standardTexture);
	    ResetScript();
		// The buff is removed only after the state has been reset.
		skill.RemoveBuff(hero);
	}

	void Update()
	{
		if( isUsed )
		{
		    timeToSkill += Time.deltaTime;

		    // Example: with effectScallingTime 0.5 and timeToFinish 5, the hero leaves the skill
		    // state past 0.5 s, once. The shrink starts past 5.5 s, and Finished follows about 0.5
		    // s after that.
		    if (timeToSkill >= effectScallingTime && !did)
		    {
		        did = true;
		        skill.exitSkillState = true;
		    }

		    if (timeToSkill > timeToFinish[skill.indexLevel] + effectScallingTime)
		    {
		        SkillPass2();
		    }
		}
	}

	void ResetScript()
	{
		if( isUsed )
		{
		    skillPosition.updatePosition = false;
		    transform.position = new Vector3(5000, 0, 0);
		    // reseted is set before the scale is forced back, so any tween steps still pending
		    // keep the scale at standardScale.
		    reseted = true;
		    heroAttributes.SetCooldown(skill.indexSkill, cooldown[skill.indexLevel]);
		    did = false;
		    timeToSkill = 0;
		    heroGraphics.localScale = standardScale;

		    heroAttributes.skins[heroAttributes.skinIndex].SwitchMaterial(standardTexture);
		    skill.ResetScriptz();
			isUsed = false;
		}
		else
		{
		    skillPosition.updatePosition = false;
		    transform.position = new Vector3(5000, 0, 0);
							
			// When the skill is not running, the call only parks this object and reports failure.
			skill.FailSKill();
		}
        
	}
}

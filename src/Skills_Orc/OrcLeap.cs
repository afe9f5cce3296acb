/*
 * Makes the hero leap to a chosen ground point and land with an area effect. ActivateSkill starts
 * the jump at once. The root transform slides linearly to the target through an iTween value
 * callback, while two chained tweens raise and lower the Graphics child to give an arc over
 * lobTime. When the slide completes, iTween calls SkillPass2, which plays the landing, applies the
 * effects once and starts the finishing timer in Update. Update then ends invincibility and
 * trails, and half a second later SkillPass3 parks the object while ResetScript sets the cooldown
 * and returns control to Skill.
 */
using UnityEngine;

public class OrcLeap : MonoBehaviour
{
    private const string SKILL_2_A = "skill2a";
    private const string SKILL_2_C = "skill2c";
    private const string TARGET = "target";
    private const string ACTIVATE = "Activate";
    private const string ON_UPDATE = "onupdate";
    private const string ON_COMPLETE = "oncomplete";
    private const string UPDATE_POSITION = "UpdatePosition";
    private const string SKILL_PASS_2 = "SkillPass2";
    private const string TIME = "time";
    private const string DELAY = "delay";
    private const string EASE_TYPE = "easeType";
    private const string FROM = "from";
    private const string TO = "to";

    private GameObject hero;
    private float timeToSkill;
    private Skill skill;
    private SkillPosition skillPosition;
    private SkillTargets skillTargets;
    private bool isFinished;
    private bool didEffect;

    public GameObject FX;
    public float timeToFinish;
    public float timeToEffect;
    public float[] cooldown;

    private Transform heroTransform;
    public float jumpingTime;
    private Vector3 targetPosition;
    private bool did;
    private TrailRenderer[] trails;
    private Transform target;
    private AttributesController heroAttributes;
    private Animation animator;
    private float lobHeight = 3.0f;
    private float lobTime = 1.0f;

	private bool bStarted = false;
	private bool isUsed = false;
	
	void StartMe()
	{
		if( bStarted )
			return;
		
	    skillTargets = GetComponentInChildren<SkillTargets>();
	    skillPosition = GetComponentInChildren<SkillPosition>();
	    skill = GetComponent<Skill>();
	    hero = skill.hero;
	    trails = hero.GetComponentsInChildren<TrailRenderer>();
	    heroTransform = hero.transform;
	    heroAttributes = hero.GetComponent<AttributesController>();
	    animator = hero.transform.FindChild("Graphics").GetComponent<Animation>();
	    // target is the transform held in the FSM variable "target" of the hero's behaviour, and
	    // SkillPass1 moves it to the landing point.
	    target = heroAttributes.behavior.Fsm.GetFsmGameObject(TARGET).Value.transform;

        // The prefab reference is replaced by its instance. The instance is kept under
        // skillPosition, 0.2 above its origin, so it follows the landing marker.
        if (FX != null)        
        {
            FX = (GameObject)Instantiate(FX, new Vector3(transform.position.x, 0.6f, transform.position.z), transform.rotation);
            FX.transform.parent = skillPosition.transform;
            FX.transform.localPosition = new Vector3(0.0f, 0.2f, 0.0f);
        }
		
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
	        AudioManager.instance.Play(skillTargets.audio, skill.sounds[0]);

	    // The hero is invincible from take-off until shortly after landing, and both Update and
	    // ResetScript clear this.
	    heroAttributes.isInvincible = true;
	    did = false;
        timeToSkill = 0;
        isFinished = false;
        didEffect = false;
        animator.CrossFade(SKILL_2_A);
	    // There is no wind-up delay: the jump begins in this same call.
	    SkillPass1();
	}

	void UpdatePosition(Vector3 newPosition)
	{
	    // The ValueTo tween calls this at each step. Re-aiming each time keeps the hero facing the
	    // landing point for the whole slide.
	    heroTransform.position = newPosition;
	    heroTransform.LookAt(targetPosition);
	}

    void ShakePosition()
    {
        iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("y", .5, TIME, .3, DELAY, lobTime));
    }

    public void SkillPass1()
	{
	    if (skill.sounds[1] != null)
	        AudioManager.instance.Play(heroAttributes.soundEffect, skill.sounds[1]);
			
		hero.rigidbody.isKinematic = false;
	    targetPosition = skillPosition.tmpLocation;
		// The target is flattened to y = 0, so the hero lands at ground height whatever the
		// marker's height.
		targetPosition = new Vector3(targetPosition.x, 0f, targetPosition.z);
		target.position = targetPosition;
	    heroTransform.LookAt(targetPosition);
	    if (trails.Length > 0)
	    {
	        for (int i = 0; i < trails.Length; i++)
	        {
	            if( trails[i] != null )
					trails[i].GetComponent<TrailRenderer>().enabled = true;
	        }
	    }	   

        // This is the arc. With lobHeight 3 and lobTime 1, Graphics rises 3 units in 0.5 s with an
        // ease-out. The delayed second tween then drops it 3 units over the next 0.5 s with an
        // ease-in, bringing it back to its start height just as the root slide ends.
        iTween.MoveBy(animator.gameObject, iTween.Hash("y", lobHeight, TIME, lobTime / 2.0f, EASE_TYPE, iTween.EaseType.easeOutCubic));
	    iTween.MoveBy(animator.gameObject, iTween.Hash("y", -lobHeight, TIME, lobTime / 2.0f, DELAY, lobTime / 2.0f, EASE_TYPE, iTween.EaseType.easeInCubic));
	    // Moves the hero root linearly from its current position to the target over the full
	    // lobTime, and oncomplete calls SkillPass2 at the moment of landing.
	    iTween.ValueTo(gameObject, iTween.Hash(FROM, hero.transform.position, TO, targetPosition, TIME, lobTime, ON_UPDATE, UPDATE_POSITION,
            ON_COMPLETE, SKILL_PASS_2, EASE_TYPE, iTween.EaseType.linear));

        // The delay of lobTime makes the camera shake start when the hero lands.
        iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("y", .5, TIME, .3, DELAY, lobTime));

        skillPosition.SetPositions();
	    skillTargets.SetCanUseSkill(true);
	}

	public void SkillPass2()
	{
	    if (skill.sounds[2] != null)
	        AudioManager.instance.Play(skillTargets.audio, skill.sounds[2]);

	    animator.CrossFade(SKILL_2_C);
	    // didEffect limits the damage and buff to one application per leap.
	    if (!didEffect)
	    {
	        didEffect = true;
            skill.ApplyEffectCurrent();
	        skill.ApplyEffectBuff();
	    }

	    // isFinished starts Update's landing timer. timeToSkill was zeroed in ActivateSkill and
	    // only grows while this flag is set, so the timer counts from landing.
	    isFinished = true;


        if (FX != null)
        {
            // GetComponentsInChildren includes FX's own transform, so the root is also shown and
            // sent Activate.
            Transform[] fxChild = FX.GetComponentsInChildren<Transform>();
            foreach (Transform tmp in fxChild)
            {
                tmp.renderer.enabled = true;
                tmp.SendMessage(ACTIVATE);
            }
        }
	}

	void SkillPass3()
	{
	    if (skill.sounds[3] != null)
	        AudioManager.instance.Play(skillTargets.audio, skill.sounds[3]);

        transform.position = new Vector3(5000, 0, 0);
        timeToSkill = 0;
        ResetScript();
	}

	void Update()
	{
	    if (isFinished)
	    {
	        timeToSkill += Time.deltaTime;

	        // Example: with timeToFinish 1, the first frame past 1 s after landing leaves the
	        // skill state and turns off invincibility and trails, and the did flag keeps this
	        // block to one run. Past 1.5 s, SkillPass3 ends the leap.
	        if (timeToSkill > timeToFinish && !did)
	        {
	            did = true;
	            skill.exitSkillState = true;
	            heroAttributes.isInvincible = false;
	            if (trails.Length > 0)
	            {
	                for (int i = 0; i < trails.Length; i++)
	                {
	                    if( trails[i] != null )
							trails[i].GetComponent<TrailRenderer>().enabled = false;
	                }
	            }
	        }

	        if (timeToSkill > timeToFinish + 0.5f)
	        {
	            SkillPass3();
	        }
	    }
	}

	void ResetScript()
	{
		if( isUsed )
		{
		    heroAttributes.isInvincible = false;
		    // This stops tweens on this object only. The arc tweens on Graphics and the camera
		    // shake are separate and keep running.
		    iTween.Stop(gameObject);

		    // Here the cooldown begins when the leap ends, not at activation.
		    heroAttributes.SetCooldown(skill.indexSkill, cooldown[skill.indexLevel]);
		    did = false;
		    timeToSkill = 0;
		
		    isFinished = false;
		    didEffect = false;
		
		    if (trails.Length > 0)
		    {
		        for (int i = 0; i < trails.Length; i++)
		        {
					if( trails[i] != null )
						trails[i].GetComponent<TrailRenderer>().enabled = false;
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

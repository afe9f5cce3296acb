/*
 * Combines a timed teleport item with a per-hero passive buff. For the teleport, ActivateSkill
 * arms effects, invincibility and the ItemManager cooldown, then schedules SkillPass1 and
 * ResetScript; SkillPass1 starts an iTween move to the spawn point or this object's ground
 * position; CompleteTeleport lands the hero and restores its state. The wait after landing comes
 * from timeToFinish at the skill's current level. StartMe binds components for passive use, and
 * ActivatePassive and DeactivatePassive add or remove the skill's buff on a hero slot, tracked in
 * isPassiveActive apart from isUsed.
 */
using UnityEngine;

public class ItemTeleportHeroBuffPassive : MonoBehaviour {
    //constants for Item USE
    const string PLAY = "Play";
    const string ACTIVATE = "Activate";
    const string DEACTIVATE = "Deactivate";
    const string SKILL_PASS_1 = "SkillPass1";
    const string ON_UPDATE = "onupdate";
    const string ON_COMPLETE = "oncomplete";
    const string UPDATE_POSITION = "UpdatePosition";
    const string COMPLETE_TELEPORT = "CompleteTeleport";
    const string TIME = "time";
    const string DELAY = "delay";
    const string EASE_TYPE = "easeType";
    const string FROM = "from";
    const string TO = "to";
    //GameObjects
    private GameObject hero;
    private Transform heroTransform;
    private Skill skill;
    private SkillPosition skillPosition;
    public Color FXColor;
    public Transform FX1;
    public Transform FX2;
    public Animation animatedFX;
    /// <summary>
    /// One wait per skill level, indexed by skill.indexLevel; a level with no entry makes
    /// ActivateSkill throw IndexOutOfRangeException.
    /// </summary>
    public float[] timeToFinish;
    /// <summary>
    /// timeToActivate is the charge time before SkillPass1; movementTime is the tween length.
    /// </summary>
    public float timeToActivate = 1f;public float movementTime = 0.25f;
    private int skillIndex;
    private int team;
    private Transform myTransform;
    /// <summary>
    /// Local offset, set in Start, where ResetScript parks FX1 and FX2 far below this object.
    /// </summary>
    private Vector3 disposePosition;
    private Vector3 teleportTarget;
    public bool isTowngate;
    /// <summary>
    /// True when the hero was invincible before activation, so landing leaves that invincibility in
    /// place.
    /// </summary>
    private bool alreadyInvi;
    private AttributesController heroAtt;
    private bool isUsed;
    /// <summary>
    /// Passive flag per hero slot 0 to 2, independent of the teleport's isUsed.
    /// </summary>
    private bool[] isPassiveActive = new bool[3];
    void Start()
    {
        skillPosition = GetComponentInChildren<SkillPosition>();
        skill = GetComponent<Skill>();
        hero = skill.hero;
        myTransform = transform;
        disposePosition = new Vector3(0, -6000, 0);
		
        if (FX1!=null)
            FX1.GetComponentInChildren<Renderer>().material.SetColor("_TintColor",FXColor);
        if (FX2!=null)
            FX2.GetComponentInChildren<Renderer>().material.SetColor("_TintColor",FXColor);
        if (animatedFX!=null)
            animatedFX.GetComponentInChildren<Renderer>().material.SetColor("_TintColor",FXColor);
    }
	
    public void SetUserTeam(int userTeam)
    {
        team = userTeam;
    }
	
    public void SetUserHero(GameObject userHero)
    {
        hero = userHero;
        heroTransform = hero.transform;
    }
	
    public void ActivateSkill(int indexSkill)
    {
        // isUsed blocks a new teleport until ResetScript clears it.
        if (isUsed)
            return;
        isUsed = true;
        skillIndex = indexSkill;
        skillPosition.SetPositions();
        animatedFX.Play();
        Invoke(SKILL_PASS_1,timeToActivate);
        ItemManager.instance.ConfirmItemActivation(team, skillIndex);
        // Example: at indexLevel 1 with timeToFinish {2, 3}, the reset runs after 3 + 1 + 0.25 =
        // 4.25 s and the cooldown is 4.35 s.
        Invoke("ResetScript",timeToFinish[skill.indexLevel]+timeToActivate+movementTime);
        ItemManager.instance.SetCooldown(team,skillIndex,timeToFinish[skill.indexLevel]+timeToActivate+movementTime+0.1f);
        // Kinematic during the charge so physics does not move the hero.
        hero.rigidbody.isKinematic = true;
		
        heroAtt = hero.GetComponent<AttributesController>();
        alreadyInvi = false;
        if (heroAtt.isInvincible)
            alreadyInvi = true;
        if (!alreadyInvi)
            heroAtt.isInvincible = true;
    }
	
    /// <summary>
    /// iTween onupdate target; moves the hero to each interpolated position.
    /// </summary>
    void UpdatePosition(Vector3 newPosition)
    {
        heroTransform.position = newPosition;
    }
	
    /// <summary>
    /// Runs when the tween finishes, movementTime after SkillPass1 started it.
    /// </summary>
    void CompleteTeleport()
    {
        if (!alreadyInvi)
            heroAtt.isInvincible = false;
        alreadyInvi = false;
        FX2.BroadcastMessage(ACTIVATE,SendMessageOptions.DontRequireReceiver);
        if (!isTowngate)
        {
            if (skill.sounds[0] != null)
                AudioManager.instance.Play(audio, skill.sounds[0]);
        }
        else
        {
            if (heroAtt.respawAudio != null)
                AudioManager.instance.Play(heroAtt.soundEffect, heroAtt.respawAudio);
        }
        // A hero on the Morto layer stays kinematic.
        if (hero.layer != LayerMask.NameToLayer("Morto"))
            hero.rigidbody.isKinematic = false;
        heroAtt.ActiveHeroRenderer(true);
        // Places the hero exactly on teleportTarget regardless of the last tween step.
        heroTransform.position = teleportTarget;
        // Re-aims the chase behaviour at the hero's target object and moves that object onto the
        // hero.
        hero.GetComponent<Interaction_Chase>().SetChaseTarget(hero.GetComponent<AttributesController>().target);
        hero.GetComponent<AttributesController>().target.transform.position = heroTransform.position;
    }
	
    public void SkillPass1()
    {
        // FX1 is unparented so it stays at the departure point.
        FX1.parent = null;
        FX1.position = heroTransform.position;
        FX1.BroadcastMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
        if (hero.layer != LayerMask.NameToLayer("Morto"))
            hero.rigidbody.isKinematic = false;
        heroAtt.ActiveHeroRenderer(false);
        if (isTowngate)
        {
            // Towngate destination comes from the SpawnPoint GameObject variable of the hero
            // behaviour FSM.
            teleportTarget = skill.heroAttributes.behavior.Fsm.GetFsmGameObject("SpawnPoint").Value.transform.position;
        }
        else
        {
            // Otherwise the destination is this item's x and z at height 0.
            teleportTarget = new Vector3(transform.position.x,0,transform.position.z);
        }
        // iTween calls UpdatePosition and CompleteTeleport by name on this GameObject.
        iTween.ValueTo(this.gameObject,iTween.Hash(FROM,heroTransform.position,
                                                   TO,teleportTarget,
                                                   TIME, movementTime,
                                                   EASE_TYPE, iTween.EaseType.linear,
                                                   ON_UPDATE,UPDATE_POSITION,
                                                   ON_COMPLETE,COMPLETE_TELEPORT));
        FX2.position = teleportTarget;
		
        hero.GetComponent<Interaction_Chase>().SetChaseTarget(hero.GetComponent<AttributesController>().target);
        hero.GetComponent<AttributesController>().target.transform.position = heroTransform.position;
        skill.exitSkillState = true;
    }
	
	
    void ResetScript()
    {
        isUsed = false;
        // Idle position for the item object, out at x 5000.
        myTransform.position = new Vector3(5000, 0, 0);
        skill.exitSkillState = true;
        FX1.BroadcastMessage(DEACTIVATE,SendMessageOptions.DontRequireReceiver);
        FX1.parent = myTransform;
        FX1.localPosition = disposePosition;
        FX2.BroadcastMessage(DEACTIVATE,SendMessageOptions.DontRequireReceiver);
        FX2.parent = myTransform;
        FX2.localPosition = disposePosition;
        // Drops any Invoke still pending on this component.
        CancelInvoke();
        skill.ResetScriptz();
    }
    
	
    /// <summary>
    /// Prepares only the skill, skillPosition and myTransform, and makes slot 0 of
    /// InputController.instance.myHeroes the skill's hero; it tints no effects.
    /// </summary>
    private void StartMe()
    {
        skill = GetComponent<Skill>();
        skill.hero = ((Component)InputController.instance.myHeroes[0]).gameObject;
        skillPosition = GetComponentInChildren<SkillPosition>();
        myTransform = transform;
    }

    public void ActivatePassive(int index)
    {
        // Repeated calls for an active slot do nothing until DeactivatePassive clears it.
        if (isPassiveActive[index]) return;
        isPassiveActive[index] = true;
        skill.ApplyEffectBuffAgent(((Component)InputController.instance.myHeroes[index]).gameObject);
        skill.ApplyEffectCurrentAgent(((Component)InputController.instance.myHeroes[index]).gameObject);
    }

    /// <summary>
    /// Unlike ResetScript, this removes the buff and clears the flag without calling
    /// skill.ResetScriptz.
    /// </summary>
    void DeactivatePassive(int index)
    {
        skill.RemoveBuff(((Component)InputController.instance.myHeroes[index]).gameObject);
        isPassiveActive[index] = false;
    }
}

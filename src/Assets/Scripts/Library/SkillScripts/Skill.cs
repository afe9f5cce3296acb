/*
 * Runs one hero skill or item from the tap that starts aiming to its finish or failure. UseSkill
 * or UseItem opens anticipation, shows aiming markers for a player hero, passes target and hero to
 * the child SkillPosition and SkillTargets, and fires OnTapSkill on the hero's FSM. FailSKill,
 * SetFinishedSkill and ResetScriptz close it and hide the markers, while the effect methods
 * forward to the SkillEffects under the Effects child. StartMe must run with a hero set before any
 * marker is shown or hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class Skill : MonoBehaviour
{
    /// <summary>
    /// FSM variable and event names, the child holding the effects, and messages sent to the
    /// markers.
    /// </summary>
    private const string INDEX_SKILL = "indexSkill";
    private const string TARGET = "target";
    private const string ON_TAP_SKILL = "OnTapSkill";
    private const string EFFECTS = "Effects";
    private const string ON_FAIL_SKILL = "OnFailSkill";
    private const string UPDATE_FEEDBACK = "UpdateFeedback";
    private const string START_FEEDBACK = "StartFeedback";

	public GameObject target;
	public GameObject hero;
	public GameObject opponent;
	public Rect picture;
	public Rect grayPicture;
	public string sName;
	public string sDescription;
	public AudioClip[] sounds;
	/// <summary>
	/// UseSkill and UseItem set the first flag and ignore further calls while it is set;
	/// ResetScriptz and StartMe clear both. AI heroes and items get the second at once.
	/// </summary>
	private bool didStartAnticipation = false;
	private bool didFinishAnticipation = false;
	/// <summary>
	/// Filled in Awake from every SkillEffect below the Effects child.
	/// </summary>
	private SkillEffect[] effects;
	public AttributesController heroAttributes;
	SkillTargets skillTargets;
	SkillPosition skillPosition;
	public List<GameObject> redTeam;
	public List<GameObject> blueTeam;
	public bool isFrequent;
	public bool isAssassinate = false;
	public bool isMovement = false;
	public bool isHealing = false;
	public bool isDefensive = false;
	public bool isItem = false;	
	public bool isPassive = false;

	/// <summary>
	/// Marker prefabs until the first StartMe swaps each for its own instance, which then moves
	/// between this skill and the hero.
	/// </summary>
	public Transform feedbackArea;
	public Transform feedbackRange;
	public Transform feedbackLine;

    private Transform myTransform;
    private GameObject feedbackEffect;
    private GameObject feedbackEffectLine;
    private GameObject feedbackRangeEffect;
    private Vector3 effectPosition;
    /// <summary>
    /// While set, Update follows touches to move the area marker and show the line effect.
    /// </summary>
    private bool showFeedback;

    public bool isPlayer;
    private Ray ray;
    private RaycastHit hit;
    private Camera mainCamera;
    public bool isActive = true;
    private float rayDistance = 1000f;
    
    /// <summary>
    /// HeroRotation shares Rotation's value, so every check or case on Rotation covers both.
    /// </summary>
    public enum typePosition
    {
        Rotation,
        HeroRotation = Rotation,
        Opponent,
        HeroLocal,
        HeroStay,
        Local,
        WaveOpponent,
        WaveRotation,
        WaveLocal,
    }

    public enum typeSkill
    {
        Temporary,
        Stay,
    }

    public typePosition positionType;
	public typeSkill skillType;
	
	//Wave characteristics
	public bool limitedWaveRange;
	public float waveSpeed = 10f;
	/// <summary>
	/// Awake overwrites this with 1.1 times the distance one smoothed frame covers at waveSpeed,
	/// e.g. speed 10 at 0.02 s per frame gives 0.22.
	/// </summary>
	public float waveMinDistance = 1f;
	public float waveDuration = 2f;
    private float waveTimer;
	
	//public skill
	public float skillRange;
	public bool customRange = false;
	public bool itemDisable= false;
	public Rect itemCardImage;
	public int itemCardMaterial;
	public int itemQuantity;
	public ItemTemplate itemCard;
	public int ItemAutoID;
	public string itemHint;
	public int itemMaxLevel;
	public bool itemDepreciated;
	
	public bool exitSkillState = false;
	/// <summary>
	/// When set, the next SetFinishedSkill skips its reset once and clears this flag.
	/// </summary>
	public bool dontResetOnNextExit;

	/// <summary>
	/// Slot in the hero's SkillController.skillState; -1 means none. Start forces -1, FailSKill
	/// returns early while it is negative, and UseSkill or UseItem assign the real slot.
	/// </summary>
	public int indexSkill = -1;
	public int[] itemGold = new int[1] { 10 };
	public int[] itemCrystal = new int[1] { 10 };
	public int[] itemPremiumGold = new int[1] { 10 };

	/// <summary>
	/// indexLevel counts from 0 and activationLevel from 1: UseItem returns while indexLevel + 1 is
	/// below activationLevel, so activationLevel 2 needs indexLevel 1 or more.
	/// </summary>
	public int indexLevel;
	public int activationLevel = 1;
	
	private AudioSource audioSource;
	/// <summary>
	/// Set by the first StartMe, so marker prefabs are cloned only once.
	/// </summary>
	private bool bStarted = false;
	private bool touchStart;
	
	public void SetDidFinishAnticipation(bool _didFinishAnticipation)
    {
        didFinishAnticipation = _didFinishAnticipation;
    }

	
	/// <summary>
	/// Cancels a pending skill or item once a slot is assigned: a player hero gets OnFailSkill and
	/// its markers hidden, an AI hero gets InvalidOpponent, and both then reset.
	/// </summary>
	public void FailSKill ()
	{
		if (indexSkill < 0)
			return;
		
		if (isPlayer)
    	{
        	heroAttributes.behavior.Fsm.Event (ON_FAIL_SKILL);

            // A slot in cooldown keeps that state, otherwise it returns to Ready; items report to
            // ItemManager and leave skillState alone.
            if (!isItem && hero.GetComponent<SkillController>().skillState[indexSkill] != SkillController.state.InCooldown)
            {
                hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Ready;
            }
            else if (isItem)
            {
                ItemManager.instance.FailedItem(indexSkill);
            }

            HideFeedback();
            ResetScriptz();
        }
        else
        {
            heroAttributes.behavior.Fsm.Event("InvalidOpponent");

            if (hero.GetComponent<SkillController>().skillState[indexSkill] != SkillController.state.InCooldown)
            {
                hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Ready;
            }

            ResetScriptz();
        }
	}
	
	private void StopSound()
	{
		
	}
	
	/// <summary>
	/// Returns the skill to idle so the next UseSkill or UseItem is accepted: flags, child scripts,
	/// target, team lists and markers are cleared, but indexSkill is kept.
	/// </summary>
	public void ResetScriptz()
	{	
		didStartAnticipation = false;
		didFinishAnticipation = false;
		skillPosition.ResetScript();
		skillTargets.ResetScript();
		target = null;
		redTeam.Clear();
		blueTeam.Clear();
        HideFeedback();
	}
	
	void Awake()
	{
        // Both child components must exist; the inspector's position and skill types are passed
        // down to them here.
        skillTargets = GetComponentInChildren<SkillTargets>();
        if(skillTargets.audio != null)
        {
            skillTargets.audio.maxDistance = 15f;
        }
        skillPosition = GetComponentInChildren<SkillPosition>();
        skillPosition.SetPositionType(positionType);

        effectPosition = skillPosition.transform.localPosition;

        // Rotation markers sit half the SkillPosition depth nearer, e.g. local z 3 with scale z 4
        // gives z 1.
        if (positionType == typePosition.Rotation)
        {
            effectPosition.z -= skillPosition.transform.localScale.z / 2;
        }
        waveMinDistance = (1.1f * waveSpeed * Time.smoothDeltaTime);        
        skillTargets.SetSkillType(skillType);        
        effects = transform.Find(EFFECTS).GetComponentsInChildren<SkillEffect>();
	    if(!customRange)
	    {	     
	        if(positionType != typePosition.Local && positionType != typePosition.Opponent && positionType != typePosition.WaveOpponent && positionType != typePosition.WaveLocal)
	        {
                // Range reaches the far edge of the SkillPosition volume, half its depth plus its
                // forward offset: scale z 4 and position z 3 give 5.
                skillRange = skillPosition.transform.localScale.z / 2 + skillPosition.transform.localPosition.z;
            }
            else
            {
                // Local, Opponent, WaveOpponent and WaveLocal skills get a fixed range of 4.
                skillRange = 4;
            }
       }

		// Items get their own AudioSource heard from 3 to 22 units; sounds needs at least one
		// entry, and a null first entry leaves the clip unset.
		if(isItem)
		{    		
    		audioSource = gameObject.AddComponent<AudioSource>();
    		audioSource.dopplerLevel = 1f;
    		audioSource.minDistance = 3f;
            audioSource.maxDistance = 22f;

    		if(sounds[0] != null)
            {			
    			audioSource.clip = sounds[0];
            }
        }
	}

    /// <summary>
    /// Binds the owning hero, caching its attributes and player flag, and sends the hero's layer to
    /// the area marker through UpdateFeedback.
    /// </summary>
    public void SetHero(GameObject newHero)
    {
        hero = newHero;
        heroAttributes = hero.GetComponent<AttributesController>();
        isPlayer = hero.GetComponent<AttributesController>().isPlayer;

        if(feedbackArea != null)
        {
            feedbackArea.SendMessage(UPDATE_FEEDBACK, hero.layer, SendMessageOptions.DontRequireReceiver);
        }
    }

    void Start()
	{
		// Clears any inspector index so FailSKill and the Update checks stay idle until a slot is
		// assigned.
		indexSkill = -1;
	}
	
	/// <summary>
	/// Sizes the range marker to a diameter of twice skillRange on all axes, e.g. range 4 gives
	/// scale 8; call after changing skillRange.
	/// </summary>
	public void ChangeRange()
	{
        if (feedbackRange != null)
        {
            feedbackRange.localScale = new Vector3(skillRange * 2, skillRange * 2, skillRange * 2);
		}
	}

    public void ChangeArea()
    {
        if (feedbackArea != null)
        {
            feedbackArea.localScale = skillPosition.transform.localScale;
        }
    }

    /// <summary>
    /// Clears both flags, refreshes the hero cache, caches the main camera for touch raycasts and
    /// sets up each marker, caching the effect objects that later feedback calls toggle.
    /// </summary>
    void StartMe()
    {
        didStartAnticipation = false;
        didFinishAnticipation = false;		
        if(hero != null)
        {
            heroAttributes = hero.GetComponent<AttributesController>();
            isPlayer = hero.GetComponent<AttributesController>().isPlayer;
        }

        mainCamera = Camera.main;

        myTransform = transform;

        if (feedbackRange != null)
        {
            // Only the first call clones the prefab; later calls reuse the clone, rescaling and
            // hiding it.
            if (!bStarted)
            {
                feedbackRange = (Transform)Instantiate(feedbackRange);
            }
            feedbackRangeEffect = feedbackRange.GetChild(0).gameObject;
            feedbackRangeEffect.SetActive(false);
            feedbackRange.localScale = new Vector3(skillRange * 2, skillRange * 2, skillRange * 2);
        }
        if (feedbackArea != null)
        {
            if (!bStarted)
            {
                feedbackArea = (Transform)Instantiate(feedbackArea);
            }

            feedbackArea.parent = myTransform;

            // Opponent markers keep their own scale; the rest match the SkillPosition volume.
            if (positionType != typePosition.Opponent)
            {
                feedbackArea.localScale = skillPosition.transform.localScale;
            }
            feedbackArea.localPosition = effectPosition;

            feedbackEffect = feedbackArea.GetComponent<SkillFeedback>().GetEffect();
            feedbackEffect.SetActive(false);
            feedbackArea.SendMessage(START_FEEDBACK, SendMessageOptions.DontRequireReceiver);
        }

        if (feedbackLine != null)
        {
            if (!bStarted)
            {
                feedbackLine = (Transform)Instantiate(feedbackLine);
            }
            feedbackLine.parent = myTransform;
            feedbackLine.localPosition = Vector3.zero;
            feedbackEffectLine = feedbackLine.GetComponent<SkillFeedback>().GetEffect();
            feedbackEffectLine.SetActive(false);
            feedbackLine.SendMessage(START_FEEDBACK, SendMessageOptions.DontRequireReceiver);
        }
        if (bStarted)
            return;
        bStarted = true;

        if (didStartAnticipation ||
            didFinishAnticipation)
        {
            skillPosition.ResetScript();
            skillTargets.ResetScript();
            target = null;
            redTeam.Clear();
            blueTeam.Clear();
            didStartAnticipation = false;
            didFinishAnticipation = false;
            HideFeedback();
        }
    }
	
	/// <summary>
	/// Fires OnFinishedSkill and resets unless dontResetOnNextExit asks to skip this one reset;
	/// nothing happens when the hero has no behaviour.
	/// </summary>
	public void SetFinishedSkill()
    {	
        if (heroAttributes.behavior != null)
        {
            heroAttributes.behavior.Fsm.Event("OnFinishedSkill");
            if (!dontResetOnNextExit)
            {
                ResetScriptz();
            }
            else
            {
                dontResetOnNextExit = false;
            }

        }
	}

    private float timeToFail = 0;

	void Update()
	{
        // An AI hero left in Anticipation for more than one second is reset unless its FSM is in
        // Dead or Zero HP, where the timer keeps running; leaving Anticipation zeroes the timer.
        if (didStartAnticipation && !isItem && hero != null)
        {
            if (hero.GetComponent<SkillController>().skillState[indexSkill] == SkillController.state.Anticipation &&
                !hero.GetComponent<AttributesController>().isPlayer)
            {
                timeToFail += Time.deltaTime;
                if (timeToFail > 1f &&
                    hero.GetComponent<AttributesController>().behavior.ActiveStateName != "Dead" &&
                    hero.GetComponent<AttributesController>().behavior.ActiveStateName != "Zero HP"
                    )
                {
                    timeToFail = 0;
                    ResetScriptz();
                }
            }
            else
            {
                timeToFail = 0;
            }
        }

        // SetFinishedSkill runs every frame while the FSM stays in Skill, and the flag clears once
        // it has left.
        if(exitSkillState)
        {
            if(heroAttributes.behavior.ActiveStateName == "Skill")
            {
                SetFinishedSkill();
            }
            else
            {
                exitSkillState = false;
            }
        }
        
		// A slot still in Anticipation after this skill's own flag was cleared is failed: once the
		// timeout above resets an AI skill, the next frame comes here and FailSKill puts the slot
		// back to Ready.
		if(bStarted && indexSkill > -1 && !isItem && !didStartAnticipation
		    && hero.GetComponent<SkillController>().skillState[indexSkill] == SkillController.state.Anticipation)
		{	
            FailSKill();
		}

        // A touch start arms tracking and shows the line effect; until the touch ends, each frame
        // raycasts from the touch point against the skill mask and moves the area marker to any
        // hit, turned like the hero.
        if (showFeedback)
        {            
            //For local skills
            if (InputController.instance.TouchStart())
            {               
                touchStart = true;
                if(feedbackLine)
                {                    
                    feedbackEffectLine.SetActive(true);
                }
            }

            if (touchStart)
            {
                if (feedbackArea != null)
                {
                    ray = mainCamera.ScreenPointToRay(InputController.instance.TouchPosition());
                    if (Physics.Raycast(ray, out hit, rayDistance, (int)InputController.instance.skillMask))
                    {
                        feedbackArea.rotation = this.hero.transform.rotation;
                        feedbackArea.position = hit.point;
                    }
                }

                if (InputController.instance.TouchEnd())
                {
                    touchStart = false;
                }
            }
        }
	}

    /// <summary>
    /// Parks each marker under this skill at its rest pose and hides its effect; area and line
    /// markers also get DeactivateFeedback.
    /// </summary>
    public void HideFeedback()
    {
        showFeedback = false;
        if (feedbackArea != null)
        {
            feedbackArea.parent = myTransform;
            feedbackArea.localPosition = effectPosition;
            feedbackArea.eulerAngles = Vector3.zero;            
            feedbackEffect.SetActive(false);
            feedbackArea.SendMessage("DeactivateFeedback", SendMessageOptions.DontRequireReceiver); //Deactivate things like audioClip
        }
        if (feedbackRange != null)
        {
            feedbackRange.parent = myTransform;
            feedbackRange.localPosition = Vector3.zero;
            feedbackRange.localEulerAngles = Vector3.zero;
            feedbackRangeEffect.SetActive(false);
        }

        if (feedbackLine != null)
        {
            feedbackLine.parent = myTransform;
            feedbackLine.localPosition = Vector3.zero;
            feedbackLine.eulerAngles = Vector3.zero;
            feedbackEffectLine.SetActive(false);
            feedbackLine.SendMessage("DeactivateFeedback", SendMessageOptions.DontRequireReceiver); //Deactivate things like audioClip
        }
    }

    /// <summary>
    /// Parents the area marker to the hero at the rest offset so it turns with the hero, and shows
    /// it.
    /// </summary>
    public void SetRotationFeedback()
    {
        if (feedbackArea != null)
        {
            feedbackArea.parent = hero.transform;
            feedbackArea.localPosition = effectPosition;
            feedbackArea.localEulerAngles = Vector3.zero;
            feedbackEffect.SetActive(true);
            feedbackArea.SendMessage("ActivateFeedback", SendMessageOptions.DontRequireReceiver);
        }
    }


    /// <summary>
    /// Shows the area marker and waits for a fresh touch, after which Update moves it to the
    /// touched ground point.
    /// </summary>
    public void SetLocalFeedback()
    {
        if (feedbackArea != null)
        {
            showFeedback = true;
            touchStart = false;
            feedbackEffect.SetActive(true);
            feedbackArea.SendMessage("ActivateFeedback", SendMessageOptions.DontRequireReceiver); //Activate things like audioClip
        }
    }

    /// <summary>
    /// Attaches the line marker to the hero; its effect stays hidden until Update sees a touch
    /// start.
    /// </summary>
    public void SetLineFeedback()
    {
        if (feedbackLine != null)
        {
            feedbackLine.parent = hero.transform;
            feedbackLine.localPosition = Vector3.zero;
            showFeedback = true;
            feedbackLine.SendMessage("ActivateFeedback", SendMessageOptions.DontRequireReceiver); //Activate things like audioClip
        }
    }

    public void SetRangeFeedback()
    {
        if (feedbackRange != null)
        {
            feedbackRange.parent = hero.transform;
            feedbackRange.localPosition = Vector3.zero;
            feedbackRange.localEulerAngles = Vector3.zero;
            feedbackRangeEffect.SetActive(true);
        }
    }

	/// <summary>
	/// Opens anticipation once per reset; args.Value is the slot, and only a player hero has it
	/// marked Anticipation in its SkillController.
	/// </summary>
	public void UseSkill(KeyValuePair<GameObject, int> args)
	{
        if (!didStartAnticipation)
        {
            didStartAnticipation = true;
            indexSkill = args.Value;
            if (hero.GetComponent<AttributesController>().isPlayer)
            {
                hero.GetComponent<SkillController>().skillState[args.Value] = SkillController.state.Anticipation;
            }

            // Uses the cached isPlayer flag; HeroLocal and HeroStay show no marker. Unlimited
            // WaveRotation fixes the area to the hero, limited WaveRotation shows the range ring
            // instead, and every wave type adds the line.
            if (isPlayer)
            {                
                switch (positionType)
                {
                    case typePosition.Local:
                        SetLocalFeedback();
                        SetRangeFeedback();
                        break;
                    case typePosition.Opponent:
                        SetLocalFeedback();
                        SetRangeFeedback();
                        break;
                    case typePosition.Rotation:
                        SetRotationFeedback();
                        break;
                    case typePosition.WaveRotation:
                        if (!limitedWaveRange)
                        {
                            SetRotationFeedback();
                        }
                        else
                        {
                            SetRangeFeedback();
                        }
                        SetLineFeedback();
                        break;
                    case typePosition.WaveOpponent:
                        SetLocalFeedback();
                        SetRangeFeedback();
                        SetLineFeedback();
                        break;
                    case typePosition.WaveLocal:
                        SetLocalFeedback();
                        SetRangeFeedback();
                        SetLineFeedback();
                        break;
                }
            }
			
			if (!hero.GetComponent<AttributesController>().isPlayer)
			{
				if(positionType == typePosition.HeroLocal || positionType == typePosition.HeroStay)
					didFinishAnticipation = true;
			}
			
			target = InputController.instance.targetOpponent;

            // AI heroes aim at their Brain's target position flattened to y 0, which also moves
            // the FSM's target object there.
            if (!hero.GetComponent<AttributesController>().isPlayer)
            {
                skillPosition.tmpLocation = new Vector3(hero.GetComponent<Brain>().targetPos.x, 0, hero.GetComponent<Brain>().targetPos.z);
                hero.GetComponent<AttributesController>().behavior.Fsm.GetFsmGameObject(TARGET).Value.transform.position = skillPosition.tmpLocation;
            }
			
			hero.GetComponent<AttributesController>().behavior.Fsm.Event (ON_TAP_SKILL);
			hero.GetComponent<AttributesController>().behavior.Fsm.GetFsmInt (INDEX_SKILL).Value = args.Value;

            skillPosition.SetTargets(target, hero);
			skillTargets.SetTargets (target, hero);
			skillPosition.SetHeroPosition();
			skillPosition.isParent = false;
			
			// AI heroes never aim, so their anticipation ends at once.
			if (!hero.GetComponent<AttributesController>().isPlayer)
				didFinishAnticipation = true;

            skillPosition.SetCanUseSkill(true);
		}
	}
	
	/// <summary>
	/// Item counterpart of UseSkill: returns until the level reaches activationLevel, leaves
	/// skillState untouched, always ends anticipation at once, offers only Local, Opponent and
	/// Rotation markers, and passes the user hero and team on through SetUserHero and SetUserTeam.
	/// </summary>
	public void UseItem(int team, int itemIndex, GameObject userHero)
	{
		if (indexLevel+1 < activationLevel)
			return;
			
		if(!didStartAnticipation)
		{	
			indexSkill = itemIndex;
			didStartAnticipation = true;
			hero = userHero;
			skillTargets.SetTargets (target, hero);
			
            if (feedbackArea != null)
            {
                feedbackArea.SendMessage(START_FEEDBACK, SendMessageOptions.DontRequireReceiver);
            }
 
            if (isPlayer)
            {
                switch (positionType)
                {
                    case typePosition.Local:
                        SetLocalFeedback();
                        SetRangeFeedback();
                        break;
                    case typePosition.Opponent:
                        SetLocalFeedback();
                        SetRangeFeedback();
                        break;
                    case typePosition.Rotation:
                        SetRotationFeedback();
                        break;
                }
            }
			
			if(positionType == typePosition.HeroLocal || positionType == typePosition.HeroStay)
				didFinishAnticipation = true;
			
			target = InputController.instance.targetOpponent;

            if (!hero.GetComponent<AttributesController>().isPlayer)
            {
                skillPosition.tmpLocation = new Vector3(hero.GetComponent<Brain>().targetPos.x, 0, hero.GetComponent<Brain>().targetPos.z);
                heroAttributes.behavior.Fsm.GetFsmGameObject(TARGET).Value.transform.position = skillPosition.tmpLocation;
            }

            SendMessage("SetUserHero", hero, SendMessageOptions.DontRequireReceiver);
            SendMessage("SetUserTeam", team, SendMessageOptions.DontRequireReceiver);
				
			heroAttributes.behavior.Fsm.Event (ON_TAP_SKILL);
			skillPosition.SetTargets (target,hero);
			skillTargets.SetTargets (target,hero);

			skillPosition.isParent = false;
			didFinishAnticipation = true;
			skillPosition.SetCanUseSkill(true);
			skillPosition.SetHeroPosition();
		}
	}

	//* SkillEffect *
    public void ApplyEffectCurrent()
	{
		// Each effect method below forwards its call to every SkillEffect cached in Awake.
		foreach (var effect in effects)
			effect.ApplyEffectCurrent();
	}

    public void ApplyHealthOverTime()
    {
        foreach (var effect in effects)
            effect.ApplyHealthOverTime();
    }
	
	public void ApplyHealthOverTimeAgent(GameObject go)
	{
		foreach (var effect in effects)
			effect.ApplyHealthOverTimeAgent(go);
	}
	
	public void ApplyEffectBuff()
	{
		foreach (var effect in effects)
			effect.ApplyEffectBuff();
	}
	
	public void ApplyEffectBuffAgent(GameObject go)
	{
		foreach (var effect in effects)
			effect.ApplyEffectBuffAgent(go);
	}
	
	public void OutOfRadius(GameObject go)
	{
		foreach (var effect in effects)
			effect.OutOfEffectRange(go);
	}
	
	public void InsideRadius(GameObject go)
	{
		foreach (var effect in effects)
			effect.InEffectRange(go);
	}
	
	public void ApplyEffectCurrentAgent(GameObject go)
	{
		foreach (var effect in effects)
			effect.ApplyEffectCurrentAgent(go);
	}

	public void RemoveBuff(GameObject go)
	{
		foreach (var effect in effects)
			effect.RemoveBuff(go);
	}
	//* SkillEffect *
	
	public void DisablePassive()
	{
		// Passive skills send DeactivatePassive with indices 0, 1 and 2 to all components on this
		// object; other skills do nothing.
		if (this.isPassive)
		{
			for (int i = 0; i < 3; i++)
			gameObject.SendMessage ("DeactivatePassive", i, SendMessageOptions.DontRequireReceiver); 
		} 
	}
	
	public void EnablePassive()
	{
		if (this.isPassive)
		{
            for (int i = 0; i < 3; i++ )
                gameObject.SendMessage("ActivatePassive", i, SendMessageOptions.DontRequireReceiver); 
		}
	}
	
	public void UpgradeItem()
	{
		// Only passive items level up here, up to itemMaxLevel - 1: old passives go off, the level
		// rises, new ones go on, so itemMaxLevel 3 allows 0 to 1 to 2.
		if (this.isPassive && this.indexLevel < this.itemMaxLevel - 1)
		{
			//desativa os passives
			DisablePassive();
			
			this.indexLevel ++;
			//ativa os novos passives
			EnablePassive();
		}
	}
}

/*
 * Tracks every stat of a character or structure in the match and keeps the game state, the
 * PlayMaker FSMs and the HUD in step with those stats. AwakeCharacter must run once before
 * anything else: it finds the FSMs, scene objects, HUD widgets and the pooled ammunition, and then
 * sets bAwakened, which FixedUpdate checks before doing any work. Each fixed step ticks buffs and
 * health-over-time effects, pushes the buffed movement and damage to the steering agent and the
 * FSM, runs skill cooldowns, and counts down the respawn timer. Damage and healing all go through
 * SetCurrentHealth, which applies armor and invincibility, caps health at the buffed maximum and
 * runs the death sequence. Levels, XP, respawning, layer changes and opponent markers are driven
 * by FSM events or by other scripts calling the public methods.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
/// <summary>
/// One component per character or structure, tagged Hero, Minion, Tower or Nexus. The tag decides
/// which setup and feedback branches run in AwakeCharacter, SetCurrentHealth and the death
/// messages.
/// </summary>
public class AttributesController : MonoBehaviour {
    public string sName;
    public string localizedName;
    const string TAG_MINION = "Minion";
    const string TAG_HERO = "Hero";
    public Rect iconSmall;
    /// <summary>
    /// Maximum health before buffs. Every cap and bar uses hpMax + hpMaxBuff as the effective
    /// maximum.
    /// </summary>
    public int hpMax;
    public int hpMaxIncreasePerLevel;
    /// <summary>
    /// hpMaxBuff, damageBuff, armorBuff, movementBuff, abilityRegenerationBuff and attackRangeBuff
    /// are never edited one at a time. RefreshBuffValues rebuilds them from listBuffAttributes, and
    /// DebuffAll zeroes them.
    /// </summary>
    public int hpMaxBuff;
    public int hpCurrent;
    public float damage;
    public float damageIncreasePerLevel;
    public int damageBuff;
    public float armor;
    public float armorIncreasePerLevel;
    public int armorBuff;
    public float movement;
    public float movementIncreasePerLevel;
    public float movementBuff;
    public float abilityRegeneration;
    public float abilityRegenerationIncreasePerLevel;
    public float abilityRegenerationBuff;
    public float abilityCurrent;
    public float attackIncreasePerLevel;
    public float attackRangeBuff;
    SphereCollider myAttackRange;
    SphereCollider myViewRange;
    public float attackRange;
    public float viewRange;
    public float chaseRange;
    public float xpCurrent;
    public float xpNextLevel;
    public int levelCurrent;
    public bool cannotAttack;
    public bool isInvincible;
    public bool isInvisible;
    public bool disableSkills;
    public bool isBoss;
    public AudioSource soundEffect;
    public AudioClip levelUpAudio;
    public AudioClip respawAudio;
    public AudioClip deathAudio;
    public AudioSource attackSound1;
    public AudioSource attackSound2;
    public HeroStats heroStats;
    public int LaneNumber;
    public bool isPlayer;
    public GameObject target;
    /// <summary>
    /// Cooldown progress for each skill. It counts up from zero toward the matching cooldownToCast
    /// entry and is indexed the same way as the skillController arrays.
    /// </summary>
    public float[] cooldownSkills;
    public float[] cooldownToCast;
    int blueLayer;
    int redLayer;
    int blueStructureLayer;
    int redStructureLayer;
    int mortoLayer;
    /// <summary>
    /// Numeric layer of this object, kept equal to gameObject.layer by SetLayers and by the minion
    /// branch of AwakeCharacter. Side checks compare it with blueLayer and redLayer.
    /// </summary>
    public int myLayer;
    public string myStringLayer;
    public HealthManager healthManager;
    public PlayMakerFSM behavior;
    public PlayMakerFSM behaviorAI;
    public PlayMakerFSM behaviorPlayer;
    SteeringAgentComponent steeringAgent;
    HutongGames.PlayMaker.FsmBool isValid;
    public bool readyToSpawn;
    /// <summary>
    /// Minion side: 1 selects the red layer in AwakeCharacter, and any other value selects blue.
    /// </summary>
    public int minionSide;
    Transform feedbackTransform;
    Vector3 disableFeedbackPosition;
    public HutongGames.PlayMaker.FsmInt FSMDamage;
    public CharacterType characterType;
    /// <summary>
    /// Next slot in lstAmmunition to fire. It wraps to 0 after the last slot and only advances when
    /// a shot succeeds.
    /// </summary>
    int shootIndex;
    AIStats aiStats;
    /// <summary>
    /// Waypoint index used while returningToAltar. A value above 0 aims at waypoint laneWayPoint -
    /// 1 of this side's lane, and 0 aims at the spawn point.
    /// </summary>
    public int laneWayPoint;
    public bool bLeveledUp;
    public bool bAwakened;
    public int totalDead;
    LaneWaypointController laneA;
    LaneWaypointController laneB;
    Transform myTransform;
    /// <summary>
    /// 1-based HUD slot of a player-team hero. Code subtracts 1 to index the three-element HUD
    /// arrays, and 0 means no slot, so no HUD updates and no saves.
    /// </summary>
    public int heroSlot;
    public int tmpHeroSlot;
    public bool returningToAltar;
    public Transform PivotTop;
    public Transform PivotHead;
    public Transform PivotRip;
    public Transform PivotFeet;
    public Transform PivotCamera;
    public Transform cameraTarget;
    public Transform fxDeath;
    public Material minimapAlertMaterial;
    Material minimapOriginalMaterial;
    Transform selectedSprite;
    Transform stunEffect;
    SpriteText nameSprite;
    SpriteText hpText;
    SpriteText xpText;
    UIProgressBar hpBar;
    UIProgressBar xpBar;
    public GameObject characterModel;
    public int skillPoints;
    public SkillController skillController;
    int random;
    public bool mantainOpponent;
    public GameObject myLastOpponent;
    public Transform ancora1;
    GameObject targetOpponent;
    Transform enemyFeedback;
    Transform sourceFeedback;
    Transform towerFeedback;
    public Transform spawnPoint;
    /// <summary>
    /// Seconds left before another under-attack message may show. CheckDamagedMessages sets it and
    /// FixedUpdate counts it down.
    /// </summary>
    float lastTowerSourceAttackedTime;
    [HideInInspector]
    public Renderer shadow;
    public int skinIndex;
    [HideInInspector]
    public bool demonRain;
    float movementTotal;
    public bool isRanged;
    public GameObject[] MeleeAttackEffects;
    bool hasShot;
    /// <summary>
    /// Number of material swaps done so far in the current minimap flash sequence.
    /// </summary>
    int minimapFeedbackRepeated;
    /// <summary>
    /// Per-step flags. BuffBehaviour clears them at the start of each step, and they decide whether
    /// the list rebuild and the value recompute run at the end.
    /// </summary>
    bool refreshBuffs;
    bool refreshBuffList;
    bool refreshHealthOverTimeList;
    /// <summary>
    /// Exponent of the level in the XP curve used by IncreaseAttributes and AwakeCharacter.
    /// </summary>
    public float xpPowerPerLevel = 1.6f;
    public UIProgressBar[] cooldownBar = new UIProgressBar[4];
    GameObject[] levelUpButton = new GameObject[4];
    UIProgressBar[] skillLevelBar = new UIProgressBar[4];
    /// <summary>
    /// Seconds left until respawn while the FSM's isDead flag is set. RespawnHero reloads it from
    /// the FSM's timeToRespawn.
    /// </summary>
    float respawnHero = 1f;
    SpriteText[] respawnTimerText = new SpriteText[3];
    GameObject[] respawnBlackScreen = new GameObject[3];
    /// <summary>
    /// Ammunition pool. In the inspector it holds one prefab at index 0, and AwakeCharacter
    /// replaces that with totalAmmunition inactive instances.
    /// </summary>
    public List<Ammunition> lstAmmunition = new List<Ammunition>();
    public int totalAmmunition = 10;
    Transform[] heroIcons = new Transform[3];
    SimpleSprite[] heroIconsMaterial = new SimpleSprite[3];
    SpriteText[] levelSprite = new SpriteText[3];
    GameObject[] levelSpriteParent = new GameObject[3];
    Transform[] skillSlots = new Transform[4];
    public int nextUltimateSkill = 5;
    [HideInInspector]
    public List<Renderer> heroRenderer = new List<Renderer>();
    float feedbackTowerSourceAttackedInterval = 15f;
    public bool[] resetSkill = new bool[4];
    List<SkinAttributes> skinsList = new List<SkinAttributes>();
    /// <summary>
    /// Speed above this value counts only half; see RefreshMovement.
    /// </summary>
    float movementCap = 175f;
    /// <summary>
    /// Number of material swaps in one minimap alert, at 0.3 s apart.
    /// </summary>
    int minimapFeedbackTimes = 12;
    /// <summary>
    /// Active buffs. Entries marked expired stay in the list until RefreshBuffList drops them, and
    /// RefreshBuffValues skips them in the meantime.
    /// </summary>
    public List<BuffAttributes> listBuffAttributes = new List<BuffAttributes>();
    /// <summary>
    /// Spare list that RefreshBuffList fills and then swaps with listBuffAttributes, so that a
    /// rebuild never allocates a new list.
    /// </summary>
    List<BuffAttributes> tmpListBuffAttributes = new List<BuffAttributes>();
    List<EffectHealthOverTime> listHealthOverTime = new List<EffectHealthOverTime>();
    List<EffectHealthOverTime> tmpListHealthOverTime = new List<EffectHealthOverTime>();

    /// <summary>
    /// Does nothing until AwakeCharacter has set bAwakened, because most of the references used
    /// here are found there.
    /// </summary>
    void FixedUpdate() {
        if (!bAwakened) {
            return;
        }
        // While dead, the locked target is cleared on this character and, for the player, on the
        // input controller.
        if (hpCurrent <= 0) {
            if (isPlayer) {
                InputController.instance.targetOpponent = null;
            }
            targetOpponent = null;
        } else if (myLayer == LayerMask.NameToLayer("Morto") && isPlayer) {
            gameObject.layer = myLayer = 8;
        }
        // Drops an opponent that has died: the FSM gets InvalidOpponent, and the player's
        // selection marker is hidden.
        if (targetOpponent != null && targetOpponent.GetComponent<AttributesController>().hpCurrent <= 0) {
            if (isPlayer) {
                GameObject.Find("InputManager").GetComponent<InputController>().targetOpponent = null;
                DisableOpponentFeedback();
            }
            behavior.Fsm.Event("InvalidOpponent");
            targetOpponent = null;
        }
        // Buffs and health-over-time effects are ticked before movement and damage are pushed, so
        // an expiry in this step already affects this step's speed and attack value.
        BuffBehaviour();
        HealthOverTimeBehaviour();
        RefreshMovement();
        RefreshDamage();
        // Keeps living characters from sinking below ground level. Objects on the Morto layer are
        // left alone here.
        if (myTransform.position.y < 0f && gameObject.layer != mortoLayer) {
            myTransform.position = new Vector3(transform.position.x, 0f, transform.position.z);
        }
        // Also resets any sideways offset, since the whole local position is zeroed and not just
        // its y value.
        if (characterModel.transform.localPosition.y <= 0f && gameObject.layer != mortoLayer) {
            characterModel.transform.localPosition = new Vector3(0f, 0f, 0f);
        }
        if (myTransform.position.y > 1f && gameObject.layer == mortoLayer) {
            myTransform.position = new Vector3(500000f, 500000f, 50000f);
        }
        // Hero-only skill HUD pass. For each skill it sets the grey state, the cancel icon and the
        // cooldown progress.
        if (gameObject.tag == TAG_HERO && cooldownSkills.Length > 0) {
            for (int skill = 0; skill < cooldownSkills.Length; skill++) {
                if (skillController.skillLevels[skill] <= 0 && !skillController.inGray[skill]) {
                    skillController.Grayscale(skill, true);
                }
                string stateName = behavior.ActiveStateName;
                // In these FSM states no skill can be used, so every skill icon is forced grey.
                bool skillsBlocked = stateName == "Skill" || stateName == "Skill Anticipation" || stateName == "Dead" || stateName == "Zero HP" || stateName == "Stun";
                if (skillsBlocked && !skillController.inGray[skill]) {
                    skillController.Grayscale(skill, true);
                }
                // An icon returns to colour only when the skill is learned, nothing blocks it and
                // its cooldown has finished.
                if (!skillsBlocked && skillController.skillLevels[skill] > 0 && skillController.skillState[skill] == SkillController.state.Ready && skillController.inGray[skill]) {
                    skillController.Grayscale(skill, false);
                }
                // The cancel icon is shown only while a skill waits in its Anticipation state, so
                // the player can abort it.
                if (isPlayer) {
                    Renderer cancelRenderer = skillController.cancelIcon[skill].renderer;
                    if (skillController.skillState[skill] == SkillController.state.Anticipation) {
                        if (!cancelRenderer.enabled) {
                            cancelRenderer.enabled = true;
                        }
                    } else if (cancelRenderer.enabled) {
                        cancelRenderer.enabled = false;
                    }
                }
                if (skillController.skillState[skill] == SkillController.state.InCooldown) {
                    // Regeneration scales cooldown speed. With cooldownToCast 8 and a regeneration
                    // of 2, progress gains 2 per second and the skill is ready after 4 s. A total
                    // of 0 or less freezes the cooldown.
                    if (cooldownSkills[skill] < cooldownToCast[skill]) {
                        float regeneration = abilityRegeneration + abilityRegenerationBuff;
                        if (regeneration > 0f) {
                            cooldownSkills[skill] += Time.fixedDeltaTime * regeneration;
                            if (isPlayer) {
                                cooldownBar[skill].Value = cooldownSkills[skill] / cooldownToCast[skill];
                            }
                        }
                    } else {
                        // Once progress reaches the target, the skill becomes Ready and the
                        // counter resets for the next SetCooldown.
                        cooldownSkills[skill] = 0f;
                        skillController.skillState[skill] = SkillController.state.Ready;
                        if (isPlayer) {
                            cooldownBar[skill].Value = 1f;
                        }
                    }
                }
            }
        }
        // Respawn countdown, plus the per-slot HUD change that hides the level badge and shows the
        // black overlay with the seconds left.
        if (behavior.Fsm.GetFsmBool("isDead").Value) {
            if (respawnHero > 0f) {
                respawnHero -= Time.fixedDeltaTime;
            }
            if (heroSlot > 0) {
                int slot = heroSlot - 1;
                if (levelSpriteParent[slot].activeInHierarchy) {
                    levelSpriteParent[slot].SetActive(false);
                }
                // Rounds to the nearest whole second: 3.4 shows 3 and 3.6 shows 4.
                respawnTimerText[slot].Text = ((int)(respawnHero + 0.5f)).ToString();
                if (heroIcons[slot].gameObject.activeInHierarchy && !respawnBlackScreen[slot].activeInHierarchy) {
                    respawnBlackScreen[slot].SetActive(true);
                }
            }
        }
        // Removes the black overlay as soon as the hero has health again, whatever path revived
        // it.
        if (heroSlot > 0 && hpCurrent > 0 && respawnBlackScreen[heroSlot - 1].activeInHierarchy) {
            respawnBlackScreen[heroSlot - 1].SetActive(false);
        }
        // When the timer runs out, an FSM still in Dead first gets EndDead on all three FSMs. On a
        // later step, once it has left Dead, a hero is reset and respawned.
        if (respawnHero <= 0f) {
            if (behavior.ActiveStateName == "Dead") {
                behavior.Fsm.Event("EndDead");
                behaviorAI.Fsm.Event("EndDead");
                behaviorPlayer.Fsm.Event("EndDead");
            } else if (gameObject.tag == TAG_HERO) {
                behavior.Fsm.GetFsmBool("isDead").Value = false;
                behavior.Fsm.GetFsmBool("isValid").Value = true;
                // Adds 5 s to the FSM's respawn time before RespawnHero reads it, so each death
                // waits longer: a value of 10 becomes 15 for the next countdown.
                behavior.Fsm.GetFsmFloat("timeToRespawn").Value += 5f;
                behavior.Fsm.GetFsmGameObject("Opponent").Value = null;
                RespawnHero();
            }
        }
        // Cooldown that throttles the under-attack messages; see CheckDamagedMessages.
        if (lastTowerSourceAttackedTime > 0f) {
            lastTowerSourceAttackedTime -= Time.fixedDeltaTime;
        }
        // While returning to the altar, the opponent is cleared on every step and the movement
        // target is re-aimed. If laneWayPoint is above 0, the target is a lane waypoint of this
        // side; otherwise it is the spawn point.
        if (returningToAltar) {
            behavior.Fsm.Variables.GetFsmGameObject("Opponent").Value = null;
            if (laneWayPoint > 0) {
                LaneWaypointController lane = LaneNumber == 1 ? laneA : laneB;
                if (myLayer == blueLayer) {
                    target.transform.position = lane.blueWaypoints[laneWayPoint - 1].transform.position;
                    behavior.Fsm.Event("Target Set");
                } else if (myLayer == redLayer) {
                    target.transform.position = lane.redWaypoints[laneWayPoint - 1].transform.position;
                    behavior.Fsm.Event("Target Set");
                }
            } else {
                target.transform.position = spawnPoint.position;
                behavior.Fsm.Event("Target Set");
            }
        }
        if (gameObject.tag == TAG_MINION && behavior.ActiveStateName == "Attack") {
            rigidbody.isKinematic = !rigidbody.isKinematic;
        }
    }

    /// <summary>
    /// Caches layer numbers, skins, the skill HUD slots, anchor pivots and the death effect.
    /// Everything that depends on tag, side or FSM waits for AwakeCharacter.
    /// </summary>
    void Awake() {
        skillController = GetComponent<SkillController>();
        redLayer = LayerMask.NameToLayer("RedSide");
        blueLayer = LayerMask.NameToLayer("BlueSide");
        redStructureLayer = LayerMask.NameToLayer("RedStructures");
        blueStructureLayer = LayerMask.NameToLayer("BlueStructures");
        mortoLayer = LayerMask.NameToLayer("Morto");
        myLayer = gameObject.layer;
        // Both the shadow and the Skins child are optional. A missing one leaves shadow null or
        // the skin list empty.
        Transform shadowTransform = transform.FindChild("Graphics/_high/shadow");
        if (shadowTransform != null) {
            shadow = shadowTransform.GetComponent<Renderer>();
        }
        Transform skinsRoot = transform.FindChild("Skins");
        if (skinsRoot != null) {
            foreach (SkinAttributes skin in skinsRoot.GetComponentsInChildren<SkinAttributes>()) {
                skins.Add(skin);
            }
        }
        // The HUD slots are looked up by the names Skill01Slot to Skill04Slot, matching the
        // four-element skill arrays.
        for (int slot = 0; slot < skillSlots.Length; slot++) {
            skillSlots[slot] = GameObject.Find("Skill0" + (slot + 1).ToString() + "Slot").transform;
            cooldownBar[slot] = skillSlots[slot].FindChild("Cooldown").GetComponent<UIProgressBar>();
            levelUpButton[slot] = skillSlots[slot].FindChild("LevelUp").gameObject;
            skillLevelBar[slot] = skillSlots[slot].FindChild("SkillLevelBar").GetComponent<UIProgressBar>();
        }
        // Each AnchorPivot child fills the pivot field for its position. When two children share a
        // position, the later one found wins.
        foreach (AnchorPivot pivot in GetComponentsInChildren<AnchorPivot>()) {
            switch (pivot.pivotPosition) {
            case AnchorPivot.PivotPosition.head:
                PivotHead = pivot.transform;
                break;
            case AnchorPivot.PivotPosition.top:
                PivotTop = pivot.transform;
                break;
            case AnchorPivot.PivotPosition.rip:
                PivotRip = pivot.transform;
                break;
            case AnchorPivot.PivotPosition.feet:
                PivotFeet = pivot.transform;
                break;
            case AnchorPivot.PivotPosition.cameraTarget:
                cameraTarget = pivot.transform;
                break;
            case AnchorPivot.PivotPosition.cameraPivot:
                PivotCamera = pivot.transform;
                break;
            }
        }
        // Replaces the prefab reference with a live copy attached to the head pivot, or to the
        // root if there is no head pivot, so DeathFX can play it in place.
        if (fxDeath != null) {
            fxDeath = (Transform)Instantiate(fxDeath);
            fxDeath.parent = PivotHead != null ? PivotHead : transform;
            fxDeath.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Read-only view of the skins gathered in Awake. SetSkin indexes it with skinIndex.
    /// </summary>
    public List<SkinAttributes> skins {
        get { return skinsList; }
    }

    /// <summary>
    /// Turns every registered hero renderer on or off together.
    /// </summary>
    public void ActiveHeroRenderer(bool active) {
        foreach (Renderer heroPart in heroRenderer) {
            heroPart.enabled = active;
        }
    }

    /// <summary>
    /// Marks the character spawnable. After awakening it also shows the minimap marker that was
    /// hidden on death.
    /// </summary>
    public void SetReadyToSpawn() {
        readyToSpawn = true;
        if (bAwakened) {
            healthManager.mapX.renderer.enabled = true;
        }
    }

    /// <summary>
    /// Safe to call before the HealthManager is cached, because it returns early.
    /// </summary>
    private void RefreshLevelLabel() {
        if (healthManager == null) {
            return;
        }
        healthManager.UpdateLevel(levelCurrent);
    }

    /// <summary>
    /// Uses the HUD text and bar found in AwakeCharacter. For example, 150 of 300 XP shows
    /// "150/300" and a half-full bar.
    /// </summary>
    public void RefreshXPLabel() {
        xpText.Text = (int)xpCurrent + "/" + (int)xpNextLevel;
        xpBar.Value = xpCurrent / xpNextLevel;
    }

    /// <summary>
    /// Shows the buffed maximum, so 45 health with hpMax 60 and hpMaxBuff 15 reads "45/75" with a
    /// 0.6 bar.
    /// </summary>
    public void RefreshHPLabel() {
        if (isPlayer) {
            int hpTotal = hpMax + hpMaxBuff;
            hpText.Text = hpCurrent + "/" + hpTotal;
            hpBar.Value = (float)hpCurrent / hpTotal;
        }
    }

    /// <summary>
    /// Raises the level one step at a time, so every per-level gain and message runs. SetLevel(5)
    /// from level 2 calls IncreaseLevel three times, and a lower target does nothing.
    /// </summary>
    public void SetLevel(int level) {
        for (int current = levelCurrent; current < level; current++) {
            IncreaseLevel();
        }
    }

    /// <summary>
    /// Raises the level by one. Heroes also get effects, labels, skill-button updates, saved
    /// progress and messages.
    /// </summary>
    public void IncreaseLevel() {
        // Heroes with a HUD slot stop at level 30.
        if (heroSlot > 0 && levelCurrent >= 30) {
            return;
        }
        IncreaseStats();
        if (gameObject.tag == TAG_HERO) {
            transform.FindChild("Graphics/levelup").BroadcastMessage("Activate", SendMessageOptions.DontRequireReceiver);
            RefreshLevelLabel();
            if (heroSlot > 0) {
                levelSprite[heroSlot - 1].Text = Strings.HUD_LV + levelCurrent;
            }
            if (isPlayer) {
                RefreshXPLabel();
                for (int skill = 0; skill < levelUpButton.Length; skill++) {
                    if (skillController.CheckLevelUp(skill)) {
                        levelUpButton[skill].SetActive(true);
                    }
                }
                if (levelUpAudio != null) {
                    AudioManager.instance.Play(soundEffect, levelUpAudio, false);
                }
            }
            // Saves the new level and resets the saved XP to 0, except in the tutorial.
            if (heroSlot > 0 && MapInfoLoader.primaryObjective != MapInfoLoader.PrimaryObjective.TUTORIAL) {
                Profile.instance.Save(sName + SaveKey.HERO_CURRENT_EXPERIENCE, 0, true);
                Profile.instance.Save(sName + SaveKey.HERO_CURRENT_LEVEL, levelCurrent, true);
            }
            CheckLevelUpMessages();
        }
        // Only after awakening does a level-up light the level-up feedback and set bLeveledUp.
        if (bAwakened) {
            bLeveledUp = true;
            InputController.instance.FeedbackLevelUp();
        }
    }

    /// <summary>
    /// The level goes up before IncreaseAttributes, so the XP threshold is computed for the new
    /// level. Current health grows by the same amount as the maximum.
    /// </summary>
    public void IncreaseStats() {
        levelCurrent++;
        skillPoints++;
        IncreaseAttributes();
        hpCurrent += hpMaxIncreasePerLevel;
        RefreshHpMax();
    }

    /// <summary>
    /// Zeroes every buff bonus and pushes the results out. The entries in listBuffAttributes stay,
    /// so the next RefreshBuffValues sums them back in.
    /// </summary>
    public void DebuffAll() {
        hpMaxBuff = 0;
        abilityRegenerationBuff = 0f;
        damageBuff = 0;
        movementBuff = 0f;
        armorBuff = 0;
        attackRangeBuff = 0f;
        RefreshBuffs();
    }

    /// <summary>
    /// Adds one level's growth to each base stat and recomputes the XP needed for the next level.
    /// </summary>
    public void IncreaseAttributes() {
        hpMax += hpMaxIncreasePerLevel;
        abilityRegeneration += abilityRegenerationIncreasePerLevel;
        damage += damageIncreasePerLevel;
        movement += movementIncreasePerLevel;
        armor += armorIncreasePerLevel;
        attackRange += attackIncreasePerLevel;
        // With levelCurrent 2 and exponent 1.6, 2^1.6 ≈ 3.03, ×100/10 = 30.3. Convert.ToInt32
        // rounds that to 30, and ×10 gives xpNextLevel = 300.
        float xpBase = Mathf.Pow(levelCurrent, xpPowerPerLevel) * 100f / 10f;
        xpNextLevel = Convert.ToInt32(xpBase) * 10;
    }

    /// <summary>
    /// The first call does the full setup and sets bAwakened. Every call broadcasts StartMe, runs
    /// the player start and looks up the opponent markers again.
    /// </summary>
    public void AwakeCharacter() {
        if (!bAwakened) {
            if (gameObject.tag == TAG_MINION) {
                characterType = CharacterType.Minion;
                if (transform.Find("SoundEffect") != null) {
                    soundEffect = transform.Find("SoundEffect").GetComponent<AudioSource>();
                }
                // Unlike the hero branch, a minion keeps the inspector soundEffect when it has no
                // SoundEffect child.
                soundEffect.dopplerLevel = 1f;
                soundEffect.minDistance = 3f;
                soundEffect.maxDistance = 22f;
            } else if (gameObject.tag == TAG_HERO) {
                if (heroSlot > 0) {
                    // A hero with a HUD slot uses the saved skin choice, so skinIndex must be a
                    // valid index into skins.
                    skinIndex = Profile.instance.RestoreInt(sName + SaveKey.SKIN_ID);
                }
                SetSkin();
                characterType = CharacterType.Hero;
                soundEffect = transform.Find("SoundEffect").GetComponent<AudioSource>();
                soundEffect.dopplerLevel = 1f;
                soundEffect.minDistance = 3f;
                soundEffect.maxDistance = 22f;
            } else if (gameObject.tag == "Tower") {
                characterType = CharacterType.Tower;
            } else if (gameObject.tag == "Nexus") {
                characterType = CharacterType.Source;
            }
            ancora1 = transform.Find("ancora1");
            stunEffect = transform.FindChild("Graphics/stun");
            // Builds the ammunition pool from the prefab in slot 0. totalAmmunition - 1 copies are
            // appended, then slot 0 is replaced by one more copy, so the pool holds exactly
            // totalAmmunition inactive instances and no longer holds the prefab.
            if (lstAmmunition.Count > 0) {
                GameObject ammunitionPrefab = lstAmmunition[0].gameObject;
                Vector3 poolPosition = new Vector3(5000f, 5000f, 5000f);
                for (int i = 1; i < totalAmmunition; i++) {
                    GameObject ammunition = (GameObject)Instantiate(ammunitionPrefab, poolPosition, Quaternion.identity);
                    ammunition.SetActive(false);
                    lstAmmunition.Add(ammunition.GetComponent<Ammunition>());
                }
                GameObject firstAmmunition = (GameObject)Instantiate(ammunitionPrefab, poolPosition, Quaternion.identity);
                firstAmmunition.SetActive(false);
                lstAmmunition[0] = firstAmmunition.GetComponent<Ammunition>();
            }
            healthManager = GetComponent<HealthManager>();
            steeringAgent = GetComponent<SteeringAgentComponent>();
            // A single FSM is used directly. Otherwise the AI and Player FSMs are found by name,
            // and isPlayer picks one; for heroes the unused FSM and the Brain component are
            // switched off.
            PlayMakerFSM[] fsms = GetComponentsInChildren<PlayMakerFSM>();
            if (fsms.Length == 1) {
                behavior = fsms[0];
            } else {
                foreach (PlayMakerFSM fsm in fsms) {
                    if (fsm.FsmName == "AI") {
                        behaviorAI = fsm;
                    } else if (fsm.FsmName == "Player") {
                        behaviorPlayer = fsm;
                    }
                }
                if (isPlayer) {
                    behavior = behaviorPlayer;
                    if (gameObject.tag == TAG_HERO) {
                        behaviorAI.enabled = false;
                        GetComponent<Brain>().enabled = false;
                    }
                } else {
                    behavior = behaviorAI;
                    if (gameObject.tag == TAG_HERO) {
                        behaviorPlayer.enabled = false;
                        GetComponent<Brain>().enabled = true;
                    }
                }
            }
            // These lookups need the chosen behavior FSM, so they must come after the selection
            // above.
            isValid = behavior.FsmVariables.GetFsmBool("isValid");
            FSMDamage = behavior.FsmVariables.GetFsmInt("damage");
            behavior.FsmVariables.GetFsmGameObject("statistics").Value = GameObject.Find("AIStats");
            myTransform = transform;
            if (transform.Find("AttackRange") != null) {
                myAttackRange = transform.Find("AttackRange").GetComponent<SphereCollider>();
            }
            if (transform.Find("ViewRange") != null) {
                myViewRange = transform.Find("ViewRange").GetComponent<SphereCollider>();
            }
            // The model must be found before it is handed to the FSM.
            StartCharacterModel();
            SetCharacterModelPlayMaker();
            // Same XP curve as IncreaseAttributes, computed for the starting level.
            float xpBase = Mathf.Pow(levelCurrent, xpPowerPerLevel) * 100f / 10f;
            xpNextLevel = Convert.ToInt32(xpBase) * 10;
            aiStats = GameObject.Find("AIStats").GetComponent<AIStats>();
            laneA = GameObject.Find("LaneA").GetComponent<LaneWaypointController>();
            laneB = GameObject.Find("LaneB").GetComponent<LaneWaypointController>();
            totalDead = 0;
            if (GetComponent<SkillController>() != null) {
                skillController = GetComponent<SkillController>();
                skillController.StartSkillController();
            }
            // Starts at full buffed health.
            StartHP();
            // Moves the movement-target object under the shared Targets object, so it no longer
            // follows this character when it moves.
            GameObject targets = GameObject.Find("Targets");
            if (transform.Find("target") != null) {
                target = transform.Find("target").gameObject;
                behavior.FsmVariables.GetFsmGameObject("target").Value = target;
                target.transform.parent = targets.transform;
            }
            // Hero setup: sensor size, first waypoint of this side's lane, and for a player-team
            // hero with a slot, all the HUD references plus its icon and level badge.
            if (gameObject.tag == TAG_HERO) {
                if (transform.FindChild("AISensor") != null) {
                    transform.FindChild("AISensor").localScale = new Vector3(25f, 25f, 25f);
                }
                LaneWaypointController startLane = LaneNumber == 1 ? laneA : laneB;
                if (myLayer == blueLayer) {
                    target.transform.position = startLane.blueWaypoints[0].transform.position;
                    // The HUD references (icons, labels, bars, respawn text and overlay) are only
                    // filled here, which is why the HUD code elsewhere checks heroSlot or isPlayer
                    // first.
                    if (heroSlot > 0) {
                        selectedSprite = GameObject.Find("HeroSlots/Selected").transform;
                        if (selectedSprite.collider != null && selectedSprite.collider.enabled) {
                            selectedSprite.collider.isTrigger = false;
                            selectedSprite.collider.enabled = false;
                        }
                        for (int slot = 0; slot < 3; slot++) {
                            string slotPath = "_PlayerSlot" + (slot + 1);
                            heroIcons[slot] = GameObject.Find(slotPath + "/HeroIcon").transform;
                            heroIconsMaterial[slot] = heroIcons[slot].GetComponent<SimpleSprite>();
                            levelSprite[slot] = GameObject.Find(slotPath + "/BackgroundLevel/HeroLevel").GetComponent<SpriteText>();
                        }
                        for (int slot = 0; slot < levelSprite.Length; slot++) {
                            levelSpriteParent[slot] = levelSprite[slot].gameObject.transform.parent.gameObject;
                        }
                        nameSprite = GameObject.Find("HeroHUDName").GetComponent<SpriteText>();
                        hpText = GameObject.Find("HeroHUDHP").GetComponent<SpriteText>();
                        xpText = GameObject.Find("HeroHUDXP").GetComponent<SpriteText>();
                        hpBar = GameObject.Find("HPBar").GetComponent<UIProgressBar>();
                        xpBar = GameObject.Find("XPBar").GetComponent<UIProgressBar>();
                        for (int slot = 0; slot < 3; slot++) {
                            string slotPath = "_PlayerSlot" + (slot + 1);
                            respawnTimerText[slot] = GameObject.Find(slotPath + "/RespawnHero").GetComponent<SpriteText>();
                        }
                        for (int slot = 0; slot < 3; slot++) {
                            string slotPath = "_PlayerSlot" + (slot + 1);
                            respawnBlackScreen[slot] = GameObject.Find(slotPath + "/RespawnBlackScreen");
                        }
                        SimpleSprite heroIcon = heroIconsMaterial[heroSlot - 1];
                        heroIcon.SetMaterial(heroStats.heroIconsMaterial);
                        heroIcon.SetPixelDimensions(new Vector2(iconSmall.width, iconSmall.height));
                        heroIcon.SetLowerLeftPixel(new Vector2(iconSmall.x, iconSmall.y));
                        levelSprite[heroSlot - 1].Text = Strings.HUD_LV + levelCurrent;
                    }
                } else {
                    target.transform.position = startLane.redWaypoints[0].transform.position;
                }
                // A red hero spends its starting skill points at once. It tries skill 3 first,
                // otherwise a random skill from 0 to 2 (the upper bound is exclusive). A pass
                // whose random skill cannot level changes nothing.
                if (gameObject.tag == TAG_HERO && gameObject.layer == redLayer && skillPoints > 0) {
                    for (int point = 0; point < skillPoints; point++) {
                        if (skillController.CheckLevelUp(3)) {
                            skillController.LevelUpSkill(3);
                        } else {
                            random = UnityEngine.Random.Range(0, 3);
                            if (skillController.CheckLevelUp(random)) {
                                skillController.LevelUpSkill(random);
                            }
                        }
                    }
                }
            }
            RefreshBuffs();
            // A minion's side comes from minionSide and overrides the prefab layer; other objects
            // report the layer they already have.
            if (gameObject.tag == TAG_MINION) {
                int sideLayer = minionSide == 1 ? redLayer : blueLayer;
                behavior.FsmVariables.GetFsmInt("myLayer").Value = sideLayer;
                gameObject.layer = myLayer = sideLayer;
            } else {
                behavior.FsmVariables.GetFsmInt("myLayer").Value = myLayer;
            }
            // Remembers the normal minimap material, so the attack flashing can swap back to it.
            if (minimapAlertMaterial != null && healthManager != null) {
                minimapOriginalMaterial = healthManager.mapX.renderer.material;
            }
            bAwakened = true;
        }
        // Runs on every call, not only the first.
        BroadcastMessage("StartMe", SendMessageOptions.DontRequireReceiver);
        if (isPlayer) {
            InputController.instance.startHero();
            RefreshXPLabel();
        }
        // Picks the markers in the enemy colour: a blue character uses the Red markers, and any
        // other uses the Blue ones.
        if (transform.FindChild("Feedback") != null) {
            feedbackTransform = transform.FindChild("Feedback");
            string enemyColor = myLayer == blueLayer ? "Red" : "Blue";
            enemyFeedback = feedbackTransform.FindChild("Selection" + enemyColor);
            towerFeedback = feedbackTransform.FindChild("Selection" + enemyColor + "Tower");
            sourceFeedback = feedbackTransform.FindChild("Selection" + enemyColor + "Source");
        }
        // Position, below the map, used to park markers that are not in use.
        disableFeedbackPosition = new Vector3(0f, -5000f, 0f);
    }

    /// <summary>
    /// Pushes the current base and buff values out to colliders, the health bar, the FSM damage,
    /// the steering speed and the level label.
    /// </summary>
    public void RefreshBuffs() {
        RefreshViewAndChaseRange();
        RefreshAttackRange();
        RefreshHpMax();
        RefreshDamage();
        RefreshMovement();
        RefreshLevelLabel();
    }

    /// <summary>
    /// Redraws the HUD for the player's hero after switching heroes. It needs heroSlot above 0 and
    /// the HUD references from AwakeCharacter.
    /// </summary>
    public void ChangeUI() {
        if (!isPlayer) {
            return;
        }
        selectedSprite.position = new Vector3(heroIcons[heroSlot - 1].position.x, selectedSprite.position.y, selectedSprite.position.z);
        localizedName = GetLocalizedName();
        nameSprite.Text = localizedName.ToUpper();
        RefreshHPLabel();
        RefreshXPLabel();
        // Unlearned skills are grey with empty bars. A learned skill shows its level fraction and
        // a full or empty cooldown bar, depending on whether it is Ready.
        for (int skill = 0; skill < 4; skill++) {
            bool ready = skillController.skillState[skill] == SkillController.state.Ready;
            skillController.Grayscale(skill, !ready);
            levelUpButton[skill].SetActive(skillController.CheckLevelUp(skill));
            if (skillController.skillLevels[skill] <= 0) {
                skillController.Grayscale(skill, true);
                cooldownBar[skill].Value = 0f;
                skillLevelBar[skill].Value = 0f;
            } else {
                skillController.Grayscale(skill, !ready);
                skillLevelBar[skill].Value = (float)skillController.skillLevels[skill] / skillController.maxSkillLevels[skill];
                cooldownBar[skill].Value = ready ? 1f : 0f;
            }
        }
    }

    /// <summary>
    /// Shortcut that keeps invincibility in force.
    /// </summary>
    public void SetCurrentHealth(int hpValue, bool ignoreArmor) {
        SetCurrentHealth(hpValue, ignoreArmor, false);
    }

    /// <summary>
    /// Applies a health change: negative values are damage and positive values heal. Armor and the
    /// cap are applied, and the death sequence runs when health reaches zero.
    /// </summary>
    public void SetCurrentHealth(int hpValue, bool ignoreArmor, bool ignoreInvincibility) {
        // A zero change does nothing. Damage against an invincible target is dropped unless
        // ignoreInvincibility is set.
        if (hpValue == 0 || (isInvincible && hpValue < 0 && !ignoreInvincibility)) {
            return;
        }
        // A character already at zero health or on the Morto layer takes no change, so healing
        // cannot revive it.
        if (hpCurrent <= 0 || gameObject.layer == mortoLayer) {
            return;
        }
        // Armor reduces damage but can never turn it into a heal or raise it. For -20 damage with
        // armor 5.7 and armorBuff 2, -20 + (5 + 2) = -13. With armor 25, the result clamps to 0,
        // whose sign differs from the original, so at least 1 damage is dealt. Negative armor is
        // clamped back to the original -20.
        if (!ignoreArmor && hpValue < 0) {
            float sign = Mathf.Sign(hpValue);
            hpValue = Mathf.Clamp(hpValue + (Mathf.FloorToInt(armor) + armorBuff), hpValue, 0);
            if (Mathf.Sign(hpValue) != sign) {
                hpValue = Mathf.RoundToInt(1f * sign);
            }
        }
        hpCurrent += hpValue;
        // Under-attack messages fire on any damage, before the health cap below.
        if (hpValue < 0) CheckDamagedMessages();
        if (hpCurrent > hpMax + hpMaxBuff) {
            hpCurrent = hpMax + hpMaxBuff;
        }
        // Death sequence. It runs once, because the early return above blocks later changes while
        // health is 0.
        if (hpCurrent <= 0) {
            // A valid minion is removed from the shared per-lane, per-side minion list; LaneNumber
            // 1 is lane A and anything else is lane B.
            if (gameObject.tag == TAG_MINION && isValid.Value) {
                if (myLayer == redLayer) {
                    if (LaneNumber == 1) {
                        aiStats.redMinionsInLaneA.Remove(this);
                    } else {
                        aiStats.redMinionsInLaneB.Remove(this);
                    }
                } else if (myLayer == blueLayer) {
                    if (LaneNumber == 1) {
                        aiStats.blueMinionsInLaneA.Remove(this);
                    } else {
                        aiStats.blueMinionsInLaneB.Remove(this);
                    }
                }
            }
            hpCurrent = 0;
            // A skill that is cast at the moment of death gets ResetScript through the skill index
            // stored in the FSM.
            if (behavior.ActiveStateName == "Skill") {
                GetComponent<SkillController>().skill[behavior.Fsm.GetFsmInt("indexSkill").Value].SendMessage("ResetScript");
            }
            if (stunEffect != null) {
                stunEffect.SendMessage("Deactivate", SendMessageOptions.DontRequireReceiver);
            }
            if (GetComponent<SteeringAgentComponent>() != null) {
                GetComponent<SteeringAgentComponent>().StopSteering();
            }
            behavior.Fsm.Event("ZeroHP");
            mantainOpponent = false;
            returningToAltar = false;
            myLastOpponent = null;
            SendMessage("Death", SendMessageOptions.DontRequireReceiver);
            // The body is parked far away after a delay (2 s for minions, 4 s for heroes), and the
            // death effect plays after 1 s. RespawnHero's CancelInvoke drops any of these still
            // pending.
            if (gameObject.tag == TAG_MINION) {
                Invoke("MoveFarAway", 2f);
            } else if (gameObject.tag == TAG_HERO) {
                Invoke("MoveFarAway", 4f);
            }
            healthManager.SetHp(0f);
            healthManager.mapX.renderer.enabled = false;
            if (soundEffect != null) {
                AudioManager.instance.Stop(soundEffect, true);
            }
            Invoke("DeathFX", 1f);
            if (gameObject.tag == TAG_HERO) {
                ItemManager.instance.CheckDeadHeros();
            }
            DisableOpponentFeedback();
            if (cameraTarget != null && gameObject.layer != LayerMask.NameToLayer("Morto")) {
                cameraTarget.transform.position = transform.position;
            }
            totalDead++;
            CheckDeathMessages();
        }
        // Always pushes the final value to the health bar, including 0 right after death.
        healthManager.SetHp(hpCurrent);
        if (isPlayer) {
            RefreshHPLabel();
        }
        if (gameObject.tag == TAG_HERO && myLayer == blueLayer) {
            CheckNearDeath();
        }
    }

    /// <summary>
    /// Percentage of the buffed maximum as a float: 45 health with a maximum of 60 + 15 returns 60.
    /// </summary>
    public float GetPercentualHP() {
        return hpCurrent / Convert.ToSingle(hpMax + hpMaxBuff) * 100f;
    }

    /// <summary>
    /// Points an AI character's target at the first waypoint of the given lane for its side.
    /// Player-controlled characters are left alone.
    /// </summary>
    public void StartLane(GameObject lane) {
        if (isPlayer) {
            return;
        }
        LaneWaypointController waypoints = lane.GetComponent<LaneWaypointController>();
        if (myLayer == blueLayer) {
            target.transform.position = waypoints.blueWaypoints[0].transform.position;
        }
        if (myLayer == redLayer) {
            target.transform.position = waypoints.redWaypoints[0].transform.position;
        }
    }

    /// <summary>
    /// Takes the first child with an Animation component as the model, searching this object first.
    /// </summary>
    void StartCharacterModel() {
        characterModel = GetComponentInChildren<Animation>().gameObject;
    }

    void SetCharacterModelPlayMaker() {
        if (behavior != null && behavior.Fsm.GetFsmGameObject("characterModel").Value != null) {
            behavior.Fsm.GetFsmGameObject("characterModel").Value = characterModel;
        }
        behavior.Fsm.Variables.GetFsmGameObject("characterModel").Value = characterModel;
    }

    /// <summary>
    /// Fills health to the buffed maximum.
    /// </summary>
    void StartHP() {
        hpCurrent = hpMax + hpMaxBuff;
    }

    /// <summary>
    /// Brings a dead hero back at its spawn point. It restores the layer, clears pending death
    /// callbacks, rebuilds buffs around the item passives, refills health and reloads the respawn
    /// timer.
    /// </summary>
    void RespawnHero() {
        if (!bAwakened) {
            return;
        }
        if (healthManager != null) {
            healthManager.ShowHealthBar();
        }
        // Restores the side layer remembered in myStringLayer and turns the range triggers back
        // on.
        SetLayers(myStringLayer);
        // Stops every pending Invoke on this component, including MoveFarAway, DeathFX and the
        // minimap flashing.
        CancelInvoke();
        // For the blue side, passives are removed, all buffs are zeroed, then passives are applied
        // again, so item bonuses start from a clean zero and are not counted twice.
        if (gameObject.layer == blueLayer) {
            ItemManager.instance.DeactivateAllPassives(heroSlot - 1);
        }
        DebuffAll();
        if (gameObject.layer == blueLayer) {
            ItemManager.instance.ActivateAllPassives(heroSlot - 1);
        }
        StartHP();
        RefreshHpMax();
        RefreshMovement();
        RefreshAttackRange();
        RefreshViewAndChaseRange();
        // Reloaded from the FSM, which FixedUpdate has just raised by 5 s.
        respawnHero = behavior.FsmVariables.GetFsmFloat("timeToRespawn").Value;
        // Falls back to the FSM's SpawnPoint the first time one is needed.
        if (spawnPoint == null) {
            spawnPoint = behavior.Fsm.GetFsmGameObject("SpawnPoint").Value.transform;
        }
        transform.position = spawnPoint.position;
        healthManager.mapX.renderer.enabled = true;
        if (gameObject.tag == TAG_HERO) {
            ActiveHeroRenderer(true);
            if (heroSlot > 0) {
                respawnBlackScreen[heroSlot - 1].SetActive(false);
                respawnTimerText[heroSlot - 1].Text = string.Empty;
                levelSpriteParent[heroSlot - 1].SetActive(true);
                if (isPlayer) {
                    if (respawAudio != null) {
                        AudioManager.instance.Play(soundEffect, respawAudio, false);
                    }
                    RefreshHPLabel();
                    CheckNearDeath();
                }
            }
            SendMessage("Respawn", SendMessageOptions.DontRequireReceiver);
        }
        // Physics is turned back on, and the shadow is shown if there is one.
        rigidbody.isKinematic = false;
        if (shadow != null) {
            shadow.enabled = true;
        }
    }

    /// <summary>
    /// Sets the health bar's maximum first and then its current value.
    /// </summary>
    public void RefreshHpMax() {
        if (healthManager != null) {
            healthManager.StartHealth(hpMax + hpMaxBuff);
            healthManager.SetHp(hpCurrent);
        }
    }

    /// <summary>
    /// Sends the attack value to the FSM: damage 12.8 with damageBuff 3 gives 12 + 3 = 15.
    /// </summary>
    public void RefreshDamage() {
        FSMDamage.Value = Mathf.FloorToInt(damage) + damageBuff;
    }

    /// <summary>
    /// Converts the buffed movement to a steering speed. Movement above movementCap counts half:
    /// 215 becomes (215 - 175) / 2 + 175 = 195, giving a speed of 195 / 70 ≈ 2.79. A total of 0 or
    /// less stops the agent.
    /// </summary>
    public void RefreshMovement() {
        if (steeringAgent == null) {
            return;
        }
        if (movement + movementBuff > 0f) {
            movementTotal = movement + movementBuff;
            if (movementTotal > movementCap) {
                movementTotal = (movementTotal - movementCap) / 2f + movementCap;
            }
            steeringAgent.m_maxSpeed = movementTotal / 70f;
        } else {
            steeringAgent.m_maxSpeed = 0f;
        }
    }

    /// <summary>
    /// Resizes the attack trigger to the buffed range when the AttackRange child exists.
    /// </summary>
    public void RefreshAttackRange() {
        if (myAttackRange != null) {
            myAttackRange.radius = attackRange + attackRangeBuff;
        }
    }

    /// <summary>
    /// Only the view range is applied; the trigger radius takes no buff.
    /// </summary>
    public void RefreshViewAndChaseRange() {
        if (myViewRange != null) {
            myViewRange.radius = viewRange;
        }
    }

    /// <summary>
    /// Starts a skill's cooldown from zero toward coollingTime. FixedUpdate advances it and sets
    /// the skill Ready at the end. A negative index is ignored.
    /// </summary>
    public void SetCooldown(int indexSkill, float coollingTime) {
        if (indexSkill >= 0) {
            cooldownSkills[indexSkill] = 0f;
            cooldownToCast[indexSkill] = coollingTime;
            skillController.skillState[indexSkill] = SkillController.state.InCooldown;
        }
    }

    /// <summary>
    /// Puts this object on the blue or red layer by name, and puts its view and attack triggers on
    /// the matching trigger layer. An unknown name leaves the layer as it is, but still updates
    /// myLayer from it.
    /// </summary>
    public void SetLayers(string sLayer) {
        myStringLayer = sLayer;
        myAttackRange = transform.Find("AttackRange").GetComponent<SphereCollider>();
        myViewRange = transform.Find("ViewRange").GetComponent<SphereCollider>();
        string triggerLayer = null;
        if (sLayer == LayerMask.LayerToName(blueLayer)) {
            gameObject.layer = blueLayer;
            triggerLayer = "TriggerBlue";
        } else if (sLayer == LayerMask.LayerToName(redLayer)) {
            gameObject.layer = redLayer;
            triggerLayer = "TriggerRed";
        }
        if (triggerLayer != null) {
            if (myViewRange != null) {
                myViewRange.gameObject.layer = LayerMask.NameToLayer(triggerLayer);
                myViewRange.gameObject.SetActive(true);
            }
            if (myAttackRange != null) {
                myAttackRange.gameObject.layer = LayerMask.NameToLayer(triggerLayer);
                myAttackRange.gameObject.SetActive(true);
            }
        }
        myLayer = gameObject.layer;
    }

    /// <summary>
    /// For the player, only the given skill's readiness and the current FSM state matter.
    /// </summary>
    public bool GetCanUseSkill(int skill) {
        if (isPlayer) {
            return skillController.skillState[skill] == SkillController.state.Ready && behavior.ActiveStateName != "Skill" && behavior.ActiveStateName != "Skill Anticipation";
        }
        // For AI, no skill may start while any skill is being used or anticipated, or while the
        // FSM is attacking or casting. The skill argument is not checked here.
        bool canUse = true;
        foreach (SkillController.state skillState in GetComponent<SkillController>().skillState) {
            if (skillState == SkillController.state.Using || skillState == SkillController.state.Anticipation) {
                canUse = false;
            }
        }
        if (behavior.ActiveStateName == "Skill" || behavior.ActiveStateName == "Attack" || behavior.ActiveStateName == "Skill Anticipation") {
            canUse = false;
        }
        return canUse;
    }

    /// <summary>
    /// Places the matching selection marker on the opponent and parks the other two. An opponent
    /// with an unknown tag leaves the markers as they were, and non-player characters only hide
    /// them.
    /// </summary>
    public void SetOpponentFeedback(Transform opponent) {
        if (!isPlayer) {
            DisableOpponentFeedback();
            return;
        }
        Transform activeFeedback;
        if (opponent.tag == TAG_HERO || opponent.tag == TAG_MINION) {
            activeFeedback = enemyFeedback;
        } else if (opponent.tag == "Tower") {
            activeFeedback = towerFeedback;
        } else if (opponent.tag == "Nexus") {
            activeFeedback = sourceFeedback;
        } else {
            return;
        }
        // The marker becomes a child of the opponent at its origin with no rotation, so it follows
        // the opponent.
        activeFeedback.parent = opponent;
        activeFeedback.rotation = Quaternion.identity;
        activeFeedback.localPosition = Vector3.zero;
        foreach (Transform feedback in new Transform[] { enemyFeedback, towerFeedback, sourceFeedback }) {
            if (feedback != activeFeedback) {
                feedback.parent = feedbackTransform;
                feedback.localPosition = disableFeedbackPosition;
            }
        }
    }

    /// <summary>
    /// Returns the three markers to the Feedback object at the parking position. It does nothing
    /// before AwakeCharacter has found them.
    /// </summary>
    public void DisableOpponentFeedback() {
        if (enemyFeedback == null) {
            return;
        }
        enemyFeedback.parent = feedbackTransform;
        enemyFeedback.localPosition = disableFeedbackPosition;
        towerFeedback.parent = feedbackTransform;
        towerFeedback.localPosition = disableFeedbackPosition;
        sourceFeedback.parent = feedbackTransform;
        sourceFeedback.localPosition = disableFeedbackPosition;
    }

    /// <summary>
    /// Learns or raises a skill. The first level removes the grey tint and fills its cooldown bar.
    /// The level bar shows level over maximum, so 2 of 4 is 0.5.
    /// </summary>
    public void IncreaseSkillLevel(int index) {
        if (skillController.skillLevels[index] == 0) {
            skillController.Grayscale(index, false);
            cooldownBar[index].Value = 1f;
        }
        skillController.LevelUpSkill(index);
        skillLevelBar[index].Value = (float)skillController.skillLevels[index] / skillController.maxSkillLevels[index];
        if (MapInfoLoader.primaryObjective != MapInfoLoader.PrimaryObjective.TUTORIAL) {
            Profile.instance.Save(sName + SaveKey.HERO_SKILL_LEVEL_PREFIX + index, skillController.skillLevels[index], true);
        }
        bLeveledUp = false;
        // bLeveledUp ends up true only if some skill can still take a point, and each level-up
        // button matches that skill's state.
        for (int skill = 0; skill < 4; skill++) {
            bool canLevelUp = skillController.CheckLevelUp(skill);
            levelUpButton[skill].SetActive(canLevelUp);
            if (canLevelUp) {
                bLeveledUp = true;
            }
        }
        InputController.instance.FeedbackLevelUp();
    }

    /// <summary>
    /// Only blue heroes call this, after any health change or on respawn.
    /// </summary>
    private void CheckNearDeath() {
        InputController.instance.NearDeath();
    }

    /// <summary>
    /// Plays one of two attack sounds, then hits the FSM's current opponent. Ranged characters fire
    /// from the pool; melee characters deal damage at once to a valid opponent.
    /// </summary>
    public void Attack(int idxSound, bool obsoleteRanged) {
        if (idxSound == 1) {
            if (attackSound1 != null) {
                AudioManager.instance.Play(attackSound1);
            }
        } else if (attackSound2 != null) {
            AudioManager.instance.Play(attackSound2);
        }
        targetOpponent = behavior.Fsm.GetFsmGameObject("Opponent").Value;
        if (targetOpponent == null) {
            return;
        }
        // The FSM damage is clamped to 1–52 and made negative, so an FSM value of 60 deals 52 and
        // a value of 0 still deals 1.
        int attackDamage = -Mathf.Clamp(behavior.Fsm.Variables.GetFsmInt("damage").Value, 1, 52);
        if (isRanged) {
            Shoot(myTransform.position, attackDamage);
        } else {
            AttributesController opponent = targetOpponent.GetComponent<AttributesController>();
            if (opponent.behavior.FsmVariables.GetFsmBool("isValid").Value) {
                foreach (GameObject effect in MeleeAttackEffects) {
                    if (effect != null) {
                        effect.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
                    }
                }
                opponent.SetCurrentHealth(attackDamage, false);
            }
        }
    }

    /// <summary>
    /// Fires at the FSM opponent with the FSM damage, made negative but not clamped.
    /// </summary>
    public void RangedAttack() {
        targetOpponent = behavior.Fsm.GetFsmGameObject("Opponent").Value;
        if (targetOpponent == null) {
            return;
        }
        Shoot(transform.position, -behavior.Fsm.Variables.GetFsmInt("damage").Value);
    }

    /// <summary>
    /// Fires the pooled shot at the opponent's transform. If the shot succeeds, the pool index
    /// moves on and wraps; if it fails, the shot is deactivated again and the same slot is tried
    /// next time.
    /// </summary>
    void Shoot(Vector3 origin, int shotDamage) {
        Ammunition ammunition = lstAmmunition[shootIndex];
        ammunition.gameObject.SetActive(true);
        hasShot = ammunition.Shoot(origin, targetOpponent.transform, shotDamage);
        if (hasShot) {
            shootIndex++;
            if (shootIndex >= lstAmmunition.Count) {
                shootIndex = 0;
            }
        } else {
            ammunition.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Maps a known hero name to the localized name at the same index in Strings.HERO_STRINGS and
    /// stores it in localizedName. An unknown name is returned unchanged.
    /// </summary>
    private string GetLocalizedName() {
        string[] heroNames = { "Ravager", "Crusader", "Soultaker", "Sand Queen", "Mind-Eater", "Sunbird", "Pill Bug", "Red Storm", "Ghost Emperor", "Shade Countess", "Electric Demon" };
        int heroIndex = Array.IndexOf(heroNames, sName);
        if (heroIndex < 0) {
            return sName;
        }
        return localizedName = Strings.HERO_STRINGS[heroIndex].HeroName;
    }

    /// <summary>
    /// Shows a tower-destroyed message by structure side. For heroes it chooses between enemy, ally
    /// and selected-hero messages.
    /// </summary>
    private void CheckDeathMessages() {
        if (characterType == CharacterType.Tower) {
            if (myLayer == redStructureLayer) {
                SceneInitializer.instance.ShowMessage(Strings.EVENT_FEEDBACK_ENEMY_TOWER_DESTROYED);
            } else {
                SceneInitializer.instance.ShowMessage(Strings.EVENT_FEEDBACK_ALLY_TOWER_DESTROYED);
            }
        }
        if (characterType == CharacterType.Hero) {
            if (myLayer == redLayer) {
                SceneInitializer.instance.ShowMessage(Strings.EVENT_FEEDBACK_ENEMY_HERO_KILLED + GetLocalizedName());
            } else if (gameObject != InputController.instance.hero) {
                SceneInitializer.instance.ShowMessage(Strings.EVENT_FEEDBACK_ALLY_HERO_KILLED + GetLocalizedName());
            } else {
                SceneInitializer.instance.ShowMessage(Strings.EVENT_FEEDBACK_SELECTED_HERO_KILLED);
            }
        }
    }

    /// <summary>
    /// Called every 0.3 s by InvokeRepeating. Each call swaps the minimap marker between its normal
    /// and alert materials.
    /// </summary>
    private void MinimapAttackedFeedback() {
        minimapFeedbackRepeated++;
        Renderer mapRenderer = healthManager.mapX.renderer;
        if (mapRenderer.material == minimapOriginalMaterial) {
            mapRenderer.material = minimapAlertMaterial;
        } else {
            mapRenderer.material = minimapOriginalMaterial;
        }
        // After minimapFeedbackTimes swaps (12, about 3.6 s), the repeat stops and the normal
        // material is restored.
        if (minimapFeedbackRepeated >= minimapFeedbackTimes) {
            CancelInvoke("MinimapAttackedFeedback");
            minimapFeedbackRepeated = 0;
            mapRenderer.material = minimapOriginalMaterial;
        }
    }

    /// <summary>
    /// Only blue structures report attacks, and at most once per
    /// feedbackTowerSourceAttackedInterval (15 s) of the countdown in FixedUpdate.
    /// </summary>
    private void CheckDamagedMessages() {
        if (lastTowerSourceAttackedTime > 0f || myLayer != blueStructureLayer) {
            return;
        }
        if (characterType == CharacterType.Tower) {
            SceneInitializer.instance.ShowMessage(Strings.EVENT_FEEDBACK_ALLY_TOWER_UNDER_ATTACK);
        } else if (characterType == CharacterType.Source) {
            SceneInitializer.instance.ShowMessage(Strings.EVENT_FEEDBACK_ALLY_SOURCE_UNDER_ATTACK);
        } else {
            return;
        }
        // The throttle starts only when a tower or source message was actually shown.
        lastTowerSourceAttackedTime = feedbackTowerSourceAttackedInterval;
        if (minimapAlertMaterial != null) {
            InvokeRepeating("MinimapAttackedFeedback", 0.3f, 0.3f);
        }
    }

    /// <summary>
    /// The selected hero gets its own message. Other blue heroes are announced by name, and red
    /// heroes get none.
    /// </summary>
    private void CheckLevelUpMessages() {
        if (gameObject == InputController.instance.hero) {
            SceneInitializer.instance.ShowMessage(Strings.EVENT_FEEDBACK_SELECTED_HERO_LEVEL_UP);
        } else if (gameObject.layer == blueLayer) {
            SceneInitializer.instance.ShowMessage(GetLocalizedName() + Strings.EVENT_FEEDBACK_ALLY_HERO_LEVEL_UP);
        }
    }

    /// <summary>
    /// Plays the death effect that Awake attached to the head pivot.
    /// </summary>
    private void DeathFX() {
        if (fxDeath != null) {
            fxDeath.BroadcastMessage("Activate", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Copies the base stats, growth rates, ranges, level and XP values from the heroStats asset
    /// onto this component.
    /// </summary>
    public void LoadHeroStats() {
        if (heroStats == null) {
            Debug.LogError("Missing HeroStats Prefab");
        }
        sName = heroStats.sName;
        hpMax = heroStats.hpMax;
        hpMaxIncreasePerLevel = heroStats.hpMaxIncreasePerLevel;
        hpCurrent = heroStats.hpCurrent;
        xpCurrent = heroStats.xpCurrent;
        xpNextLevel = heroStats.xpNextLevel;
        xpPowerPerLevel = heroStats.xpPowerPerLevel;
        abilityRegeneration = heroStats.abilityRegeneration;
        abilityRegenerationIncreasePerLevel = heroStats.abilityRegenerationIncreasePerLevel;
        damage = heroStats.damage;
        damageIncreasePerLevel = heroStats.damageIncreasePerLevel;
        movement = heroStats.movement;
        movementIncreasePerLevel = heroStats.movementIncreasePerLevel;
        armor = heroStats.armor;
        armorIncreasePerLevel = heroStats.armorIncreasePerLevel;
        attackRange = heroStats.attackRange;
        viewRange = heroStats.viewRange;
        chaseRange = heroStats.chaseRange;
        attackIncreasePerLevel = heroStats.attackIncreasePerLevel;
        iconSmall = Constants.UV_HERO_ICON;
        levelCurrent = heroStats.levelCurrent;
    }

    /// <summary>
    /// Called on successful steering. AI heroes that follow minions switch to idle, and a return to
    /// the altar ends within 1.5 units of the spawn point.
    /// </summary>
    private void OnSteeringRequestSucceeded() {
        if (gameObject.tag == TAG_HERO && !isPlayer && behavior.ActiveStateName == "Follow Minions") {
            transform.FindChild("Graphics").GetComponent<Animation>().CrossFade("idle");
        }
        if (returningToAltar) {
            behavior.Fsm.Event("OnNavigationRequestSucceeded");
            if (Vector3.Distance(myTransform.position, spawnPoint.position) < 1.5f) {
                returningToAltar = false;
            }
        }
    }

    /// <summary>
    /// AI heroes that follow minions start the run animation once a path is found.
    /// </summary>
    private void OnPathRequestSucceeded() {
        if (gameObject.tag == TAG_HERO && !isPlayer && behavior.ActiveStateName == "Follow Minions") {
            transform.FindChild("Graphics").GetComponent<Animation>().CrossFade("run");
        }
    }

    /// <summary>
    /// Adds XP. At level 30 or more the total stops at one below xpNextLevel, so the threshold is
    /// never reached.
    /// </summary>
    public void SetCurrentXP(float bonusXP) {
        if (levelCurrent >= 30 && xpCurrent + bonusXP > xpNextLevel) {
            xpCurrent = xpNextLevel - 1f;
        } else {
            xpCurrent += bonusXP;
        }
    }

    /// <summary>
    /// Sends the player's living hero to its spawn point. It clears the chase and the opponent,
    /// then aims the chase target there; FixedUpdate keeps the opponent cleared until the return
    /// ends.
    /// </summary>
    public void ReturnToAltar(bool showMessage) {
        if (!isPlayer || gameObject.layer == mortoLayer) {
            return;
        }
        if (showMessage) {
            SceneInitializer.instance.ShowMessage(Strings.EVENT_FEEDBACK_RETURN_TO_ALTAR_PLAYER);
        }
        returningToAltar = true;
        Interaction_Chase chase = GetComponent<Interaction_Chase>();
        chase.ClearChaseTarget();
        behavior.Fsm.Variables.GetFsmGameObject("Opponent").Value = null;
        target.transform.position = spawnPoint.position;
        chase.SetChaseTarget(target);
        behavior.Fsm.Event("Target Set");
    }

    /// <summary>
    /// Parks the dead body far from the map and hides its health bar.
    /// </summary>
    private void MoveFarAway() {
        myTransform.position = new Vector3(-6000f, 100001f, -60001f);
        if (healthManager != null) {
            healthManager.HideHealthBar();
        }
    }

    /// <summary>
    /// Applies the skin at skinIndex when any skins were found.
    /// </summary>
    private void SetSkin() {
        if (skins != null && skins.Count > 0) {
            skins[skinIndex].InitSkin();
        }
    }

    /// <summary>
    /// Advances every buff by one fixed step. Duration buffs gain applications and expire on their
    /// timer. Auras gain applications while in range and expire only after spending buffDuration
    /// out of range.
    /// </summary>
    private void BuffBehaviour() {
        refreshBuffs = false;
        refreshBuffList = false;
        foreach (BuffAttributes buff in listBuffAttributes) {
            switch (buff.buffManagement) {
            case EffectManagement.Duration:
                buff.buffDurationTimer += Time.fixedDeltaTime;
                TickBuffApplication(buff);
                CheckBuffExpired(buff);
                break;
            // When an aura target comes back in range, SetBuff resets its timer, so only time
            // spent continuously out of range counts.
            case EffectManagement.Aura:
                if (buff.outrangedAura) {
                    buff.buffDurationTimer += Time.fixedDeltaTime;
                    CheckBuffExpired(buff);
                } else {
                    TickBuffApplication(buff);
                }
                break;
            }
        }
        // Dead entries are dropped before values are summed, and values are summed only if
        // something changed this step.
        if (refreshBuffList) {
            RefreshBuffList();
        }
        if (refreshBuffs) {
            RefreshBuffValues();
        }
    }

    /// <summary>
    /// Adds one application every applicationInterval, up to applicationTimes. The test is strictly
    /// greater, so a full interval must pass.
    /// </summary>
    void TickBuffApplication(BuffAttributes buff) {
        if (buff.applicationTimesCounter >= buff.applicationTimes) {
            return;
        }
        buff.applicationIntervalTimer += Time.fixedDeltaTime;
        if (buff.applicationIntervalTimer > buff.applicationInterval) {
            buff.applicationIntervalTimer = 0f;
            buff.applicationTimesCounter++;
            refreshBuffs = true;
        }
    }

    /// <summary>
    /// Expiry marks the buff and asks for both the list rebuild and the value recompute.
    /// </summary>
    void CheckBuffExpired(BuffAttributes buff) {
        if (buff.buffDurationTimer > buff.buffDuration) {
            buff.expired = true;
            refreshBuffs = true;
            refreshBuffList = true;
        }
    }

    /// <summary>
    /// Adds a buff with the given ID. If an entry with the same ID exists, an aura is refreshed in
    /// place, a non-stackable duration buff is replaced, and a stackable one gets a further copy.
    /// </summary>
    public void SetBuff(int ID, GameObject buffer, BuffType buffType, float buffValue, EffectManagement buffManagement, float buffDuration, int applicationTimes, float applicationInterval, bool applyBeforeFirstInterval, bool isStackable) {
        foreach (BuffAttributes existing in listBuffAttributes) {
            if (existing.ID != ID) {
                continue;
            }
            // The existing aura is back in range with a fresh timer, and no new entry is added.
            if (existing.buffManagement == EffectManagement.Aura) {
                existing.outrangedAura = false;
                existing.buffDurationTimer = 0f;
                existing.expired = false;
                return;
            }
            // The old entry is marked expired; RefreshBuffValues then ignores it, so the new copy
            // takes effect without the old one adding to it.
            if (existing.buffManagement == EffectManagement.Duration && !existing.isStackable) {
                existing.expired = true;
                refreshBuffList = true;
                refreshBuffs = true;
            }
        }
        BuffAttributes buff = new BuffAttributes();
        buff.ID = ID;
        buff.buffer = buffer;
        buff.buffType = buffType;
        buff.buffValue = buffValue;
        buff.buffManagement = buffManagement;
        buff.buffDuration = buffDuration;
        buff.isStackable = isStackable;
        buff.applicationTimes = applicationTimes;
        buff.applicationInterval = applicationInterval;
        // With applyBeforeFirstInterval, the first application counts at once. Value 5 with 3
        // applications at 1 s gives +5 now, then +10 and +15.
        buff.applicationTimesCounter = applyBeforeFirstInterval ? 1 : 0;
        listBuffAttributes.Add(buff);
        RefreshBuffValues();
    }

    /// <summary>
    /// Marks every buff and health-over-time effect with this ID as out of range, which starts
    /// their aura expiry timers.
    /// </summary>
    public void OutOfEffectRange(int ID) {
        foreach (BuffAttributes buff in listBuffAttributes) {
            if (buff.ID == ID) {
                buff.outrangedAura = true;
            }
        }
        foreach (EffectHealthOverTime effect in listHealthOverTime) {
            if (effect.ID == ID) {
                effect.outrangedAura = true;
            }
        }
    }

    /// <summary>
    /// Keeps the live entries in order and swaps the two lists.
    /// </summary>
    private void RefreshBuffList() {
        tmpListBuffAttributes.Clear();
        foreach (BuffAttributes buff in listBuffAttributes) {
            if (!buff.expired) {
                tmpListBuffAttributes.Add(buff);
            }
        }
        List<BuffAttributes> previousList = listBuffAttributes;
        listBuffAttributes = tmpListBuffAttributes;
        tmpListBuffAttributes = previousList;
    }

    /// <summary>
    /// Rebuilds all buff bonuses from scratch as buffValue × number of applications, summed by
    /// type, then pushes them out.
    /// </summary>
    private void RefreshBuffValues() {
        hpMaxBuff = 0;
        damageBuff = 0;
        armorBuff = 0;
        movementBuff = 0f;
        attackRangeBuff = 0f;
        abilityRegenerationBuff = 0f;
        foreach (BuffAttributes buff in listBuffAttributes) {
            if (buff.expired) {
                continue;
            }
            // Health, armor and damage bonuses are truncated to whole numbers for each buff: 2.5 ×
            // 3 = 7.5 adds 7.
            float total = buff.buffValue * buff.applicationTimesCounter;
            switch (buff.buffType) {
            case BuffType.HealthBuff:
                hpMaxBuff += (int)total;
                break;
            case BuffType.ArmorBuff:
                armorBuff += (int)total;
                break;
            case BuffType.DamageBuff:
                damageBuff += (int)total;
                break;
            case BuffType.AbilityRegenerationBuff:
                abilityRegenerationBuff += total;
                break;
            case BuffType.AttackRangeBuff:
                attackRangeBuff += total;
                break;
            case BuffType.MovementBuff:
                movementBuff += total;
                break;
            }
        }
        RefreshBuffs();
    }

    /// <summary>
    /// Removes the first buff with this ID, if any, and recomputes the bonuses.
    /// </summary>
    public void RemoveBuff(int ID) {
        int index = listBuffAttributes.FindIndex(buff => buff.ID == ID);
        if (index >= 0) {
            listBuffAttributes.RemoveAt(index);
            RefreshBuffValues();
        }
    }

    /// <summary>
    /// Same as RemoveHealthOverTime.
    /// </summary>
    public void RemoveHOT(int ID) {
        RemoveHealthOverTime(ID);
    }

    /// <summary>
    /// Adds a repeating health change. A matching aura is refreshed instead, a matching
    /// non-stackable duration effect is replaced, and a stackable one gets a further copy.
    /// </summary>
    public void SetHealthOverTime(int ID, GameObject caster, EffectManagement effectManagement, float effectValue, float effectIncrease, int applicationTimes, float applicationInterval, float effectDuration, bool ignoreArmor, bool ignoreInvincibility, bool applyBeforeFirstInterval, bool isStackable) {
        foreach (EffectHealthOverTime existing in listHealthOverTime) {
            if (existing.ID != ID) {
                continue;
            }
            if (existing.effectManagement == EffectManagement.Aura) {
                existing.effectDurationTimer = 0f;
                existing.outrangedAura = false;
                return;
            }
            if (existing.effectManagement == EffectManagement.Duration && !existing.isStackable) {
                existing.expired = true;
                refreshHealthOverTimeList = true;
            }
        }
        EffectHealthOverTime effect = new EffectHealthOverTime();
        effect.ID = ID;
        effect.caster = caster;
        effect.effectManagement = effectManagement;
        effect.effectValue = effectValue;
        effect.effectIncrease = effectIncrease;
        effect.applicationTimes = applicationTimes;
        effect.applicationInterval = applicationInterval;
        effect.ignoreArmor = ignoreArmor;
        effect.isStackable = isStackable;
        effect.ignoreInvincibility = ignoreInvincibility;
        effect.effectDuration = effectDuration;
        effect.effectDurationTimer = 0f;
        // With applyBeforeFirstInterval, the base value is applied right away and counts as the
        // first application.
        if (applyBeforeFirstInterval) {
            effect.applicationTimesCounter = 1;
            SetCurrentHealth((int)effectValue, ignoreArmor, ignoreInvincibility);
        } else {
            effect.applicationTimesCounter = 0;
        }
        listHealthOverTime.Add(effect);
    }

    /// <summary>
    /// Advances every health-over-time effect by one fixed step. Expired entries are skipped and
    /// removed after the loop.
    /// </summary>
    private void HealthOverTimeBehaviour() {
        refreshHealthOverTimeList = false;
        for (int i = 0; i < listHealthOverTime.Count; i++) {
            EffectHealthOverTime effect = listHealthOverTime[i];
            if (effect.expired) {
                refreshHealthOverTimeList = true;
                continue;
            }
            switch (effect.effectManagement) {
            // A duration effect ticks while its timer and its application count both have room,
            // and expires as soon as either runs out.
            case EffectManagement.Duration:
                if (effect.effectDurationTimer < effect.effectDuration) {
                    effect.effectDurationTimer += Time.fixedDeltaTime;
                    if (effect.applicationTimesCounter < effect.applicationTimes) {
                        TickHealthOverTime(effect, effect.ignoreInvincibility);
                    } else {
                        ExpireHealthOverTime(effect);
                    }
                } else {
                    ExpireHealthOverTime(effect);
                }
                break;
            // An aura only counts its expiry time while out of range. It keeps ticking in either
            // case until its application count runs out.
            case EffectManagement.Aura:
                if (effect.outrangedAura) {
                    if (effect.effectDurationTimer < effect.effectDuration) {
                        effect.effectDurationTimer += Time.fixedDeltaTime;
                    } else {
                        ExpireHealthOverTime(effect);
                    }
                }
                // Aura and Permanent effects tick with ignoreInvincibility false, whatever the
                // stored flag is.
                if (effect.applicationTimesCounter < effect.applicationTimes) {
                    TickHealthOverTime(effect, false);
                } else {
                    ExpireHealthOverTime(effect);
                }
                break;
            // A permanent effect never expires by itself and ticks until RemoveHealthOverTime.
            case EffectManagement.Permanent:
                TickHealthOverTime(effect, false);
                break;
            }
        }
        if (refreshHealthOverTimeList) {
            RefreshHealthOverTimeList();
        }
    }

    /// <summary>
    /// Applies one tick per full interval. Each tick grows by effectIncrease per application
    /// already made.
    /// </summary>
    void TickHealthOverTime(EffectHealthOverTime effect, bool ignoreInvincibility) {
        effect.applicationIntervalTimer += Time.fixedDeltaTime;
        if (effect.applicationIntervalTimer > effect.applicationInterval) {
            // Value -10 with increase -2 gives -10, -12, -14 and so on, counted from the current
            // application count. The cast truncates toward zero, so -10.7 becomes -10.
            SetCurrentHealth((int)(effect.effectValue + effect.effectIncrease * effect.applicationTimesCounter), effect.ignoreArmor, ignoreInvincibility);
            effect.applicationTimesCounter++;
            effect.applicationIntervalTimer = 0f;
        }
    }

    void ExpireHealthOverTime(EffectHealthOverTime effect) {
        effect.expired = true;
        refreshHealthOverTimeList = true;
    }

    /// <summary>
    /// Keeps the live entries in order and swaps the two lists.
    /// </summary>
    private void RefreshHealthOverTimeList() {
        tmpListHealthOverTime.Clear();
        foreach (EffectHealthOverTime effect in listHealthOverTime) {
            if (!effect.expired) {
                tmpListHealthOverTime.Add(effect);
            }
        }
        List<EffectHealthOverTime> previousList = listHealthOverTime;
        listHealthOverTime = tmpListHealthOverTime;
        tmpListHealthOverTime = previousList;
    }

    /// <summary>
    /// Removes the first effect with this ID, if any.
    /// </summary>
    public void RemoveHealthOverTime(int ID) {
        int index = listHealthOverTime.FindIndex(effect => effect.ID == ID);
        if (index >= 0) {
            listHealthOverTime.RemoveAt(index);
        }
    }

    /// <summary>
    /// Set from the object's tag in AwakeCharacter. Source corresponds to the Nexus tag.
    /// </summary>
    public enum CharacterType
    {
        Hero,
        Minion,
        Tower,
        Source
    }
    /// <summary>
    /// Stat that a buff raises in RefreshBuffValues. NoBuff matches no case there, so it adds
    /// nothing.
    /// </summary>
    public enum BuffType
    {
        NoBuff,
        HealthBuff,
        ArmorBuff,
        DamageBuff,
        MovementBuff,
        AbilityRegenerationBuff,
        AttackRangeBuff
    }
    /// <summary>
    /// How a buff or effect ends. Aura runs down only while out of range, Duration runs down on its
    /// own timer and application count, and Permanent does not end by itself.
    /// </summary>
    public enum EffectManagement
    {
        Aura,
        Duration,
        Permanent
    }
    /// <summary>
    /// State of one buff instance in listBuffAttributes.
    /// </summary>
    public class BuffAttributes
    {
        public int ID;
        public GameObject buffer;
        public EffectManagement buffManagement;
        public BuffType buffType;
        public bool isStackable;
        public float buffValue;
        public float buffDuration;
        public float buffDurationTimer;
        public int applicationTimes;
        /// <summary>
        /// Applications made so far. It multiplies buffValue in RefreshBuffValues and is limited by
        /// applicationTimes.
        /// </summary>
        public int applicationTimesCounter;
        public float applicationInterval;
        public float applicationIntervalTimer;
        public bool outrangedAura;
        public bool expired;
    }
    /// <summary>
    /// State of one repeating health change in listHealthOverTime.
    /// </summary>
    public class EffectHealthOverTime
    {
        public int ID;
        public GameObject caster;
        public bool isStackable;
        public float effectValue;
        /// <summary>
        /// Extra amount per application already made, added to effectValue on each tick.
        /// </summary>
        public float effectIncrease;
        public EffectManagement effectManagement;
        public float effectDuration;
        public float effectDurationTimer;
        public int applicationTimes;
        public int applicationTimesCounter;
        public float applicationInterval;
        public float applicationIntervalTimer;
        public bool ignoreArmor;
        public bool ignoreInvincibility;
        public bool outrangedAura;
        public bool expired;
    }
}

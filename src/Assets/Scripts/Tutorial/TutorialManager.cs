/*
 * Drives a scripted tutorial match as a state machine held in currentLesson: each lesson shows a
 * popup, may move the camera, spawn minions or point at objects, and waits for a touch, a kill, a
 * trigger or a button before moving on. AwakeTutorial must be called once the scene exists; until
 * then Update does nothing. Touches go through ContinueLesson, and kills, button presses, triggers
 * and timers go through the handlers and Invoke calls. Camera moves are iTween value tweens on a
 * proxy transform that the SmoothFollow camera follows, with named callbacks chaining the moves.
 * Pointer arrows and interface highlights are pools reused in round-robin order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Keys for iTween.Hash. UPDATE_CAMERA_POS and FINISH_CAMERA_ANIMATION hold method names that
    /// iTween calls by name, so renaming those methods silently breaks the camera tweens.
    /// </summary>
    private const string ON_UPDATE = "onupdate";
    private const string ON_COMPLETE = "oncomplete";
	private const string TIME = "time";
	private const string DELAY = "delay";
    private const string EASE_TYPE = "easeType";
    private const string FROM = "from";
    private const string TO = "to";
	private const string UPDATE_CAMERA_POS = "UpdateCameraPosition";
	private const string FINISH_CAMERA_ANIMATION = "FinishCameraAnimation";

	#region TutorialManager Singleton

	/// <summary>
	/// Set by the first Awake. bInstance marks the object that owns it, so only that object clears
	/// it in OnDestroy.
	/// </summary>
	public static TutorialManager instance;
	private bool bInstance = false;

	#endregion

	#region Members

	public GameObject TutorialElementsPrefab;
	public GameObject instructionsPopUp;
    public List<Transform> pointerArrows;
	public List<Transform> interfaceHighLights;
	public Transform directionPointer;
    public Transform pointerFinger;
    public GameObject minionPrefab;
    public Transform attackLessonPosition;
	public Transform skillLessonPosition;
	public Transform animatedCameraTarget;
	/// <summary>
	/// Indexed by currentCameraPosition. MoveCameraToNextPosition reads times and delays at index
	/// cameraPath01.Count for the final tween back to the hero, so these two lists need one more
	/// entry than there are waypoints.
	/// </summary>
	public List<float> cameraAnimationEventTimes = new List<float>();
    public List<float> cameraAnimationEventDelays = new List<float>();
    public List<float> cameraAnimationEventZoom = new List<float>();
    public List<GameObject> TutorialHeroes01 = new List<GameObject>();
    public List<GameObject> TutorialHeroes02 = new List<GameObject>();
    public List<UIButton> changeHeroButtons = new List<UIButton>();
    public List<GameObject> disabledButtons = new List<GameObject>();

    private List<AttributesController> HeroAttributes01 = new List<AttributesController>();
    private List<AttributesController> HeroAttributes02 = new List<AttributesController>();

    /// <summary>
    /// Filled from objects named CameraWaypoint1..totalPathPoints. Index 0 is used by SourceLesson
    /// and index 3 becomes firstEnemyTower, so at least four waypoints must exist.
    /// </summary>
    private List<Transform> cameraPath01 = new List<Transform>();
    private List<GameObject> attackMinions = new List<GameObject>();
    private List<Transform> lstTutorialAttackSpawnPoints = new List<Transform>();
    private List<GameObject> skillMinions = new List<GameObject>();
    private List<Transform> lstSkillLessonSpawnPoints = new List<Transform>();

    /// <summary>
    /// Added to a button's position so its highlight sits 3 units along negative z from the button.
    /// </summary>
    private Vector3 offset = new Vector3(0, 0, -3);
    public int totalPathPoints;
    public iTween.EaseType cameraEasyType;

	[HideInInspector]
	public TutorialLessons currentLesson;
	private SmoothFollow mainCamera;
    private int currentCameraPosition = 0;
    private int pointerArrowIndex = 0;
	private int interfaceHighlightIndex = 0;
    private int pointerFingerIndex = 0;
    private bool pointingFinger = false;
    private bool showingDirection = false;
	private Vector3 directionTarget;
	private GameObject baseWall;
    private GameObject enemyBaseWall;
	private Transform outOfBaseTrigger;
	private Transform towerWarningTrigger;
	private Transform firstEnemyTower;
	/// <summary>
	/// Holding a touch adds to walkingTime, and walkingTime is not reset on release, so the lesson
	/// completes after walkingLessonTime seconds of total holding across any number of touches.
	/// </summary>
	private float walkingTime = 0;
    public float walkingLessonTime = 5;
    private bool isWalking = false;
	private bool walkingCompleted = false;
	private int attackLessonKills = 0;
	private int skillLessonKills = 0;

    /// <summary>
    /// Counts skill casts that hit ground during CastSkillLesson. A kill round with zero casts
    /// makes the lesson repeat.
    /// </summary>
    private int usedSkill = 0;
    

    private bool isSkillSelected = false;
    /// <summary>
    /// Makes CastSkillLesson create the skill minions only once, although the method runs again
    /// after a failed round.
    /// </summary>
    private bool castSkillStarted = false;
    private AltarRegeneration[] altar;
    /// <summary>
    /// Once set, Switch forwards index 0 in every lesson, not only during hero-change lessons.
    /// </summary>
    private bool pastAltarLesson = false;
	private bool outOfBase = false;
    public UIButton skillLevelUp;
    public UIButton useSkill;
    public UIButton itemSlot;
    

    private SpawnMinion spawnController;


    private UIButton CloseButton;

	private bool itemWarn = false;
	/// <summary>
	/// Stays false until the end of AwakeTutorial, so Update never reads hero lists or minions
	/// before they are set up.
	/// </summary>
	private bool bStarted = false;
    private bool levelUp = false;
    private GameObject ro;
    private bool towerWarning = false;
    private bool destroyedTower = false;
    private bool changedHero = false;

    #endregion
	/// <summary>
	/// Keeps a single live manager; a later copy destroys its own GameObject and leaves instance
	/// unchanged.
	/// </summary>
	public void Awake () 
	{
		if (instance == null) 
		{
			instance = this;
			bInstance = true;
		}
		else
		{
			Destroy(gameObject);
		}
    }

	/// <summary>
	/// Prepares the scene for the tutorial and must run once before Update does anything. Red-layer
	/// towers get fixed weak stats, and towers whose name contains Altar (outside that layer) are
	/// switched off. Enemy heroes and the two spare friendly heroes are deactivated, altars stop
	/// healing, and spawning and item use are disabled. Buttons and the popup OK button are wired
	/// to this object, and the welcome popup opens.
	/// </summary>
	public void AwakeTutorial ()
	{
        GameObject[] towers = GameObject.FindGameObjectsWithTag("Tower");
        foreach(GameObject tower in towers)
        {
            if (tower.layer == LayerMask.NameToLayer("RedStructures"))
            {
                AttributesController enemyController = tower.GetComponent<AttributesController>();
                enemyController.hpMax = 80;
                enemyController.hpCurrent = 80;
                enemyController.damage = 5f;
                enemyController.armor = 0f;
                enemyController.attackRange = 9f;
            }
            else if (tower.name.Contains("Altar"))
            {
                tower.SetActive(false);
            }
        }

        // Replaces the prefab reference with the spawned instance, so this field refers to the
        // scene object from here on.
        TutorialElementsPrefab = (GameObject)Instantiate(TutorialElementsPrefab, Vector3.zero, Quaternion.identity);
        TutorialElementsPrefab.BroadcastMessage("AwakeCharacter", SendMessageOptions.DontRequireReceiver);      

        TutorialHeroes01 = SceneInitializer.instance.Heroes01;
        TutorialHeroes02 = SceneInitializer.instance.Heroes02;

        foreach (GameObject Hero in TutorialHeroes01)
        {
            HeroAttributes01.Add(Hero.GetComponent<AttributesController>());
        }
        // Null enemy slots are skipped, so HeroAttributes02[0] is the first non-null enemy hero.
        // HeroAttributes01 keeps a one-to-one match with the list and expects no nulls and at
        // least three heroes.
        foreach (GameObject Hero in TutorialHeroes02)
        {
            if (Hero != null)
            {
                HeroAttributes02.Add(Hero.GetComponent<AttributesController>());
            }
        }

        HeroAttributes01[0].SetCurrentHealth(-5, true);

        mainCamera = Camera.main.GetComponent<SmoothFollow>();
        for (int i = 0; i < totalPathPoints; i++)
        {
            cameraPath01.Add(GameObject.Find("CameraWaypoint" + (i+1)).transform);
        }
        
        ShowPopUp(Strings.TUTO_WELCOME);

        spawnController = FindObjectOfType(typeof(SpawnMinion)) as SpawnMinion;
        // Minion waves stay off until the player leaves the base in OutOfBase.
        spawnController.EnableSpawn(false);

        HeroAttributes02[0].armor = 1;
        HeroAttributes02[0].damage = 6;
        HeroAttributes02[0].hpCurrent = 100;
        HeroAttributes02[0].hpMax = 100;
        HeroAttributes02[0].RefreshHpMax();
        HeroAttributes02[0].RefreshDamage();

        HeroAttributes01[0].skillPoints = 0;
        HeroAttributes01[1].skillPoints = 0;
        HeroAttributes01[2].skillPoints = 0;

        TutorialHeroes01[1].SetActive(false);
        TutorialHeroes01[2].SetActive(false);

        foreach (GameObject Hero in TutorialHeroes02)
        {
            if (Hero != null)
            {
                Hero.SetActive(false);
            }
        }
        // The item slot is looked up by name in the scene, replacing any Inspector value.
        itemSlot = GameObject.Find("Item01Slot").GetComponent<UIButton>();
        itemSlot.GetComponent<EZButtonParameters>().Target = this.gameObject;

        // Sets this object as the Target in each button's EZButtonParameters, for the skill
        // buttons here and the hero buttons below.
        skillLevelUp.GetComponent<EZButtonParameters>().Target = this.gameObject;
        useSkill.GetComponent<EZButtonParameters>().Target = this.gameObject;
        baseWall = GameObject.Find("BaseWall");
        enemyBaseWall = GameObject.Find("EnemyBaseWall"); 
        outOfBaseTrigger = GameObject.Find("OutOfBase").transform;
        towerWarningTrigger = GameObject.Find("TowerWarning").transform;
        // The fourth camera waypoint also serves as the enemy tower used by the tower warning.
        firstEnemyTower = cameraPath01[3];

        foreach (UIButton HeroButton in changeHeroButtons)
        {
           HeroButton.GetComponent<EZButtonParameters>().Target = this.gameObject;
        }

        altar = FindObjectsOfType(typeof(AltarRegeneration)) as AltarRegeneration[];
        foreach (AltarRegeneration item in altar)
        {
            // Altar healing stays at zero until AltarLesson sets it to 10.
            item.effectHP = 0;
        }
        // Delayed by half a second, so buttons listed in disabledButtons are still active for the
        // first frames.
        Invoke("DisableButtons", 0.5f);

        GameObject[] minions = GameObject.FindGameObjectsWithTag("Minion");
        foreach(GameObject minion in minions)
        {
            AttributesController minionController = minion.GetComponent<AttributesController>();
            minionController.hpMax = 15;
            minionController.hpCurrent = 15;
            minionController.RefreshHpMax();
            minionController.damage = 2f;
            minionController.RefreshDamage();
            minionController.armor = 0f;
        }

        // The OK button of the message popup calls EndTutorial. That is the popup
        // CompletedTutorial shows once the tutorial is finished.
        CloseButton = GameObject.Find("MessagePopUp/Pivot/Buttons/01OK").GetComponent<UIButton>();
        CloseButton.scriptWithMethodToInvoke = this;
        CloseButton.methodToInvoke = "EndTutorial";

		// Puts the direction pointer and every arrow under this object and inactive before any
		// lesson uses them.
		HideDirection();
		HidePointers();
        Invoke("InitHeroes", 0.3f);

        if (pointerFinger != null)
        {
            // Replaces the finger prefab reference with a live instance that later code moves
            // around. A null field skips this, but Update and the finger methods still use it.
            pointerFinger = (Transform)Instantiate(pointerFinger);
        }
        ItemManager.instance.EnableItemUsage(false);

		if(GameObject.Find ("loadingCamera") != null)
			Destroy(GameObject.Find ("loadingCamera"));

        // Set last, so Update starts only after every lookup above has finished.
        bStarted = true;
    }

    /// <summary>
    /// Passes minus 30 percent of current hp, rounded, to SetCurrentHealth. For example hpCurrent
    /// 95 gives 28.5, which Mathf.RoundToInt rounds to the even 28, so -28 is passed.
    /// </summary>
    private void InitHeroes()
    {
        HeroAttributes01[0].SetCurrentHealth(-Mathf.RoundToInt(HeroAttributes01[0].hpCurrent * 0.3f), true);
    }

    #region UI Methods

    /// <summary>
    /// Forwards to InputController only while inputs are enabled. During CastSkillLesson it also
    /// starts the finger hint and arms the ground-release check in Update.
    /// </summary>
    private void UseSkill(int index)
    {
        if (InputController.instance.EnableInputs)
        {
            InputController.instance.UseSkill(index);
            if (currentLesson == TutorialLessons.CastSkillLesson)
            {
                PointWithFingerSkillLesson();
                isSkillSelected = true;
            }
        }
    }

    private void DisableButtons()
    {
        foreach(GameObject obj in disabledButtons)
        {
            obj.SetActive(false);
        }
    }

    private void ActivateViciousSwingButton()
    {
        skillLevelUp.gameObject.SetActive(true);
    }

    /// <summary>
    /// Every accepted press is forwarded, but only the first one ends SelectSkillLesson. It hides
    /// the level-up button and highlight, starts CastSkillLesson and parks the attack minions far
    /// away at x 5000.
    /// </summary>
    private void IncreaseSkillLevel(int index)
    {
        if (InputController.instance.EnableInputs)
        {
            InputController.instance.IncreaseSkillLevel(index);
            if (!levelUp)
            {
                skillLevelUp.gameObject.SetActive(false);
                HideHighlights();
                CastSkillLesson();
                levelUp = true;
                DisableButtons();
                foreach (GameObject obj in attackMinions)
                {
                    obj.transform.position = new Vector3(5000,0,0);
                }
            } 
        }
    }

    #endregion

    #region Spawn Methods

    /// <summary>
    /// Moves the attack minions from their waypoints to fixed positions: the first goes to (13.3,
    /// 0.2, 53.4) and every later one to (15.5, 0.2, 53.3). Each one's health, debuffs, physics and
    /// move target are reset before its state machine receives Spawn.
    /// </summary>
    private void ActivateAttackMinions()
    {
        print("ActivateMinionsInvoked");
        Vector3 position = new Vector3(13.3f, 0.2f, 53.4f);
        foreach (GameObject minion in attackMinions)
        {
            print(string.Empty + minion.transform.position);
            AttributesController controller = minion.GetComponent<AttributesController>();
            minion.transform.position = position;
            controller.hpCurrent = controller.hpMax;
            controller.RefreshHpMax();
            controller.DebuffAll();
            controller.rigidbody.isKinematic = false;
            controller.target.transform.position = controller.transform.position;
            minion.GetComponent<PlayMakerFSM>().Fsm.Event("Spawn");
            minion.GetComponent<AttributesController>().readyToSpawn = false;
            position = new Vector3(15.5f, 0.2f, 53.3f);
            print(string.Empty + minion.transform.position);
        }
    }

    /// <summary>
    /// Parks minions at x 5000 instead of destroying them, so attackMinions keeps its two entries.
    /// The skill lesson's kill target reads that count.
    /// </summary>
    private void RemoveAttackMinions()
    {
        foreach(GameObject obj in attackMinions)
        {
            obj.transform.position = new Vector3(5000, 0, 0);
        }
    }

    /// <summary>
    /// Only the first two minions are placed at the two skill waypoints. Every minion is then
    /// reset, set to the red side and sent Spawn with the run animation.
    /// </summary>
    private void ActivateSkillMinions()
    {
        for(int i = 0;i < 2;i++)
        {
            skillMinions[i].transform.position = lstSkillLessonSpawnPoints[i].position;
        }
        
        foreach (GameObject minion in skillMinions)
        {
            AttributesController controller = minion.GetComponent<AttributesController>();
            controller.hpCurrent = controller.hpMax;
            controller.RefreshHpMax();
            controller.DebuffAll();
            controller.rigidbody.isKinematic = false;
            controller.target.transform.position = controller.transform.position;
            controller.SetLayers("RedSide");
            minion.GetComponent<AttributesController>().readyToSpawn = false;
			minion.GetComponentInChildren<Animation>().CrossFade("run");
            minion.GetComponent<PlayMakerFSM>().Fsm.Event("Spawn");
        }
    }

    private void RemoveSkillMinions()
    {
        foreach (GameObject obj in skillMinions)
        {
            obj.transform.position = new Vector3(5000, 0, 0);
        }
    }

    /// <summary>
    /// During AttackLesson, killing as many minions as attackMinions holds (two) levels hero 0 and
    /// moves to LevelUpLesson. Because currentLesson changes first, the CastSkillLesson block below
    /// cannot count the same kill. In CastSkillLesson, reaching that count completes the lesson
    /// only if a skill was cast. Otherwise the kill count resets and CastSkillLesson runs again
    /// after 3 seconds, which only reactivates the existing minions because castSkillStarted is
    /// already true.
    /// </summary>
    private void OnKilledTutorialMinion()
    {
        if (currentLesson == TutorialLessons.AttackLesson)
        {
            attackLessonKills++;
            if (attackLessonKills >= attackMinions.Count)
            {
                ShowPopUp(Strings.TUTO_LESSON_ATTACK_COMPLETED);
                HeroAttributes01[0].IncreaseLevel();
                DisableButtons();
                currentLesson = TutorialLessons.LevelUpLesson;
                Invoke("RemoveAttackMinions", 5);
            }
        }
        if (currentLesson == TutorialLessons.CastSkillLesson)
        {
            skillLessonKills++;
            if (skillLessonKills >= attackMinions.Count)
            {
                if (usedSkill>0)
                {
                    ShowPopUp(Strings.TUTO_LESSON_CASTSKILL_COMPLETED);
                    currentLesson = TutorialLessons.TargetSkillLesson;
                    Invoke("RemoveSkillMinions",5);
                }
                else
                {
                    skillLessonKills = 0;
                    Invoke("CastSkillLesson", 3);
                    ShowPopUp(Strings.TUTO_LESSON_CASTSKILL_FAILED);
                }
            }
        }
        HidePointers();
    }
	
	/// <summary>
	/// Each spare hero that is not null is shown and given one skill point for the hero-change
	/// lesson.
	/// </summary>
	private void ActivateHeroes1()
	{
		if(TutorialHeroes01[1] != null)
		{
		    TutorialHeroes01[1].SetActive(true);
			HeroAttributes01[1].skillPoints = 1;
		}

        if (TutorialHeroes01[2] != null)
        {
			TutorialHeroes01[2].SetActive(true);
			HeroAttributes01[2].skillPoints = 1;
        }
	}

    private void ActivateEnemyHeroes()
    {
        foreach (GameObject Hero in TutorialHeroes02)
        {
            if (Hero != null)
            {
                Hero.SetActive(true);
            }
        }
    }

    private void ActivateSpawnController()
    {
        spawnController.EnableSpawn(true);
    }

    #endregion

    #region Tutorial Lessons

    /// <summary>
    /// Pans over cameraPath01[0] with the two-argument MoveCameraToTarget, which sets no return
    /// tween. Inputs stay off and the camera stays on the proxy until ObjectiveLesson's chain ends
    /// in FinishCameraAnimation.
    /// </summary>
    private void SourceLesson()
	{
		currentLesson = TutorialLessons.SourceLesson;
        ShowPopUp(Strings.TUTO_LESSON_SOURCE);
		MoveCameraToTarget(cameraPath01[0], cameraAnimationEventTimes[0]);
	}

	private void ObjectiveLesson()
	{
		// Starts at waypoint 1 because SourceLesson already showed waypoint 0.
		currentCameraPosition = 1;
		StartCameraAnimation();
		currentLesson = TutorialLessons.ObjectiveLesson;
        ShowPopUp(Strings.TUTO_LESSON_OBJECTIVE);
	}

	private void WalkingLesson()
    {
        currentLesson = TutorialLessons.WalkingLesson;
        ShowPopUp(Strings.TUTO_LESSON_WALK);
    }

    /// <summary>
    /// Creates two minions at the attack waypoints, sets each one up, and attaches a pointer arrow
    /// to it. ActivateAttackMinions runs 0.15 seconds later and moves them to fixed positions. The
    /// camera pans to the first waypoint over 1.5 seconds, stays 5 seconds and returns.
    /// </summary>
    private void AttackLesson()
    {
        currentLesson = TutorialLessons.AttackLesson;	
        for (int k = 0; k < 2; k++)
        {	
            lstTutorialAttackSpawnPoints.Add(GameObject.Find("TutorialAttackMinionWaypoint" + (k + 1).ToString()).transform);
            print(string.Empty + lstTutorialAttackSpawnPoints[k].position);
            GameObject minion = (GameObject)Instantiate(minionPrefab, lstTutorialAttackSpawnPoints[k].position, Quaternion.identity);
            print(string.Empty + minion.transform.position);
            attackMinions.Add(minion);
            minion.BroadcastMessage("FindPathManager", SendMessageOptions.DontRequireReceiver);
            minion.GetComponent<AttributesController>().SetLayers("RedSide");
            minion.SendMessage("AwakeCharacter", SendMessageOptions.DontRequireReceiver);
            PointToTarget(minion.transform);
            minion.transform.position = lstTutorialAttackSpawnPoints[k].position;
            print(string.Empty + minion.transform.position);
            ro = minion;
        }
        print(string.Empty + ro.transform.position);
        Invoke("ActivateAttackMinions", 0.15f);
		ShowPopUp(Strings.TUTO_LESSON_ATTACK);
		MoveCameraToTarget(lstTutorialAttackSpawnPoints[0],1.5f,5);
        print(string.Empty + ro.transform.position);
	}

	/// <summary>
	/// Ends when the player presses the revealed level-up button, which calls IncreaseSkillLevel.
	/// </summary>
	private void SelectSkillLesson()
	{
        currentLesson = TutorialLessons.SelectSkillLesson;
		ActivateViciousSwingButton();
		HighlightInterfaceObject(skillLevelUp);
        ShowPopUp(Strings.TUTO_LESSON_SELECTSKILL);
	}

	/// <summary>
	/// Runs again after a failed round. The popup, highlight and activation repeat, but minion
	/// creation and the camera pan happen only on the first run.
	/// </summary>
	private void CastSkillLesson()
    {
        currentLesson = TutorialLessons.CastSkillLesson;
		ShowPopUp(Strings.TUTO_LESSON_CASTSKILL);
		HighlightInterfaceObject(useSkill);
        if (!castSkillStarted)
        {
            for (int k = 0; k < 2; k++)
            {
                lstSkillLessonSpawnPoints.Add(GameObject.Find("TutorialSkillMinionWaypoint" + (k + 1).ToString()).transform);
                GameObject minion = (GameObject)Instantiate(minionPrefab, lstSkillLessonSpawnPoints[k].position, Quaternion.identity);
                skillMinions.Add(minion);
                minion.BroadcastMessage("FindPathManager", SendMessageOptions.DontRequireReceiver);
                minion.GetComponent<AttributesController>().SetLayers("RedSide");
    			minion.SendMessage("AwakeCharacter", SendMessageOptions.DontRequireReceiver);
                PointToTarget(minion.transform);
            }
			MoveCameraToTarget(lstSkillLessonSpawnPoints[0],1.5f,5);
            castSkillStarted = true;
        }
        Invoke("ActivateSkillMinions", 0.15f);
    }

    /// <summary>
    /// Both this lesson and CooldownLesson disable inputs, so skills cannot be used while the
    /// player reads. The next touch moves on through ContinueLesson.
    /// </summary>
    private void ColorLesson ()
	{
		currentLesson = TutorialLessons.ColorLesson;
		ShowPopUp(Strings.TUTO_LESSON_SKILL_COLOR);

        InputController.instance.EnableInputs = false;
    }

    private void CooldownLesson()
    {
        currentLesson = TutorialLessons.CooldownLesson;
        ShowPopUp(Strings.TUTO_LESSON_COOLDOWN);

        InputController.instance.EnableInputs = false;
    }

    /// <summary>
    /// Restores inputs and altar healing. Update moves to BaseLesson once hero 0 is back to full
    /// hp.
    /// </summary>
    private void AltarLesson ()
    {
        currentLesson = TutorialLessons.AltarLesson;
		ShowPopUp(Strings.TUTO_LESSON_ALTAR);
		HighlightInterfaceObject(changeHeroButtons[0]);

        InputController.instance.EnableInputs = true;
        pastAltarLesson = true;
        foreach (AltarRegeneration item in altar)
        {
            item.effectHP = 10;
        }
	}

    /// <summary>
    /// Opens the wall of the player's base and points the direction arrow at the out-of-base
    /// trigger.
    /// </summary>
    private void BaseLesson ()
	{
		currentLesson = TutorialLessons.BaseLesson;
        baseWall.SetActive(false);

        HidePointers();
        ShowPopUp(Strings.TUTO_LESSON_BASE);
        ShowDirection(outOfBaseTrigger);
    }

	/// <summary>
	/// Acts only once, and only during BaseLesson. It turns on minion spawning and disables inputs;
	/// the BaseLesson case of ContinueLesson turns them back on with the next touch.
	/// </summary>
	private void OutOfBase ()
	{
		if (!outOfBase && currentLesson == TutorialLessons.BaseLesson)
        {
            spawnController.EnableSpawn(true);
			ShowPopUp(Strings.TUTO_LESSON_BASE_COMPLETED);
            outOfBase = true;
            InputController.instance.EnableInputs = false;
            HideDirection();
		}
	}

	private void TowerLesson ()
	{
		currentLesson = TutorialLessons.TowerLesson;
		ShowDirection(towerWarningTrigger);
		ShowPopUp(Strings.TUTO_LESSON_TOWER);
    }

	/// <summary>
	/// Acts once during TowerLesson: it marks the first enemy tower, pans the camera to it for 1
	/// second, holds 1 second and returns.
	/// </summary>
	private void TowerWarning ()
	{
		if (!towerWarning && currentLesson == TutorialLessons.TowerLesson)
        {
			PointToTarget(firstEnemyTower);
			HideDirection();
			MoveCameraToTarget(firstEnemyTower, 1, 1);
			ShowPopUp(Strings.TUTO_LESSON_TOWER_WARN);
			towerWarning = true;
		}
	}

	/// <summary>
	/// Closes the popup on every call, but schedules ItemLesson after 4 seconds only the first
	/// time.
	/// </summary>
	public void TowerDestroyed()
	{
        ClosePopUp();
        if (!destroyedTower)
        {
			HidePointers();
			Invoke("ItemLesson", 4);
			destroyedTower = true;
		}
	}

    private void ItemLesson ()
	{
		currentLesson = TutorialLessons.ItemLesson;
        ShowPopUp(Strings.TUTO_LESSON_ITEM);
        ItemManager.instance.EnableItemUsage(true);

        HighlightInterfaceObject(itemSlot);
	}

	private void ItemWarning ()
	{
		itemWarn = true;
        ShowPopUp(Strings.TUTO_LESSON_ITEM_WARN);
	}

	/// <summary>
	/// Every item use is forwarded. During ItemLesson it also shows the warning, which sets
	/// itemWarn so the next touch can start ChangeHeroLesson.
	/// </summary>
	private void UseItem (int index)
	{	
		InputController.instance.UseItem(index);
        if (currentLesson == TutorialLessons.ItemLesson)
        {
			HideHighlights();
            ItemWarning();
		}
	}

	private void ChangeHeroLesson ()
	{
		currentLesson = TutorialLessons.ChangeHeroLesson;
        ActivateHeroes1();
        ShowPopUp(Strings.TUTO_LESSON_CHANGEHERO);
		foreach (UIButton HeroButton in changeHeroButtons)
        {
			HighlightInterfaceObject(HeroButton);
		}
    }

	/// <summary>
	/// Index 0 is forwarded in any lesson once the altar lesson has begun; any index is forwarded
	/// during the hero-change lesson and the match. The first switch in ChangeHeroLesson starts the
	/// match, and StartMatch sets currentLesson to Match, so that branch cannot run again.
	/// </summary>
	private void Switch (int index)
	{
        if ((pastAltarLesson) && (index == 0))
        {
            InputController.instance.Switch(index);
        }

        if ((currentLesson == TutorialLessons.ChangeHeroLesson) || (currentLesson == TutorialLessons.Match))
		{
			InputController.instance.Switch(index);
		}

		if (!changedHero && currentLesson == TutorialLessons.ChangeHeroLesson)
        {
			ShowPopUp(Strings.TUTO_LESSON_CHANGEHERO_COMPLETED);
			HideHighlights();
            StartMatch();
		}
	}

    /// <summary>
    /// Shows the enemy heroes and opens the enemy base wall; the last popup closes after 10
    /// seconds.
    /// </summary>
    private void StartMatch()
    {
        currentLesson = TutorialLessons.Match;
        ActivateEnemyHeroes();
        enemyBaseWall.SetActive(false);
        Invoke("ClosePopUp", 10);
    }

    #endregion

    #region End Tutorial


    /// <summary>
    /// Records the tutorial achievement and shows the completion message one second later.
    /// </summary>
    public void DestroyedNexus()
	{
		//CheckAchievement
		GameCenter.instance.CheckAchievement(new GameCenterAchievementData("lh_tutorial_completed", SaveKey.ACHIEVEMENT_TUTORIAL, 1f, 1f, Strings.ACHIEVEMENT_TUTORIAL, false));
		Debug.Log("finished tutorial");

		Invoke("CompletedTutorial", 1);
	}

    /// <summary>
    /// Restores the time scale that CompletedTutorial set to 0 before loading the menu level.
    /// </summary>
    private void EndTutorial()
	{
		Time.timeScale = 1;
		LoadingManager.instance.SetLoadingLevel(Constants.LEVEL_MENU, false, false, true);
	}

    #endregion

    #region Update

    /// <summary>
    /// Order per frame: turn the direction arrow, move the finger hint, advance on a touch, then
    /// run the current lesson's checks. The timeScale test stops touches from advancing lessons
    /// while the completion message has the game paused.
    /// </summary>
    private void Update ()
	{
        if (!bStarted)
            return;

        if (showingDirection)
        {
            directionPointer.LookAt(directionTarget);
        }

        if (pointingFinger)
        {
			// The finger hides on any new touch or when skill 1's cooldown value on hero 0 reaches
			// 1.
			if(InputController.instance.TouchStart() || HeroAttributes01[0].cooldownSkills[1] >= 1)
            {
                HidePointerFinger();
            }
            // Lerp with smoothDeltaTime closes a fraction of the gap each frame. At 0.02 seconds
            // per frame the finger covers 2 percent of the remaining distance to the chosen
            // minion.
            pointerFinger.position = Vector3.Lerp(pointerFinger.position, skillMinions[pointerFingerIndex].transform.position, Time.smoothDeltaTime);
        }

        if (InputController.instance.TouchStart() && Time.timeScale > 0)
        {
            ContinueLesson();
        }

        switch (currentLesson)
		{
            case TutorialLessons.WalkingLesson:
                // isWalking only becomes true on a new touch, and walkingCompleted blocks new
                // touches from restarting the timer after the popup.
                if (!walkingCompleted && InputController.instance.TouchStart())
                {
                    isWalking = true;
                }

                if (isWalking)
                {
                    walkingTime += Time.deltaTime;
                    if (walkingTime >= walkingLessonTime)
                    {
                        walkingCompleted = true;
                        ShowPopUp(Strings.TUTO_LESSON_WALK_COMPLETED);
                        isWalking = false;
                    }
                    if (InputController.instance.TouchEnd())
                    {
                        isWalking = false;
                    }
                }
                break;
            case TutorialLessons.CastSkillLesson:
                // A cast counts only if the touch is released while hero 0's behaviour is in Skill
                // Anticipation or Skill and the ray from the release point (up to 1000 units,
                // skillMask layers) hits the Ground layer. Any other hit clears the selection, so
                // the skill button must be pressed again.
                if (isSkillSelected)
                {
                    if (InputController.instance.TouchEnd())
                    {
                        if (HeroAttributes01[0].behavior.ActiveStateName == "Skill Anticipation" || HeroAttributes01[0].behavior.ActiveStateName == "Skill")
                        {
                            Ray ray = Camera.main.ScreenPointToRay(InputController.instance.TouchPosition());
							RaycastHit hit;
							if (Physics.Raycast(ray, out hit, 1000, InputController.instance.skillMask))
							{
                                if (hit.transform.gameObject.layer == LayerMask.NameToLayer("Ground"))
                                {
                                    isSkillSelected = false;
                                    usedSkill ++;
									HideHighlights();
                                }
                                else
                                {
                                    isSkillSelected = false;
                                }
							}
                        }
                    }
                }
                break;
            // Checked every frame, so the lesson ends on the first frame hero 0's hp reaches
            // hpMax.
            case TutorialLessons.AltarLesson:
                if (HeroAttributes01[0].hpCurrent >= HeroAttributes01[0].hpMax)
                {
					HideHighlights();
                    BaseLesson();
				}
                break;
		}
    }

	/// <summary>
	/// The width is 85 percent of screen width, doubled on screens shorter than 360 pixels. A 480
	/// by 320 screen gives 2 * 480 * 0.85 = 816. The delay is 0.5, or 10 on screens taller than 900
	/// pixels.
	/// </summary>
	public void ShowPopUp (string instruction)
	{
		float width = ((Screen.height < 360) ? (2 * Screen.width) : Screen.width) * 0.85f;
		float delay = 0.5f;
		if (Screen.height > 900)
		{
			delay = 10f;
		}
		PopUpManager.instance.WaitingPopUp(instruction, width, delay);
    }

    public void ClosePopUp()
    {
		PopUpManager.instance.DismissWaiting();
    }

    private void CompletedTutorial ()
	{
		Time.timeScale = 0;
		PopUpManager.instance.ShowMessage(Strings.TUTO_COMPLETED);
	}

    #endregion

    #region Camera

    /// <summary>
    /// Target of iTween's onupdate callback; it receives each interpolated Vector3 and moves the
    /// proxy the camera follows.
    /// </summary>
    private void UpdateCameraPosition (Vector3 newValue)
    {
        animatedCameraTarget.position = newValue;
    }

    /// <summary>
    /// Hands the camera to the proxy and tweens it to waypoint currentCameraPosition. Its
    /// oncomplete calls MoveCameraToNextPosition, which continues the chain.
    /// </summary>
    public void StartCameraAnimation ()
	{
		InputController.instance.EnableInputs = false;
		mainCamera.target = animatedCameraTarget;
		CameraZoomOut ();
        iTween.ValueTo(gameObject, iTween.Hash(FROM, animatedCameraTarget.position, TO, cameraPath01[currentCameraPosition].position,
												 DELAY, cameraAnimationEventDelays[currentCameraPosition], 
		                                         TIME, cameraAnimationEventTimes[currentCameraPosition],
		                                         ON_UPDATE, UPDATE_CAMERA_POS, ON_COMPLETE, "MoveCameraToNextPosition",
												 EASE_TYPE, cameraEasyType));
    }

    /// <summary>
    /// Advances the chain only during ObjectiveLesson. With four waypoints it visits indices 1, 2
    /// and 3. When the index reaches 4, equal to the count, it tweens back to the hero using the
    /// delay and time at index 4 and then calls FinishCameraAnimation.
    /// </summary>
    public void MoveCameraToNextPosition ()
	{
		if(currentLesson == TutorialLessons.ObjectiveLesson)
		{
			CameraZoom(cameraAnimationEventZoom[currentCameraPosition]);
			currentCameraPosition ++;
			if (currentCameraPosition < cameraPath01.Count)
			{
				iTween.ValueTo(gameObject, iTween.Hash(FROM, animatedCameraTarget.position, TO, cameraPath01[currentCameraPosition].position, DELAY, cameraAnimationEventDelays[currentCameraPosition], 
													  TIME, cameraAnimationEventTimes[currentCameraPosition], ON_UPDATE, UPDATE_CAMERA_POS, ON_COMPLETE, "MoveCameraToNextPosition", EASE_TYPE, cameraEasyType));
			}
			else 
			{
				iTween.ValueTo(gameObject, iTween.Hash(FROM, animatedCameraTarget.position, TO, InputController.instance.hero.transform.position, DELAY, cameraAnimationEventDelays[currentCameraPosition], 
													  TIME, cameraAnimationEventTimes[currentCameraPosition],
													  ON_UPDATE, UPDATE_CAMERA_POS, ON_COMPLETE, FINISH_CAMERA_ANIMATION, EASE_TYPE, cameraEasyType));
			}
		}
	}

    /// <summary>
    /// Pans the proxy from hero 0's camera target to the given transform. Then TimeToMoveBack waits
    /// movingTime plus delayToReturn, for example 1.5 + 5 = 6.5 seconds, before the return tween
    /// starts.
    /// </summary>
    public void MoveCameraToTarget(Transform target,float movingTime, float delayToReturn)
    {
        InputController.instance.EnableInputs = false;
        animatedCameraTarget.position = HeroAttributes01[0].cameraTarget.position;
        mainCamera.target = animatedCameraTarget;
        CameraZoomOut();
        iTween.ValueTo(gameObject, iTween.Hash(FROM, animatedCameraTarget.position, TO, target.position,
                                                 TIME, movingTime, ON_UPDATE, UPDATE_CAMERA_POS,
                                                 EASE_TYPE, cameraEasyType));

        StartCoroutine(TimeToMoveBack(movingTime + delayToReturn, movingTime));
    }

	/// <summary>
	/// Has no oncomplete and no return, so inputs stay disabled and the camera stays on the proxy
	/// until a later camera move ends in FinishCameraAnimation.
	/// </summary>
	public void MoveCameraToTarget(Transform target,float movingTime)
    {
        InputController.instance.EnableInputs = false;
        animatedCameraTarget.position = HeroAttributes01[0].cameraTarget.position;
        mainCamera.target = animatedCameraTarget;
        CameraZoomOut();
        iTween.ValueTo(gameObject, iTween.Hash(FROM, animatedCameraTarget.position, TO, target.position,
                                                 TIME, movingTime, ON_UPDATE, UPDATE_CAMERA_POS,
                                                 EASE_TYPE, cameraEasyType));
    }

    IEnumerator TimeToMoveBack(float delay, float movingTime)
    {
        yield return new WaitForSeconds(delay);
        MoveCameraBackToHero(movingTime);
    }

    /// <summary>
    /// Aims at the hero's transform position and ends in FinishCameraAnimation, which restores
    /// camera follow and inputs.
    /// </summary>
    private void MoveCameraBackToHero(float movingTime)
    {
        iTween.ValueTo(gameObject, iTween.Hash(FROM, animatedCameraTarget.position, TO, InputController.instance.hero.transform.position,
                                                 TIME, movingTime, ON_UPDATE, UPDATE_CAMERA_POS,
                                                 ON_COMPLETE, FINISH_CAMERA_ANIMATION,  
                                                 EASE_TYPE, cameraEasyType));
    }

    private void FinishMovingToTarget()
    {
        mainCamera.target = HeroAttributes01[0].cameraTarget;
        CameraZoomOut();
        InputController.instance.EnableInputs = true;

    }
	
	/// <summary>
	/// Also runs after every return pan, so currentCameraPosition grows each time. The
	/// WalkingLesson handoff happens only during ObjectiveLesson.
	/// </summary>
	private void FinishCameraAnimation ()
	{
		mainCamera.target = HeroAttributes01[0].cameraTarget;
        currentCameraPosition++;
		CameraZoomOut ();
		InputController.instance.EnableInputs = true;
		if(currentLesson == TutorialLessons.ObjectiveLesson)
		{
			ClosePopUp();
			WalkingLesson();
		}
	}

	/// <summary>
	/// These set InputController.currentZoom directly; the zoom-in and zoom-out values are 0 and 1.
	/// </summary>
	public void CameraZoomIn()
	{
		InputController.instance.currentZoom = 0;
	}

	public void CameraZoomOut()
	{
		InputController.instance.currentZoom = 1;
    }

    public void CameraZoom(float zoom)
    {
        InputController.instance.currentZoom = zoom;
    }

	#endregion

	#region Pointers

	/// <summary>
	/// Stores the target's position once, so Update keeps the arrow, which sits on the hero, aimed
	/// at that point even if the target moves.
	/// </summary>
	private void ShowDirection (Transform target)
	{
        showingDirection = true;
        directionPointer.gameObject.SetActive(true);
        directionTarget = target.position;
		directionPointer.parent = InputController.instance.hero.transform;
		directionPointer.localPosition = Vector3.zero;
    }

	private void HideDirection()
	{
        showingDirection = false;
        directionPointer.gameObject.SetActive(false);
        directionPointer.parent = this.transform;
		directionPointer.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Takes the next arrow in round-robin order and parents it to the target so it follows it.
    /// With three arrows, the fourth call reuses the first one and moves it away from its old
    /// target.
    /// </summary>
    public void PointToTarget(Transform target)
    {
        pointerArrows[pointerArrowIndex].position = target.position;
        pointerArrows[pointerArrowIndex].parent = target;
        pointerArrows[pointerArrowIndex].gameObject.SetActive(true);
        pointerArrowIndex++;
        if (pointerArrowIndex >= pointerArrows.Count)
        {
            pointerArrowIndex = 0;
        }
    }

    /// <summary>
    /// Picks a random skill minion (the upper bound of Random.Range is excluded for ints) and
    /// starts the finger at hero 0. It reschedules itself every 4 seconds until HidePointerFinger
    /// cancels it.
    /// </summary>
    public void PointWithFingerSkillLesson()
    {
        pointerFingerIndex = UnityEngine.Random.Range(0, skillMinions.Count);
        pointerFinger.position = TutorialHeroes01[0].transform.position;
        pointingFinger = true;
        Invoke("PointWithFingerSkillLesson", 4);
    }

    private void HidePointerFinger()
    {
        CancelInvoke("PointWithFingerSkillLesson");
        pointingFinger = false;
        // Hides the finger by moving it far below the scene rather than deactivating it.
        pointerFinger.position = new Vector3(0, -5000, 0);
    }

    /// <summary>
    /// Parents every arrow back to this object so none keeps following its old target, and
    /// deactivates them all.
    /// </summary>
    public void HidePointers ()
	{
		foreach (Transform pointer in pointerArrows)
		{
			pointer.parent = this.transform;			
            pointer.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Takes the next highlight in round-robin order, sizes it to 1.5 times the button and
	/// activates it through the Activate message.
	/// </summary>
	public void HighlightInterfaceObject (UIButton target)
	{
		interfaceHighLights[interfaceHighlightIndex].position = target.transform.position + offset;
        interfaceHighLights[interfaceHighlightIndex].GetComponent<SimpleSprite>().SetSize(target.width * 1.5f, target.height * 1.5f);
		interfaceHighLights[interfaceHighlightIndex].SendMessage("Activate");
		interfaceHighlightIndex ++;
		if(interfaceHighlightIndex >= interfaceHighLights.Count)
		{
			interfaceHighlightIndex = 0;
		}
    }

	public void HideHighlights()
	{
		foreach (Transform highlight in interfaceHighLights)
		{
			highlight.SendMessage("Deactivate");
		}
    }

	#endregion

	/// <summary>
	/// Moves on to the next lesson when the current one waits for a touch. Walking, base and item
	/// lessons also need their completion flag. Lessons not listed here advance only through events
	/// such as kills, button presses, camera callbacks or hp checks.
	/// </summary>
	private void ContinueLesson() 
	{
		switch (currentLesson)
		{
            case TutorialLessons.Welcome:
				SourceLesson();
				break;
			case TutorialLessons.SourceLesson:
				ObjectiveLesson();
				break;
			case TutorialLessons.ColorLesson:
				AltarLesson();
				break;
			case TutorialLessons.WalkingLesson:
				if (walkingCompleted)
					AttackLesson();
				break;
			case TutorialLessons.LevelUpLesson:
				SelectSkillLesson();
				break;
			case TutorialLessons.TargetSkillLesson:
				CooldownLesson();
				break;
			case TutorialLessons.CooldownLesson:
				ColorLesson();
				break;
			case TutorialLessons.BaseLesson:
				if (outOfBase)
                {
                    InputController.instance.EnableInputs = true;
                    TowerLesson();
				}
				break;
			case TutorialLessons.ItemLesson:
				if (itemWarn)
					ChangeHeroLesson();
				break;
		}
	}

	/// <summary>
	/// Clears the static reference only if this object set it, so destroying a rejected duplicate
	/// leaves the live singleton in place.
	/// </summary>
	private void OnDestroy() 
	{
		if (bInstance)
		{
			instance = null;
		}
	}

    /// <summary>
    /// Each member has an explicit value. The order of progression is decided by ContinueLesson and
    /// the event handlers, not by these numbers; for example Cooldown is followed by Color and then
    /// Altar.
    /// </summary>
    public enum TutorialLessons
    {
        Welcome = 0,
        SourceLesson = 1,
        ObjectiveLesson = 2,
        WalkingLesson = 3,
        AttackLesson = 4,
        LevelUpLesson = 5,
        SelectSkillLesson = 6,
        CastSkillLesson = 7,
        TargetSkillLesson = 8,
        CooldownLesson = 9,
        ColorLesson = 10,
        AltarLesson = 11,
        BaseLesson = 12,
        TowerLesson = 13,
        ItemLesson = 14,
        ChangeHeroLesson = 15,
        Match = 16
    }
}

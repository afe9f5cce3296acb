/*
 * Sets up and runs the lifecycle of one match scene through a single live instance. Start builds
 * the enemy team from MapInfoLoader, using fixed picks or random picks that skip names already
 * chosen. InitializeScene then loads the player's three heroes, loads the map additively, and
 * creates both teams' heroes inactive along with off-screen minions. A coroutine waits for the map
 * load before UpdateScene activates the heroes, wires their spawn points and starts the match.
 * Nexus, timer and survival events route to OnMatchOver; QuitMatch then writes profile statistics
 * and returns to the menu, while ShowMessage, HideMessage and Update fade a feedback label.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneInitializer : MonoBehaviour {
	#region Global Vars
	/// <summary>
	/// Player team. InitializeScene writes indices 0 to 2 directly, so the list must already hold
	/// at least three entries. Each entry starts as a prefab and is replaced by its scene instance;
	/// entry 0 is the player-controlled hero.
	/// </summary>
	public List<GameObject> Heroes01 = new List<GameObject>();
	/// <summary>
	/// Enemy team, filled by Start in the order of MapInfoLoader.enemyHeroes. InitializeScene pairs
	/// enemy slot i with player slot i and replaces each prefab with its instance.
	/// </summary>
	public List<GameObject> Heroes02 = new List<GameObject>();
	
    public static SceneInitializer instance;
    /// <summary>
    /// True only on the object that claimed the static instance, so OnDestroy of a rejected
    /// duplicate leaves the live instance in place.
    /// </summary>
    bool bInstance;

    //Para calculo de objetivo
    int KillingSpree;
    /// <summary>
    /// PopulateObjectives fills these objective values from aiStats at victory time, and
    /// SetSecundaryObjectivesBonus reads them right after.
    /// </summary>
    int deadRedMinions;
    int deadTowers;
    
    bool dominance;
    bool specificHero;
    bool intactNexus;
    bool intactTower;
    bool intactAllTowers;

    public PostMatch postMatch;
    public float cash = 0;

    public GameObject hudCamera;
    
    private AIStats aiStats;

    /// <summary>
    /// Each is 0 or 1 and decides which of hero slots 1 and 2 takes lane 1. With 0, slot 1 gets
    /// lane 1 and slot 2 gets lane 2; with 1 the two are swapped, so the two slots never share a
    /// lane.
    /// </summary>
    int blueLane;
    int redLane;

    /// <summary>
    /// Overwritten in InitializeScene: 12 for Map1, 8 for any other map. UpdateScene hands half of
    /// it to the spawn controller.
    /// </summary>
    public int TotalMinionsPerTeam = 12;

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so this is 1 or 2; it becomes enemy
    /// slot 0's laneWayPoint.
    /// </summary>
    int firstRedLane;

    /// <summary>
    /// Each creation in the minion loop overwrites these, so they end up holding only the last pair
    /// created.
    /// </summary>
    GameObject minionRed;
    GameObject minionBlue;

    public Texture2D[] xMap; // BLUE = index 0 | RED = index 1
    GameObject CameraBuffer;

	/// <summary>
	/// Cached in Awake and passed to aiStats.SetMatchWin when the player wins.
	/// </summary>
	int blueSideLayer;
    public bool matchOver = false;
    /// <summary>
    /// Sum of the player heroes' levels, then divided by 3 to give an average. In quick match it
    /// sets the enemy and minion levels and the victory bonus.
    /// </summary>
    public float totalHeroesLevel = 0f;
    
    public SpriteText feedbackMessagesLabel;
    /// <summary>
    /// Fade state for the feedback label; Update lowers messageAlpha while hideMessage is set,
    /// keeping messageColor's RGB.
    /// </summary>
    float messageAlpha;
    bool hideMessage;
    Color messageColor;
    
    Analytics analytics;
	
	// HEROIS IMPLEMENTADOS ATÉ AGORA:
	private string[] heroNames = {
		"01Orc",
		"02Paladin",
		"03Soultaker",
		"04SandQueen", 
		"05MindEater",
		"06Phoenix",
		"07PillBug",
		"08RedStorm",
		"09GhostEmperor",
		"10DarkElf"
	};
	
	// HEROIS "BOSS" IMPLEMENTADOS ATÉ AGORA:
	private string[] bossNames = { 
		"51ImprovedOrc",
		"52ImprovedPaladin",
		"53ImprovedSoultaker",
		"54ImprovedSandQueen",
		"55ImprovedMindEater",
		"56ImprovedPhoenix",
		"57ImprovedPillBug",
		"58ImprovedRedStorm",
		"59ImprovedEmperor",
		"60ImprovedCountess"
	};
	
	// PARA RANDOM SEM REPETIÇÃO:
	string[] tmpEnemyTeam = {
		string.Empty,
		string.Empty,
		string.Empty
	};
	/// <summary>
	/// Next free index in tmpEnemyTeam, which records the sName of each enemy already chosen so
	/// that random picks can skip it.
	/// </summary>
	int tmpEnemyTeamIndex = 0;
	int random;
	bool enemyInvalid = false;
	
	#endregion

	//-----------------------------------------------
	void Awake ()
	{
		blueSideLayer = LayerMask.NameToLayer("BlueSide");
        // The first SceneInitializer claims the singleton; any later one destroys its own
        // GameObject.
        if (instance == null)
        {
            instance = this;
            bInstance = true;
            // Outside the tutorial, the placement component is removed from the waiting pop-up
            // pivot.
            if (MapInfoLoader.primaryObjective != MapInfoLoader.PrimaryObjective.TUTORIAL && GameObject.Find("WaitingPopUp/Pivot") != null) {
                Destroy(GameObject.Find("WaitingPopUp/Pivot").GetComponent<AbstractScreenPlacement>());
            }
        }
        else
        {
            Destroy(gameObject);
        }
	}

	void Start ()
	{
		// MONTA O ENEMY HEROES:
		for (int i = 0; i < MapInfoLoader.enemyHeroes.Count; i++) {
			
			// SE NÃO FOR ALEATÓRIO, ADICIONA SELEÇÃO DO PLAYER
			if (MapInfoLoader.enemyHeroes[i].id != "random" && MapInfoLoader.enemyHeroes[i].id != "randomboss"){
				// A fixed pick is loaded from Resources/Heroes by its id. Its sName is recorded so
				// that random picks in later slots avoid it.
				GameObject hero = Resources.Load("Heroes/" + MapInfoLoader.enemyHeroes[i].id) as GameObject;
				
				tmpEnemyTeam[tmpEnemyTeamIndex] = hero.GetComponent<AttributesController>().sName;
				Heroes02.Add(hero);
			}
			
			
			// SE FOR ALEATÓRIO, ALEATORIZA UM HERÓI PARA O SPAWN
			else if (MapInfoLoader.enemyHeroes[i].id == "randomboss"){
				GameObject hero;

				// Redraws until the prefab's sName matches no name already in tmpEnemyTeam. Names
				// are compared through AttributesController.sName, not by prefab path. For
				// example, if slot 0 holds sName X, slot 1 rerolls every draw whose sName is X.
				do {
					enemyInvalid = false;
					
					// Int Random.Range excludes the upper bound, so the index runs from 0 to
					// bossNames.Length - 1.
					random = Random.Range(0, bossNames.Length);
	
					hero = Resources.Load("Heroes/" + bossNames[random]) as GameObject;
	
					for (int j = 0; j < tmpEnemyTeam.Length; j++) {
						if (tmpEnemyTeam[j] == hero.GetComponent<AttributesController>().sName) {
							enemyInvalid = true;
							break;
						}
					}
				} while (enemyInvalid);
				
				tmpEnemyTeam[tmpEnemyTeamIndex] = hero.GetComponent<AttributesController>().sName;
				
				Heroes02.Add(hero);
			}
			else if (MapInfoLoader.enemyHeroes[i].id == "random"){
				GameObject hero;
				
				do {
					enemyInvalid = false;
					
					// Same redraw rule as the boss branch, drawing from the regular hero list.
					random = Random.Range(0, heroNames.Length);
	
					hero = Resources.Load("Heroes/" + heroNames[random]) as GameObject;
	
					for (int j = 0; j < tmpEnemyTeam.Length; j++) {
						if (tmpEnemyTeam[j] == hero.GetComponent<AttributesController>().sName) {
							enemyInvalid = true;
							break;
						}
					}
				} while (enemyInvalid);
				
				tmpEnemyTeam[tmpEnemyTeamIndex] = hero.GetComponent<AttributesController>().sName;

				Heroes02.Add(hero);
			}

			// Advances once per enemy entry, so tmpEnemyTeam position i matches Heroes02 index i.
			tmpEnemyTeamIndex++;
		}
		
		if (feedbackMessagesLabel != null){
			// The label starts fully transparent until ShowMessage sets its alpha.
			feedbackMessagesLabel.SetColor(new Color(1,1,1,0));	
		}

		// Input stays off until UpdateScene turns it back on, after the map has loaded and the
		// heroes are active.
		InputController.instance.EnableInputs = false;

		InitializeScene();
	}

	public void InitializeScene ()
	{
		if (MapInfoLoader.primaryObjective == MapInfoLoader.PrimaryObjective.TUTORIAL) {
			// The tutorial uses a fixed trio. Level 1 is set on the loaded prefabs, before they
			// are instantiated below.
			Heroes01[0] = Resources.Load("Heroes/" + "01Orc", typeof(GameObject)) as GameObject;
			Heroes01[1] = Resources.Load("Heroes/" + "02Paladin", typeof(GameObject)) as GameObject;
			Heroes01[2] = Resources.Load("Heroes/" + "03Soultaker", typeof(GameObject)) as GameObject;
			
			foreach (GameObject h in Heroes01) {
				h.GetComponent<AttributesController>().levelCurrent = 1;
			}
			
			aiStats = GameObject.Find("AIStats").GetComponent<AIStats>();
		} 
		else {
			
			// Restores the saved selection indices. The switches below map indices 0 to 10 to hero
			// prefabs; any other value logs a message and leaves that slot holding whatever it
			// had.
			int hero0 = Profile.instance.RestoreInt(SaveKey.PLAYER_HERO_1);
			int hero1 = Profile.instance.RestoreInt(SaveKey.PLAYER_HERO_2);
			int hero2 = Profile.instance.RestoreInt(SaveKey.PLAYER_HERO_3);
			

			switch (hero0) {
		case 0:
				Heroes01[0] = Resources.Load("Heroes/" + "01Orc", typeof(GameObject)) as GameObject;
				break;
		case 1:
				Heroes01[0] = Resources.Load("Heroes/" + "02Paladin", typeof(GameObject)) as GameObject;
			break;
		case 2:
			Heroes01[0] = Resources.Load("Heroes/" + "03Soultaker", typeof(GameObject)) as GameObject;
			break;
		case 3:
				Heroes01[0] = Resources.Load("Heroes/" + "04SandQueen", typeof(GameObject)) as GameObject;
			break;
		case 4:
				Heroes01[0] = Resources.Load("Heroes/" + "05MindEater", typeof(GameObject)) as GameObject;
			break;
		case 5:
				Heroes01[0] = Resources.Load("Heroes/" + "06Phoenix", typeof(GameObject)) as GameObject;
			break; 
		case 6:
				Heroes01[0] = Resources.Load("Heroes/" + "07PillBug", typeof(GameObject)) as GameObject;
			break; 
		case 7:
				Heroes01[0] = Resources.Load("Heroes/" + "08RedStorm", typeof(GameObject)) as GameObject;
			break; 
		case 8:
				Heroes01[0] = Resources.Load("Heroes/" + "09GhostEmperor", typeof(GameObject)) as GameObject;
			break; 
		case 9:
				Heroes01[0] = Resources.Load("Heroes/" + "10DarkElf", typeof(GameObject)) as GameObject;
			break; 
		case 10:
				Heroes01[0] = Resources.Load("Heroes/" + "11ElectricDemon", typeof(GameObject)) as GameObject;
			break;
		default:
				Debug.Log ("ADICIONAR O PERSONAGEM NO SWITCH DE SELECAO");
			break;
			}
			
			switch (hero1) {
		case 0:
				Heroes01[1] = Resources.Load("Heroes/" + "01Orc", typeof(GameObject)) as GameObject;
				break;
		case 1:
				Heroes01[1] = Resources.Load("Heroes/" + "02Paladin", typeof(GameObject)) as GameObject;
			break;
		case 2:
				Heroes01[1] = Resources.Load("Heroes/" + "03Soultaker", typeof(GameObject)) as GameObject;
				break;
		case 3:
				Heroes01[1] = Resources.Load("Heroes/" + "04SandQueen", typeof(GameObject)) as GameObject;
			break;
		case 4:
				Heroes01[1] = Resources.Load("Heroes/" + "05MindEater", typeof(GameObject)) as GameObject;
			break;
		case 5:
				Heroes01[1] = Resources.Load("Heroes/" + "06Phoenix", typeof(GameObject)) as GameObject;
			break; 
		case 6:
				Heroes01[1] = Resources.Load("Heroes/" + "07PillBug", typeof(GameObject)) as GameObject;
			break; 
		case 7:
				Heroes01[1] = Resources.Load("Heroes/" + "08RedStorm", typeof(GameObject)) as GameObject;
			break; 
		case 8:
				Heroes01[1] = Resources.Load("Heroes/" + "09GhostEmperor", typeof(GameObject)) as GameObject;
			break; 
		case 9:
				Heroes01[1] = Resources.Load("Heroes/" + "10DarkElf", typeof(GameObject)) as GameObject;
			break; 
		case 10:
				Heroes01[1] = Resources.Load("Heroes/" + "11ElectricDemon", typeof(GameObject)) as GameObject;
			break;
		default:
				Debug.Log ("ADICIONAR O PERSONAGEM NO SWITCH DE SELECAO");
			break;
			}
			
			switch (hero2) {
		case 0:
				Heroes01[2] = Resources.Load("Heroes/" + "01Orc", typeof(GameObject)) as GameObject;
				break;
		case 1:
				Heroes01[2] = Resources.Load("Heroes/" + "02Paladin", typeof(GameObject)) as GameObject;
			break;
		case 2:
				Heroes01[2] = Resources.Load("Heroes/" + "03Soultaker", typeof(GameObject)) as GameObject;
				break;
		case 3:
				Heroes01[2] = Resources.Load("Heroes/" + "04SandQueen", typeof(GameObject)) as GameObject;
			break;
		case 4:
				Heroes01[2] = Resources.Load("Heroes/" + "05MindEater", typeof(GameObject)) as GameObject;
			break;
		case 5:
				Heroes01[2] = Resources.Load("Heroes/" + "06Phoenix", typeof(GameObject)) as GameObject;
			break; 
		case 6:
				Heroes01[2] = Resources.Load("Heroes/" + "07PillBug", typeof(GameObject)) as GameObject;
			break; 
		case 7:
				Heroes01[2] = Resources.Load("Heroes/" + "08RedStorm", typeof(GameObject)) as GameObject;
			break; 
		case 8:
				Heroes01[2] = Resources.Load("Heroes/" + "09GhostEmperor", typeof(GameObject)) as GameObject;
			break; 
		case 9:
				Heroes01[2] = Resources.Load("Heroes/" + "10DarkElf", typeof(GameObject)) as GameObject;
			break; 
		case 10:
				Heroes01[2] = Resources.Load("Heroes/" + "11ElectricDemon", typeof(GameObject)) as GameObject;
			break;
		default:
				Debug.Log ("ADICIONAR O PERSONAGEM NO SWITCH DE SELECAO");
			break;
			}
			
			
			// Stores each restored selection index on the hero's heroStats.
			Heroes01[0].GetComponent<AttributesController>().heroStats.AutoID = hero0;
			Heroes01[1].GetComponent<AttributesController>().heroStats.AutoID = hero1;
			Heroes01[2].GetComponent<AttributesController>().heroStats.AutoID = hero2;
			
			aiStats = GameObject.Find("AIStats").GetComponent<AIStats>();
		}
		
		// Minion pairs to create: 12 on Map1 and 8 on every other map.
		if (MapInfoLoader.unityMap == "Map1") {
			TotalMinionsPerTeam = 12;
		} else {
			TotalMinionsPerTeam = 8;
		}
		
		// The map is merged into this scene. Objects it contains, such as BlueSpawn1 and
		// SpawnController, are looked up in UpdateScene only after LoadingLevel sees that loading
		// has finished.
		Application.LoadLevelAdditive(MapInfoLoader.unityMap);

		// Each value is 0 or 1 (exclusive upper bound) and picks how lanes 1 and 2 split between
		// hero slots 1 and 2 on each side.
		blueLane = Random.Range(0, 2);
		redLane = Random.Range(0, 2);
		
		// Slot i of both teams is handled in the same pass, so only enemy slots below
		// Heroes01.Count are instantiated.
		for (int i = 0; i < Heroes01.Count; i++) {
			// The prefab entry is replaced by its instance at z = -80; enemies go to z = -20. Both
			// stay inactive until UpdateScene.
			Heroes01[i] = Instantiate(Heroes01[i], new Vector3(0, 0, -80), Quaternion.identity) as GameObject;

			AttributesController _attController = Heroes01[i].GetComponent<AttributesController>();
			
			_attController.SetLayers("BlueSide");
			// Blue slots are numbered 1, 2, 3; red slots get negative numbers further down.
			_attController.heroSlot = i + 1;
			
			// Minimap marker texture: xMap[0] for the blue team, xMap[1] for red.
			Heroes01[i].transform.Find("x_minimap").renderer.material.mainTexture = xMap[0];
	
			Heroes01[i].SetActive(false);
			
			// Stats load before the saved progress below is applied to them.
			_attController.LoadHeroStats();

			if (MapInfoLoader.primaryObjective != MapInfoLoader.PrimaryObjective.TUTORIAL) {
				// Verifica quanto o personagem já subiu de nível
				int levelsUp = Profile.instance.RestoreInt(_attController.sName + SaveKey.HERO_CURRENT_LEVEL);
				// Se o nível salvo é maior que o padrão, faz um ciclo aumentando o nível do heroi as vezes que são necessárias
				if (levelsUp > _attController.levelCurrent) {
					// Runs IncreaseStats once per level of difference. For example, a saved level
					// of 5 and a current level of 1 gives 4 calls.
					for (int j = levelsUp - _attController.levelCurrent, k = 0; k < j; k++) {
						_attController.IncreaseStats ();
					}
				}
				_attController.xpCurrent = Profile.instance.RestoreInt (_attController.sName + SaveKey.HERO_CURRENT_EXPERIENCE);
				// Skill points equal the level minus the sum of the four saved skill levels. For
				// example, level 5 with skill levels 2, 1, 1 and 0 leaves 1 point.
				_attController.skillPoints = _attController.levelCurrent;
				// Verifica os níveis das skills
				for (int l = 0; l < 4; l++) {
					// Each saved skill level is read twice: once to set skillLevels and once to
					// subtract from skillPoints.
					Heroes01[i].GetComponent<SkillController>().skillLevels [l] = Profile.instance.RestoreInt (_attController.sName + SaveKey.HERO_SKILL_LEVEL_PREFIX + l);
					_attController.skillPoints -= Profile.instance.RestoreInt (_attController.sName + SaveKey.HERO_SKILL_LEVEL_PREFIX + l);
				}
			}
			
			// Added after the saved levels are restored, so the average reflects profile progress;
			// in the tutorial every hero counts as level 1.
			totalHeroesLevel += _attController.levelCurrent;
			
			// LANE DE MOVIMENTAÇÃO DOS PERSONAGENS
			if (i == 1){
				if (blueLane == 0){
					_attController.LaneNumber = 1;
				} else {
					_attController.LaneNumber = 2;
				}
			}
			else if (i == 2) {
				if (blueLane == 1){
					_attController.LaneNumber = 1;
				} else {
					_attController.LaneNumber = 2;
				}
			}
			
			// Enemy slot i is processed only if Heroes02 has an entry there and it is not null.
			if (i < Heroes02.Count){
				if (Heroes02[i] != null) {
					Heroes02[i] = Instantiate(Heroes02[i], new Vector3(0, 0, -20), Quaternion.identity) as GameObject;

					_attController = Heroes02[i].GetComponent<AttributesController>();

					// Only enemy slot 0 gets a random laneWayPoint of 1 or 2.
					if (i == 0){
						firstRedLane = Random.Range(1, 3);
						_attController.laneWayPoint = firstRedLane;
					}

					// LANE DE MOVIMENTAÇÃO DOS PERSONAGENS
					if (i == 1){
						if (redLane == 0){
							_attController.LaneNumber = 1;
						} else {
							_attController.LaneNumber = 2;
						}
					}
					else if (i == 2) {
						if (redLane == 1){
							_attController.LaneNumber = 1;
						} else {
							_attController.LaneNumber = 2;
						}
					};
					
					_attController.SetLayers("RedSide");
					// Red slots are -1, -2 and -3 for i = 0, 1 and 2, so the sign separates them
					// from blue slots.
					_attController.heroSlot = - i-1;
					
					// Campaign only: the map's per-hero attribute bonuses are added, listed skills
					// are replaced by index from Resources/Skills, and the configured level is
					// set. Quick match sets levels after this loop from the player average.
					if (!MapInfoLoader.isQuickMatch) {
						_attController.hpMax += (int)MapInfoLoader.enemyHeroes[i].attributes.HP;
						_attController.damage += MapInfoLoader.enemyHeroes[i].attributes.Damage;
						_attController.armor += MapInfoLoader.enemyHeroes[i].attributes.Armor;
						_attController.movement += MapInfoLoader.enemyHeroes[i].attributes.Move;
						_attController.abilityRegeneration += MapInfoLoader.enemyHeroes[i].attributes.Ability;
						_attController.attackRange += MapInfoLoader.enemyHeroes[i].attributes.Range;
						if (MapInfoLoader.enemyHeroes [i].newSkills != null) {
							foreach (HeroConfig.SKILL_REPLACE skill in MapInfoLoader.enemyHeroes[i].newSkills) {
								_attController.skillController.skill [skill.index] = Resources.Load ("Skills/" + skill.prefabName) as GameObject;
							}
						}
						_attController.SetLevel(MapInfoLoader.enemyHeroes[i].level);
						_attController.skillPoints = _attController.levelCurrent;
					}
					// The skin index is applied in both modes.
					_attController.skinIndex = MapInfoLoader.enemyHeroes[i].skinID;
					Heroes02[i].transform.Find("x_minimap").renderer.material.mainTexture = xMap[1];

					Heroes02[i].SetActive(false);
				}
			}
		}

		// Always divides by 3. For example, levels 4, 5 and 5 give 14 / 3 ≈ 4.67.
		totalHeroesLevel /= 3;
		
		if (MapInfoLoader.isQuickMatch) {
			for (int i = 0; i < Heroes02.Count; i++) {
				// In quick match every enemy hero takes the truncated average, so 4.67 becomes
				// level 4, and gets skill points equal to that level.
				Heroes02[i].GetComponent<AttributesController>().SetLevel((int)totalHeroesLevel);
				Heroes02[i].GetComponent<AttributesController>().skillPoints = Heroes02[i].GetComponent<AttributesController>().levelCurrent;
			}
		}
		
		//Player sempre é o primeiro
		Heroes01[0].GetComponent<AttributesController>().isPlayer = true;
		
		//Victory Bonus
		if (MapInfoLoader.isQuickMatch) {
			// The bonus is truncated after multiplying. With an average of 4.67, 5 × 4.67 = 23.33
			// becomes 23, not 5 × 4 = 20.
			MapInfoLoader.victoryBonus = (int)(5*totalHeroesLevel);
		}
		
		//Minions
		GameObject redMinionTemplate = Resources.Load("Minions/" + MapInfoLoader.enemyMinionMeleeId) as GameObject;
		// Red minions use the enemy melee id and blue minions the player's melee id, both loaded
		// from Resources/Minions.
		GameObject blueMinionTemplate = Resources.Load("Minions/" + MapInfoLoader.minionMeleeId) as GameObject;

		// Creates TotalMinionsPerTeam pairs far outside the play area at (10000, -10000, 10000).
		// Levels come from the map settings in campaign and from the truncated hero average in
		// quick match.
		for (int i = 0; i < TotalMinionsPerTeam; i++){
			minionRed = Instantiate(redMinionTemplate , new Vector3(10000,-10000,10000), Quaternion.identity) as GameObject;
			minionRed.name = "MinionRed";
			
			if (!MapInfoLoader.isQuickMatch) {
				minionRed.GetComponent<AttributesController>().SetLevel(MapInfoLoader.enemyMinionLevel);	
			} else {
				minionRed.GetComponent<AttributesController>().SetLevel((int)totalHeroesLevel);
			}
			
			minionBlue = Instantiate(blueMinionTemplate , new Vector3(10000,-10000,10000), Quaternion.identity) as GameObject;
			minionBlue.name = "MinionBlue";
			
			if (!MapInfoLoader.isQuickMatch) {
				minionBlue.GetComponent<AttributesController>().SetLevel(MapInfoLoader.minionLevel);
			} else {
				minionBlue.GetComponent<AttributesController>().SetLevel((int)totalHeroesLevel);
			}
		}

		// Buttons and items are woken before the map finishes loading; ItemManager.Initialize and
		// StartMe follow in UpdateScene.
		InputController.instance.AwakeButtons();
		ItemManager.instance.AwakeMe();

		StartCoroutine(LoadingLevel());
	}

	IEnumerator LoadingLevel (){
		// Yields once per frame while Unity reports a level load in progress, then runs
		// UpdateScene.
		while (Application.isLoadingLevel)
			yield return null;

		UpdateScene();
	}
	
	void Update(){
		if (hideMessage) {
			// Moves alpha toward 0 by a fraction of 2 × smoothDeltaTime each frame. At about 60
			// fps that is roughly 3.3%, so 1 becomes about 0.967 after one frame.
			messageAlpha = Mathf.Lerp(messageAlpha, 0f, 2f*Time.smoothDeltaTime);
			feedbackMessagesLabel.SetColor(new Color(messageColor.r, messageColor.g, messageColor.b, messageAlpha));

			if (messageAlpha == 0f){
				hideMessage = false;
			}
		}
	}
	
	/// <summary>
	/// Running out of time counts as a defeat.
	/// </summary>
	public void OnTimeOver (){
		OnMatchOver(false);
	}
	
	/// <summary>
	/// Surviving counts as a victory and marks the map's main objective as done.
	/// </summary>
	public void OnSurvive (){
		OnMatchOver(true);
		Profile.instance.Save(SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_MAIN_OBJECTIVE, 1);
	}
	
	/// <summary>
	/// Receives the layer of the destroyed nexus. The tutorial hands the event to TutorialManager;
	/// otherwise the first-level flag is saved on any nexus destruction before the win or loss is
	/// decided.
	/// </summary>
	public void OnDestroyNexus (int layer) {
		if (MapInfoLoader.primaryObjective == MapInfoLoader.PrimaryObjective.TUTORIAL) {
			TutorialManager.instance.DestroyedNexus();
		} else {
			int first_time_play = Profile.instance.RestoreInt(SaveKey.GAMEFLOW_FIRST_LEVEL_COMPLETED);
			if (first_time_play < 1) {
				Debug.Log ("first time play done");
				Profile.instance.Save (SaveKey.GAMEFLOW_FIRST_LEVEL_COMPLETED, 1);
			}
			// Destroying the red nexus wins SOURCE maps. TIME_ATTACK is won only while
			// aiStats.matchTimer is above 0, and CancelInvoke stops every Invoke pending on
			// aiStats. The matchOver check stops a second ending.
			if (layer == LayerMask.NameToLayer("RedStructures") && !matchOver) {
				if (MapInfoLoader.primaryObjective == MapInfoLoader.PrimaryObjective.SOURCE) {
					OnMatchOver (true);
					Profile.instance.Save (SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_MAIN_OBJECTIVE, 1);
				} else {
					if (MapInfoLoader.primaryObjective == MapInfoLoader.PrimaryObjective.TIME_ATTACK) {
						if (aiStats.matchTimer > 0) {
							aiStats.CancelInvoke ();
							OnMatchOver (true);	//User Win
							Profile.instance.Save (SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_MAIN_OBJECTIVE, 1);
						}
					}
				}
			} else if (layer == LayerMask.NameToLayer("BlueStructures") && !matchOver) {
				// Losing the blue nexus is a defeat for SOURCE and TIME_ATTACK, and for SURVIVAL
				// while matchTimer is at least 0.
				if (MapInfoLoader.primaryObjective == MapInfoLoader.PrimaryObjective.SOURCE || MapInfoLoader.primaryObjective == MapInfoLoader.PrimaryObjective.TIME_ATTACK) {
					OnMatchOver (false);//User Lost
					return;
				}
				if (MapInfoLoader.primaryObjective == MapInfoLoader.PrimaryObjective.SURVIVAL && aiStats.matchTimer >= 0) {
					OnMatchOver (false);//User Lose
					return;
				}
			}
		}
	}

	void PopulateObjectives ()
	{
		// Snapshots aiStats results into fields, which SetSecundaryObjectivesBonus reads
		// immediately after.
		KillingSpree = aiStats.GetKillingSpreeBonus();
		deadRedMinions = aiStats.GetMatchDeadRedMinion();
		deadTowers = aiStats.GetMatchDeadRedTower();
		dominance = aiStats.GetDominance();
		specificHero = aiStats.GetSpecificHero();
		
		intactNexus = aiStats.GetIntactNexus();
		intactTower = aiStats.GetIntactTower();
		intactAllTowers = aiStats.GetAllTowersIntact();
	}

	void SetGoldBonus ()
	{
		float _gold = 0;
		float _towers = 0;

		for (int i = 0; i < deadRedMinions; i++) {
			_gold += aiStats.goldPerMinion;
		}
		
		for (int i = 0; i < deadTowers; i++) {
			_towers += aiStats.goldPerTower;
		}
	}
		
	/// <summary>
	/// Each objective type is checked against both secondary slots independently, and a met
	/// condition saves flag 1 under that map's key. Nothing here writes 0. KEEP_TOWERS and
	/// INVINCIBLE query aiStats directly rather than using the snapshot.
	/// </summary>
	void SetSecundaryObjectivesBonus (){
		if (MapInfoLoader.secondaryObjectiveOne == MapInfoLoader.SecondaryObjective.KILLING_SPREE && KillingSpree >= MapInfoLoader.killsSpreeQuantityObjective){
			Profile.instance.Save(SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_SECONDARY_OBJECTIVE_ONE, 1);
		}
		if (MapInfoLoader.secondaryObjectiveTwo == MapInfoLoader.SecondaryObjective.KILLING_SPREE && KillingSpree >= MapInfoLoader.killsSpreeQuantityObjective){
			Profile.instance.Save(SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_SECONDARY_OBJECTIVE_TWO, 1);
		}
		if (MapInfoLoader.secondaryObjectiveOne == MapInfoLoader.SecondaryObjective.DOMINANCE && dominance){
			Profile.instance.Save(SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_SECONDARY_OBJECTIVE_ONE, 1);
		}
		if (MapInfoLoader.secondaryObjectiveTwo == MapInfoLoader.SecondaryObjective.DOMINANCE && dominance){
			Profile.instance.Save(SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_SECONDARY_OBJECTIVE_TWO, 1);
		}
		if (MapInfoLoader.secondaryObjectiveOne == MapInfoLoader.SecondaryObjective.INVINCIBLE && aiStats.GetBonusInvincibility() > 0f){
			Profile.instance.Save(SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_SECONDARY_OBJECTIVE_ONE, 1);
		}
		if (MapInfoLoader.secondaryObjectiveTwo == MapInfoLoader.SecondaryObjective.INVINCIBLE && aiStats.GetBonusInvincibility() > 0f){
			Profile.instance.Save(SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_SECONDARY_OBJECTIVE_TWO, 1);
		}
		if (MapInfoLoader.secondaryObjectiveOne == MapInfoLoader.SecondaryObjective.KILL_HERO && specificHero){
			Profile.instance.Save(SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_SECONDARY_OBJECTIVE_ONE, 1);
		}
		if (MapInfoLoader.secondaryObjectiveTwo == MapInfoLoader.SecondaryObjective.KILL_HERO && specificHero){
			Profile.instance.Save(SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_SECONDARY_OBJECTIVE_TWO, 1);
		}
		if (MapInfoLoader.secondaryObjectiveOne == MapInfoLoader.SecondaryObjective.KEEP_TOWERS && aiStats.GetMatchDeadBlueTower() == 0){
			Profile.instance.Save(SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_SECONDARY_OBJECTIVE_ONE, 1);
		}
		if (MapInfoLoader.secondaryObjectiveTwo == MapInfoLoader.SecondaryObjective.KEEP_TOWERS && aiStats.GetMatchDeadBlueTower() == 0){
			Profile.instance.Save(SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_SECONDARY_OBJECTIVE_TWO, 1);
		}
		if (MapInfoLoader.secondaryObjectiveOne == MapInfoLoader.SecondaryObjective.SOURCE_NO_DAMAGE && intactNexus){
			Profile.instance.Save(SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_SECONDARY_OBJECTIVE_ONE, 1);
		}
		if (MapInfoLoader.secondaryObjectiveTwo == MapInfoLoader.SecondaryObjective.SOURCE_NO_DAMAGE && intactNexus){
			Profile.instance.Save(SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_SECONDARY_OBJECTIVE_TWO, 1);
		}
		if (MapInfoLoader.secondaryObjectiveOne == MapInfoLoader.SecondaryObjective.ONE_TOWER_NO_DAMAGE && intactTower){
			Profile.instance.Save(SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_SECONDARY_OBJECTIVE_ONE, 1);
		}
		if (MapInfoLoader.secondaryObjectiveTwo == MapInfoLoader.SecondaryObjective.ONE_TOWER_NO_DAMAGE && intactTower){
			Profile.instance.Save(SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_SECONDARY_OBJECTIVE_TWO, 1);
		}
		if (MapInfoLoader.secondaryObjectiveOne == MapInfoLoader.SecondaryObjective.ALL_TOWERS_NO_DAMAGE && intactAllTowers){
			Profile.instance.Save(SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_SECONDARY_OBJECTIVE_ONE, 1);
		}
		if (MapInfoLoader.secondaryObjectiveTwo == MapInfoLoader.SecondaryObjective.ALL_TOWERS_NO_DAMAGE && intactAllTowers){
			Profile.instance.Save(SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_SECONDARY_OBJECTIVE_TWO, 1);
		}
	}
	
	
	public void OnMatchOver (bool Victorious){
		
		// Set first so that OnDestroyNexus ignores any nexus destroyed after the match ends.
		matchOver = true;

		if (Victorious) {
			// Order matters: PopulateObjectives must run before SetSecundaryObjectivesBonus, which
			// reads the fields it fills. A defeat skips straight to the post-match screen.
			PopulateObjectives();
			SetGoldBonus();
			aiStats.SetMatchWin(blueSideLayer);
			SetSecundaryObjectivesBonus();
			postMatch.ShowPostMatch(Heroes01, Victorious);
		} 
		else {
			postMatch.ShowPostMatch(Heroes01, Victorious);
		}
	}
	
	private void UpdateScene (){
		// Activates each hero before AwakeCharacter and points every PlayMakerFSM's SpawnPoint
		// variable to the map object for that slot. For example, slot 0 uses BlueSpawn1 and
		// RedSpawn1.
		HealthBar.deactiveBar = false;

		for (int i = 0; i < Heroes01.Count; i++) {
			
			Heroes01[i].SetActive(true);
			
			foreach (PlayMakerFSM _behavior in Heroes01[i].GetComponentsInChildren<PlayMakerFSM>()) {
				_behavior.Fsm.GetFsmGameObject("SpawnPoint").Value = GameObject.Find("BlueSpawn" + (i+1));
			}
			
			Heroes01[i].GetComponent<AttributesController>().AwakeCharacter();
			
			if (Heroes02.Count > i){	
					
				if (Heroes02[i] != null) {
					
					Heroes02[i].SetActive(true);
					
					foreach (PlayMakerFSM _behavior in Heroes02[i].GetComponentsInChildren<PlayMakerFSM>()){
						_behavior.Fsm.GetFsmGameObject("SpawnPoint").Value = GameObject.Find("RedSpawn" + (i+1));
					}

					Heroes02[i].GetComponent<AttributesController>().AwakeCharacter();
				}
				
			}
			
		}
		
		SpawnMinion _spawnController = GameObject.Find("SpawnController").GetComponent<SpawnMinion>();
		// Int division already floors: 12 gives 6 and 8 gives 4.
		_spawnController.maxMinions = Mathf.FloorToInt(TotalMinionsPerTeam / 2);

		// FindObjectsOfType returns only active objects, so this reaches the heroes just activated
		// and the minions created active. Every one is sent FindPathManager, then AwakeCharacter.
		AttributesController[] _attController = FindObjectsOfType(typeof(AttributesController)) as AttributesController[];
		
		for (int i = 0; i < _attController.Length; i++) {
			_attController[i].BroadcastMessage("FindPathManager", SendMessageOptions.DontRequireReceiver);
            _attController[i].BroadcastMessage("AwakeCharacter", SendMessageOptions.DontRequireReceiver);
		}

        ItemManager.instance.Initialize();

		// Input comes back only after heroes, paths and items are ready.
		InputController.instance.EnableInputs = true;

		// The tutorial removes the store button and moves the waiting pop-up to the top without a
		// black screen. Any other mode starts the items and destroys the TutorialManager object.
		if (MapInfoLoader.primaryObjective == MapInfoLoader.PrimaryObjective.TUTORIAL) { 
            ItemManager.instance.SetTutorial(true);
            if (GameObject.Find("BtnStore") != null) Destroy(GameObject.Find("BtnStore"));
            if (GameObject.Find("WaitingPopUp") != null) {
                PopUpFrame _waiting = GameObject.Find("WaitingPopUp").GetComponent<PopUpFrame>();
                _waiting.anchor = PopUpFrame.PopUpAnchor.UPPER_CENTER;
                _waiting.useBlackScreen = false;
            }
			TutorialManager.instance.AwakeTutorial();
		} else {
            ItemManager.instance.StartMe();
			Destroy(TutorialManager.instance.gameObject);
		}

		aiStats.OnStartMatch ();

        // The loading screen is dismissed and music started after a one-second delay.
        Invoke("DismissLoading", 1f);
	}

    private void DismissLoading() {
        LoadingManager.instance.DismissLoading();
        AudioManager.instance.PlayMusic();
    }

	public void AddToHeroes01 (GameObject hero){
		Heroes01.Add(hero);
	}

	public void AddToHeroes02 (GameObject hero){
		Heroes02.Add(hero);
	}

	/// <summary>
	/// Empties both teams. InitializeScene indexes Heroes01[0] to [2] directly, so the player list
	/// must be refilled before it runs again.
	/// </summary>
	public void ClearSelections (){
		Heroes01.Clear();
		Heroes02.Clear();
	}
	
	/// <summary>
	/// Destroying this object triggers OnDestroy, which clears the static instance.
	/// </summary>
	public void CleanScene (){
		Destroy(InputController.instance.gameObject);
		Destroy(hudCamera);
		Destroy(gameObject);
	}
    public void QuitMatch() 
        {
        // Reads the previous best time. A win saves the current time when there is no earlier
        // record (0 or less) or it is faster. For example, a previous 300 against a current 250
        // saves 250.
        lastTimeSaved = Profile.instance.RestoreFloat (SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_BEST_TIME);
        if (aiStats.GetMatchWin ()) {
            Profile.instance.Save (SaveKey.WINS, 1, false);
            if (lastTimeSaved <= 0 || lastTimeSaved > aiStats.GetMatchTime ()) {
                Profile.instance.Save (SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_BEST_TIME, aiStats.GetMatchTime ());
            }
        } else {
            Profile.instance.Save (SaveKey.DEFEATS, 1, false);
        }
        Profile.instance.Save (SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_MATCHS_PLAYED, 1, false);
        Profile.instance.Save (SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_GAMEMODE, MapInfoLoader.isQuickMatch ? "quickmatch" : "campaign");
        
        Profile.instance.Save (SaveKey.TOTAL_DESTROYED_HEROES, aiStats.GetMatchDeadRedHero (), false);
        Profile.instance.Save (SaveKey.TOTAL_DESTROYED_MINIONS, aiStats.GetGlobalDeadRedMinion (), false);
        Profile.instance.Save (SaveKey.TOTAL_DESTROYED_TOWERS, aiStats.GetMatchDeadRedTower (), false);

        // Game-flow flags and leaderboards are skipped in the tutorial.
        if (MapInfoLoader.primaryObjective != MapInfoLoader.PrimaryObjective.TUTORIAL) {
            if (MapInfoLoader.isQuickMatch) {
                Profile.instance.Save(SaveKey.GAMEFLOW_FROM_QUICKMATCH, 1);
            } else {
                Profile.instance.Save(SaveKey.GAMEFLOW_FROM_CAMPAIGN, 1);
            }
            postMatch.SendLeaderboards();
        }

		AudioManager.instance.StopMusic();
        // Music is stopped and the listener muted before the menu level loads.
        AudioListener.volume = 0;

        LoadingManager.instance.SetLoadingLevel(Constants.LEVEL_MENU, false, true, true);
    }
	
	void OnDestroy ()
	{
		if (bInstance) {
            instance = null;
        }		
	}

	/// <summary>
	/// Holds the previous best time that QuitMatch compares against.
	/// </summary>
	float lastTimeSaved = 0;

	//-----------------------------------------------
	/*  Método responsável por configurar mensagens a serem exibidas
     */
	//-----------------------------------------------
	public void ShowMessage (string Message){
		// Clearing the flag halts any fade in progress; the text is uppercased and a fade is
		// scheduled after 3 seconds.
		hideMessage = false;

		messageColor = Color.white;

		feedbackMessagesLabel.SetColor(messageColor);
		messageAlpha = 1f;
		feedbackMessagesLabel.Text = Message.ToUpper();
		Invoke("HideMessage", 3);
	}
	public void ShowMessage (string Message, Color MessageColor){
		// Same as the white version, except that the fade keeps this color's RGB.
		hideMessage = false;

		messageColor = MessageColor;

		feedbackMessagesLabel.SetColor(messageColor);
		messageAlpha = 1f;
		feedbackMessagesLabel.Text = Message.ToUpper();
		Invoke("HideMessage", 3);
	}

	public void HideMessage (){

		// Starts the gradual fade driven by Update.
		hideMessage = true;

	}
	public void HideMessage (bool HideImmediatly){
		if (!HideImmediatly){
			hideMessage = true;
		} else {
			// With alpha at 0, Lerp leaves it at 0, so Update clears hideMessage on its next
			// frame.
			hideMessage = true;
			messageAlpha = 0;
			feedbackMessagesLabel.Text = string.Empty;
		}

	}
}

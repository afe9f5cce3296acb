/*
 * Tracks match statistics and timed match rules for two sides, told apart by the RedSide, BlueSide
 * and structure layers; red towers, nexus and heroes take MapInfoLoader's enemy levels.
 * OnStartMatch schedules SetLevels, which collects the towers and nexuses and sets their starting
 * levels. It also starts a once-a-second SubTimer that counts down or up and ends timed matches.
 * Update raises red levels on periodic timers. Each SetDead* call counts a kill, grants experience
 * through SetBonus, checks achievements and moves the object to the Morto layer; the Get* methods
 * read the totals back for objectives and rewards.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIStats : MonoBehaviour {
	
	public AttributesController[] redHeros;
	public AttributesController[] blueHeros;
	
	public List<AttributesController> redTowers;
	public List<AttributesController> blueTowers;
	
	public AttributesController redNexus;
	public AttributesController blueNexus;
	
	public List<AttributesController> redMinionsInLaneA;
	public List<AttributesController> redMinionsInLaneB;
	public List<AttributesController> blueMinionsInLaneA;
	public List<AttributesController> blueMinionsInLaneB;
	
	/// <summary>
	/// Layer numbers resolved by name in Start; before Start runs they are all 0, so layer
	/// comparisons made earlier would not tell the sides apart.
	/// </summary>
	int redSideLayer;
	int blueSideLayer;
	int mortoLayer;
	int redStructuresLayer;
	int blueStructuresLayer;
	
	/// <summary>
	/// Scratch value reused by GetMaxMinonWaypoint on every call.
	/// </summary>
	int maxValue;	
	
	public float xpPerMinion;
	public float goldPerMinion;

	public float xpPerTower;
	public float goldPerTower;

	public float xpPerHero;
	public float goldPerHero;
	
	public float premiumBonusXp;
	
	public float goldDominance;
	public float goldInvincibility;	
	public float goldKillingSpree;
	public float goldSpeedrun;
	
	/// <summary>
	/// Counts killed red heroes whose sName equals MapInfoLoader.enemyHeroNameObjective;
	/// GetSpecificHero compares it with the required quantity.
	/// </summary>
	int totalSpecificHeroKills;
	
	public int crystalBonus;
	
	SpriteText timerLabel;
	
	/// <summary>
	/// tmpBlueKillingSpree counts red heroes killed since the last blue hero death;
	/// blueKillingSpree keeps the longest such run seen.
	/// </summary>
	int tmpBlueKillingSpree;
	int blueKillingSpree;
	
	int globalDeadRedMinion;	
	int globalDeadRedHero;
	int globalDeadRedTower;
	
	/// <summary>
	/// Overwritten from the Profile store on each counted kill, so these hold the saved totals
	/// rather than this session's count (the tower one is also incremented first).
	/// </summary>
	int achievementDeadRedMinion;	
	int achievementDeadRedHero;
	int achievementDeadRedTower;
	
	int matchDeadRedMinion;	
	int matchDeadRedHero;
	int matchDeadBlueHero;
	int matchDeadRedTower;
	int matchDeadBlueTower;
	
	int globalMatchWins;
	int achievementMatchWins;
	bool winThisMatch;
	
	/// <summary>
	/// Indexed by skill number minus one, so only skills 1 to 4 fit.
	/// </summary>
	int[] globalSkillCast = new int[4];
	int[] achievementSkillCast = new int[4];
	int[] matchSkillCast = new int[4];
	
	float timeMatch;
	public float timeToBonus;
	
	int random;
	
	/// <summary>
	/// Step that SubTimer adds each second: -1 counts matchTimer down, +1 counts it up.
	/// </summary>
	int timeCount = -1;
	public int matchTimer = 0;
	
	/// <summary>
	/// Accumulators for Update's red level-up timers; each is reset to 0 when its timer fires.
	/// </summary>
	float redSourceLevelUpTime;
	float redTowerLevelUpTime;
	float redMinionLevelUpTime;
	float redHeroesLevelUpTime;
	
	public BtnStoreGlowEffect glowEffect;
	
	bool bOutOfAttackWarn = false;
	
	Analytics analytics;
	AttributesController tempAttr;
	
	void Update(){
		if(!SceneInitializer.instance.matchOver){
			if(InputController.instance != null && InputController.instance.heroInfo != null){
				if(InputController.instance.heroInfo.gameObject.layer == mortoLayer){
					// The store glow pulses every 4 seconds while the player's hero is on the
					// Morto layer and every 60 seconds otherwise; the inequality checks avoid
					// rewriting an unchanged value each frame.
					if(glowEffect.gapTime != 4.0f) glowEffect.gapTime = 4.0f;
				}else if(glowEffect.gapTime != 60.0f){
					glowEffect.gapTime = 60.0f;
				}
			}
			// Match time advances only until matchOver is set, and feeds the win analytics and the
			// blitzkrieg check.
			timeMatch += Time.deltaTime;
			
			// A period of 0 turns this level-up off. Resetting to 0 drops any overshoot: with a 30
			// s period and a frame that ends at 30.02 s, the next count starts from 0, not 0.02.
			if ( MapInfoLoader.enemyLevelUpTimeSource != 0 ) {
				
				redSourceLevelUpTime += Time.deltaTime;
				
				if ( redSourceLevelUpTime >= MapInfoLoader.enemyLevelUpTimeSource ) {
					redNexus.IncreaseLevel();
					redSourceLevelUpTime = 0;
				}
				
			}
			
			if ( MapInfoLoader.enemyLevelUpTimeTower != 0 ) {
				
				redTowerLevelUpTime += Time.deltaTime;
				
				if ( redTowerLevelUpTime >= MapInfoLoader.enemyLevelUpTimeTower ) {
					foreach( AttributesController at in redTowers ) {
						at.IncreaseLevel();
					}
					redTowerLevelUpTime = 0;
				}
				
			}
			
			if ( MapInfoLoader.enemyLevelUpTimeMinion != 0 ) {
				
				redMinionLevelUpTime += Time.deltaTime;
				
				if ( redMinionLevelUpTime >= MapInfoLoader.enemyLevelUpTimeMinion ) {
					foreach( AttributesController at in redMinionsInLaneA ) {
						at.IncreaseLevel();
					}
					foreach( AttributesController at in redMinionsInLaneB ) {
						at.IncreaseLevel();
					}
					redMinionLevelUpTime = 0;
				}
				
			}
			
			if ( MapInfoLoader.enemyLevelUpTimeHeroes != 0 ) {
				
				redHeroesLevelUpTime += Time.deltaTime;
				
				if ( redHeroesLevelUpTime >= MapInfoLoader.enemyLevelUpTimeHeroes ) {
					// Destroyed heroes may leave null entries in Heroes02, so they are skipped.
					foreach( GameObject go in SceneInitializer.instance.Heroes02 ) {
						if ( go != null ) {
							go.GetComponent<AttributesController>().IncreaseLevel();
						}
					}
					redHeroesLevelUpTime = 0;
				}
				
			}
		}
	}
	
	public float GetMatchTime(){
		return timeMatch;
	}
	
	public float GetTimeToBonus(){
		return timeToBonus;
	}
	
	/// <summary>
	/// Runs once a second through InvokeRepeating; adds timeCount, ends timed matches at zero, and
	/// redraws the label.
	/// </summary>
	void SubTimer() {
		matchTimer += timeCount;
		
		if ( MapInfoLoader.primaryObjective == MapInfoLoader.PrimaryObjective.TIME_ATTACK ) {
			if ( matchTimer <= 0 && !SceneInitializer.instance.matchOver ) {
				// CancelInvoke stops every pending Invoke on this component, including this
				// repeating call, so the end-of-match handler fires once.
				CancelInvoke();						
				SceneInitializer.instance.OnTimeOver();
			}else if( !bOutOfAttackWarn && matchTimer <= 30 ) {
				bOutOfAttackWarn = true;
				SceneInitializer.instance.ShowMessage( Strings.EVENT_FEEDBACK_TIME_RUNNING_OUT );
			}
		}else if ( MapInfoLoader.primaryObjective == MapInfoLoader.PrimaryObjective.SURVIVAL ) {
			if ( matchTimer <= 0 && !SceneInitializer.instance.matchOver ) {
				CancelInvoke();						
				SceneInitializer.instance.OnSurvive();
			}else if( !bOutOfAttackWarn && matchTimer <= 30 ) {
				bOutOfAttackWarn = true;
				SceneInitializer.instance.ShowMessage( Strings.EVENT_FEEDBACK_TIME_RUNNING_OUT );
			}
		}
		
		System.TimeSpan t = System.TimeSpan.FromSeconds(matchTimer);
		
		// Only arguments 1 and 2, minutes and seconds, are printed, so hours are dropped: 3725 s
		// is 1 h 2 min 5 s and shows as "02:05".
		string answer = string.Format("{1:D2}:{2:D2}", 
		                              t.Hours, 
		                              t.Minutes, 
		                              t.Seconds, 
		                              t.Milliseconds);
		
		timerLabel.Text = "@" + answer;			
	}
	
	/// <summary>
	/// Collects the towers and nexuses under the "NEXUS E TORRES" object by exact child names and
	/// sets their starting levels. A quick match uses totalHeroesLevel truncated to int in place of
	/// the map's levels. Lists are appended to, so a second call would add each tower again.
	/// </summary>
	public void SetLevels(){
	
		GameObject nexusTowers = GameObject.Find("NEXUS E TORRES");
		
		foreach(AttributesController at in nexusTowers.GetComponentsInChildren<AttributesController>()){
			if(at.gameObject.name == "BlueTower") {
				
				if ( !MapInfoLoader.isQuickMatch ) {
					at.SetLevel(MapInfoLoader.towerLevel);
				}else{
					at.SetLevel((int)(SceneInitializer.instance.totalHeroesLevel));
				}
				
				blueTowers.Add(at);
			}
			if(at.gameObject.name == "RedTower") {
				
				if ( !MapInfoLoader.isQuickMatch ) {
					at.SetLevel(MapInfoLoader.enemyTowerLevel);
				}else{
					at.SetLevel((int)(SceneInitializer.instance.totalHeroesLevel));
				}
				
				redTowers.Add(at);
			}
			if(at.gameObject.name == "NexusRed"){
				
				if ( !MapInfoLoader.isQuickMatch ) {
					at.SetLevel(MapInfoLoader.enemySourceLevel);
				}else{
					at.SetLevel((int)(SceneInitializer.instance.totalHeroesLevel));
				}

				redNexus = at;
			}	
			if(at.gameObject.name == "NexusBlue"){
				
				if ( !MapInfoLoader.isQuickMatch ) {
					at.SetLevel(MapInfoLoader.sourceLevel);
				}else{
					at.SetLevel((int)(SceneInitializer.instance.totalHeroesLevel));
				}
				
				blueNexus = at;
			}		
		}
		
		// In a quick match the red heroes are levelled too; unlike Update, this loop has no null
		// check.
		if ( MapInfoLoader.isQuickMatch ) {
			foreach(GameObject go in SceneInitializer.instance.Heroes02){
				go.GetComponent<AttributesController>().SetLevel((int)(SceneInitializer.instance.totalHeroesLevel));
			}
		}
	}
	
	/// <summary>
	/// SetLevels runs 0.1 s later, so redTowers, blueTowers and the nexus fields stay unfilled
	/// until then. Time attack and survival count down from MapInfoLoader.matchTime, other modes
	/// count up from 0, and the tutorial starts no timer.
	/// </summary>
	public void OnStartMatch(){
		Invoke("SetLevels", 0.1f );
		
		if(MapInfoLoader.primaryObjective == MapInfoLoader.PrimaryObjective.TIME_ATTACK || MapInfoLoader.primaryObjective == MapInfoLoader.PrimaryObjective.SURVIVAL){
			matchTimer = MapInfoLoader.matchTime;
			timeCount = -1;
			InvokeRepeating("SubTimer", 0f, 1.0f);
		}else if(MapInfoLoader.primaryObjective != MapInfoLoader.PrimaryObjective.TUTORIAL){
			matchTimer = 0;
			timeCount = 1;
			InvokeRepeating("SubTimer", 0f, 1.0f);
		}
	}
	
	/// <summary>
	/// Analytics is optional; every later use checks it for null.
	/// </summary>
	void Start () {
		if(GameObject.Find("Analytics") != null){
			analytics = GameObject.Find("Analytics").GetComponent<Analytics>();
		}
		
		timerLabel = GetComponentInChildren<SpriteText>();
		
		mortoLayer = LayerMask.NameToLayer("Morto");
		redSideLayer = LayerMask.NameToLayer("RedSide");
		blueSideLayer = LayerMask.NameToLayer("BlueSide");
		redStructuresLayer = LayerMask.NameToLayer("RedStructures");
		blueStructuresLayer = LayerMask.NameToLayer("BlueStructures");
	}
	
	/// <summary>
	/// Only a blue-side win is counted. The analytics value is whole two-minute blocks: 250 s of
	/// match time sends "2".
	/// </summary>
	public void SetMatchWin(int layer){
		if(layer == blueSideLayer){
			
			if(analytics != null){
				analytics.ClearData();
				analytics.AddData(MapInfoLoader.id.ToString(), Mathf.FloorToInt(timeMatch/120f).ToString());
				analytics.SendData(SaveKey.FLURRY_TIME);
			}
			
			globalMatchWins++;
			achievementMatchWins++;
			winThisMatch = true;
		}
	}
	
	/// <summary>
	/// skill is 1-based; values outside 1 to 4 throw an index exception.
	/// </summary>
	public void SetSkillCast(int skill){
		globalSkillCast[skill-1]++;
		achievementSkillCast[skill-1]++;
		matchSkillCast[skill-1]++;
	} 
	
	/// <summary>
	/// Grants experience to every hero on the side opposite the dead unit, scaled by their level
	/// ratio, and levels a hero up once when its XP reaches the threshold.
	/// </summary>
	public void SetBonus(GameObject go, float xpBonus, float goldBonus){
		
		List<GameObject> heroes = new List<GameObject>();
		
		// Dead red units reward Heroes01 and dead blue units reward Heroes02; any other layer
		// leaves the list empty and the loop does nothing.
		if(go.layer == redSideLayer || go.layer == redStructuresLayer){
			heroes = SceneInitializer.instance.Heroes01;
		}else if(go.layer == blueSideLayer || go.layer == blueStructuresLayer){
			heroes = SceneInitializer.instance.Heroes02;
		}
		
		if(Constants.VERSION == Constants.VERSIONS.PREMIUM){
			xpBonus *= premiumBonusXp;
		}
		
		for(int i = 0; i < heroes.Count; i++){
			AttributesController at = heroes[i].GetComponent<AttributesController>();
			AttributesController at2 = go.GetComponent<AttributesController>();
			
			float xpInverseScaling = xpBonus;
			
			// The ratio of hero level to victim level is rounded to two decimals. A level 8 hero
			// killing a level 2 unit gets scale 4.00, so XP is multiplied by 1/√4 = 0.5; a level 2
			// hero killing a level 3 unit gets 0.67, so XP is multiplied by about 1.22.
			float scale = at.levelCurrent;
			
			scale /= at2.levelCurrent;
			scale *= 100;
			scale = Mathf.Round(scale);
			scale /= 100;
			
			// Quick match scaling
			if(!MapInfoLoader.isQuickMatch){
				xpInverseScaling *= (1f / Mathf.Sqrt(scale));
			}else{
				// Quick matches grant no XP here, but the level-up check below still runs.
				xpInverseScaling = 0;
			}
			
			if(xpInverseScaling > 0){
				if(at.isPlayer){
					
					// Player heroes get their XP multiplied by level/5 + 1; at level 10 that is 3.
					float boostScale = (at.levelCurrent / 5) + 1;
					at.SetCurrentXP(boostScale*xpInverseScaling);
					at.RefreshXPLabel();
					
				} else {
					at.SetCurrentXP(xpInverseScaling);
				}
				
				
				// Saved only for heroes with a positive heroSlot and outside the tutorial.
				if(at.heroSlot > 0 && MapInfoLoader.primaryObjective != MapInfoLoader.PrimaryObjective.TUTORIAL){
					Profile.instance.Save(at.sName + SaveKey.HERO_CURRENT_EXPERIENCE, (int)at.xpCurrent, true );
				}
			}
			
			// An if rather than a loop, so at most one level is gained per call even if XP covers
			// more.
			if(at.xpCurrent >= at.xpNextLevel){
				at.SetCurrentXP(-at.xpNextLevel);
				
				if(at.myLayer == blueSideLayer){
					if(analytics != null){
						analytics.ClearData();
						analytics.AddData(at.sName, (at.levelCurrent+1).ToString());
						analytics.SendData(SaveKey.FLURRY_LEVEL_UP);	
					}
	
				}
				
				at.IncreaseLevel();
				// Heroes not on the blue layer spend skill points automatically: skill 3 first if
				// it can level, otherwise a random skill 0 to 2, since Random.Range excludes its
				// int maximum; a random pick that cannot level is skipped, not retried.
				if(at.myLayer != blueSideLayer && at.skillPoints > 0 ) {
					for(int j = 0; j < at.skillPoints; j++){
						SkillController skillController = at.GetComponent<SkillController>();
						if(skillController.CheckLevelUp(3)){
							skillController.LevelUpSkill(3);
						}else{
							random = Random.Range(0,3);
							
							if(skillController.CheckLevelUp(random)){
								skillController.LevelUpSkill(random);
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Counts a dead minion and rewards the opposing side; only red minion deaths count toward
	/// stats and achievements.
	/// </summary>
	public void SetDeadMinion(GameObject go){
		if(go.layer == redSideLayer){
			globalDeadRedMinion++;
			matchDeadRedMinion++;
			SetBonus(go, xpPerMinion, goldPerMinion);
			
			if ( MapInfoLoader.primaryObjective != MapInfoLoader.PrimaryObjective.TUTORIAL ) {
				Profile.instance.Save( SaveKey.ACHIEVEMENT_MINIONS_QUANTITY, 1, false );
				// The stored total, read back after the save, drives the four checks with
				// thresholds 20, 300, 2000 and 10000.
				achievementDeadRedMinion = Profile.instance.RestoreInt( SaveKey.ACHIEVEMENT_MINIONS_QUANTITY );
				
				GameCenter.instance.CheckAchievement( new GameCenterAchievementData( "lh_minions_1", SaveKey.ACHIEVEMENT_MINIONS_1, 	achievementDeadRedMinion, 20f, 		Strings.ACHIEVEMENT_MINIONS_1, true ) );
				GameCenter.instance.CheckAchievement( new GameCenterAchievementData( "lh_minions_2", SaveKey.ACHIEVEMENT_MINIONS_2, 	achievementDeadRedMinion, 300f, 		Strings.ACHIEVEMENT_MINIONS_2, true ) );
				GameCenter.instance.CheckAchievement( new GameCenterAchievementData( "lh_minions_3", SaveKey.ACHIEVEMENT_MINIONS_3, 	achievementDeadRedMinion, 2000f, 	Strings.ACHIEVEMENT_MINIONS_3, true ) );
				GameCenter.instance.CheckAchievement( new GameCenterAchievementData( "lh_minions_4", SaveKey.ACHIEVEMENT_MINIONS_4, 	achievementDeadRedMinion, 10000f, 	Strings.ACHIEVEMENT_MINIONS_4, true ) );
			}
			
		}else if(go.layer == blueSideLayer){
			SetBonus(go, xpPerMinion, goldPerMinion);
		}
		
		// Moving the object to Morto means a repeated call matches neither side branch, so the
		// kill is not counted or rewarded twice.
		if(go.layer != mortoLayer){
			go.layer = mortoLayer;
		}
	}
	
	/// <summary>
	/// Counts a dead hero; red deaths extend the blue killing spree, and blue deaths close it.
	/// </summary>
	public void SetDeadHero(GameObject go){
		tempAttr = go.GetComponent<AttributesController>();
		if(go.layer == redSideLayer){
			globalDeadRedHero++;
			matchDeadRedHero++;
			tmpBlueKillingSpree++;
			SetBonus(go, xpPerHero, goldPerHero);
			
			if ( MapInfoLoader.primaryObjective != MapInfoLoader.PrimaryObjective.TUTORIAL ) {
				Profile.instance.Save( SaveKey.ACHIEVEMENT_HEROES_QUANTITY, 1, false );
				achievementDeadRedHero = Profile.instance.RestoreInt( SaveKey.ACHIEVEMENT_HEROES_QUANTITY );
				
				GameCenter.instance.CheckAchievement( new GameCenterAchievementData( "lh_heroes_1", SaveKey.ACHIEVEMENT_HEROES_1, 	achievementDeadRedHero, 1f, 	Strings.ACHIEVEMENT_HEROES_1, true  ) );
				GameCenter.instance.CheckAchievement( new GameCenterAchievementData( "lh_heroes_2", SaveKey.ACHIEVEMENT_HEROES_2, 	achievementDeadRedHero, 8f,	Strings.ACHIEVEMENT_HEROES_2, true  ) );
				GameCenter.instance.CheckAchievement( new GameCenterAchievementData( "lh_heroes_3", SaveKey.ACHIEVEMENT_HEROES_3, 	achievementDeadRedHero, 42f, 	Strings.ACHIEVEMENT_HEROES_3, true  ) );
				GameCenter.instance.CheckAchievement( new GameCenterAchievementData( "lh_heroes_4", SaveKey.ACHIEVEMENT_HEROES_4, 	achievementDeadRedHero, 300f, 	Strings.ACHIEVEMENT_HEROES_4, true  ) );
			}
			
			if(tempAttr.sName == MapInfoLoader.enemyHeroNameObjective){
				totalSpecificHeroKills++;
			}
		} else if(go.layer == blueSideLayer){
			matchDeadBlueHero++;
			SetBonus(go, xpPerHero, goldPerHero);
			// Example: three red kills and then a blue death set blueKillingSpree to 3 and restart
			// the run from 0.
			if(tmpBlueKillingSpree > blueKillingSpree){
				blueKillingSpree = tmpBlueKillingSpree;
			}
			tmpBlueKillingSpree = 0;
		}
		
		if(go.layer != mortoLayer){
			go.layer = mortoLayer;
		}
	}
	
	/// <summary>
	/// Counts a dead tower by structure layer; red towers also feed achievements.
	/// </summary>
	public void SetDeadTower(GameObject go){
		if(go.layer == redStructuresLayer){
			
			globalDeadRedTower++;
			achievementDeadRedTower++;
			matchDeadRedTower++;
			

			SetBonus(go, xpPerTower, goldPerTower);
			
			if ( MapInfoLoader.primaryObjective != MapInfoLoader.PrimaryObjective.TUTORIAL ) {
				Profile.instance.Save( SaveKey.ACHIEVEMENT_TOWERS_QUANTITY, 1, false );
				achievementDeadRedTower = Profile.instance.RestoreInt( SaveKey.ACHIEVEMENT_TOWERS_QUANTITY );
				
				GameCenter.instance.CheckAchievement( new GameCenterAchievementData( "lh_towers_1", SaveKey.ACHIEVEMENT_TOWERS_1, 	achievementDeadRedTower, 3f, 	 	Strings.ACHIEVEMENT_TOWERS_1, true ) );
				GameCenter.instance.CheckAchievement( new GameCenterAchievementData( "lh_towers_2", SaveKey.ACHIEVEMENT_TOWERS_2, 	achievementDeadRedTower, 20f, 		Strings.ACHIEVEMENT_TOWERS_2, true ) );
				GameCenter.instance.CheckAchievement( new GameCenterAchievementData( "lh_towers_3", SaveKey.ACHIEVEMENT_TOWERS_3, 	achievementDeadRedTower, 100f, 		Strings.ACHIEVEMENT_TOWERS_3, true  ) );
				GameCenter.instance.CheckAchievement( new GameCenterAchievementData( "lh_towers_4", SaveKey.ACHIEVEMENT_TOWERS_4, 	achievementDeadRedTower, 500f, 		Strings.ACHIEVEMENT_TOWERS_4, true  ) );
			}
			
			// Blitzkrieg applies only to the first red tower of the match, destroyed under 60
			// seconds of match time.
			if ( matchDeadRedTower == 1 && timeMatch < 60f ) {
				GameCenter.instance.CheckAchievement( new GameCenterAchievementData( "lh_blitzkrieg", SaveKey.ACHIEVEMENT_BLITZKRIEG, 	1, 1f, 		Strings.ACHIEVEMENT_BLITZKRIEG, false  ) );
			}				

		}else if(go.layer == blueStructuresLayer){
			matchDeadBlueTower++;
			SetBonus(go, xpPerTower, goldPerTower);
		}
		
		if(go.layer != mortoLayer){
			go.layer = mortoLayer;
		}
	}
	
	/// <summary>
	/// Folds an unfinished run into the best one. After a best of 3, a current run of 2 returns 3
	/// and the run of 2 is kept.
	/// </summary>
	public int GetKillingSpreeBonus(){
		if(tmpBlueKillingSpree > blueKillingSpree){
			blueKillingSpree = tmpBlueKillingSpree;
			tmpBlueKillingSpree = 0;
		}
		return blueKillingSpree;
	}

	public int GetGlobalDeadRedMinion(){
		return globalDeadRedMinion;
	}
	public int GetAchievementDeadRedMinion(){
		return achievementDeadRedMinion;
	}
	public int GetMatchDeadRedMinion(){
		return matchDeadRedMinion;
	}
	
	public int GetGlobalDeadRedHero(){
		return globalDeadRedHero;
	}
	public int GetAchievementDeadRedHero(){
		return achievementDeadRedHero;
	}
	public int GetMatchDeadBlueHero(){
		return matchDeadBlueHero;
	}
	public int GetMatchDeadRedHero(){
		return matchDeadRedHero;
	}

	public int GetGlobalDeadRedTower(){
		return globalDeadRedTower;
	}
	public int GetAchievementDeadRedTower(){
		return achievementDeadRedTower;
	}
	public int GetMatchDeadRedTower(){
		return matchDeadRedTower;
	}
	public int GetMatchDeadBlueTower(){
		return matchDeadBlueTower;
	}
	
	public int GetGlobalRedSkillCast(int skill){
		return globalSkillCast[skill-1];
	}
	public int GetAchievementRedSkillCast(int skill){
		return achievementSkillCast[skill-1];
	}
	public int GetMatchRedSkillCast(int skill){
		return matchSkillCast[skill-1];
	}
	
	public int GetGlobalMatchWins(){
		return globalMatchWins;
	}
	public int GetAchievementMatchWins(){
		return achievementMatchWins;
	}
	public bool GetMatchWin(){
		return winThisMatch;
	}
	
	/// <summary>
	/// Requires exact equality, so any lost HP makes the nexus count as damaged.
	/// </summary>
	public bool GetIntactNexus(){
		if(blueNexus.hpCurrent == blueNexus.hpMax){
			return true;
		}else{
			return false;
		}
	}
	
	/// <summary>
	/// True if at least one blue tower has full HP; false for an empty list.
	/// </summary>
	public bool GetIntactTower(){
		foreach(AttributesController at in blueTowers){
			if(at.hpCurrent == at.hpMax){
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// True only if no blue tower has lost HP; an empty list returns true.
	/// </summary>
	public bool GetAllTowersIntact(){
		foreach(AttributesController at in blueTowers){
			if(at.hpCurrent < at.hpMax){
				return false;
			}
		}
		return true;
	}
	
	public bool GetSpecificHero(){
		if(totalSpecificHeroKills >= MapInfoLoader.killsHeroQuantityObjective){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Integer division: 5 red deaths against 2 blue gives 2; with no blue deaths the divisor is 1,
	/// so 5 red deaths gives 5.
	/// </summary>
	public bool GetDominance(){
		int v = 0;
		if(GetMatchDeadBlueHero() == 0){
			v=1;
		}else{
			v = GetMatchDeadBlueHero();
		}

		if(GetMatchDeadRedHero()/v >= MapInfoLoader.dominanceObjective){
			return true;
		}else{
			return false;
		}
	}

	bool GetInvincibility(int index){
		if(SceneInitializer.instance.Heroes01[index].GetComponent<AttributesController>().totalDead == 0){
			return true;
		}else{
			return false;
		}
	}

	/// <summary>
	/// Pays goldInvincibility once for each Heroes01 hero that has not died this match.
	/// </summary>
	public float GetBonusInvincibility(){
		float gold = 0;
		for(int i=0; i < SceneInitializer.instance.Heroes01.Count; i++){
			if(GetInvincibility(i)){
				gold += goldInvincibility;
			}
		}
		return gold;
	}
	
	/// <summary>
	/// side is a layer number matched against the red or blue side layer. Returns the highest
	/// laneWayPoint among that lane's minions whose PlayMaker FSM bool "isValid" is true, or 0 if
	/// none qualify or lane and side match no list. The FSM is read only when the waypoint would
	/// raise the maximum.
	/// </summary>
	public int GetMaxMinonWaypoint(int lane, int side){
		maxValue = 0;
		if(lane == 1 && side == redSideLayer) {
			foreach(AttributesController at in redMinionsInLaneA){
				if(at.laneWayPoint > maxValue && at.gameObject.GetComponent<PlayMakerFSM>().Fsm.GetFsmBool("isValid").Value){
					maxValue = at.laneWayPoint;
				}
			}
		}else if(lane == 2 && side == redSideLayer){
			foreach(AttributesController at in redMinionsInLaneB){
				if(at.laneWayPoint > maxValue && at.gameObject.GetComponent<PlayMakerFSM>().Fsm.GetFsmBool("isValid").Value){
					maxValue = at.laneWayPoint;
				}
			}
		}else if(lane == 1 && side == blueSideLayer ){
			foreach(AttributesController at in blueMinionsInLaneA){
				if(at.laneWayPoint > maxValue && at.gameObject.GetComponent<PlayMakerFSM>().Fsm.GetFsmBool("isValid").Value){
					maxValue = at.laneWayPoint;
				}
			}
		}else if(lane == 2 && side == blueSideLayer){
			foreach(AttributesController at in blueMinionsInLaneB){
				if(at.laneWayPoint > maxValue && at.gameObject.GetComponent<PlayMakerFSM>().Fsm.GetFsmBool("isValid").Value){
					maxValue = at.laneWayPoint;
				}
			}
		}
		return maxValue;
	}	
}

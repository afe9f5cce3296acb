/*
 * Plays whole matches headlessly through the engine's frame loop and checks what the player would
 * see and what gets saved. Most tests start from the menu with a profile of saved ints, tap the
 * first map and Play, then run the loop with Engine.Seconds or Engine.Frames, so all time here is
 * whole 20 ms frames. Input comes through Play's taps and world touches or host commands given to
 * GameHost.Program.Run as screen coordinates on the 960 by 640 screen. The helpers build on one
 * another: StartMatch on PlayFirstMap, SkilledHero and OwningItems on StartMatch, EnemyBefore and
 * AllyBeside on Hold, and the skill checks on TouchSlot. Checks read units' AttributesController
 * state, behaviour state names, HUD texts and PlayerPrefs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
	[Fact]
	public void AMatchStartsWithBothTeamsTheMapAndTheHud()
	{
		// The profile raises Ravager to level 3 with its first skill at level 1, so the level,
		// skill level and two remaining points checked below come from the save, not from
		// defaults.
		StartMatch(new Dictionary<string, int> { { "Ravager" + SaveKey.HERO_CURRENT_LEVEL, 3 }, { "Ravager" + SaveKey.HERO_SKILL_LEVEL_PREFIX + 0, 1 } });

		SceneInitializer match = SceneInitializer.instance;
		Assert.Equal(3, match.Heroes01.Count);
		AttributesController ravager = match.Heroes01[0].GetComponent<AttributesController>();
		Assert.True(ravager.isPlayer);
		Assert.Equal(3, ravager.levelCurrent);
		Assert.Equal(1, ravager.skillController.skillLevels[0]);
		Assert.Equal(2, ravager.skillPoints);
		Assert.Equal(LayerMask.NameToLayer("BlueSide"), ravager.gameObject.layer);
		Assert.Equal(new[] { "Crusader", "Soultaker" }, match.Heroes02.ConvertAll(h => h.GetComponent<AttributesController>().sName).ToArray());
		Assert.Equal(LayerMask.NameToLayer("RedSide"), match.Heroes02[0].layer);
		Assert.NotNull(GameObject.Find("NEXUS E TORRES"));
		Assert.Equal(GameObject.Find("BlueSpawn1").transform.position, ravager.transform.position);
		Assert.Equal("RAVAGER", Play.Text("GUICamera/HUDPanel/HeroHUDName"));
		Assert.False(LoadingManager.instance.loadingScreen.activeSelf);
		string timer = Play.Text("AIStats/Timer");
		// Seconds(2) is 100 frames of 20 ms, so the timer read before must have moved on by
		// exactly two seconds; both texts parse as "@mm:ss", for example "@00:03" becoming
		// "@00:05".
		Engine.Seconds(2);
		Assert.Equal(System.TimeSpan.ParseExact(timer, "\\@mm\\:ss", null).Add(System.TimeSpan.FromSeconds(2)), System.TimeSpan.ParseExact(Play.Text("AIStats/Timer"), "\\@mm\\:ss", null));
	}

	// From the menu with this profile, the first map's match is asked for (it loads over the next frames).
	static void PlayFirstMap(Dictionary<string, int> profile = null)
	{
		// The map card and Play are tapped in this order; the match scene is only asked for here,
		// and the callers run the frames that load it.
		Play.ToMenu(profile);
		Play.Tap(Play.Maps + "MapCard(Clone)[0]/Card/Button/Available");
		Play.Tap("Menu/MainMenu/Play");
	}

	static AttributesController StartMatch(Dictionary<string, int> profile = null)
	{
		PlayFirstMap(profile);
		// Three seconds (150 frames) is the time given for the asked-for level to load and the
		// match to set up its teams before the player's hero is read.
		Engine.Seconds(3);
		return SceneInitializer.instance.Heroes01[0].GetComponent<AttributesController>();
	}

	[Fact]
	public void ATouchOnTheGroundWalksTheHeroThereAndOnAnEnemyAttacksIt()
	{
		AttributesController hero = StartMatch();
		Vector3 start = hero.transform.position;
		// A spot two units across and three ahead; the walk is checked after four seconds to
		// within 0.7 units, not exactly.
		Vector3 spot = start + new Vector3(2, 0, 3);
		Play.Touch(spot);
		Engine.Seconds(4);
		Assert.True(Vector3.Distance(hero.transform.position, spot) < 0.7f);
		TouchAnEnemyAndSeeItHit(hero);
	}

	[Fact]
	public void ARangedHeroShootsAndItsShotsDamage()
	{
		AttributesController hero = StartMatch(new Dictionary<string, int> { { SaveKey.PLAYER_HERO_1, 2 } });
		Assert.True(hero.isRanged);
		TouchAnEnemyAndSeeItHit(hero);
	}

	static void TouchAnEnemyAndSeeItHit(AttributesController hero)
	{
		AttributesController enemy = SceneInitializer.instance.Heroes02[0].GetComponent<AttributesController>();
		// With its speed at 0 the enemy cannot step away, so its distance of three units from the
		// hero holds while the hero attacks.
		enemy.GetComponent<SteeringAgentComponent>().m_maxSpeed = 0;
		enemy.transform.position = hero.transform.position + new Vector3(0, 0, 3);
		Engine.Frames(2);
		int hp = enemy.hpCurrent;
		Play.Touch(enemy.transform.position);
		// The touch on the enemy's position is checked at once, in the same frame, to have made
		// the enemy the hero's Opponent.
		Assert.Equal(enemy.gameObject, hero.behavior.FsmVariables.GetFsmGameObject("Opponent").Value);
		Engine.Seconds(4);
		Assert.Equal("Attack", hero.behavior.ActiveStateName);
		// Each hit takes the hero's damage less the enemy's armor.
		int hit = Mathf.FloorToInt(hero.damage) - Mathf.FloorToInt(enemy.armor);
		Assert.True(hp - enemy.hpCurrent >= hit && (hp - enemy.hpCurrent) % hit == 0);
	}

	[Fact]
	public void AHeroAtZeroHpDiesShowsItsCountdownAndRespawnsAtItsSpawnPoint()
	{
		AttributesController hero = StartMatch();
		// The hero is moved four units away from its spawn first, so that being back at BlueSpawn1
		// later shows the respawn placed it there.
		hero.transform.position += new Vector3(4, 0, 4);
		hero.SetCurrentHealth(-10000, true);
		// One frame after the fatal change the hero is in its Zero HP state, on the Morto layer,
		// with the respawn black screen of slot 1 shown.
		Engine.Frame();
		Assert.Equal("Zero HP", hero.behavior.ActiveStateName);
		Assert.Equal(LayerMask.NameToLayer("Morto"), hero.gameObject.layer);
		Assert.True(Play.Shown("GUICamera/HUDPanel/HeroSlots/_PlayerSlot1/RespawnBlackScreen"));
		// Four seconds after death the countdown reads 6; seven seconds more (eleven in all) is
		// past the respawn, when health is full, the layer is BlueSide again and isDead is
		// cleared.
		Engine.Seconds(4);
		Assert.Equal("6", Play.Text("GUICamera/HUDPanel/HeroSlots/_PlayerSlot1/RespawnHero"));
		Engine.Seconds(7);
		Assert.Equal(hero.hpMax, hero.hpCurrent);
		Assert.True(Vector3.Distance(GameObject.Find("BlueSpawn1").transform.position, hero.transform.position) < 0.5f);
		Assert.Equal(LayerMask.NameToLayer("BlueSide"), hero.gameObject.layer);
		Assert.False(hero.behavior.FsmVariables.GetFsmBool("isDead").Value);
	}

	[Fact]
	public void AnAllyTowerUnderAttackShowsTheBannerWhichFades()
	{
		StartMatch();
		AttributesController tower = System.Array.Find(Object.FindObjectsOfType<AttributesController>(), a => a.sName == "BlueTower");
		// Taking 100 health off the blue tower is enough to raise the banner; its text is the
		// upper-cased event string at full alpha, and after six seconds its alpha is under 0.1.
		tower.SetCurrentHealth(-100, false);
		SpriteText banner = GameHost.Program.Find("GUICamera/HUDPanel/Messages").GetComponent<SpriteText>();
		Assert.Equal(Strings.EVENT_FEEDBACK_ALLY_TOWER_UNDER_ATTACK.ToUpper(), banner.Text);
		Assert.Equal(1f, banner.color.a);
		Engine.Seconds(6);
		Assert.True(banner.color.a < 0.1f);
	}

	[Fact]
	public void BuffsAndHealthOverTimeTickAndEndOnTime()
	{
		StartMatch();
		AttributesController enemy = SceneInitializer.instance.Heroes02[0].GetComponent<AttributesController>();
		// The enemy is moved to the origin and given one frame to settle before its health is
		// read, so no other damage falls inside the measured time.
		enemy.transform.position = Vector3.zero;
		Engine.Frame();
		int hp = enemy.hpCurrent;
		// A health over time of -10 every 0.5 s under id 7, and an armour buff of 5 under id 8;
		// the buff is given twice to show the second gift does not add.
		enemy.SetHealthOverTime(7, null, AttributesController.EffectManagement.Duration, -10, 0, 4, 0.5f, 5, true, false, false, false);
		enemy.SetBuff(8, null, AttributesController.BuffType.ArmorBuff, 5, AttributesController.EffectManagement.Duration, 1, 1, 1, true, false);
		Assert.Equal(5, enemy.armorBuff);
		// Given again while it lasts, a buff that does not stack counts once.
		enemy.SetBuff(8, null, AttributesController.BuffType.ArmorBuff, 5, AttributesController.EffectManagement.Duration, 1, 1, 1, true, false);
		Assert.Equal(5, enemy.armorBuff);
		// At 1.1 s (55 frames) two ticks of -10 have landed, hp - 20; the armour buff is gone by
		// 1.6 s; at 4.6 s four ticks in all, hp - 40, and no more.
		Engine.Seconds(1.1f);
		Assert.Equal(hp - 20, enemy.hpCurrent);
		Engine.Seconds(0.5f);
		Assert.Equal(0, enemy.armorBuff);
		Engine.Seconds(3);
		Assert.Equal(hp - 40, enemy.hpCurrent);
	}

	[Fact]
	public void KillingAnEnemyHeroGivesXpToThePlayersTeamAndCanLevelItUp()
	{
		AttributesController hero = StartMatch();
		AttributesController enemy = SceneInitializer.instance.Heroes02[0].GetComponent<AttributesController>();
		int level = hero.levelCurrent;
		AttributesController ally = SceneInitializer.instance.Heroes01[1].GetComponent<AttributesController>();
		int allyLevel = ally.levelCurrent;
		// One experience point short of the next level, so any experience from the kill levels the
		// hero up; the new level is checked in the save as well.
		hero.xpCurrent = hero.xpNextLevel - 1;
		enemy.SetCurrentHealth(-10000, true);
		Engine.Frame();
		Assert.Equal(level + 1, hero.levelCurrent);
		Assert.Equal(level + 1, PlayerPrefs.GetInt(hero.sName + SaveKey.HERO_CURRENT_LEVEL));
		// The ally is checked only to have gained something, either a level or some experience,
		// since the test does not fix how much the team share is.
		Assert.True(ally.levelCurrent > allyLevel || ally.xpCurrent > 0);
		Assert.Equal(LayerMask.NameToLayer("Morto"), enemy.gameObject.layer);
	}

	[Fact]
	public void AHoldOnTheHeroSlotSendsItToTheAltarATouchSwitchesHeroAndAPinchZooms()
	{
		AttributesController hero = StartMatch();
		hero.transform.position += new Vector3(0, 0, 4);
		// The host's hold command at screen point (64, 576); the return-to-altar message must show
		// at once, and the hero moved four units away is within one unit of BlueSpawn1 four
		// seconds later.
		GameHost.Program.Run("hold 64 576 1.5");
		Assert.Equal(Strings.EVENT_FEEDBACK_RETURN_TO_ALTAR_PLAYER.ToUpper(), Play.Text("GUICamera/HUDPanel/Messages"));
		Engine.Seconds(4);
		Assert.True(Vector3.Distance(hero.transform.position, GameObject.Find("BlueSpawn1").transform.position) < 1);
		// The touch at (64, 499) must make the next hero of the team the one shown by the input
		// controller, after one frame.
		GameHost.Program.Run("touch 64 499");
		Engine.Frame();
		Assert.Equal(SceneInitializer.instance.Heroes01[1].GetComponent<AttributesController>(), InputController.instance.heroInfo);
		SmoothFollow view = Camera.main.GetComponent<SmoothFollow>();
		float height = view.height;
		// A pinch lowers the camera's follow height, read from the main camera's SmoothFollow
		// before and after.
		GameHost.Program.Run("pinch 100 300");
		Assert.True(view.height < height);
	}

	// Each hero slot shows its hero's icon; a touch on a skill's level-up button spends the point and walks no one; the
	// characters page's hero and skill icons switch what it shows.
	[Fact]
	public void TheHudSlotsShowTheirHeroesALevelUpTouchOnlySpendsAPointAndTheCharactersPageSwitchesHeroAndSkill()
	{
		AttributesController hero = StartMatch(new Dictionary<string, int> { { "Ravager" + SaveKey.HERO_CURRENT_LEVEL, 3 }, { "Ravager" + SaveKey.HERO_SKILL_LEVEL_PREFIX + 0, 1 } });
		// The three slots are read through their HeroIcon renderers' material names, which name
		// each hero's icon set in team order.
		Assert.Equal(new[] { "Ravager icons", "Crusader icons", "Soultaker icons" }, Enumerable.Range(1, 3).Select(i => GameHost.Program.Find("GUICamera/HUDPanel/HeroSlots/_PlayerSlot" + i + "/HeroIcon").renderer.material.name));
		Vector3 at = hero.transform.position;
		int points = hero.skillPoints;
		// x 460 is the column of skill slot 1 (TouchSlot(1) gives 460) but at y 115; this touch
		// must spend one point and leave the hero where it stood a second later.
		GameHost.Program.Run("touch 460 115");
		Engine.Seconds(1);
		Assert.Equal(points - 1, hero.skillPoints);
		Assert.Equal(at, hero.transform.position);

		Play.Tap("GUICamera/HUDPanel/PauseButton");
		Play.Tap("GUICamera/Pause/Buttons/Characters");
		// heroIcons1 switches the page to the second hero of the team: its max health and its
		// first skill's name are shown; skillIcons2 then shows its third skill.
		Play.Tap("GUICamera/PauseCharacter/heroIcons1");
		Assert.Equal(SceneInitializer.instance.Heroes01[1].GetComponent<AttributesController>().hpMax.ToString(), Play.Text("GUICamera/PauseCharacter/heroLevelCurrentHealth"));
		Assert.Equal(Strings.HERO_STRINGS[1].SkillsDescriptions[0].SkillName, Play.Text("GUICamera/PauseCharacter/skillName"));
		Play.Tap("GUICamera/PauseCharacter/skillIcons2");
		Assert.Equal(Strings.HERO_STRINGS[1].SkillsDescriptions[2].SkillName, Play.Text("GUICamera/PauseCharacter/skillName"));
		// The page shows "45" as the next level's first value of that third skill.
		Assert.Equal("45", Play.Text("GUICamera/PauseCharacter/skillLevelNextAttributes0"));
	}

	// The messages that join a name or a number to a text read as one sentence.
	[Fact]
	public void TheHudsMessagesJoinANameOrANumberIntoOneSentence()
	{
		StartMatch();
		AttributesController ally = SceneInitializer.instance.Heroes01[1].GetComponent<AttributesController>();
		// The ally is put one experience point short of its next level, so the minion kill below,
		// whose experience goes to the team, levels it up and raises the message.
		ally.xpCurrent = ally.xpNextLevel - 1;
		AttributesController minion = System.Array.Find(Object.FindObjectsOfType<AttributesController>(), a => a.minionSide == 1);
		// One minion of side 1 is spawned into lane 1 by the spawn controller and given two frames
		// before it is killed.
		GameObject.Find("SpawnController").GetComponent<SpawnMinion>().Spawn(minion, false, 1, 0);
		Engine.Frames(2);
		minion.SetCurrentHealth(-10000, true);
		Engine.Frame();
		Assert.Equal("CRUSADER LEVELED UP!", Play.Text("GUICamera/HUDPanel/Messages"));
		SceneInitializer.instance.Heroes02[0].GetComponent<AttributesController>().SetCurrentHealth(-10000, true);
		Engine.Frame();
		Assert.Equal("ENEMY HERO FALLEN: CRUSADER", Play.Text("GUICamera/HUDPanel/Messages"));
		// The touch at (64, 499) switches to the ally; the skill points message is checked at
		// once, with the number of points the ally now has.
		GameHost.Program.Run("touch 64 499");
		Assert.Equal(ally.skillPoints + " SKILL POINT(S) TO SPEND", Play.Text("GUICamera/HUDPanel/Messages"));
		Play.Tap("GUICamera/HUDPanel/PauseButton");
		// One minion was killed, so the pause page's count reads "1 minions defeated".
		Assert.Equal("1 minions defeated", Play.Text("GUICamera/Pause/minionsKilled"));
	}

	[Fact]
	public void AHeroStopsLevellingAtThirty()
	{
		// Level 30 in the save; an experience point short of the next level and a hero kill must
		// leave both the level and the experience unchanged.
		AttributesController hero = StartMatch(new Dictionary<string, int> { { "Ravager" + SaveKey.HERO_CURRENT_LEVEL, 30 } });
		Assert.Equal(30, hero.levelCurrent);
		hero.xpCurrent = hero.xpNextLevel - 1;
		SceneInitializer.instance.Heroes02[0].GetComponent<AttributesController>().SetCurrentHealth(-10000, true);
		Engine.Frame();
		Assert.Equal(30, hero.levelCurrent);
		Assert.Equal(hero.xpNextLevel - 1, hero.xpCurrent);
	}

	[Fact]
	public void ATimeAttackCountsDownRaisesEnemyLevelsWarnsAndEndsOnTimeWithTheKillsCounted()
	{
		PlayFirstMap();
		// The objective and times are set after the map is asked for but before its frames run, so
		// the match starts as a 35 second time attack whose enemy heroes level every 2.
		MapInfoLoader.primaryObjective = MapInfoLoader.PrimaryObjective.TIME_ATTACK;
		MapInfoLoader.matchTime = 35;
		MapInfoLoader.enemyLevelUpTimeHeroes = 2;
		Engine.Seconds(2.5f);
		AttributesController enemy = SceneInitializer.instance.Heroes02[0].GetComponent<AttributesController>();
		int level = enemy.levelCurrent;
		// After 2.5 s and 2 s more (4.5 s in all) the enemy is one level up and the timer shows 35
		// - 4.5 = 30.5 as "@00:30", with the running-out warning.
		Engine.Seconds(2);
		Assert.Equal(level + 1, enemy.levelCurrent);
		Assert.Equal("@00:30", Play.Text("AIStats/Timer"));
		Assert.Equal(Strings.EVENT_FEEDBACK_TIME_RUNNING_OUT.ToUpper(), Play.Text("GUICamera/HUDPanel/Messages"));
		enemy.SetCurrentHealth(-10000, true);
		Assert.False(Play.Shown("GUICamera/PostMatchWindow"));
		// 31 s more makes 35.5 s in all, past the 35 s match, so the match is over and the
		// post-match counts the one hero killed.
		Engine.Seconds(31);
		Assert.True(SceneInitializer.instance.matchOver);
		Assert.True(Play.Shown("GUICamera/PostMatchWindow"));
		Assert.Equal("1" + Strings.PM_HEROES_KILLED + ":", Play.Text("GUICamera/PostMatchWindow/heroesKilled"));
	}

	static AttributesController[] Minions(int side, int lane)
	{
		// readyToSpawn units are left out, so only minions out in the lane count, not those
		// waiting to be spawned.
		return System.Array.FindAll(Object.FindObjectsOfType<AttributesController>(), a => a.tag == "Minion" && a.minionSide == side && a.LaneNumber == lane && !a.readyToSpawn);
	}

	[Fact]
	public void MinionWavesWalkBothLanesTowardTheEnemyAndFight()
	{
		// The player's hero is moved 60 units along x and all other heroes are turned off, so only
		// minions and towers fight in the lanes.
		StartMatch().transform.position += new Vector3(60, 0, 0);
		foreach (GameObject hero in SceneInitializer.instance.Heroes01.Skip(1).Concat(SceneInitializer.instance.Heroes02)) hero.SetActive(false);
		Engine.Seconds(18);
		foreach (int side in new[] { 1, 2 })
			foreach (int lane in new[] { 1, 2 })
				Assert.Equal(3, Minions(side, lane).Length);
		Vector3 start = Minions(2, 1)[0].transform.position;
		Engine.Seconds(3);
		// The first red minion of lane 1 must have gone more than one unit further in z within
		// three seconds.
		Assert.True(Minions(2, 1)[0].transform.position.z > start.z + 1);
		Engine.Seconds(20);
		AIStats stats = GameObject.Find("AIStats").GetComponent<AIStats>();
		// Twenty seconds more of walking and fighting must have killed at least one red minion.
		Assert.True(stats.GetMatchDeadRedMinion() > 0);

		// A body that is no unit, in a waypoint's trigger, is passed over.
		List<string> errors = new List<string>();
		// Only warnings, errors and exceptions are kept; while a listener is attached Debug sends
		// messages to it and not to the console.
		System.Action<LogType, string> listen = (type, text) => { if (type != LogType.Log) errors.Add(text); };
		GameObject rock = new GameObject("Rock");
		rock.layer = LayerMask.NameToLayer("BlueSide");
		rock.AddComponent<SphereCollider>();
		// A sphere collider with a kinematic rigidbody on the BlueSide layer, placed in a
		// waypoint's trigger, for three frames; no logged problem may mention LaneWaypoint.
		rock.AddComponent<Rigidbody>().isKinematic = true;
		rock.transform.position = Object.FindObjectOfType<LaneWaypoint>().transform.position;
		Debug.logged += listen;
		Engine.Frames(3);
		Debug.logged -= listen;
		Assert.DoesNotContain(errors, e => e.Contains("LaneWaypoint"));
	}

	[Fact]
	public void ATowerShootsMinionsBeforeHeroesAndBreaksDownWhenDestroyed()
	{
		StartMatch();
		AttributesController[] towers = System.Array.FindAll(Object.FindObjectsOfType<AttributesController>(), a => a.tag == "Tower");
		AttributesController tower = System.Array.Find(towers, a => a.sName == "BlueTower");
		AttributesController hero = SceneInitializer.instance.Heroes02[0].GetComponent<AttributesController>();
		AttributesController minion = System.Array.Find(Object.FindObjectsOfType<AttributesController>(), a => a.minionSide == 1);
		GameObject.Find("SpawnController").GetComponent<SpawnMinion>().Spawn(minion, false, 1, 0);
		foreach (AttributesController a in new[] { hero, minion })
		{
			// Both are held by zero speed and placed four units in front of the blue tower; after
			// two seconds only the minion may be hurt, and once it dies the hero is the target.
			a.GetComponent<SteeringAgentComponent>().m_maxSpeed = 0;
			a.transform.position = tower.transform.position + new Vector3(0, 0, 4);
		}
		Engine.Seconds(2);
		Assert.True(minion.hpCurrent < minion.hpMax);
		Assert.Equal(hero.hpMax, hero.hpCurrent);
		minion.SetCurrentHealth(-10000, false);
		Engine.Seconds(2);
		Assert.True(hero.hpCurrent < hero.hpMax);

		// A shot whose target is gone while it flies ends.
		Ammunition shot = tower.GetComponentInChildren<TowerBehaviour>().lstAmmunition[0];
		GameObject gone = new GameObject("Gone");
		gone.AddComponent<AttributesController>();
		shot.gameObject.SetActive(true);
		Assert.True(shot.Shoot(tower.transform.position + new Vector3(0, 0, 20), gone.transform, 1));
		Object.Destroy(gone);
		Engine.Frames(2);
		Assert.False(shot.gameObject.activeSelf);

		AIStats stats = GameObject.Find("AIStats").GetComponent<AIStats>();
		foreach (AttributesController t in new[] { tower, System.Array.Find(towers, a => a.sName == "RedTower") })
		{
			// Each tower is broken in turn, with a frame for it: it goes to the Morto layer, its
			// static model is hidden and its animated one shown, and each side's dead-tower count
			// is one.
			t.SetCurrentHealth(-100000, false);
			Engine.Frame();
			Assert.Equal(LayerMask.NameToLayer("Morto"), t.gameObject.layer);
			Assert.False(t.transform.Find("towerStatic").renderer.enabled);
			Assert.True(t.transform.Find("towerAnim").renderer.enabled);
		}
		Assert.Equal(1, stats.GetMatchDeadBlueTower());
		Assert.Equal(1, stats.GetMatchDeadRedTower());
	}

	static void DestroyNexus(string name)
	{
		// The named unit loses a million health, then three seconds run for the match to react.
		System.Array.Find(Object.FindObjectsOfType<AttributesController>(), a => a.sName == name).SetCurrentHealth(-1000000, false);
		Engine.Seconds(3);
	}

	[Fact]
	public void DestroyingTheRedNexusWinsTheMatchAndShowsThePostMatch()
	{
		StartMatch();
		DestroyNexus("NexusRed");
		Assert.True(SceneInitializer.instance.matchOver);
		// A win saves 1 for the map's main objective and 0 for lost last battle.
		Assert.Equal(1, PlayerPrefs.GetInt(SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_MAIN_OBJECTIVE));
		Assert.Equal(0, PlayerPrefs.GetInt(SaveKey.GAMEFLOW_LOSE_LASTBATTLE));
		Assert.True(Play.Shown("GUICamera/PostMatchWindow"));
		Assert.Equal(MapInfoLoader.victoryBonus.ToString(), Play.Text("GUICamera/PostMatchWindow/victoryGold"));
	}

	[Fact]
	public void InSurvivalTheRedNexusFallingEndsNothingAndTheBlueOneLosesTheMatch()
	{
		// A streak of two wins is saved, so the loss below has to bring it down to 0.
		PlayFirstMap(new Dictionary<string, int> { { SaveKey.GAMEFLOW_VICTORIES_IN_A_ROW, 2 } });
		MapInfoLoader.primaryObjective = MapInfoLoader.PrimaryObjective.SURVIVAL;
		Engine.Seconds(3);
		// In survival the red nexus falling leaves the match running; only the blue one ends it,
		// as a loss with the map's main objective still 0.
		DestroyNexus("NexusRed");
		Assert.False(SceneInitializer.instance.matchOver);
		DestroyNexus("NexusBlue");
		Assert.True(SceneInitializer.instance.matchOver);
		Assert.Equal(1, PlayerPrefs.GetInt(SaveKey.GAMEFLOW_LOSE_LASTBATTLE));
		// A loss ends the win streak: the next win starts it again at 1.
		Assert.Equal(0, PlayerPrefs.GetInt(SaveKey.GAMEFLOW_VICTORIES_IN_A_ROW));
		Assert.Equal(0, PlayerPrefs.GetInt(SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_MAIN_OBJECTIVE));
	}

	[Fact]
	public void TheAltarHealsItsSideGoingOnPastTheDeadAndSendsAHealedAiHeroBackToItsLane()
	{
		AttributesController dead = StartMatch();
		AttributesController ally = SceneInitializer.instance.Heroes01[1].GetComponent<AttributesController>();
		// Its Brain is turned off, its chase cleared and its behaviour sent AIIdle, so it waits
		// where it is put instead of walking to its lane.
		ally.GetComponent<Brain>().enabled = false;
		ally.GetComponent<Interaction_Chase>().ClearChaseTarget();
		ally.behavior.Fsm.Event("AIIdle");
		Vector3 atAltar = GameObject.Find("BlueSpawn2").transform.position;
		ally.transform.position += new Vector3(0, 0, 10);
		Engine.Frames(2);
		// The player's hero is killed first, so the altar has a dead unit of its side in range and
		// must go on to heal the living ally.
		dead.SetCurrentHealth(-10000, true);
		// Half its max health is taken, for example 500 of 1000, so the altar has room to heal it.
		ally.SetCurrentHealth(-ally.hpMax / 2, true);
		int hp = ally.hpCurrent;
		ally.transform.position = atAltar;
		// After 1.1 s (55 frames) at the altar some health is back; after 3.1 s it is full and the
		// ally has gone back to finding minions.
		Engine.Seconds(1.1f);
		Assert.True(ally.hpCurrent > hp);
		Engine.Seconds(2);
		Assert.Equal(ally.hpMax, ally.hpCurrent);
		Assert.Equal("Find Minions", ally.behavior.ActiveStateName);

		// Going back to the altar, at its lane's first waypoint, it flees to the altar.
		ally.GetComponent<Brain>().returningToAltar = true;
		// Set down at its lane's first blue waypoint with returningToAltar on, two frames later it
		// must flee with the blue regeneration altar as its target.
		ally.transform.position = GameObject.Find(ally.LaneNumber == 1 ? "LaneA" : "LaneB").GetComponent<LaneWaypointController>().blueWaypoints[0].transform.position;
		Engine.Frames(2);
		Assert.Equal("Flee", ally.behavior.ActiveStateName);
		Assert.Equal(GameObject.Find("AltarRegenerationBlue").transform.position, ally.target.transform.position);
	}

	[Fact]
	public void AnAiHeroGoesToItsLaneAttacksWhatItMeetsAndFleesWhenLow()
	{
		AttributesController hero = StartMatch();
		AttributesController ai = SceneInitializer.instance.Heroes02[0].GetComponent<AttributesController>();
		Vector3 spawn = ai.transform.position;
		// Five seconds from spawn the AI is hunting minions and more than two units away from
		// where it started.
		Engine.Seconds(5);
		Assert.Equal("Find Minions", ai.behavior.ActiveStateName);
		Assert.True(Vector3.Distance(ai.transform.position, spawn) > 2);
		hero.GetComponent<SteeringAgentComponent>().m_maxSpeed = 0;
		// The player's hero, held by zero speed, is put two units behind the AI in z; within four
		// seconds the AI must have hurt it.
		hero.transform.position = ai.transform.position + new Vector3(0, 0, -2);
		Engine.Seconds(4);
		Assert.True(hero.hpCurrent < hero.hpMax);
		// The player's hero is moved 30 units off so it cannot keep fighting, and the AI loses 70
		// % of its health by integer maths: hpMax 500 gives -350.
		hero.transform.position += new Vector3(30, 0, 0);
		ai.SetCurrentHealth(-ai.hpMax * 7 / 10, true);
		Engine.Seconds(1);
		Assert.Equal("Flee", ai.behavior.ActiveStateName);
		float distance = Vector3.Distance(ai.transform.position, spawn);
		Engine.Seconds(2);
		// Two seconds after it began fleeing it is more than one unit closer to its spawn.
		Assert.True(Vector3.Distance(ai.transform.position, spawn) < distance - 1);
	}

	[Fact]
	public void AnAiHeroLowOnHealthBesideItsLeaderHealsItselfWithItsSkill()
	{
		// Ravager leads at level 7 with its skills at level 1; the AI is the team's second hero,
		// put one unit beside it.
		AttributesController hero = SkilledHero("Ravager", 0);
		AttributesController ai = SceneInitializer.instance.Heroes01[1].GetComponent<AttributesController>();
		ai.transform.position = hero.transform.position + new Vector3(1, 0, 0);
		Engine.Frames(2);
		ai.SetCurrentHealth(-ai.hpMax / 2, true);
		int hp = ai.hpCurrent;
		// Half a second after losing half its health the AI is casting a skill; three seconds
		// later it has healed at least 60 (three times 20), and its third skill is cooling down.
		Engine.Seconds(0.5f);
		Assert.Equal("Skill", ai.behavior.ActiveStateName);
		Engine.Seconds(3);
		Assert.True(ai.hpCurrent >= hp + 3 * 20);
		Assert.Equal(SkillController.state.InCooldown, ai.skillController.skillState[2]);
	}

	[Fact]
	public void PauseStopsTimeShowsTheStatsAndTheCharactersPageSpendsAPointAndShowsTheNextLevel()
	{
		// The same level 3 profile, so the hero has points to spend on the characters page.
		AttributesController hero = StartMatch(new Dictionary<string, int> { { "Ravager" + SaveKey.HERO_CURRENT_LEVEL, 3 }, { "Ravager" + SaveKey.HERO_SKILL_LEVEL_PREFIX + 0, 1 } });
		Play.Tap("GUICamera/HUDPanel/PauseButton");
		// Pause sets timeScale to 0, so the frames that run still leave game time where it was:
		// two seconds of frames leave the timer text unchanged.
		Assert.Equal(0, Time.timeScale);
		string timer = Play.Text("AIStats/Timer");
		Engine.Seconds(2);
		Assert.Equal(timer, Play.Text("AIStats/Timer"));
		Assert.Equal("0" + Strings.PM_MINIONS_KILLED, Play.Text("GUICamera/Pause/minionsKilled"));
		Play.Tap("GUICamera/Pause/Buttons/Characters");
		// The next level's range shown is the current attack range plus the increase per level.
		Assert.Equal((hero.attackRange + hero.attackIncreasePerLevel).ToString(), Play.Text("GUICamera/PauseCharacter/heroLevelNextRange"));
		int points = hero.skillPoints;
		// skillLevelUp raises the shown first skill from 1 to 2 and costs one point; Back restores
		// timeScale 1 and shows the HUD.
		Play.Tap("GUICamera/PauseCharacter/skillLevelUp");
		Assert.Equal(points - 1, hero.skillPoints);
		Assert.Equal(2, hero.skillController.skillLevels[0]);
		Play.Tap("GUICamera/PauseCharacter/Buttons/Back");
		Assert.Equal(1, Time.timeScale);
		Assert.True(Play.Shown("GUICamera/HUDPanel"));

		// One level below its maximum, so the page still has a next level to show, and its first
		// value must not be empty.
		hero.skillController.skillLevels[0] = hero.skillController.maxSkillLevels[0] - 1;
		Play.Tap("GUICamera/HUDPanel/PauseButton");
		Play.Tap("GUICamera/Pause/Buttons/Characters");
		Assert.NotEqual("", Play.Text("GUICamera/PauseCharacter/skillLevelNextAttributes0"));
		Play.Tap("GUICamera/PauseCharacter/Buttons/Back");
		Play.Tap("GUICamera/HUDPanel/PauseButton");
		Play.Tap("GUICamera/Pause/Buttons/MainMenu");
		// Button0 of the confirmation popup leaves for the menu; four seconds are given for the
		// load.
		Play.Tap("PopUpManager/ConfirmationPopUp/Buttons/Button0");
		Engine.Seconds(4);
		Assert.Equal(Constants.LEVEL_MENU, Application.loadedLevelName);
	}

	[Fact]
	public void TheFpsCounterShowsTheFrameRateInItsColour()
	{
		StartMatch();
		GUIText fps = GameObject.Find("FPS").guiText;
		// Every frame here is 20 ms, so the counter shows 1 / 0.02 = 50 frames a second, in green.
		Assert.Equal("50.00 FPS", fps.text);
		Assert.Equal(Color.green, fps.material.color);
	}

	[Fact]
	public void HealthBarsFollowTheirUnitsARedMinionInSightShowsOnTheMinimapAndAPingFades()
	{
		AttributesController hero = StartMatch();
		AttributesController enemy = SceneInitializer.instance.Heroes02[0].GetComponent<AttributesController>();
		// 100 health taken, so the bar shows a part below full: with hpMax 800 and 700 left it is
		// 0.875, compared to three decimals.
		enemy.SetCurrentHealth(-100, true);
		UIProgressBar bar = enemy.healthManager.healthBar;
		Assert.Equal((float)enemy.hpCurrent / enemy.hpMax, bar.Value, 3);
		Assert.Equal(enemy.levelCurrent.ToString(), enemy.healthManager.levelLabel.Text);
		Vector3 at = bar.transform.position;
		enemy.transform.position += new Vector3(3, 0, 0);
		// The enemy moves three units along x; two frames later its bar has moved with it.
		Engine.Frames(2);
		Assert.NotEqual(at, bar.transform.position);

		AttributesController minion = System.Array.Find(Object.FindObjectsOfType<AttributesController>(), a => a.minionSide == 1);
		GameObject.Find("SpawnController").GetComponent<SpawnMinion>().Spawn(minion, false, 1, 0);
		Renderer marker = minion.transform.Find("plane_minimap").renderer;
		// Four frames after spawning, the minion's minimap marker is hidden; with the player's
		// hero two units from it, four frames later it is shown.
		Engine.Frames(4);
		Assert.False(marker.enabled);
		hero.transform.position = minion.transform.position + new Vector3(0, 0, 2);
		Engine.Frames(4);
		Assert.True(marker.enabled);
		// A red hero likewise, out of sight at its spawn.
		Renderer heroMarker = SceneInitializer.instance.Heroes02[1].transform.Find("x_minimap").renderer;
		Assert.False(heroMarker.enabled);
		hero.transform.position = heroMarker.transform.position + new Vector3(0, 0, -2);
		Engine.Frames(4);
		Assert.True(heroMarker.enabled);

		// A touch on the minimap at (864, 96) sets the ping within half a unit of the origin; it
		// starts fading within half a second and is hidden after 4.5 s.
		GameHost.Program.Run("touch 864 96");
		Renderer ping = GameObject.Find("Ping/TargetMiniMap").renderer;
		Assert.True(ping.enabled);
		Assert.True(Vector3.Distance(Vector3.zero, ping.transform.position) < 0.5f);
		Engine.Seconds(0.5f);
		Assert.True(ping.material.color.a < 1);
		Engine.Seconds(4);
		Assert.False(ping.enabled);
	}

	[Fact]
	public void ThePostMatchOfAWinSavesItsRewardsAndItsNextButtonShowsTheNewGoldOnTheMenu()
	{
		StartMatch();
		int gold = PlayerPrefs.GetInt(SaveKey.GOLD);
		SceneInitializer.instance.Heroes02[0].GetComponent<AttributesController>().SetCurrentHealth(-10000, true);
		// The red hero is killed first, so the post-match counts one hero kill and the reward
		// includes the gold for killing it.
		DestroyNexus("NexusRed");
		AIStats stats = GameObject.Find("AIStats").GetComponent<AIStats>();
		// The reward is the hero gold, truncated, plus the victory bonus, and each secondary
		// objective saved as 1 adds 30 % of that sum, truncated: 100 and 200 make 300, and one
		// objective adds 90, for 390.
		int total = (int)stats.goldPerHero + MapInfoLoader.victoryBonus;
		foreach (string objective in new[] { SaveKey.MAP_SECONDARY_OBJECTIVE_ONE, SaveKey.MAP_SECONDARY_OBJECTIVE_TWO })
			if (PlayerPrefs.GetInt(SaveKey.MAP_PREFIX + MapInfoLoader.id + objective) == 1) total += (int)(((int)stats.goldPerHero + MapInfoLoader.victoryBonus) * 0.3f);
		Assert.Equal(gold + total, PlayerPrefs.GetInt(SaveKey.GOLD));
		Assert.Equal("1" + Strings.PM_HEROES_KILLED + ":", Play.Text("GUICamera/PostMatchWindow/heroesKilled"));
		// Ten seconds let the post-match window count up to its total gold before Next is tapped;
		// six seconds more load the menu.
		Engine.Seconds(10);
		Assert.Equal(total.ToString(), Play.Text("GUICamera/PostMatchWindow/totalGold"));
		Play.Tap("GUICamera/PostMatchWindow/Buttons/Next");
		Engine.Seconds(6);
		Assert.Equal(Constants.LEVEL_MENU, Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt(SaveKey.WINS));
		Assert.Equal(1, PlayerPrefs.GetInt(SaveKey.LEADERBOARD_HEROES_KILLED));
		// The first win starts both the streak and the streak's leaderboard entry at 1.
		Assert.Equal(1, PlayerPrefs.GetInt(SaveKey.GAMEFLOW_VICTORIES_IN_A_ROW));
		Assert.Equal(1, PlayerPrefs.GetInt(SaveKey.LEADERBOARD_VICTORIES_IN_A_ROW));
		Assert.Equal((gold + total).ToString(), Play.Text("Menu/MainMenu/Gold"));
	}

	[Fact]
	public void TheFirstTowerUnderAMinuteUnlocksItsAchievementWithOneMessage()
	{
		StartMatch();
		List<string> logged = new List<string>();
		// Every message is kept, of any type, so the check below can require exactly one line
		// equal to the achievement's log text.
		System.Action<LogType, string> listen = (type, text) => logged.Add(text);
		Debug.logged += listen;
		// Each red tower is broken with a frame of its own; the first already unlocks the
		// achievement, and the later ones must not log it again.
		foreach (AttributesController tower in System.Array.FindAll(Object.FindObjectsOfType<AttributesController>(), a => a.sName == "RedTower"))
		{
			tower.SetCurrentHealth(-100000, false);
			Engine.Frame();
		}
		Debug.logged -= listen;
		Assert.Equal(1, PlayerPrefs.GetInt(SaveKey.ACHIEVEMENT_BLITZKRIEG));
		Assert.Single(logged, "Achievement unlocked: " + Strings.ACHIEVEMENT_BLITZKRIEG);
		Assert.Equal(Strings.ACHIEVEMENT_BLITZKRIEG, Play.Text("PopUpManager/MessagePopUp/Text"));
	}

	static Dictionary<string, int> Ravager(int level, int skillLevel)
	{
		Dictionary<string, int> profile = new Dictionary<string, int> { { "Ravager" + SaveKey.HERO_CURRENT_LEVEL, level } };
		// Skills 1 to 3 get the given level; skill 4 gets it only from hero level 5. Ravager(7, 1)
		// gives 1, 1, 1, 1, and Ravager(3, 1) gives 1, 1, 1, 0.
		for (int i = 0; i < 4; i++) profile["Ravager" + SaveKey.HERO_SKILL_LEVEL_PREFIX + i] = i < 3 || level >= 5 ? skillLevel : 0;
		return profile;
	}

	// AI heroes held still: no orders from their Brain, no walk.
	static void Hold(params AttributesController[] units)
	{
		// Turning off the Brain alone leaves a walk in progress; clearing the chase target stops
		// the steering too.
		foreach (AttributesController a in units) { a.GetComponent<Brain>().enabled = false; a.GetComponent<Interaction_Chase>().ClearChaseTarget(); }
	}

	// A match with this hero (owned) leading the team at level 7, its skills at level 1, out of its base.
	static AttributesController SkilledHero(string name, int index)
	{
		// PLAYER_HERO_1 picks which hero leads by its index; the hero is marked unlocked and given
		// level 7 and four skills at level 1.
		Dictionary<string, int> profile = new Dictionary<string, int> { { SaveKey.PLAYER_HERO_1, index }, { name + SaveKey.HERO_CURRENT_LEVEL, 7 }, { name + SaveKey.HERO_UNLOCKED, 1 } };
		for (int i = 0; i < 4; i++) profile[name + SaveKey.HERO_SKILL_LEVEL_PREFIX + i] = 1;
		AttributesController hero = StartMatch(profile);
		hero.transform.position += new Vector3(0, 0, 8);
		return hero;
	}

	// The first enemy hero, held still in front of the hero.
	// A match with one of each of these items owned.
	static AttributesController OwningItems(params string[] items)
	{
		Dictionary<string, int> profile = new Dictionary<string, int>();
		// ITEM_QUANTITY_PREFIX plus the item's name keeps how many are owned; one of each.
		foreach (string item in items) profile[SaveKey.ITEM_QUANTITY_PREFIX + item] = 1;
		return StartMatch(profile);
	}

	// A match with these items owned and the enemy hero held before the player's hero, out of its base.
	static AttributesController EnemyBeforeOwner(params string[] items)
	{
		AttributesController hero = OwningItems(items);
		// Eight units forward in z takes the hero out of its base before the enemy is placed three
		// units in front.
		hero.transform.position += new Vector3(0, 0, 8);
		AttributesController enemy = EnemyBefore(hero);
		Engine.Frames(2);
		return enemy;
	}

	static AttributesController EnemyBefore(AttributesController hero)
	{
		AttributesController enemy = SceneInitializer.instance.Heroes02[0].GetComponent<AttributesController>();
		Hold(enemy);
		// Three units ahead in z; callers run frames after this before reading health.
		enemy.transform.position = hero.transform.position + new Vector3(0, 0, 3);
		return enemy;
	}

	// The next hero of the player's team, held still beside the hero.
	static AttributesController AllyBeside(AttributesController hero)
	{
		AttributesController ally = SceneInitializer.instance.Heroes01[1].GetComponent<AttributesController>();
		Hold(ally);
		// One unit to the side in x, with two frames to take the new place.
		ally.transform.position = hero.transform.position + new Vector3(1, 0, 0);
		Engine.Frames(2);
		return ally;
	}

	/// <summary>
	/// Slot n is touched at x = (int)(384 + 76.8 n), y 64: slot 1 at 460, 2 at 537, 3 at 614, 4 at
	/// 691.
	/// </summary>
	static void TouchSlot(int slot) { GameHost.Program.Run("touch " + (int)(384 + 76.8f * slot) + " 64"); }

	[Fact]
	public void TheRavagersFourSkillsCastFromTheirSlotsOnTheirTargetsAndCoolDown()
	{
		AttributesController hero = StartMatch(Ravager(7, 1));
		AttributesController enemy = SceneInitializer.instance.Heroes02[0].GetComponent<AttributesController>();
		Hold(enemy);
		// Four units ahead, with two frames to settle before its health is read.
		enemy.transform.position = hero.transform.position + new Vector3(0, 0, 4);
		Engine.Frames(2);
		int hp = enemy.hpCurrent;

		// Slot 1 first waits for a target; the touch on the enemy aims it, and after two seconds
		// the hero has closed to within a unit and dealt exactly 40.
		TouchSlot(1);
		Assert.Equal("Skill Anticipation", hero.behavior.ActiveStateName);
		Play.Touch(enemy.transform.position);
		Engine.Seconds(2);
		Assert.True(Vector3.Distance(hero.transform.position, enemy.transform.position) < 1);
		Assert.Equal(hp - 40, enemy.hpCurrent);
		Engine.Seconds(1.5f);
		Assert.Equal(SkillController.state.InCooldown, hero.skillController.skillState[0]);
		// Touched again while it cools down, slot 1 does not wait for a target again.
		TouchSlot(1);
		Assert.NotEqual("Skill Anticipation", hero.behavior.ActiveStateName);

		// Slot 4 needs no target: two frames later the hero's damage buff is up.
		TouchSlot(4);
		Engine.Frames(2);
		Assert.True(hero.damageBuff > 0);
		Engine.Seconds(1.5f);

		// The enemy is moved ten units off along x and the hero loses 200 health before slot 3,
		// which must heal the hero by at least 20 within 1.1 s.
		enemy.transform.position += new Vector3(10, 0, 0);
		hero.SetCurrentHealth(-200, true);
		hp = hero.hpCurrent;
		TouchSlot(3);
		Engine.Seconds(1.1f);
		Assert.True(hero.hpCurrent >= hp + 20);

		// One unit in front for slot 2, which must take at least 80 off it within 1.5 s and then
		// cool down.
		enemy.transform.position = hero.transform.position + new Vector3(0, 0, 1);
		Engine.Frames(2);
		hp = enemy.hpCurrent;
		TouchSlot(2);
		Play.Touch(enemy.transform.position);
		Engine.Seconds(1.5f);
		Assert.True(enemy.hpCurrent <= hp - 80);
		Assert.Equal(SkillController.state.InCooldown, hero.skillController.skillState[1]);
	}

	[Fact]
	public void ASkillAtLevelZeroIsRefusedAndSkillPointsRaiseSkillsWithinTheLevelRules()
	{
		AttributesController hero = StartMatch(new Dictionary<string, int> { { "Ravager" + SaveKey.HERO_CURRENT_LEVEL, 3 }, { "Ravager" + SaveKey.HERO_SKILL_LEVEL_PREFIX + 0, 1 } });
		Assert.Equal(0, hero.skillController.skillLevels[3]);
		// The fourth skill is at level 0: its slot stays ready and the hero does not wait for a
		// target.
		TouchSlot(4);
		Assert.Equal(SkillController.state.Ready, hero.skillController.skillState[3]);
		Assert.NotEqual("Skill Anticipation", hero.behavior.ActiveStateName);
		int points = hero.skillPoints;
		// x 691 is the column of slot 4; at hero level 3 its level-up leaves it at 0, while the
		// one at x 460 raises skill 1 to level 2 for one point and a second touch leaves it at 2.
		GameHost.Program.Run("touch 691 115");
		Assert.Equal(0, hero.skillController.skillLevels[3]);
		GameHost.Program.Run("touch 460 115");
		Assert.Equal(2, hero.skillController.skillLevels[0]);
		Assert.Equal(points - 1, hero.skillPoints);
		GameHost.Program.Run("touch 460 115");
		Assert.Equal(2, hero.skillController.skillLevels[0]);
	}

	// The characters page shows a skill's values for its level from the language table; the skill deals them, and its
	// cooldown runs at the hero's ability regeneration, which grows with its level.
	[Fact]
	public void ASkillRaisedOnTheCharactersPageDealsItsShownDamageAndIsReadyAgainAfterItsShownCooldown()
	{
		AttributesController hero = StartMatch(new Dictionary<string, int> { { "Ravager" + SaveKey.HERO_CURRENT_LEVEL, 3 }, { "Ravager" + SaveKey.HERO_SKILL_LEVEL_PREFIX + 0, 1 } });
		hero.transform.position += new Vector3(0, 0, 8);
		AttributesController enemy = EnemyBefore(hero);
		Play.Tap("GUICamera/HUDPanel/PauseButton");
		Play.Tap("GUICamera/Pause/Buttons/Characters");
		// Raising skill 1 from 1 to 2 on the page shows Damage 55 and Cooldown 9.5, and the cast
		// below must take exactly those 55.
		Play.Tap("GUICamera/PauseCharacter/skillLevelUp");
		Assert.Equal(new[] { "Damage", "55", "Cooldown", "9.5" }, new[] { "skillAttributesNames0", "skillLevelCurrentAttributes0", "skillAttributesNames1", "skillLevelCurrentAttributes1" }.Select(t => Play.Text("GUICamera/PauseCharacter/" + t)));
		Play.Tap("GUICamera/PauseCharacter/Buttons/Back");
		int hp = enemy.hpCurrent;
		TouchSlot(1);
		Play.Touch(enemy.transform.position);
		Engine.Seconds(2);
		Assert.Equal(hp - 55, enemy.hpCurrent);
		Engine.Seconds(1.5f);
		Assert.Equal(SkillController.state.InCooldown, hero.skillController.skillState[0]);
		// At level 3 ability regeneration is 1.06, and the cooldown runs that much faster: 9.5 /
		// 1.06 = 8.96 s, 448 frames, after which the skill is ready and waits for a target again.
		Assert.Equal(1.06f, hero.abilityRegeneration, 3);
		Engine.Seconds(9.5f / 1.06f);
		Assert.Equal(SkillController.state.Ready, hero.skillController.skillState[0]);
		TouchSlot(1);
		Assert.Equal("Skill Anticipation", hero.behavior.ActiveStateName);
	}

	// Shatter Blow deals its damage to the enemy; its cost, 15 % of the hero's health, the hero pays.
	[Fact]
	public void ShatterBlowHitsTheEnemyForItsDamageAndCostsTheHeroItsOwnHealth()
	{
		AttributesController hero = SkilledHero("Red Storm", 7);
		AttributesController enemy = EnemyBefore(hero);
		Engine.Frames(2);
		int hp = enemy.hpCurrent, own = hero.hpCurrent;
		TouchSlot(4);
		Engine.Seconds(2);
		Assert.Equal(hp - 70, enemy.hpCurrent);
		// The cost is 15 % of the hero's max health, truncated: hpMax 620 costs 93.
		Assert.Equal(own - (int)(hero.hpMax * 0.15f), hero.hpCurrent);
	}

	[Fact]
	public void ASkillAimedOutOfItsRangeWalksTheHeroIntoRangeFirst()
	{
		AttributesController hero = SkilledHero("Ravager", 0);
		AttributesController enemy = EnemyBefore(hero);
		// Ten units ahead is out of the skill's range: after one second no damage yet, after five
		// the hero stands within a unit and has dealt its 40.
		enemy.transform.position = hero.transform.position + new Vector3(0, 0, 10);
		Engine.Frames(2);
		int hp = enemy.hpCurrent;
		TouchSlot(1);
		Play.Touch(enemy.transform.position);
		Engine.Seconds(1);
		Assert.Equal(hp, enemy.hpCurrent);
		Engine.Seconds(4);
		Assert.True(Vector3.Distance(hero.transform.position, enemy.transform.position) < 1);
		Assert.Equal(hp - 40, enemy.hpCurrent);
	}

	[Fact]
	public void AnOwnedItemUsedFromItsSlotHealsUsesUpAUnitAndCoolsDownThenIsRefused()
	{
		AttributesController hero = StartMatch(new Dictionary<string, int> { { SaveKey.ITEM_QUANTITY_PREFIX + "Health Potion", 2 } });
		hero.transform.position += new Vector3(0, 0, 8);
		// Two potions owned show as "2" on the first item slot, and each use heals exactly 100 and
		// saves one less.
		Assert.Equal("2", Play.Text("GUICamera/HUDPanel/Item01Slot/QuantityIcon/Quantity"));
		hero.SetCurrentHealth(-300, true);
		int hp = hero.hpCurrent;
		GameHost.Program.Run("touch 697 243");
		Engine.Seconds(0.5f);
		Assert.Equal(hp + 100, hero.hpCurrent);
		Assert.Equal(1, PlayerPrefs.GetInt(SaveKey.ITEM_QUANTITY_PREFIX + "Health Potion"));
		Assert.True(ItemManager.instance.cooldownLst[0] > 0);
		// A second touch half a second later falls in the cooldown and heals nothing; after one
		// second more the third touch works.
		GameHost.Program.Run("touch 697 243");
		Engine.Seconds(0.5f);
		Assert.Equal(hp + 100, hero.hpCurrent);
		Engine.Seconds(1);
		GameHost.Program.Run("touch 697 243");
		Engine.Seconds(2);
		Assert.Equal(hp + 200, hero.hpCurrent);
		Assert.Equal(0, PlayerPrefs.GetInt(SaveKey.ITEM_QUANTITY_PREFIX + "Health Potion"));
		hero.SetCurrentHealth(-300, true);
		hp = hero.hpCurrent;
		// With none left a touch on the slot heals nothing.
		GameHost.Program.Run("touch 697 243");
		Engine.Seconds(1);
		Assert.Equal(hp, hero.hpCurrent);
	}

	[Fact]
	public void ItemsOfEachKindRunTheirEffectsFromTheirSlots()
	{
		// The items fill the slots in this order, which the touches from x 697 to x 928 use one by
		// one, each checked by its own effect.
		string[] items = { "Regeneration Flask", "War Drums", "Earthquake Scroll", "Town Portal", "Battle Banner" };
		AttributesController hero = OwningItems(items);
		AttributesController enemy = SceneInitializer.instance.Heroes02[0].GetComponent<AttributesController>();
		AttributesController ally = SceneInitializer.instance.Heroes01[1].GetComponent<AttributesController>();
		Hold(enemy, ally);
		hero.transform.position += new Vector3(0, 0, 12);
		// The enemy is held 30 units off in x; the hero then loses 300 health so the flask has
		// room to heal.
		enemy.transform.position = hero.transform.position + new Vector3(30, 0, 0);
		Engine.Frames(2);
		hero.SetCurrentHealth(-300, true);
		int hp = hero.hpCurrent;

		GameHost.Program.Run("touch 697 243");
		Engine.Seconds(3.5f);
		// In 3.5 s the flask has healed 60 in all.
		Assert.Equal(hp + 60, hero.hpCurrent);
		GameHost.Program.Run("touch 755 243");
		Engine.Seconds(0.5f);
		Assert.Equal(10, hero.damageBuff);
		hp = enemy.hpCurrent;
		GameHost.Program.Run("touch 812 243");
		Engine.Seconds(3);
		Assert.Equal(hp - 30, enemy.hpCurrent);
		// The fourth slot's portal takes the hero to within half a unit of BlueSpawn1 within 1.5
		// s; the ally is then put beside it for the banner's armour 5.
		GameHost.Program.Run("touch 870 243");
		Engine.Seconds(1.5f);
		Assert.True(Vector3.Distance(GameObject.Find("BlueSpawn1").transform.position, hero.transform.position) < 0.5f);
		ally.transform.position = hero.transform.position + new Vector3(1, 0, 0);
		Engine.Frames(2);
		GameHost.Program.Run("touch 928 243");
		Engine.Seconds(0.5f);
		Assert.Equal(5, ally.armorBuff);
		// Each of the five was owned once and used once, so every quantity is saved as 0.
		foreach (string item in items) Assert.Equal(0, PlayerPrefs.GetInt(SaveKey.ITEM_QUANTITY_PREFIX + item));
	}

	[Fact]
	public void APassiveItemBuffsThePlayersHeroesLeavesOnDeathAndComesBackOnRespawn()
	{
		AttributesController hero = StartMatch(new Dictionary<string, int> { { SaveKey.ITEM_QUANTITY_PREFIX + "Iron Amulet", 1 } });
		Engine.Frame();
		// The amulet gives armour 4 to each of the three heroes of the team after one frame.
		Assert.Equal(new[] { 4, 4, 4 }, SceneInitializer.instance.Heroes01.Select(h => h.GetComponent<AttributesController>().armorBuff).ToArray());
		hero.transform.position += new Vector3(4, 0, 4);
		hero.SetCurrentHealth(-10000, true);
		// One second after death the hero's amulet armour is gone; at twelve seconds it has
		// respawned on BlueSide and has its 4 again.
		Engine.Seconds(1);
		Assert.Equal(0, hero.armorBuff);
		Engine.Seconds(11);
		Assert.Equal(LayerMask.NameToLayer("BlueSide"), hero.gameObject.layer);
		Assert.Equal(4, hero.armorBuff);
	}

	[Fact]
	public void TheCrusadersFourSkillsCastFromTheirSlotsOnTheirTargets()
	{
		AttributesController hero = SkilledHero("Crusader", 1);
		AttributesController enemy = EnemyBefore(hero);
		AttributesController ally = AllyBeside(hero);
		ally.SetCurrentHealth(-200, true);
		int allyHp = ally.hpCurrent;
		// Blinding Light runs its passes and lets the hero go: the next skill casts.
		TouchSlot(4);
		Play.Touch(enemy.transform.position);
		Engine.Seconds(0.5f);
		Assert.Equal(-10, enemy.damageBuff);
		Engine.Seconds(2);
		Assert.Equal(SkillController.state.InCooldown, hero.skillController.skillState[3]);

		int hp = enemy.hpCurrent;
		TouchSlot(1);
		Play.Touch(enemy.transform.position);
		Engine.Seconds(2.5f);
		Assert.True(enemy.hpCurrent <= hp - 50);
		Assert.Equal(SkillController.state.InCooldown, hero.skillController.skillState[0]);
		TouchSlot(2);
		Play.Touch(enemy.transform.position);
		Engine.Seconds(1);
		// Slot 2, aimed at the enemy, must still heal the wounded ally beside the hero by at least
		// 60.
		Assert.True(ally.hpCurrent >= allyHp + 60);
		hp = enemy.hpCurrent;
		TouchSlot(3);
		Play.Touch(enemy.transform.position);
		Engine.Seconds(1.5f);
		Assert.True(enemy.hpCurrent <= hp - 45);
	}

	[Fact]
	public void TheSoultakersFourSkillsCastFromTheirSlotsOnTheirTargets()
	{
		// Four seconds a slot, with at least 10, 60, 40 and 15 taken off the enemy.
		CastEachOnTheEnemy(SkilledHero("Soultaker", 2), 10, 60, 40, 15);
	}

	[Fact]
	public void TheSandQueensFourSkillsCastFromTheirSlotsOnTheirTargets()
	{
		AttributesController hero = SkilledHero("Sand Queen", 3);
		AttributesController enemy = EnemyBefore(hero);
		Engine.Frames(2);
		CastOnTheEnemy(hero, enemy, 1, 40);
		// Curse lowers the armour while it lasts.
		CastOnTheEnemy(hero, enemy, 2, 10, 2.5f);
		Assert.True(enemy.armorBuff < 0);
		CastOnTheEnemy(hero, enemy, 3, 30);
		CastOnTheEnemy(hero, enemy, 4, 50);
	}

	[Fact]
	public void TheMindEatersFourSkillsCastFromTheirSlotsOnTheirTargets()
	{
		AttributesController hero = SkilledHero("Mind-Eater", 4);
		AttributesController ally = AllyBeside(hero);
		AttributesController enemy = EnemyBefore(hero);
		Engine.Frames(2);
		CastOnTheEnemy(hero, enemy, 1, 40, 4.5f);
		CastOnTheEnemy(hero, enemy, 2, 20);
		// Slot 3 gives the ally armour 5, gone 4.5 s after it was read.
		BuffWhileItLasts(3, () => ally.armorBuff, 5, 4.5f);
		// Full health is given back before slot 4.
		hero.SetCurrentHealth(hero.hpMax, true);
		CastOnTheEnemy(hero, enemy, 4, 50);
	}

	[Fact]
	public void TheSunbirdsFourSkillsCastFromTheirSlotsOnTheirTargets()
	{
		AttributesController hero = SkilledHero("Sunbird", 5);
		AttributesController ally = AllyBeside(hero);
		ally.SetCurrentHealth(-200, true);
		int allyHp = ally.hpCurrent;
		// Times of 5, 8, 4 and 10.5 s for the slots; slot 3 must take nothing off the enemy, and
		// the wounded ally must have got at least 80 back in all.
		CastEachOnTheEnemy(hero, new[] { 5f, 8, 4, 10.5f }, 30, 20, 0, 80);
		Assert.True(ally.hpCurrent >= allyHp + 80);
	}

	[Fact]
	public void TheRedStormsFourSkillsCastFromTheirSlotsOnTheirTargets()
	{
		CastEachOnTheEnemy(SkilledHero("Red Storm", 7), 40, 30, 20, 70);
	}

	[Fact]
	public void TheShadeCountesssFourSkillsCastFromTheirSlotsOnTheirTargets()
	{
		AttributesController hero = SkilledHero("Shade Countess", 9);
		AttributesController enemy = EnemyBefore(hero);
		Engine.Frames(2);
		CastOnTheEnemy(hero, enemy, 1, 30, 6.5f);
		CastOnTheEnemy(hero, enemy, 2, 15, 6);
		// Void Step's speed lasts its duration, then ends.
		TouchSlot(3);
		Play.Touch(enemy.transform.position);
		Engine.Seconds(1.5f);
		// 1.5 s after Void Step the hero's movement buff is 2, and five seconds later it is 0.
		Assert.Equal(2, hero.movementBuff);
		Engine.Seconds(5);
		Assert.Equal(0, hero.movementBuff);
		CastOnTheEnemy(hero, enemy, 4, 20, 8);
		// After slot 4 the enemy must not be left invisible.
		Assert.False(enemy.isInvisible);
	}

	[Fact]
	public void TheElectricDemonsFourSkillsCastFromTheirSlotsOnTheirTargets()
	{
		AttributesController hero = SkilledHero("Electric Demon", 10);
		// Slot 4 must take at least 80 (four times 20), and demonRain must be off afterwards.
		CastEachOnTheEnemy(hero, new[] { 5f, 5, 5, 8 }, 50, 10, 30, 4 * 20);
		Assert.False(hero.demonRain);
	}

	[Fact]
	public void TheGhostEmperorsFourSkillsCastFromTheirSlotsOnTheirTargets()
	{
		AttributesController hero = SkilledHero("Ghost Emperor", 8);
		AttributesController enemy = EnemyBefore(hero);
		AttributesController ally = AllyBeside(hero);
		CastOnTheEnemy(hero, enemy, 1, 45);
		// Slot 2 gives the ally damage 8 for five seconds and then cools down; slot 3 gives the
		// hero armour 10.
		BuffWhileItLasts(2, () => ally.damageBuff, 8, 5);
		Assert.Equal(SkillController.state.InCooldown, hero.skillController.skillState[1]);
		TouchSlot(3);
		Engine.Seconds(1.5f);
		Assert.Equal(10, hero.armorBuff);
		Engine.Seconds(3);
		Assert.Equal(SkillController.state.InCooldown, hero.skillController.skillState[2]);
		CastOnTheEnemy(hero, enemy, 4, 45, 11);
	}

	// The skill in this slot gives its buff while it lasts and takes it back when it ends.
	static void BuffWhileItLasts(int slot, System.Func<int> buff, int value, float seconds)
	{
		TouchSlot(slot);
		Engine.Seconds(1.5f);
		// Read 1.5 s after the touch, then again the given seconds later, when it must be 0.
		Assert.Equal(value, buff());
		Engine.Seconds(seconds);
		Assert.Equal(0, buff());
	}

	// Each skill slot in turn, aimed at the enemy held in front, the hero healed before each: each takes at least its
	// hit off it within its time and cools down.
	static AttributesController CastEachOnTheEnemy(AttributesController hero, params int[] hits)
	{
		// Four seconds for each of the four slots.
		return CastEachOnTheEnemy(hero, new[] { 4f, 4, 4, 4 }, hits);
	}

	static AttributesController CastEachOnTheEnemy(AttributesController hero, float[] seconds, params int[] hits)
	{
		AttributesController enemy = EnemyBefore(hero);
		Engine.Frames(2);
		for (int slot = 1; slot <= 4; slot++)
		{
			// The hero is healed to full before each slot, so skills that cost health or need a
			// fighting hero find it the same each time.
			hero.SetCurrentHealth(hero.hpMax, true);
			CastOnTheEnemy(hero, enemy, slot, hits[slot - 1], seconds[slot - 1]);
		}
		return enemy;
	}

	static void CastOnTheEnemy(AttributesController hero, AttributesController enemy, int slot, int hit, float seconds = 4)
	{
		int hp = enemy.hpCurrent;
		TouchSlot(slot);
		Play.Touch(enemy.transform.position);
		Engine.Seconds(seconds);
		// At least the hit, since other damage in those seconds may add to it; the skill must also
		// be cooling down.
		Assert.True(enemy.hpCurrent <= hp - hit);
		Assert.Equal(SkillController.state.InCooldown, hero.skillController.skillState[slot - 1]);
	}

	[Fact]
	public void ThePillBugsFourSkillsCastFromTheirSlotsOnTheirTargets()
	{
		AttributesController hero = SkilledHero("Pill Bug", 6);
		AttributesController enemy = EnemyBefore(hero);
		Engine.Frames(2);
		CastOnTheEnemy(hero, enemy, 1, 30);
		int hp = enemy.hpCurrent;
		TouchSlot(2);
		Play.Touch(enemy.transform.position);
		Engine.Seconds(1.5f);
		Assert.True(enemy.hpCurrent <= hp - 20);
		// Slot 2 leaves the enemy stunned 1.5 s after the cast.
		Assert.Equal("Stun", enemy.behavior.ActiveStateName);
		Engine.Seconds(2.5f);
		TouchSlot(3);
		// Slot 3 makes the hero invincible, invisible and faster; three seconds later it is no
		// longer invincible.
		Engine.Seconds(2);
		Assert.True(hero.isInvincible && hero.isInvisible);
		Assert.True(hero.movementBuff > 0);
		Engine.Seconds(3);
		Assert.False(hero.isInvincible);
		Assert.Equal(SkillController.state.InCooldown, hero.skillController.skillState[2]);
		CastOnTheEnemy(hero, enemy, 4, 60);
	}

	[Fact]
	public void TheVoidOrbPullsItsTargetsAndHitsThemOnceATickAndTheConcussionBombPushesThemAway()
	{
		AttributesController enemy = EnemyBeforeOwner("Void Orb", "Concussion Bomb");
		int hp = enemy.hpCurrent;
		// The orb is aimed one unit beside the enemy: it takes 10 at 0.6 s and 10 more at 1.1 s,
		// and is pulled within 0.9 of the orb.
		Vector3 orb = enemy.transform.position + new Vector3(1, 0, 0);
		GameHost.Program.Run("touch 697 243");
		Play.Touch(orb);
		Engine.Seconds(0.6f);
		Assert.Equal(hp - 10, enemy.hpCurrent);
		Engine.Seconds(0.5f);
		Assert.Equal(hp - 20, enemy.hpCurrent);
		Assert.True(Vector3.Distance(enemy.transform.position, orb) < 0.9f);
		Engine.Seconds(3);

		hp = enemy.hpCurrent;
		Vector3 bomb = enemy.transform.position + new Vector3(1, 0, 0);
		GameHost.Program.Run("touch 755 243");
		Play.Touch(bomb);
		Engine.Seconds(2);
		// The bomb, one unit beside, must push the enemy more than 1.5 units away and take 20.
		Assert.True(Vector3.Distance(enemy.transform.position, bomb) > 1.5f);
		Assert.Equal(hp - 20, enemy.hpCurrent);
	}

	[Fact]
	public void EntanglingRootsAndTheThunderBombHitAndStunTheEnemiesWhereAimed()
	{
		AttributesController enemy = EnemyBeforeOwner("Entangling Roots", "Thunder Bomb");
		int hp = enemy.hpCurrent;
		GameHost.Program.Run("touch 697 243");
		Play.Touch(enemy.transform.position);
		Engine.Seconds(0.5f);
		Assert.Equal(hp - 15, enemy.hpCurrent);
		// Entangling Roots takes 15 and stuns, and after four seconds the stun has ended.
		Assert.Equal("Stun", enemy.behavior.ActiveStateName);
		Engine.Seconds(4);
		Assert.NotEqual("Stun", enemy.behavior.ActiveStateName);

		hp = enemy.hpCurrent;
		Vector3 bomb = enemy.transform.position + new Vector3(1, 0, 0);
		GameHost.Program.Run("touch 755 243");
		Play.Touch(bomb);
		Engine.Seconds(0.5f);
		// The thunder bomb takes 25 and stuns within half a second, and by 1.5 s the enemy is
		// pushed more than 1.5 units from it.
		Assert.Equal(hp - 25, enemy.hpCurrent);
		Assert.Equal("Stun", enemy.behavior.ActiveStateName);
		Engine.Seconds(1);
		Assert.True(Vector3.Distance(enemy.transform.position, bomb) > 1.5f);
	}

	[Fact]
	public void TheOtherItemsHealBuffAndHealAroundAndThePassiveHeartAndBootsRaiseEveryHerosHealthAndSpeed()
	{
		AttributesController hero = OwningItems("Elixir of Might", "Troll Heart", "Pilgrim Boots", "Healing Totem", "Sacred Spring");
		hero.transform.position += new Vector3(0, 0, 8);
		AttributesController ally = SceneInitializer.instance.Heroes01[1].GetComponent<AttributesController>();
		Hold(ally);
		ally.transform.position = hero.transform.position + new Vector3(1, 0, 0);
		Engine.Frames(2);
		// The passive heart and boots raise max health by 50 and movement by 1 for each of the
		// three heroes.
		Assert.Equal(new[] { 50, 50, 50 }, SceneInitializer.instance.Heroes01.Select(h => h.GetComponent<AttributesController>().hpMaxBuff).ToArray());
		Assert.Equal(new[] { 1f, 1f, 1f }, SceneInitializer.instance.Heroes01.Select(h => h.GetComponent<AttributesController>().movementBuff).ToArray());
		hero.SetCurrentHealth(-300, true);
		ally.SetCurrentHealth(-200, true);
		int hp = hero.hpCurrent, allyHp = ally.hpCurrent;
		GameHost.Program.Run("touch 697 243");
		Engine.Seconds(0.5f);
		// The elixir heals 80 and gives damage 8; the totem (fourth slot) gives the ally armour
		// and 30 health within 1.1 s, and the spring (fifth) heals it 30 more.
		Assert.Equal(hp + 80, hero.hpCurrent);
		Assert.Equal(8, hero.damageBuff);
		GameHost.Program.Run("touch 870 243");
		Engine.Seconds(1.1f);
		Assert.True(ally.armorBuff > 0);
		Assert.True(ally.hpCurrent >= allyHp + 30);
		allyHp = ally.hpCurrent;
		Engine.Seconds(2);
		GameHost.Program.Run("touch 928 243");
		Engine.Seconds(1.5f);
		Assert.True(ally.hpCurrent >= allyHp + 30);
	}

	/// <summary>
	/// The store's rows are clones of StoreItem, picked in Play paths by their index in brackets.
	/// </summary>
	const string StoreRow = "InGameStoreManager/StorePanel/Items/StoreItem(Clone)";

	static void OpenStore()
	{
		Play.Tap("GUICamera/HUDPanel/GameStore/BtnStore");
		Engine.Seconds(0.5f);
	}

	[Fact]
	public void TheInGameStoreStopsTimeSellsItemsIntoFreeSlotsAndRestartsTimeWhenClosed()
	{
		// 300 gold and one potion owned; the store opens with timeScale 0 and this price and name
		// order.
		StartMatch(new Dictionary<string, int> { { SaveKey.GOLD, 300 }, { SaveKey.ITEM_QUANTITY_PREFIX + "Health Potion", 1 } });
		OpenStore();
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(new[] { "100", "150", "200", "80", "220" }, Enumerable.Range(0, 5).Select(i => Play.Text(StoreRow + "[" + i + "]/Price")).ToArray());
		Assert.Equal(new[] { "Health Potion", "Regeneration Flask", "War Drums", "Town Portal", "Concussion Bomb" }, Enumerable.Range(0, 5).Select(i => Play.Text(StoreRow + "[" + i + "]/Name")).ToArray());
		Play.Tap(StoreRow + "[1]/Button");
		// The flask costs 150, so 300 leaves 150; the potion costs 100, leaving 50 and a second
		// potion.
		Assert.Equal(150, PlayerPrefs.GetInt(SaveKey.GOLD));
		Assert.Equal(1, PlayerPrefs.GetInt(SaveKey.ITEM_QUANTITY_PREFIX + "Regeneration Flask"));
		Play.Tap(StoreRow + "[0]/Button");
		Assert.Equal(2, PlayerPrefs.GetInt(SaveKey.ITEM_QUANTITY_PREFIX + "Health Potion"));
		Assert.Equal("50", Play.Text("InGameStoreManager/StorePanel/Gold"));

		// The drums cost 200, more than the 50 left: nothing is bought and the not-enough-gold
		// popup shows; its Button0 opens the waiting popup, and gold stays at 50.
		Play.Tap(StoreRow + "[2]/Button");
		Assert.True(Play.Shown("PopUpManager/NotEnoughCash"));
		Assert.Equal("Not enough gold. Buy more?", Play.Text("PopUpManager/NotEnoughCash/Text"));
		Assert.Equal(0, PlayerPrefs.GetInt(SaveKey.ITEM_QUANTITY_PREFIX + "War Drums"));
		Play.Tap("PopUpManager/NotEnoughCash/Buttons/Button0");
		Assert.True(Play.Shown("PopUpManager/WaitingPopUp"));
		Assert.Equal(50, PlayerPrefs.GetInt(SaveKey.GOLD));

		// Resume brings timeScale back to 1; the potions show 2 in slot 1 and the flask 1 in the
		// second slot, now shown.
		Play.Tap("InGameStoreManager/StorePanel/Resume");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal("2", Play.Text("GUICamera/HUDPanel/Item01Slot/QuantityIcon/Quantity"));
		Assert.Equal("1", Play.Text("GUICamera/HUDPanel/Item02Slot/QuantityIcon/Quantity"));
		Assert.True(Play.Shown("GUICamera/HUDPanel/Item02Slot"));
	}

	[Fact]
	public void WithFiveSlotsTheStoreSwapsTheSelectedSlotUnlessItCoolsDownAndUpgradesAPassiveItem()
	{
		OwningItems("Health Potion", "Elixir of Might", "Troll Heart", "War Drums", "Iron Amulet");
		// The touch at 870 uses the fourth slot's item, War Drums, so that slot cools down.
		GameHost.Program.Run("touch 870 243");
		OpenStore();
		Play.Tap(StoreRow + "[4]/Button");
		Assert.Equal(2, PlayerPrefs.GetInt(SaveKey.ITEM_QUANTITY_PREFIX + "Iron Amulet"));
		// No gold is set in the profile, so this expects a purse of 10000; the amulet's upgrade
		// costs 2000, gives a second amulet and raises its item to index level 1.
		Assert.Equal(10000 - 2000, PlayerPrefs.GetInt(SaveKey.GOLD));
		Assert.Equal(1, ItemManager.instance.lstItens[4].GetComponent<Skill>().indexLevel);

		Play.Tap("InGameStoreManager/StorePanel/Slots/Slot4");
		// With slot 4, still cooling down, selected, row 6 is refused with the can't-switch
		// message and War Drums stays; with slot 2 selected, row 6 replaces the elixir with Town
		// Portal for 80.
		Play.Tap(StoreRow + "[6]/Button");
		Assert.Equal(Strings.CANT_SWITCH_ITEM, Play.Text("PopUpManager/MessagePopUp/Text"));
		Assert.Equal("War Drums", ItemManager.instance.lstItens[3].GetComponent<Skill>().sName);
		Play.Tap("InGameStoreManager/StorePanel/Slots/Slot2");
		Play.Tap(StoreRow + "[6]/Button");
		Assert.Equal(new[] { "Health Potion", "Town Portal", "Troll Heart", "War Drums", "Iron Amulet" }, ItemManager.instance.lstItens.Select(i => i.GetComponent<Skill>().sName).ToArray());
		Assert.Equal(10000 - 2000 - 80, PlayerPrefs.GetInt(SaveKey.GOLD));
	}
}

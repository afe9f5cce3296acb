/*
 * Holds one map's settings, and LoadMap copies them into static fields of MapInfoLoader. Some
 * names change on the way: objective1 becomes secondaryDescription1 and objective1Big becomes
 * secondaryBigDescription1. isUnlockable, isLocked, card, menuList and listIndex are not copied
 * and stay on this object.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Object resolves to UnityEngine.Object, because UnityEngine is the only imported namespace that
/// defines it.
/// </summary>
public class MapsAttributesController : Object {

	public string hint;
	public int victoryBonus;
	public bool isQuickMatch;
	public string stageName;
	public string unityMap;
	public int matchTime;
	public int id;

	public MapInfoLoader.IluminationKind illumination;
	public MapInfoLoader.PrimaryObjective primaryObjective;
	public MapInfoLoader.SecondaryObjective secondaryObjective1;
	public MapInfoLoader.SecondaryObjective secondaryObjective2;

	// Objective attributes
	public string enemyHeroNameObjective;
	public List<HeroConfig> enemyHeroes = new List<HeroConfig>();
	public int killsHeroQuantityObjective;
	public int killsSpreeQuantityObjective;
	public int dominanceObjective;
	public string objective1;
	public string objective2;
	public string objective1Big;
	public string objective2Big;

	// Enemy handicaps
	public int sourceLevel;
	public int towerLevel;
	public int minionLevel;

	public int enemySourceLevel;
	public int enemyTowerLevel;
	public int enemyMinionLevel;

	public int enemyLevelUpTimeSource;
	public int enemyLevelUpTimeTower;
	public int enemyLevelUpTimeMinion;
	public int enemyLevelUpTimeHeroes;

	public bool isUnlockable;
	public bool isLocked;

	/// <summary>
	/// LoadMap does not copy these menu references or the lock flags above.
	/// </summary>
	public MapSelectionTemplate card;
	public UIScrollList menuList;
	public int listIndex;

	public MapsAttributesController(){}

	/// <summary>
	/// Each call overwrites every copied MapInfoLoader field, so the map loaded last sets all of
	/// them.
	/// </summary>
	public void LoadMap()
	{
		MapInfoLoader.hint = hint;
		MapInfoLoader.victoryBonus = victoryBonus;
		MapInfoLoader.isQuickMatch = isQuickMatch;
		MapInfoLoader.stageName = stageName;
		MapInfoLoader.unityMap = unityMap;
		MapInfoLoader.matchTime = matchTime;
		MapInfoLoader.id = id;

		MapInfoLoader.illumination = illumination;
		MapInfoLoader.primaryObjective = primaryObjective;
		// The target names differ: secondaryObjective1 and secondaryObjective2 go to
		// secondaryObjectiveOne and secondaryObjectiveTwo.
		MapInfoLoader.secondaryObjectiveOne = secondaryObjective1;
		MapInfoLoader.secondaryObjectiveTwo = secondaryObjective2;
		
		MapInfoLoader.enemyHeroNameObjective = enemyHeroNameObjective;
		// Assigns the same list object, not a copy, so later changes to this list show through
		// MapInfoLoader.enemyHeroes too.
		MapInfoLoader.enemyHeroes = enemyHeroes;
		MapInfoLoader.killsHeroQuantityObjective = killsHeroQuantityObjective;
		
		MapInfoLoader.killsSpreeQuantityObjective = killsSpreeQuantityObjective;
		
		MapInfoLoader.dominanceObjective = dominanceObjective;
		
		MapInfoLoader.secondaryDescription1 = objective1;
		MapInfoLoader.secondaryDescription2 = objective2;
		
		MapInfoLoader.secondaryBigDescription1 = objective1Big;
		MapInfoLoader.secondaryBigDescription2 = objective2Big;

		MapInfoLoader.sourceLevel = sourceLevel;
		MapInfoLoader.towerLevel = towerLevel;
		MapInfoLoader.minionLevel = minionLevel;

		MapInfoLoader.enemySourceLevel = enemySourceLevel;
		MapInfoLoader.enemyTowerLevel = enemyTowerLevel;
		MapInfoLoader.enemyMinionLevel = enemyMinionLevel;

		MapInfoLoader.enemyLevelUpTimeSource = enemyLevelUpTimeSource;
		MapInfoLoader.enemyLevelUpTimeTower = enemyLevelUpTimeTower;
		MapInfoLoader.enemyLevelUpTimeMinion = enemyLevelUpTimeMinion;
		MapInfoLoader.enemyLevelUpTimeHeroes = enemyLevelUpTimeHeroes;
		
	}
}

/*
 * Holds the next match's settings in static fields, so they last across scene loads with no object
 * to carry them. Fields not set for a match keep their defaults or whatever the previous match
 * left in them.
 */
using UnityEngine;
using System.Collections.Generic;

// The match to play, set by the menu (MapsAttributesController.LoadMap) or the splash (the tutorial) before the battle loads.
public static class MapInfoLoader
{
	public enum IluminationKind { DAY, NIGHT, DAWN }
	public enum PrimaryObjective { DESTROY_NEXUS, SOURCE, SURVIVAL, TIME_ATTACK, TUTORIAL }
	/// <summary>
	/// INVINCIBLE is another name for the same value as INVENCIBILITY, so both compare equal.
	/// </summary>
	public enum SecondaryObjective { NONE, ALL_TOWERS_NO_DAMAGE, DOMINANCE, INVENCIBILITY, INVINCIBLE = INVENCIBILITY, KEEP_TOWERS, KILLING_SPREE, KILL_HERO, ONE_TOWER_NO_DAMAGE, SOURCE_NO_DAMAGE }

	public static int id;
	/// <summary>
	/// Text fields start empty rather than null, so they can be read before any match sets them.
	/// </summary>
	public static string hint = string.Empty;
	public static int victoryBonus;
	public static bool isQuickMatch;
	public static string stageName = string.Empty;
	public static string unityMap = string.Empty;
	public static int matchTime;
	public static IluminationKind illumination;

	public static PrimaryObjective primaryObjective;
	public static SecondaryObjective secondaryObjectiveOne;
	public static SecondaryObjective secondaryObjectiveTwo;
	public static string secondaryDescription1 = string.Empty;
	public static string secondaryDescription2 = string.Empty;
	public static string secondaryBigDescription1 = string.Empty;
	public static string secondaryBigDescription2 = string.Empty;

	public static string enemyHeroNameObjective = string.Empty;
	/// <summary>
	/// The list is created once; its entries stay until cleared.
	/// </summary>
	public static List<HeroConfig> enemyHeroes = new List<HeroConfig>();
	public static int killsHeroQuantityObjective;
	public static int killsSpreeQuantityObjective;
	public static int dominanceObjective;

	/// <summary>
	/// Melee minions default to the blue and red ids; ranged minion ids start empty.
	/// </summary>
	public static string minionMeleeId = "MinionBlue";
	public static string minionRangedId = string.Empty;
	public static string enemyMinionMeleeId = "MinionRed";
	public static string enemyMinionRangedId = string.Empty;

	/// <summary>
	/// Both sides' structures and minions start at level 1.
	/// </summary>
	public static int sourceLevel = 1;
	public static int towerLevel = 1;
	public static int minionLevel = 1;
	public static int enemySourceLevel = 1;
	public static int enemyTowerLevel = 1;
	public static int enemyMinionLevel = 1;
	/// <summary>
	/// Enemy level-up times default to 0.
	/// </summary>
	public static int enemyLevelUpTimeSource;
	public static int enemyLevelUpTimeTower;
	public static int enemyLevelUpTimeMinion;
	public static int enemyLevelUpTimeHeroes;

	// The featured items of the item shop, shown with the match.
	public static string itemWinName1, itemWinName2, itemLoseName1, itemLoseName2;
	public static string itemWinDesc1, itemWinDesc2, itemLoseDesc1, itemLoseDesc2;
	public static Rect itemWinIcon1, itemWinIcon2, itemLoseIcon1, itemLoseIcon2;
}

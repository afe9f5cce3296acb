/*
 * Fills the game's texts from the resource table "Languages" for one language. Load reads the
 * tab-separated table into a key-to-text map, then copies each text into the public static string
 * field of the same name by reflection. It then builds the hero, item and map description arrays
 * from numbered keys, with skill and item stats parsed by Stats. Until Load runs, every string is
 * empty and the three arrays have no entries; a later call with another language overwrites the
 * fields it finds and rebuilds the arrays. The per-language classes such as StringsCN only call
 * Load with their column's name.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One stat row of a skill or item: its name in the loaded language and its values as written in
/// the table, never translated.
/// </summary>
public class SkillStatsStrings
{
	public string SkillStatName;
	// One value a level.
	public string[] SkillStatValues;
}

/// <summary>
/// A hero skill's texts, filled by Load from the keys HERO&lt;n&gt;.SKILL&lt;m&gt;.NAME, .DESC and
/// .STATS.
/// </summary>
public class SkillDescriptionStrings
{
	public string SkillName;
	public string SkillDescription;
	public SkillStatsStrings[] SkillStats;
}

/// <summary>
/// A hero's texts; HeroID comes from HERO_IDS by position, not from the table, and
/// SkillsDescriptions always holds four entries.
/// </summary>
public class HeroStrings
{
	public string HeroID;
	public string HeroName;
	public string Description;
	public SkillDescriptionStrings[] SkillsDescriptions;
}

/// <summary>
/// An item's texts from the keys ITEM&lt;i&gt;.*; ItemAutoID is that i, counted from 0, so it
/// matches the item's place in ITEM_DESCRIPTION.
/// </summary>
public class ItemDescriptionStrings
{
	public int ItemAutoID;
	public string ItemName;
	public string ItemHint;
	// One text a level.
	public string[] ItemDescription;
	/// <summary>
	/// Split on '|' like ItemDescription, so the two arrays can differ in length if their table
	/// cells do.
	/// </summary>
	public string[] ItemUpgradeDescription;
	public SkillStatsStrings[] ItemStats;
}

/// <summary>
/// A map's name and hint from MAP&lt;m&gt;.NAME and MAP&lt;m&gt;.HINT, counted from 0.
/// </summary>
public class MapDescriptionStrings
{
	public string MapName;
	public string MapHint;
}

// The game's texts in the chosen language; each Strings<language>.LoadLanguage() fills them from the language table.
public static class Strings
{
	/// <summary>
	/// Each string field stays "" until Load finds a table key spelled exactly like the field's
	/// name; a field whose key is missing keeps whatever an earlier Load gave it, so switching
	/// language can leave a text in the previous language.
	/// </summary>
	public static string ABOUT = "";
	public static string ACHIEVEMENT_BLITZKRIEG = "";
	public static string ACHIEVEMENT_BOSSMAP_1 = "";
	public static string ACHIEVEMENT_BOSSMAP_2 = "";
	public static string ACHIEVEMENT_BOSSMAP_3 = "";
	public static string ACHIEVEMENT_BOSSMAP_4 = "";
	public static string ACHIEVEMENT_BOSSMAP_5 = "";
	public static string ACHIEVEMENT_BOSSMAP_6 = "";
	public static string ACHIEVEMENT_BOSSMAP_7 = "";
	public static string ACHIEVEMENT_BOSSMAP_8 = "";
	public static string ACHIEVEMENT_BOSSMAP_ALL_1 = "";
	public static string ACHIEVEMENT_BOSSMAP_ALL_2 = "";
	public static string ACHIEVEMENT_BOSSMAP_ALL_3 = "";
	public static string ACHIEVEMENT_BOSSMAP_ALL_4 = "";
	public static string ACHIEVEMENT_BOSSMAP_ALL_5 = "";
	public static string ACHIEVEMENT_BOSSMAP_ALL_6 = "";
	public static string ACHIEVEMENT_BOSSMAP_ALL_7 = "";
	public static string ACHIEVEMENT_BOSSMAP_ALL_8 = "";
	public static string ACHIEVEMENT_DOMINANCE = "";
	public static string ACHIEVEMENT_GOLD_1 = "";
	public static string ACHIEVEMENT_GOLD_2 = "";
	public static string ACHIEVEMENT_HEROES_1 = "";
	public static string ACHIEVEMENT_HEROES_2 = "";
	public static string ACHIEVEMENT_HEROES_3 = "";
	public static string ACHIEVEMENT_HEROES_4 = "";
	public static string ACHIEVEMENT_INVINCIBILITY = "";
	public static string ACHIEVEMENT_MINIONS_1 = "";
	public static string ACHIEVEMENT_MINIONS_2 = "";
	public static string ACHIEVEMENT_MINIONS_3 = "";
	public static string ACHIEVEMENT_MINIONS_4 = "";
	public static string ACHIEVEMENT_TOWERS_1 = "";
	public static string ACHIEVEMENT_TOWERS_2 = "";
	public static string ACHIEVEMENT_TOWERS_3 = "";
	public static string ACHIEVEMENT_TOWERS_4 = "";
	public static string ACHIEVEMENT_TUTORIAL = "";
	public static string ACHIEVEMENT_UNLOCK_GHOSTEMPEROR = "";
	public static string ACHIEVEMENT_UNLOCK_PILLBUG = "";
	public static string ACHIEVEMENT_UNLOCK_REDSTORM = "";
	public static string ACHIEVEMENT_UNLOCK_SHADECOUNTESS = "";
	public static string ACHIEVEMENT_UNLOCK_SUNBIRD = "";
	public static string ADCOLONY_CONFIRMATION = "";
	public static string ADCOLONY_NOTREADY = "";
	public static string ADCOLONY_PLAYVIDEO = "";
	public static string ANDROID_DATE_TIME_WARN_MESSAGE = "";
	public static string ANDROID_DATE_TIME_WARN_NO = "";
	public static string ANDROID_DATE_TIME_WARN_TITLE = "";
	public static string ANDROID_DATE_TIME_WARN_YES = "";
	public static string BACK_TO_MENU = "";
	public static string BUY_MORE = "";
	public static string CANT_SWITCH_ITEM = "";
	public static string CRYSTALS_NOTENOUGH = "";
	public static string EVENT_FEEDBACK_ALLY_HERO_KILLED = "";
	public static string EVENT_FEEDBACK_ALLY_HERO_LEVEL_UP = "";
	public static string EVENT_FEEDBACK_ALLY_SOURCE_UNDER_ATTACK = "";
	public static string EVENT_FEEDBACK_ALLY_TOWER_DESTROYED = "";
	public static string EVENT_FEEDBACK_ALLY_TOWER_UNDER_ATTACK = "";
	public static string EVENT_FEEDBACK_ENEMY_HERO_KILLED = "";
	public static string EVENT_FEEDBACK_ENEMY_TOWER_DESTROYED = "";
	public static string EVENT_FEEDBACK_INCREASE_SKILL_LEVEL = "";
	public static string EVENT_FEEDBACK_RETURN_TO_ALTAR = "";
	public static string EVENT_FEEDBACK_RETURN_TO_ALTAR_PLAYER = "";
	public static string EVENT_FEEDBACK_SELECTED_HERO_KILLED = "";
	public static string EVENT_FEEDBACK_SELECTED_HERO_LEVEL_UP = "";
	public static string EVENT_FEEDBACK_TIME_RUNNING_OUT = "";
	public static string GOLD_NOTENOUGH = "";
	public static string HEROES_CRUSADER_NAME = "";
	public static string HEROES_RAVAGER_NAME = "";
	public static string HEROES_SOULTAKER_NAME = "";
	/// <summary>
	/// ItemManager writes this text directly followed by a slot's item count, with no space added.
	/// </summary>
	public static string HUD_LV = "";
	public static string IAP_ALREADY_OWNED = "";
	public static string IAP_CONVERSIONERROR = "";
	public static string IAP_DISCOUNT = "";
	public static string IAP_FAIL = "";
	public static string IAP_RESTORE = "";
	public static string IAP_RESTORED = "";
	public static string IAP_SUCCESS = "";
	public static string IAP_WAITING = "";
	public static string INGAME_STORE = "";
	public static string ITEMPACKAGE_ATTACKERS_PACK = "";
	public static string ITEMPACKAGE_HEALERS_KIT = "";
	public static string ITEMPACKAGE_LEADER_REGALIA = "";
	public static string LOADING = "";
	public static string LOADING_MISSION_SOURCE = "";
	public static string LOADING_MISSION_SURVIVAL = "";
	public static string LOADING_MISSION_TIMEATTACK = "";
	public static string LOADING_MISSION_TUTORIAL = "";
	public static string LOADING_SUBMISSION_ALLTOWERSNODAMAGE = "";
	public static string LOADING_SUBMISSION_DOMINANCE = "";
	public static string LOADING_SUBMISSION_INVENCIBILITY = "";
	public static string LOADING_SUBMISSION_KEEPTOWERS = "";
	public static string LOADING_SUBMISSION_KILLHERO1 = "";
	public static string LOADING_SUBMISSION_KILLHERO2 = "";
	public static string LOADING_SUBMISSION_KILLINGSPREE1 = "";
	public static string LOADING_SUBMISSION_KILLINGSPREE2 = "";
	public static string LOADING_SUBMISSION_ONETOWERNODAMAGE = "";
	public static string LOADING_SUBMISSION_SOURCENODAMAGE = "";
	public static string MAIL_NOT_REGISTERED = "";
	public static string MENU_ABOUT = "";
	public static string MENU_ABOUT_THIS_GAME = "";
	public static string MENU_BACK = "";
	public static string MENU_BUY = "";
	public static string MENU_BUY_NOW = "";
	public static string MENU_CAMPAIGN = "";
	public static string MENU_CHANGE_LANGUAGE = "";
	public static string MENU_COMING_SOON = "";
	public static string MENU_FEATURED = "";
	public static string MENU_FREE_CRYSTALS = "";
	public static string MENU_LANGUAGE = "";
	public static string MENU_LEVEL = "";
	public static string MENU_LEVELUP = "";
	public static string MENU_LOCKED = "";
	public static string MENU_MENU = "";
	public static string MENU_MORE_GAMES = "";
	public static string MENU_MORE_INFO = "";
	public static string MENU_MULTIPLAYER = "";
	public static string MENU_MUSIC = "";
	public static string MENU_OPTIONS = "";
	public static string MENU_QUICKMATCH = "";
	public static string MENU_QUIT = "";
	public static string MENU_RESUME = "";
	public static string MENU_SELECTED = "";
	public static string MENU_SELECT_CHARACTER = "";
	public static string MENU_SELECT_ITEM = "";
	public static string MENU_SELECT_ITEM_SHORT = "";
	public static string MENU_SELECT_MAP = "";
	public static string MENU_SOUND = "";
	public static string MENU_SUBMISSIONS = "";
	public static string MENU_UNLOCK = "";
	public static string MENU_UNLOCK_ALL_HEROES = "";
	public static string MENU_UNLOCK_HERO_PILLBUG = "";
	public static string MENU_UPGRADE = "";
	public static string MULTIPLAYER_NEXT_LEVEL = "";
	public static string MULTIPLAYER_NICKNAME = "";
	public static string MULTIPLAYER_NICKNAME_INVALID = "";
	public static string MULTIPLAYER_POST_MATCH_NEXT = "";
	public static string MULTIPLAYER_SKIN_HERO_NOT_AVAIBLE = "";
	public static string MULTIPLAYER_WATCH_VIDEO = "";
	public static string PAUSE_CHARACTERS = "";
	public static string PAUSE_CURRENT_LEVEL = "";
	public static string PAUSE_HINT = "";
	public static string PAUSE_NEXT_LEVEL = "";
	public static string PAUSE_STATS = "";
	public static string PAUSE_TUTORIAL_HINT = "";
	public static string PAUSE_USE_SKILL_POINT = "";
	public static string PAUSE_YOUR_MISSION = "";
	public static string PM_HEROES_KILLED = "";
	public static string PM_MINIONS_KILLED = "";
	public static string PM_PLAY_AGAIN = "";
	public static string PM_TOWERS_DESTROYED = "";
	public static string PM_VICTORY_BONUS = "";
	public static string POPUP_BUY = "";
	public static string POPUP_CANCEL = "";
	public static string POPUP_FREE_CRYSTAL = "";
	public static string POPUP_OK = "";
	public static string POSTMATCH_ALL_QUESTS = "";
	public static string POSTMATCH_EXPERIENCE_EARNED = "";
	public static string POSTMATCH_REWARDS = "";
	public static string STAGES_SUBMISSION_ALLTOWERSNODAMAGE = "";
	public static string STAGES_SUBMISSION_DOMINANCE = "";
	public static string STAGES_SUBMISSION_INVENCIBILITY = "";
	public static string STAGES_SUBMISSION_KEEPTOWERS = "";
	public static string STAGES_SUBMISSION_KILLHERO1 = "";
	public static string STAGES_SUBMISSION_KILLHERO2 = "";
	public static string STAGES_SUBMISSION_KILLINGSPREE = "";
	public static string STAGES_SUBMISSION_ONETOWERNODAMAGE = "";
	public static string STAGES_SUBMISSION_SOURCENODAMAGE = "";
	public static string TAPJOY_SHOWOFFERWALL = "";
	public static string TRIAL_HERO_NOT_OWNED = "";
	public static string TRIAL_OFFER_DESCRIPTION = "";
	public static string TRIAL_TRY = "";
	public static string TUTO_COMPLETED = "";
	public static string TUTO_INTERFACE_HEROES1 = "";
	public static string TUTO_INTERFACE_HEROES2 = "";
	public static string TUTO_INTERFACE_ITEM1 = "";
	public static string TUTO_INTERFACE_MAP1 = "";
	public static string TUTO_INTERFACE_MAP2 = "";
	public static string TUTO_LESSON_ALTAR = "";
	public static string TUTO_LESSON_ATTACK = "";
	public static string TUTO_LESSON_ATTACK_COMPLETED = "";
	public static string TUTO_LESSON_BASE = "";
	public static string TUTO_LESSON_BASE_COMPLETED = "";
	public static string TUTO_LESSON_CASTSKILL = "";
	public static string TUTO_LESSON_CASTSKILL_COMPLETED = "";
	public static string TUTO_LESSON_CASTSKILL_FAILED = "";
	public static string TUTO_LESSON_CHANGEHERO = "";
	public static string TUTO_LESSON_CHANGEHERO_COMPLETED = "";
	public static string TUTO_LESSON_COOLDOWN = "";
	public static string TUTO_LESSON_ITEM = "";
	public static string TUTO_LESSON_ITEM_WARN = "";
	public static string TUTO_LESSON_OBJECTIVE = "";
	public static string TUTO_LESSON_SELECTSKILL = "";
	public static string TUTO_LESSON_SKILL_COLOR = "";
	public static string TUTO_LESSON_SOURCE = "";
	public static string TUTO_LESSON_TOWER = "";
	public static string TUTO_LESSON_TOWER_WARN = "";
	public static string TUTO_LESSON_WALK = "";
	public static string TUTO_LESSON_WALK_COMPLETED = "";
	public static string TUTO_WELCOME = "";

	// The heroes in their prefab order, the items in the order of Resources "Items", the maps in the map data's order.
	public static HeroStrings[] HERO_STRINGS = new HeroStrings[0];
	/// <summary>
	/// These are empty arrays until Load, so indexing them before that throws.
	/// </summary>
	public static ItemDescriptionStrings[] ITEM_DESCRIPTION = new ItemDescriptionStrings[0];
	public static MapDescriptionStrings[] MAP_DESCRIPTIONS = new MapDescriptionStrings[0];

	/// <summary>
	/// The number of heroes Load builds is this array's length; entry h is paired with the keys
	/// HERO&lt;h+1&gt;., so the table must hold NAME, DESC and four skills for each, or the
	/// dictionary lookup throws KeyNotFoundException.
	/// </summary>
	static readonly string[] HERO_IDS = { "Ravager", "Crusader", "Soultaker", "Sand Queen", "Mind-Eater", "Sunbird", "Pill Bug", "Red Storm", "Ghost Emperor", "Shade Countess", "Electric Demon" };

	// Reads one language's column of the table "Languages": a line a key, then a tab before each language's text.
	public static void Load(string language)
	{
		string[] lines = ((TextAsset)Resources.Load("Languages")).text.Replace("\r", "").Split('\n');
		// The column is the language's position among the header cells: a header of key, EN, CN
		// gives 2 for "CN".
		int column = System.Array.IndexOf(lines[0].Split('\t'), language);
		Dictionary<string, string> table = new Dictionary<string, string>();
		foreach (string line in lines)
		{
			// Lines with a single cell, such as blank lines, are skipped, and a later line with
			// the same key replaces an earlier one. With cells "MENU_BACK", "Back", "" and column
			// 2, the empty cell falls back to column 1 and the key gets "Back"; a written \n in a
			// cell becomes a real line break.
			string[] cells = line.Split('\t');
			// Names and numbers that no language changes stand in the first column only.
			if (cells.Length > 1) table[cells[0]] = (cells.Length > column && cells[column] != "" ? cells[column] : cells[1]).Replace("\\n", "\n");
		}
		// GetFields without flags yields only public fields, so the private HERO_IDS is left out,
		// and the type check skips the three arrays; SetValue takes null as the target because the
		// fields are static.
		foreach (System.Reflection.FieldInfo f in typeof(Strings).GetFields())
			if (f.FieldType == typeof(string) && table.ContainsKey(f.Name)) f.SetValue(null, table[f.Name]);

		// Rebuilt from scratch on each call, replacing the array a previous language filled.
		HERO_STRINGS = new HeroStrings[HERO_IDS.Length];
		for (int h = 0; h < HERO_IDS.Length; h++)
		{
			// Keys count heroes from 1 while HERO_IDS counts from 0: h = 0 reads "HERO1.NAME" and
			// pairs it with "Ravager".
			string key = "HERO" + (h + 1) + ".";
			HeroStrings hero = new HeroStrings { HeroID = HERO_IDS[h], HeroName = table[key + "NAME"], Description = table[key + "DESC"] };
			hero.SkillsDescriptions = new SkillDescriptionStrings[4];
			// Skill keys also count from 1, so hero 1's first skill is read from
			// HERO1.SKILL1.NAME, .DESC and .STATS.
			for (int s = 0; s < 4; s++)
			{
				string skill = key + "SKILL" + (s + 1) + ".";
				hero.SkillsDescriptions[s] = new SkillDescriptionStrings { SkillName = table[skill + "NAME"], SkillDescription = table[skill + "DESC"], SkillStats = Stats(table, table[skill + "STATS"]) };
			}
			HERO_STRINGS[h] = hero;
		}

		List<ItemDescriptionStrings> items = new List<ItemDescriptionStrings>();
		// Items are read from ITEM0 upward and stop at the first number without a NAME key: with
		// ITEM0, ITEM1, ITEM2 and ITEM4 present, three items load and ITEM4 is never reached. Once
		// NAME exists, HINT, DESC, UPGRADE and STATS must exist too.
		for (int i = 0; table.ContainsKey("ITEM" + i + ".NAME"); i++)
		{
			string key = "ITEM" + i + ".";
			// A DESC cell such as "Heals 100|Heals 150" gives two descriptions, one for each
			// level.
			items.Add(new ItemDescriptionStrings { ItemAutoID = i, ItemName = table[key + "NAME"], ItemHint = table[key + "HINT"],
				ItemDescription = table[key + "DESC"].Split('|'), ItemUpgradeDescription = table[key + "UPGRADE"].Split('|'), ItemStats = Stats(table, table[key + "STATS"]) });
		}
		ITEM_DESCRIPTION = items.ToArray();

		List<MapDescriptionStrings> maps = new List<MapDescriptionStrings>();
		// Maps follow the same rule from MAP0, stopping at the first missing NAME; each map found
		// also needs its HINT key.
		for (int m = 0; table.ContainsKey("MAP" + m + ".NAME"); m++)
			maps.Add(new MapDescriptionStrings { MapName = table["MAP" + m + ".NAME"], MapHint = table["MAP" + m + ".HINT"] });
		MAP_DESCRIPTIONS = maps.ToArray();
	}

	// "STAT_DAMAGE:10/20/30;STAT_COOLDOWN:8/7/6": each stat's name in this language, and its value a level.
	static SkillStatsStrings[] Stats(Dictionary<string, string> table, string stats)
	{
		// Each ';'-separated entry is split on ':' and dropped unless that yields exactly two
		// parts, so an empty STATS cell gives an empty array. The part before the colon is itself
		// looked up as a table key and needs its own line, while the values after it stay
		// untranslated.
		List<SkillStatsStrings> list = new List<SkillStatsStrings>();
		foreach (string stat in stats.Split(';'))
		{
			string[] parts = stat.Split(':');
			if (parts.Length == 2) list.Add(new SkillStatsStrings { SkillStatName = table[parts[0]], SkillStatValues = parts[1].Split('/') });
		}
		return list.ToArray();
	}
}

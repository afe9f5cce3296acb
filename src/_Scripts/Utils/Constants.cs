using UnityEngine;
using System.Collections.Generic;

public static class Constants
{
	// The builds the scripts branch on; the editor's build settings pick one.
	public enum VERSIONS { FULL, DEMO, LITE, PREMIUM, FREE, ANDROID, GOOGLE, FINLAND, CN, GL, Mini, CasualGameKorea, CasualGameCN }
	public enum IAP_VERSIONS { ANDROID, CHINA, SUZHOU, WANDOUJIA, STANDALONE, SAMSUNG, AMAZON, MOVE_TO_END, BEI_PAI_NET_CANAL, DOUBLE_WIN, S3003, S2004, STEAM, WP8, PLAYSTATION }
	// Spellings of one language share its value.
	public enum LANGUAGES
	{
		ENGLISH = 0, ENUGLISH = 0, EN = 0,
		PORTUGUESE = 1, BRAZILIAN = 1, PT = 1,
		RUSSIAN = 2, RU = 2,
		CHINESE = 3, ZH = 3,
		SPANISH = 4, ES = 4,
		FRENCH = 5, FR = 5,
		JAPANESE = 6, JA = 6,
		GERMAN = 7, GERMANY = 7, DE = 7,
		KOREAN = 8, KO = 8,
		IT = 9
	}

	public static VERSIONS VERSION = VERSIONS.FULL;
	public static IAP_VERSIONS IAP_VERSION = IAP_VERSIONS.ANDROID;
	public static LANGUAGES LANGUAGE = LANGUAGES.ENGLISH;

	public const string LEVEL_MENU = "Menu";
	public const string LEVEL_INITIAL_SCENE = "Battlefield";

	// Pixel rects in the hero atlases: the four skill icons, their greyed copies, the hero icon and the card picture.
	public static Rect[] UV_SKILL_ICONS = { new Rect(0, 64, 64, 64), new Rect(64, 64, 64, 64), new Rect(128, 64, 64, 64), new Rect(192, 64, 64, 64) };
	public static Rect[] UV_SKILL_ICONS_SEPIA = { new Rect(0, 128, 64, 64), new Rect(64, 128, 64, 64), new Rect(128, 128, 64, 64), new Rect(192, 128, 64, 64) };
	public static Rect UV_HERO_ICON = new Rect(0, 0, 64, 64);
	public static Vector2 UV_HERO_CARD_PIXELS = new Vector2(256, 256);
	public static Vector2 UV_HERO_CARD_DIMENSIONS = new Vector2(256, 256);

	// The store's products by id, as the store answered.
	public static Dictionary<string, IAPProduct> iapList = new Dictionary<string, IAPProduct>();
	// Real money per crystal, for an item pack's crystal price.
	public static float crystalCurrency = 0.01f;
	public static string[] itemPackCrystalCurrency = { "", "", "" };
	public static string[] itemPackDiscountString = { "", "", "" };

	// Featured items of the item shop: a win item and the lose item at the same index.
	public static string[] WIN_RANDOM_ITEMS = { "War Drums", "Battle Banner", "Void Orb", "Thunder Bomb" };
	public static string[] LOSE_RANDOM_ITEMS = { "Health Potion", "Regeneration Flask", "Sacred Spring", "Town Portal" };
	public static string[] IN_GAME_STORE_ITEMS = { "Health Potion", "Regeneration Flask", "War Drums", "Town Portal", "Concussion Bomb" };

	public static int PREMIUM_REWARD_MULTIPLIER = 2;
}

/*
 * Exercises the item shop, the store panel, the options buttons and language handling through the
 * same host, checking PlayerPrefs balances after each action. Item tests go through ToShop, which
 * starts the CasualGameKorea build with chosen gold and crystals. Store and options tests use
 * ToMenu's defaults of 10000 gold and 1000 crystals. Whether a store purchase is paid depends on
 * whether IAP.PayNextPurchaseForTest runs before the tap; without it, the purchase waits and ends
 * with the fail message.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ShopTests
{
	const string Items = "Menu/MainMenu/ItemScrollList/";
	/// <summary>
	/// Items are reached by their clone index in the item scroll list; index 0 is checked to be the
	/// Health Potion.
	/// </summary>
	const string Potion = Items + "ItemCard(Clone)[0]/";
	const string TrollHeart = Items + "ItemCard(Clone)[3]/";
	const string Store = "Menu/StorePanel/StoreScrollList/";

	static void ToShop(int gold, int crystals)
	{
		// Profile entries are written after ToMenu's defaults, so these amounts replace the
		// default 10000 gold and 1000 crystals.
		Play.ToMenu(new Dictionary<string, int> { { SaveKey.GOLD, gold }, { SaveKey.CRYSTALS, crystals } }, true, "CasualGameKorea");
	}

	[Fact]
	public void TheItemShopSellsItemsAndUpgradesPassivesToTheirLastLevel()
	{
		ToShop(250, 200);
		Assert.Equal("Health Potion", Play.Text(Potion + "Name"));
		Assert.Equal("100", Play.Text(Potion + "Card/Button/Price"));
		Play.Tap(Potion + "Card/Button/Buyable");
		// At 100 gold each, two potions take 250 down to 50.
		Play.Tap(Potion + "Card/Button/Buyable");
		Assert.Equal(50, PlayerPrefs.GetInt(SaveKey.GOLD));
		Assert.Equal(2, PlayerPrefs.GetInt(SaveKey.ITEM_QUANTITY_PREFIX + "Health Potion"));

		// Four taps buy only three Troll Hearts, costing 20, 40 and 60 crystals. That leaves 80,
		// and the fourth tap at level 3 of 3 changes nothing.
		for (int i = 0; i < 4; i++) Play.Tap(TrollHeart + "Card/Button/Buyable");
		Assert.Equal(3, PlayerPrefs.GetInt(SaveKey.ITEM_QUANTITY_PREFIX + "Troll Heart"));
		Assert.Equal(200 - 20 - 40 - 60, PlayerPrefs.GetInt(SaveKey.CRYSTALS));
		Assert.Equal("Level 3 / 3", Play.Text(TrollHeart + "LevelBackground/Level"));
	}

	[Fact]
	public void TooLittleMoneyForAnItemShowsTheNotEnoughPopUp()
	{
		// 50 gold is short of the potion's 100, so nothing is bought and the gold stays.
		ToShop(50, 0);
		Play.Tap(Potion + "Card/Button/Buyable");
		Assert.True(Play.Shown("PopUpManager/NotEnoughCash"));
		Assert.Equal(0, PlayerPrefs.GetInt(SaveKey.ITEM_QUANTITY_PREFIX + "Health Potion"));
		Assert.Equal(50, PlayerPrefs.GetInt(SaveKey.GOLD));
	}

	[Fact]
	public void DeprecatedItemsAreRefunded()
	{
		// setUp marks the loaded Health Potion resource as deprecated before the menu starts; the
		// three owned potions are then taken away and refunded at 100 each, which makes 300 gold
		// from 0.
		Play.ToMenu(new Dictionary<string, int> { { SaveKey.GOLD, 0 }, { SaveKey.ITEM_QUANTITY_PREFIX + "Health Potion", 3 } }, true, "CasualGameKorea",
			() => ((GameObject)Resources.Load("Items/Health Potion")).GetComponent<Skill>().itemDepreciated = true);
		Assert.Equal(300, PlayerPrefs.GetInt(SaveKey.GOLD));
		Assert.Equal(0, PlayerPrefs.GetInt(SaveKey.ITEM_QUANTITY_PREFIX + "Health Potion"));
	}

	[Fact]
	public void TheStoreListsItsProductsAndAPurchaseEndsUnpaid()
	{
		Play.ToMenu();
		Play.Tap("OptionsAnchor/Buttons/ShowStore");
		Assert.Equal("2000 gold", Play.Text(Store + "StoreRow(Clone)[0]/Left/Description"));
		// The buy button shows the listed price for the product id of the first row.
		Assert.Equal(IAP.listing["lh_gold_pack01"], Play.Text(Store + "StoreRow(Clone)[0]/Left/Button/Text"));
		Play.Tap(Store + "StoreRow(Clone)[0]/Left/Button");
		Assert.True(Play.Shown("PopUpManager/WaitingPopUp"));
		Engine.Seconds(21);
		Assert.Equal(Strings.IAP_FAIL, Play.Text("PopUpManager/MessagePopUp/Text"));
		// An unpaid purchase leaves the default 10000 gold unchanged.
		Assert.Equal(10000, PlayerPrefs.GetInt(SaveKey.GOLD));
	}

	[Fact]
	public void APaidPurchaseGrantsItsGold()
	{
		Play.ToMenu();
		Play.Tap("OptionsAnchor/Buttons/ShowStore");
		IAP.PayNextPurchaseForTest();
		Play.Tap(Store + "StoreRow(Clone)[0]/Left/Button");
		// Paid, the first row's 2000 gold is added at once, giving 12000, and no waiting pop-up
		// stays up.
		Assert.Equal(12000, PlayerPrefs.GetInt(SaveKey.GOLD));
		Assert.False(Play.Shown("PopUpManager/WaitingPopUp"));
	}

	[Fact]
	public void ConvertingCrystalsTakesTheirCostDownToTheLastCrystal()
	{
		Play.ToMenu(new Dictionary<string, int> { { SaveKey.CRYSTALS, 110 } });
		Play.Tap("OptionsAnchor/Buttons/ShowStore");
		// The right button of row 3 turns 90 crystals into 5000 gold, taking 110 down to 20 and
		// 10000 up to 15000.
		Play.Tap(Store + "StoreRow(Clone)[3]/Right/Button");
		Assert.Equal(20, PlayerPrefs.GetInt(SaveKey.CRYSTALS));
		Assert.Equal(15000, PlayerPrefs.GetInt(SaveKey.GOLD));
		// The left button turns the last 20 crystals into 1000 gold; with 0 crystals, a third tap
		// shows the conversion error and adds nothing.
		Play.Tap(Store + "StoreRow(Clone)[3]/Left/Button");
		Assert.Equal(0, PlayerPrefs.GetInt(SaveKey.CRYSTALS));
		Assert.Equal(16000, PlayerPrefs.GetInt(SaveKey.GOLD));
		Play.Tap(Store + "StoreRow(Clone)[3]/Left/Button");
		Assert.Equal(Strings.IAP_CONVERSIONERROR, Play.Text("PopUpManager/MessagePopUp/Text"));
		Assert.Equal(16000, PlayerPrefs.GetInt(SaveKey.GOLD));
	}

	[Fact]
	public void OptionsToggleSoundAndMusicAndTheLinksAnswerNotAvailable()
	{
		Play.ToMenu();
		Play.Tap("OptionsAnchor/Buttons/SetSoundFx");
		Play.Tap("OptionsAnchor/Buttons/SetMusic");
		Assert.False(AudioManager.instance.isSoundFX);
		Assert.False(AudioManager.instance.isMusic);
		// With music off, the music Off icon's renderer is enabled; a second tap turns music back
		// on.
		Assert.True(GameHost.Program.Find("OptionsAnchor/Music/Off").GetComponent<Renderer>().enabled);
		Play.Tap("OptionsAnchor/Buttons/SetMusic");
		Assert.True(AudioManager.instance.isMusic);
		Play.Tap("OptionsAnchor/Buttons/ChangeNotification");
		Assert.Equal(0, PlayerPrefs.GetInt(SaveKey.CONFIG_NOTIFICATION_ON));
		Play.Tap("OptionsAnchor/Buttons/Email");
		Assert.Equal(Strings.MAIL_NOT_REGISTERED, Play.Text("PopUpManager/MessagePopUp/Text"));
		// Restore is offered once something was bought, and goes once restored.
		Assert.Null(GameHost.Program.Find("OptionsAnchor/Buttons/RestorePurchases"));
		IAP.PayNextPurchaseForTest();
		Play.Tap(Play.Heroes + "UnlockAllHeroes(Clone)/Button");
		// Reloading the menu after the paid unlock is what makes the restore button appear; after
		// a restore it is gone again, and gold is unchanged.
		Application.LoadLevel(Constants.LEVEL_MENU);
		Engine.Seconds(3);
		Play.Tap("OptionsAnchor/Buttons/RestorePurchases");
		Engine.Frames(2);
		Assert.Equal(Strings.IAP_RESTORED, Play.Text("PopUpManager/MessagePopUp/Text"));
		Assert.Null(GameHost.Program.Find("OptionsAnchor/Buttons/RestorePurchases"));
		Assert.Equal(10000, PlayerPrefs.GetInt(SaveKey.GOLD));
		Play.Tap("OptionsAnchor/Buttons/DeleteSave");
		// DeleteSave removes the gold key entirely, rather than setting it to zero.
		Assert.False(PlayerPrefs.HasKey(SaveKey.GOLD));
	}

	[Fact]
	public void ChangingTheLanguageSavesItAndReloadsTheMenuInIt()
	{
		Play.ToMenu();
		Play.Tap("OptionsAnchor/Buttons/AskChangeLanguage");
		Play.Tap("OptionsAnchor/LanguagePopUp/List/JAPANESE/Button");
		Play.Tap("OptionsAnchor/LanguagePopUp/OK");
		Engine.Seconds(3);
		// After OK and a three-second wait, the language is Japanese, its flag is saved and the
		// English flag is cleared.
		Assert.Equal(Constants.LANGUAGES.JAPANESE, Constants.LANGUAGE);
		Assert.Equal(1, PlayerPrefs.GetInt(SaveKey.CONFIG_LANGUAGE_JAPANESE));
		Assert.Equal(0, PlayerPrefs.GetInt(SaveKey.CONFIG_LANGUAGE_ENGLISH));
		// The map name is now the Japanese text, which shows the menu was rebuilt in the new
		// language.
		Assert.Equal("緑の谷", Play.Text(Play.Maps + "MapCard(Clone)[0]/Name"));
	}

	[Fact]
	public void PortugueseImagesGoToPortugueseOnly()
	{
		GameHost.Program.Start();
		GameObject go = new GameObject("Image");
		go.AddComponent<MeshRenderer>();
		go.AddComponent<SimpleSprite>();
		// The image is built by hand, with its renderer and SimpleSprite added before the language
		// component.
		SimpleSpriteLanguage image = go.AddComponent<SimpleSpriteLanguage>();
		image.english = new Material { name = "en" };
		image.portuguese = new Material { name = "pt" };
		Constants.LANGUAGE = Constants.LANGUAGES.PORTUGUESE;
		image.StartMe();
		// For Portuguese, StartMe puts in the portuguese material.
		Assert.Equal("pt", go.renderer.material.name);
		Constants.LANGUAGE = Constants.LANGUAGES.SPANISH;
		go.renderer.material = new Material { name = "es" };
		image.StartMe();
		// For Spanish, the material already set stays, so the english material is not forced in
		// for other languages.
		Assert.Equal("es", go.renderer.material.name);
	}

	// The menu counts its returns for an ad; the store's video row offers a video, which never comes.
	[Fact]
	public void EveryFewReturnsToTheMenuAsksForAnAdAndTheStoresVideoRowOffersOneThatNeverComes()
	{
		Play.ToMenu(new Dictionary<string, int> { { "PP_PlayTime", 1 } });
		// Opening the menu raised the return counter from 1 to 2.
		Assert.Equal(2, PlayerPrefs.GetInt("PP_PlayTime"));
		Play.Tap("OptionsAnchor/Buttons/ShowStore");
		Play.Tap(Store + "StoreRow(Clone)[4]/Left/Button");
		Engine.Frames(2);
		Assert.True(Play.Shown("PopUpManager/ConfirmationPopUp"));
		Play.Tap("PopUpManager/ConfirmationPopUp/Buttons/Button0");
		Engine.Frames(2);
		// Confirming on the video row reports that no video is ready, and the 1000 crystals stay.
		Assert.Equal(Strings.ADCOLONY_NOTREADY, Play.Text("PopUpManager/MessagePopUp/Text"));
		Assert.Equal(1000, PlayerPrefs.GetInt(SaveKey.CRYSTALS));
	}
}

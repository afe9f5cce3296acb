/*
 * Drives the main menu through the game host the way a player would. Each test starts a profile
 * with Play.ToMenu, taps UI paths, and then checks both what the menu shows and what was written
 * to PlayerPrefs. The tests cover hero cards, the hero details pop-up, maps, quick match, the
 * store's unlock card and the menu tutorial. Cards are reached by their position in a scroll list,
 * so a change in list order changes which hero or map a test reaches.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Hero cards are picked by their clone index in the hero scroll list, here the fourth and the
	/// first card; the first test confirms that index 3 carries the Sand Queen's name.
	/// </summary>
	const string SandQueen = Play.Heroes + "HeroCard(Clone)[3]/";
	const string Ravager = Play.Heroes + "HeroCard(Clone)[0]/";

	[Fact]
	public void HeroCardsBuyAndLevelUpHeroesWithTheirPrice()
	{
		Play.ToMenu();
		Assert.Equal("Sand Queen", Play.Text(SandQueen + "Name"));
		Assert.True(GameHost.Program.Find(SandQueen + "HPBar").GetComponent<UIProgressBar>().Value > 0);
		Play.Tap(SandQueen + "Card/Button/Buyable");
		// ToMenu starts every profile at 1000 crystals, so a balance of 750 means the Sand Queen
		// cost 250.
		Assert.Equal(750, PlayerPrefs.GetInt(SaveKey.CRYSTALS));
		Assert.Equal(1, PlayerPrefs.GetInt("Sand Queen" + SaveKey.HERO_UNLOCKED));

		// The Ravager card already offers LevelUp in the default profile; one tap raises it to
		// level 2 and spends crystals, though the amount is not pinned.
		Play.Tap(Ravager + "Card/Button/LevelUp");
		Assert.Equal(2, PlayerPrefs.GetInt("Ravager" + SaveKey.HERO_CURRENT_LEVEL));
		Assert.Equal("Lv 2", Play.Text(Ravager + "Level"));
		Assert.True(PlayerPrefs.GetInt(SaveKey.CRYSTALS) < 750);
	}

	[Fact]
	public void BuyingAHeroWithTooFewCrystalsShowsTheNotEnoughPopUp()
	{
		// 100 crystals is below the 250 the first test shows the Sand Queen costing, so the buy
		// must fail and leave the balance alone.
		Play.ToMenu(new Dictionary<string, int> { { SaveKey.CRYSTALS, 100 } });
		Assert.False(Play.Shown("PopUpManager/NotEnoughCash"));
		Play.Tap(SandQueen + "Card/Button/Buyable");
		Assert.True(Play.Shown("PopUpManager/NotEnoughCash"));
		Assert.Equal(100, PlayerPrefs.GetInt(SaveKey.CRYSTALS));
		Assert.Equal(0, PlayerPrefs.GetInt("Sand Queen" + SaveKey.HERO_UNLOCKED));
	}

	[Fact]
	public void LevelUpStopsAtLevelThirty()
	{
		Play.ToMenu(new Dictionary<string, int> { { "Ravager" + SaveKey.HERO_CURRENT_LEVEL, 30 } });
		Assert.Equal("Lv 30", Play.Text(Ravager + "Level"));
		// At level 30 the host rejects the tap with an ArgumentException, and the saved level
		// stays at 30.
		Assert.Throws<System.ArgumentException>(() => GameHost.Program.Tap(Ravager + "Card/Button/LevelUp"));
		Assert.Equal(30, PlayerPrefs.GetInt("Ravager" + SaveKey.HERO_CURRENT_LEVEL));
	}

	[Fact]
	public void SelectingAHeroPutsItInTheTeamAndSavesIt()
	{
		Play.ToMenu(new Dictionary<string, int> { { "Sand Queen" + SaveKey.HERO_UNLOCKED, 1 } });
		Assert.Equal(0, PlayerPrefs.GetInt(SaveKey.PLAYER_HERO_1));
		Play.Tap(SandQueen + "Card/Button/Available");
		// The first team slot then holds 3, the same number as the Sand Queen's card index, and
		// only the selected hero's card reads Selected.
		Assert.Equal(3, PlayerPrefs.GetInt(SaveKey.PLAYER_HERO_1));
		Assert.Equal("Selected", Play.Text(SandQueen + "Card/Button/CenterText"));
		Assert.Equal("Select", Play.Text(Ravager + "Card/Button/CenterText"));
	}

	[Fact]
	public void TheDetailsPopUpShowsTheHeroAndSellsItsSkins()
	{
		Play.ToMenu();
		const string popUp = "Menu/MainMenu/HeroStatsPopUp/";
		Play.Tap(Ravager + "Details");
		Assert.Equal("Ravager", Play.Text(popUp + "Name"));
		Assert.Equal(Play.Text(Ravager + "Range"), Play.Text(popUp + "Range"));
		Assert.Equal("Leap", Play.Text(popUp + "Skill1/Name"));
		Play.Tap(popUp + "RightArrow");
		// From the default 10000 gold, the 3000 price of the Ravager's first alternate skin leaves
		// 7000; going back left to the default skin shows no price.
		Assert.Equal("3000 #", Play.Text(popUp + "SkinPrice"));
		Play.Tap(popUp + "BuySkin");
		Assert.Equal(7000, PlayerPrefs.GetInt(SaveKey.GOLD));
		Assert.Equal(1, PlayerPrefs.GetInt("Ravager_skin1"));
		Play.Tap(popUp + "LeftArrow");
		Assert.Equal("", Play.Text(popUp + "SkinPrice"));

		Play.Tap(popUp + "Close");
		// The Sand Queen's alternate skin is not bought on the tap itself: a confirmation pop-up
		// appears and no skin key is saved.
		Play.Tap(SandQueen + "Details");
		Play.Tap(popUp + "RightArrow");
		Play.Tap(popUp + "BuySkin");
		Assert.True(Play.Shown("PopUpManager/ConfirmationPurchasePopUp"));
		Assert.Equal(0, PlayerPrefs.GetInt("Sand Queen_skin1"));
	}

	// The skin shown in the details pop-up, once owned, is the one the hero wears in the next battle.
	[Fact]
	public void AnOwnedSkinShownInTheDetailsPopUpIsWornInTheNextBattle()
	{
		Play.ToMenu();
		const string popUp = "Menu/MainMenu/HeroStatsPopUp/";
		Play.Tap(Ravager + "Details");
		Play.Tap(popUp + "RightArrow");
		Play.Tap(popUp + "BuySkin");
		Play.Tap(popUp + "Close");
		// Closing the pop-up while a bought skin is shown saves that skin's id, 1, as the one to
		// wear.
		Assert.Equal(1, PlayerPrefs.GetInt("Ravager" + SaveKey.SKIN_ID));
		Play.Tap(Play.Maps + "MapCard(Clone)[0]/Card/Button/Available");
		Play.Tap("Menu/MainMenu/Play");
		Engine.Seconds(3);
		// Three seconds after Play, the first hero of the battle has only its Skin1 renderer
		// enabled, carrying the Ravager skin 1 material.
		Transform skins = SceneInitializer.instance.Heroes01[0].transform.Find("Skins");
		Assert.Equal(new[] { false, true, false }, new[] { 0, 1, 2 }.Select(k => skins.Find("Skin" + k).renderer.enabled));
		Assert.Equal("Ravager skin 1", skins.Find("Skin1").renderer.material.name);
	}

	// A hero on a trial offer costs 30 % less, however often its card refreshes.
	[Fact]
	public void ATrialOfferKeepsItsPriceWhenItsCardRefreshes()
	{
		Play.ToMenu(new Dictionary<string, int> { { SaveKey.CRYSTALS, 100 }, { "Mind-Eater_trialOffer", 1 } },
			setUp: () => PlayerPrefs.SetString("_trialOfferTimeMind-Eater", System.DateTime.Now.ToBinary().ToString()));
		// The Mind-Eater's card index is looked up from the hero templates' stats rather than
		// fixed; if no template matches, FindIndex returns -1 and the path names no card.
		string card = Play.Heroes + "HeroCard(Clone)[" + System.Array.FindIndex(GameHost.Program.Find("Menu/MainMenu/HeroScrollList").GetComponentsInChildren<HeroSelectionTemplate>(), t => t.GetStats().sName == "Mind-Eater") + "]/";
		for (int i = 0; i < 3; i++)
		{
			// By the 30 % rule, 175 is 70 % of a 250 price. With 100 crystals every buy fails, and
			// the price is read before each tap, so it is also checked after each failed buy has
			// refreshed the card.
			Assert.Equal("175", Play.Text(card + "Card/Button/Price"));
			Play.Tap(card + "Card/Button/Buyable");
		}
		Assert.Equal(100, PlayerPrefs.GetInt(SaveKey.CRYSTALS));
		Assert.Equal(0, PlayerPrefs.GetInt("Mind-Eater" + SaveKey.HERO_UNLOCKED));
	}

	[Fact]
	public void MapsOpenInTurnAndPlayLoadsTheChosenOne()
	{
		// Finishing the main objective of map 1 opens only the next map; the third card stays
		// Locked.
		Play.ToMenu(new Dictionary<string, int> { { SaveKey.MAP_PREFIX + 1 + SaveKey.MAP_MAIN_OBJECTIVE, 1 } });
		Assert.Equal("Green Valley", Play.Text(Play.Maps + "MapCard(Clone)[0]/Name"));
		Assert.Equal("Select a map", Play.Text(Play.Maps + "MapCard(Clone)[1]/Card/Button/CenterText"));
		Assert.Equal("Locked", Play.Text(Play.Maps + "MapCard(Clone)[2]/Card/Button/CenterText"));

		Play.Tap(Play.Maps + "MapCard(Clone)[1]/Card/Button/Available");
		Play.Tap("Menu/MainMenu/Play");
		// The second card plays map id 2, a time-attack map loaded as Map2. The run is flagged as
		// campaign flow and goes through the initial scene.
		Assert.Equal(2, MapInfoLoader.id);
		Assert.Equal(MapInfoLoader.PrimaryObjective.TIME_ATTACK, MapInfoLoader.primaryObjective);
		Assert.Equal("Map2", MapInfoLoader.unityMap);
		Assert.Equal(1, PlayerPrefs.GetInt(SaveKey.GAMEFLOW_FROM_CAMPAIGN));
		Assert.Equal(Constants.LEVEL_INITIAL_SCENE, Application.loadedLevelName);
	}

	[Fact]
	public void QuickMatchOpensWithTheAccountLevelAndPlaysTheQuickMap()
	{
		Play.ToMenu(new Dictionary<string, int> { { "Ravager" + SaveKey.HERO_CURRENT_LEVEL, 2 } });
		Play.Tap("Menu/MainMenu/QuickMatch");
		// Quick match needs no map card: it loads map id 100, sets the quick-match flag and saves
		// quick-match flow.
		Assert.Equal(100, MapInfoLoader.id);
		Assert.True(MapInfoLoader.isQuickMatch);
		Assert.Equal(1, PlayerPrefs.GetInt(SaveKey.GAMEFLOW_FROM_QUICKMATCH));
		Assert.Equal(Constants.LEVEL_INITIAL_SCENE, Application.loadedLevelName);
	}

	[Fact]
	public void UnlockCardsAskTheStoreWhichAnswersUnpaid()
	{
		Play.ToMenu();
		Play.Tap(Play.Heroes + "UnlockAllHeroes(Clone)/Button");
		Assert.True(Play.Shown("PopUpManager/WaitingPopUp"));
		// 21 seconds lets the store request end unpaid; the fail message shows, and the 1000
		// crystals from ToMenu are untouched.
		Engine.Seconds(21);
		Assert.Equal(Strings.IAP_FAIL, Play.Text("PopUpManager/MessagePopUp/Text"));
		Assert.Equal(0, PlayerPrefs.GetInt(SaveKey.UNLOCKED_IAP_ALL_HEROES));
		Assert.Equal(1000, PlayerPrefs.GetInt(SaveKey.CRYSTALS));
	}

	[Fact]
	public void TheMenuTutorialShowsItsPassesInOrderAndEnds()
	{
		// Passing false leaves the menu tutorial unmarked as done, so it runs when the menu opens.
		Play.ToMenu(null, false);
		const string text = "PopUpManager/TutorialPopUp/Text";
		string[] passes = { Strings.TUTO_INTERFACE_MAP1, Strings.TUTO_INTERFACE_MAP2, Strings.TUTO_INTERFACE_HEROES1, Strings.TUTO_INTERFACE_HEROES2, Strings.TUTO_INTERFACE_ITEM1 };
		foreach (string pass in passes)
		{
			Assert.True(Play.Shown("PopUpManager/TutorialPopUp"));
			Assert.Equal(pass, Play.Text(text));
			Play.Tap("PopUpManager/TutorialPopUp/Buttons/Next");
			// The short wait after each Next lets the following pass be drawn. After the last
			// pass, two more frames let the pop-up close and the done flag be saved.
			Engine.Seconds(0.1f);
		}
		Engine.Frames(2);
		Assert.False(Play.Shown("PopUpManager/TutorialPopUp"));
		Assert.Equal(1, PlayerPrefs.GetInt(SaveKey.TUTORIAL_MENU_CHARACTER));
	}
}

// The menu scene (Constants.LEVEL_MENU) and the prefabs of its lists: hero cards, map cards, unlock cards.
using UnityEngine;

namespace GameHost
{
	public static partial class Scenes
	{
		/// <summary>
		/// Prefab caches for the menu's list templates. endOfList is shared by the hero list, the
		/// map list and MenuShop's item shop, and whichever of them asks first builds it.
		/// </summary>
		static GameObject heroCard, mapCard, unlockAllCard, pillbugCard, endOfList;

		/// <summary>
		/// Builds the menu scene in dependency order: cameras, the pop-up manager and tutorial
		/// frame, the panels, the hero and map lists, the tutorial, the match set-up, the hero
		/// stats pop-up, and then the shop through MenuShop.
		/// </summary>
		static void Menu()
		{
			Build.MainCamera(new Vector3(0, 0, -10), Vector3.zero);
			Camera gui = Build.Add<Camera>(Build.Object("GUICamera"), c => { c.orthographic = true; c.transform.position = new Vector3(0, 0, -500); });
			Build.Add<Analytics>(Build.Object("Analytics"));
			// The pop-up manager is built on the GUI camera, and the tutorial frame is attached to
			// the manager's UIPanelManager, so both must come after the camera.
			PopUpManager popUps = PopUps.Manager(gui);
			PopUpFrame tutorialPopUp = PopUps.Frame("TutorialPopUp", popUps.GetComponent<UIPanelManager>());

			GameObject menu = Build.Object("Menu");
			UIPanelManager panels = Build.Add<UIPanelManager>(menu);
			UIPanel main = Build.Add<UIPanel>(Build.Object("MainMenu", menu.transform));
			// MainMenu is the panel the manager starts on. StorePanel is reached only by name, at
			// the end of Menu.
			panels.initialPanel = main;
			Build.Add<UIPanel>(Build.Object("StorePanel", menu.transform));

			GameObject heroes = Build.Object("HeroScrollList", main.transform);
			Build.Add<UIScrollList>(heroes, l => l.itemSpacing = 10);
			Build.Add<HeroInformation>(heroes, h =>
			{
				h.heroTemplate = Prefab(ref heroCard, HeroCard);
				h.lastItem = Prefab(ref endOfList, EndOfList);
				h.enableUnlockAllHeroes = true;
				// The two unlock cards differ only in singleHero and in the method name their
				// button sends to HeroScrollList.
				h.unlockAllHeroesTemplate = Prefab(ref unlockAllCard, () => UnlockCard("UnlockAllHeroes", false, "UnlockAllHeroes"));
				h.pillbugUnlockCard = Prefab(ref pillbugCard, () => UnlockCard("UnlockPillbug", true, "Unlockbillbug"));
				// Takes one HeroStats per GameObject loaded from "HeroesStats", read with
				// GetComponent, so an object without HeroStats leaves a null in the array.
				h.heroStatsArray = System.Array.ConvertAll(Resources.LoadAll("HeroesStats", typeof(GameObject)), o => ((GameObject)o).GetComponent<HeroStats>());
			});

			GameObject maps = Build.Object("MapScrollList", main.transform);
			UIScrollList mapList = Build.Add<UIScrollList>(maps, l => l.itemSpacing = 10);

			GameObject setUp = Build.Object("SetUpMatchManager");
			// The tutorial starts before the menu controller asks for it.
			GameObject hud = Build.Object("Hud", main.transform);
			Build.Add<InterfaceTutorial>(Build.Object("InterfaceTutorial"), t =>
			{
				t.tutorialPopUp = tutorialPopUp;
				// The tutorial frame's Next button calls NextPass on the InterfaceTutorial.
				Build.Button("Buttons/Next", tutorialPopUp.transform, t, "NextPass");
				t.mapScrollList = mapList;
				t.interfaceHighLights = Build.Object("HighLights", t.transform).transform;
				Build.Quad("Mask", t.interfaceHighLights);
				t.heroesHud = Build.Add<SimpleSprite>(Build.Object("HeroesHud", hud.transform));
				// These HUD buttons get no target and an empty method name.
				t.skillHud = Build.Button("SkillsHud", hud.transform, null, "");
				t.itemHud = Build.Button("ItemsHud", hud.transform, null, "");
			});
			Build.Add<MapInformation>(maps, m =>
			{
				m.mapTemplate = Prefab(ref mapCard, MapCard);
				m.lastItem = Prefab(ref endOfList, EndOfList);
				// The normal and premium map lists both read the same "Maps" asset.
				m.mapsFile = m.mapsPremiumFile = (TextAsset)Resources.Load("Maps");
			});

			SetUpMatch match = Build.Add<SetUpMatch>(setUp);
			match.goldText = Build.Text("Gold", main.transform);
			match.crystalsText = Build.Text("Crystals", main.transform);
			Build.Button("Play", main.transform, match, "PlayMatch");
			match.quickMatchButton = Build.Button("QuickMatch", main.transform, match, "QuickMatch");
			// Builds three player slots, named Slot1 to Slot3. The loop writes SetUpMatch's
			// playerSlotIcons and playerSlotLevels at indexes 0 to 2, so both arrays must already
			// hold at least three entries.
			for (int i = 0; i < 3; i++)
			{
				match.playerSlotIcons[i] = Build.Add<SimpleSprite>(Build.Object("PlayerSlots/Slot" + (i + 1), main.transform));
				match.playerSlotLevels[i] = Build.Text("PlayerSlots/Slot" + (i + 1) + "/Level", main.transform);
			}

			HeroStatsPopUp(main.transform);
			IAPReferences references = Build.Add<IAPReferences>(menu, r =>
			{
				r.heroScrollList = heroes;
				r.mapScrollList = maps;
			});
			// StorePanel is looked up by the name given when it was built. If it is renamed, Find
			// returns null and the GetComponent call throws.
			MenuShop(main.transform, menu.transform.Find("StorePanel").GetComponent<UIPanel>(), match, references);
		}

		// A prefab made once a run, as an asset.
		static GameObject Prefab(ref GameObject cache, System.Func<GameObject> make)
		{
			// The static field is passed by ref, so the first asset built is stored there. Later
			// calls skip make entirely, which means EndOfList runs once although three lists ask
			// for it.
			if (cache == null) cache = Engine.BuildAsset(make);
			return cache;
		}

		static GameObject EndOfList()
		{
			GameObject go = Build.Object("EndOfList");
			Build.Add<UIListItemContainer>(go);
			return go;
		}

		// The four state buttons of a card's GUIButtonState, with its labels.
		static GUIButtonState ButtonState(Transform card, GUIButtonState.ControllerKind kind)
		{
			// CenterText, Price and Text go on the button object. HeroCard and ItemCard later find
			// Price there by name.
			GameObject go = Build.Object("Button", card);
			GUIButtonState state = Build.Add<GUIButtonState>(go, s => s.controllerClass = kind);
			Build.Text("CenterText", go.transform);
			Build.Text("Price", go.transform);
			Build.Text("Text", go.transform);
			state.buttonSelected = Build.Button("Selected", go.transform, null, "");
			state.buttonAvailable = Build.Button("Available", go.transform, null, "");
			state.buttonBuyable = Build.Button("Buyable", go.transform, null, "");
			state.buttonLocked = Build.Button("LockedState", go.transform, null, "");
			// Gold and Crystals are placed on the card, not on the button. HeroCard and ItemCard
			// find them there with card.Find, so ButtonState must run before those lookups.
			Build.Object("Gold", card);
			Build.Object("Crystals", card);
			return state;
		}

		/// <summary>
		/// Template for one hero list entry: a bar and a text for each stat, the icon, the shared
		/// button state block, and buttons that call LevelUpCharacter, ShowDetails and
		/// PlayHeroVideo on the HeroSelectionTemplate.
		/// </summary>
		static GameObject HeroCard()
		{
			GameObject go = Build.Object("HeroCard");
			Build.Add<UIListItemContainer>(go);
			HeroSelectionTemplate t = Build.Add<HeroSelectionTemplate>(go);
			t.movementBar = Build.Add<UIProgressBar>(Build.Object("MovementBar", go.transform));
			t.armorBar = Build.Add<UIProgressBar>(Build.Object("ArmorBar", go.transform));
			t.hpBar = Build.Add<UIProgressBar>(Build.Object("HPBar", go.transform));
			t.damageBar = Build.Add<UIProgressBar>(Build.Object("DamageBar", go.transform));
			t.rangeBar = Build.Add<UIProgressBar>(Build.Object("RangeBar", go.transform));
			t.heroName = Build.Text("Name", go.transform);
			t.heroLevel = Build.Text("Level", go.transform);
			t.heroHP = Build.Text("HP", go.transform);
			t.heroMovement = Build.Text("Movement", go.transform);
			t.heroDamage = Build.Text("Damage", go.transform);
			t.heroArmor = Build.Text("Armor", go.transform);
			t.heroRange = Build.Text("Range", go.transform);
			t.heroIcon = Build.Add<SimpleSprite>(Build.Object("Icon", go.transform, typeof(MeshRenderer)));
			Transform card = Build.Object("Card", go.transform).transform;
			// Built before the lookups below, which read the Gold, Crystals and Price objects that
			// ButtonState created.
			t.buttonState = ButtonState(card, GUIButtonState.ControllerKind.HERO);
			Transform button = t.buttonState.transform;
			t.gold = card.Find("Gold");
			t.crystal = card.Find("Crystals");
			t.price = button.Find("Price").GetComponent<SpriteText>();
			// The level-up button and its two texts sit under the button state object, not under
			// the card.
			t.levelUpHeroButton = Build.Button("LevelUp", button, t, "LevelUpCharacter").transform;
			t.levelUpPrice = Build.Text("LevelUpPrice", button);
			t.levelUpText = Build.Text("LevelUpText", button);
			// Locked is a button with no target and no method.
			t.locked = Build.Button("Locked", card, null, "");
			t.featured = Build.Object("Featured", go.transform).transform;
			t.featuredText = Build.Text("Featured/Text", go.transform);
			t.trialTransform = Build.Object("Trial", go.transform).transform;
			t.trialDescription = Build.Text("Trial/Text", go.transform);
			t.detailsTransform = Build.Button("Details", go.transform, t, "ShowDetails").transform;
			t.videoButton = Build.Button("Video", go.transform, t, "PlayHeroVideo").transform;
			t.videoText = Build.Text("Video/Label", go.transform);
			return go;
		}

		/// <summary>
		/// Template for one map list entry: name and objective texts, three badges, two objective
		/// ticks, a selection button state of kind MAP, and a Locked marker on the card.
		/// </summary>
		static GameObject MapCard()
		{
			GameObject go = Build.Object("MapCard");
			Build.Add<UIListItemContainer>(go);
			MapSelectionTemplate t = Build.Add<MapSelectionTemplate>(go);
			t.mapName = Build.Text("Name", go.transform);
			t.objective1 = Build.Text("Objectives", go.transform);
			t.subMissions = Build.Text("SubMissions", go.transform);
			t.image = Build.Add<SimpleSprite>(Build.Object("Image", go.transform, typeof(MeshRenderer)));
			t.badge0 = Build.Add<UIProgressBar>(Build.Object("Badge0", go.transform));
			t.badge1 = Build.Add<UIProgressBar>(Build.Object("Badge1", go.transform));
			t.badge2 = Build.Add<UIProgressBar>(Build.Object("Badge2", go.transform));
			t.objectiveTick1 = Build.Add<UIProgressBar>(Build.Object("Tick1", go.transform));
			t.objectiveTick2 = Build.Add<UIProgressBar>(Build.Object("Tick2", go.transform));
			t.secondaryObjectives = Build.Button("SecondaryObjectives", go.transform, null, "");
			// Three blank 256 by 128 textures, told apart only by their names: source, timeAttack
			// and survival.
			t.sourceImage = new Texture2D(256, 128) { name = "source" };
			t.timeAttackImage = new Texture2D(256, 128) { name = "timeAttack" };
			t.survivalImage = new Texture2D(256, 128) { name = "survival" };
			Transform card = Build.Object("Card", go.transform).transform;
			t.selectButton = ButtonState(card, GUIButtonState.ControllerKind.MAP);
			t.locked = Build.Object("Locked", card).transform;
			return go;
		}

		// An unlock card whose button sends method to the hero list by name, as EZButtonParameters does.
		static GameObject UnlockCard(string name, bool singleHero, string method)
		{
			GameObject go = Build.Object(name);
			Build.Add<UIListItemContainer>(go);
			UnlockHeroesTemplate t = Build.Add<UnlockHeroesTemplate>(go, u => u.singleHero = singleHero);
			t.title = Build.Text("Title", go.transform);
			t.text = Build.Text("Text", go.transform);
			t.price = Build.Text("Price", go.transform);
			GameObject button = Build.Object("Button", go.transform);
			// gameObjectName must match the "HeroScrollList" name that Menu gives the hero list.
			// method is the name passed in, for example UnlockAllHeroes.
			EZButtonParameters send = Build.Add<EZButtonParameters>(button, p => { p.gameObjectName = "HeroScrollList"; p.methodToInvoke = method; });
			// Clicking the button calls SendParameters on the EZButtonParameters set up above.
			Build.Button("Button", go.transform, send, "SendParameters");
			// centerText is the Text child under the Button object, found by name after
			// Build.Button.
			t.centerText = button.transform.Find("Text").GetComponent<SpriteText>();
			return go;
		}

		/// <summary>
		/// Builds the hero details pop-up under the main panel, placed at z -2000, the same depth
		/// as the language pop-up in MenuShop.
		/// </summary>
		static void HeroStatsPopUp(Transform parent)
		{
			GameObject go = Build.Object("HeroStatsPopUp", parent);
			go.transform.position = new Vector3(0, 0, -2000);
			HeroStatsPopUp p = Build.Add<HeroStatsPopUp>(go);
			Transform t = go.transform;
			p.heroNameText = Build.Text("Name", t);
			p.heroDescriptionText = Build.Text("Description", t);
			p.heroImage = Build.Add<SimpleSprite>(Build.Object("Image", t, typeof(MeshRenderer)));
			p.currLevelText = Build.Text("Level", t);
			p.armorText = Build.Text("Armor", t);
			p.armorBar = Build.Add<UIProgressBar>(Build.Object("ArmorBar", t));
			p.damageText = Build.Text("Damage", t);
			p.damageBar = Build.Add<UIProgressBar>(Build.Object("DamageBar", t));
			p.healhText = Build.Text("Health", t);
			p.healthBar = Build.Add<UIProgressBar>(Build.Object("HealthBar", t));
			p.speedText = Build.Text("Speed", t);
			p.speedBar = Build.Add<UIProgressBar>(Build.Object("SpeedBar", t));
			p.rangeText = Build.Text("Range", t);
			p.rangeBar = Build.Add<UIProgressBar>(Build.Object("RangeBar", t));
			// Four skill rows. All three arrays are sized to the loop count, so changing it means
			// changing all four numbers together.
			p.skillName = new SpriteText[4];
			p.skillDescription = new SpriteText[4];
			p.skillIcon = new SimpleSprite[4];
			for (int i = 0; i < 4; i++)
			{
				p.skillName[i] = Build.Text("Skill" + (i + 1) + "/Name", t);
				p.skillDescription[i] = Build.Text("Skill" + (i + 1) + "/Description", t);
				p.skillIcon[i] = Build.Add<SimpleSprite>(Build.Object("Skill" + (i + 1) + "/Icon", t));
			}
			// Buy, Video, BuySkin, the two arrows and Close all call methods on the HeroStatsPopUp
			// by name. Each button's text is read from its Text child.
			p.buyBtn = Build.Button("Buy", t, p, "BuyHero").transform;
			p.buyBtnText = p.buyBtn.Find("Text").GetComponent<SpriteText>();
			p.priceBtnText = Build.Text("Buy/Price", t);
			p.goldIcon = Build.Object("Buy/Gold", t).transform;
			p.crystalIcon = Build.Object("Buy/Crystals", t).transform;
			p.watchVideoBtnText = Build.Button("Video", t, p, "WatchVideo").transform.Find("Text").GetComponent<SpriteText>();
			p.skinBuyBtn = Build.Button("BuySkin", t, p, "BuySkin").transform;
			p.skinBuyText = p.skinBuyBtn.Find("Text").GetComponent<SpriteText>();
			p.skinPrice = Build.Text("SkinPrice", t);
			p.goldText = Build.Text("Gold", t);
			p.crystalText = Build.Text("Crystals", t);
			Build.Button("LeftArrow", t, p, "LeftArrow");
			Build.Button("RightArrow", t, p, "RightArrow");
			Build.Button("Close", t, p, "Dismiss");
		}
	}
}

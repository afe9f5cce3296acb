// The battle scene (Constants.LEVEL_INITIAL_SCENE) with its HUD, the map scenes it loads, and the units' prefabs.
using HutongGames.PlayMaker;
using UnityEngine;

namespace GameHost
{
	public static partial class Scenes
	{
		/// <summary>
		/// Static slots handed by reference to Prefab, each with the method that builds its object
		/// (StoreItem, TutorialElements, TutorialMinion). Because they are static, whatever Prefab
		/// leaves in them is shared by every build of the battle scene.
		/// </summary>
		static GameObject storeItem, tutorialElements, tutorialMinion;

		/// <summary>
		/// Binds scene names and resource paths to the builders below. These are the battle scene,
		/// two maps that differ only in waypoints per lane (Map1 eight, Map2 six), every hero of
		/// Heroes.All under Heroes/, a boss form of the first ten heroes, and the two team minions.
		/// </summary>
		static void RegisterBattle()
		{
			Engine.RegisterScene(Constants.LEVEL_INITIAL_SCENE, Battlefield);
			Engine.RegisterScene("Map1", () => Map(8));
			Engine.RegisterScene("Map2", () => Map(6));
			foreach (HeroData d in Heroes.All)
			{
				// A fresh local on each pass, so each registered lambda keeps its own hero instead
				// of sharing the loop variable.
				HeroData data = d;
				Resources.Register("Heroes/" + d.prefab, () => Units.Hero(data, false));
			}
			// Ten boss names are paired by index with Heroes.All, which holds eleven heroes, so
			// the last hero gets no boss form. The order here must follow All, with the Orc first
			// and the Countess tenth.
			string[] bosses = { "51ImprovedOrc", "52ImprovedPaladin", "53ImprovedSoultaker", "54ImprovedSandQueen", "55ImprovedMindEater", "56ImprovedPhoenix", "57ImprovedPillBug", "58ImprovedRedStorm", "59ImprovedEmperor", "60ImprovedCountess" };
			for (int i = 0; i < bosses.Length; i++)
			{
				// The pairing is positional only: inserting a hero before the tenth entry of
				// Heroes.All would give these names to different heroes.
				HeroData data = Heroes.All[i];
				string name = bosses[i];
				// This is the same builder as the playable hero, but with true instead of false as
				// its second argument. The object is then renamed to the key, so
				// Heroes/51ImprovedOrc yields an object named 51ImprovedOrc built from the Orc's
				// data.
				Resources.Register("Heroes/" + name, () => { GameObject boss = Units.Hero(data, true); boss.name = name; return boss; });
			}
			// Both minions share Units.Minion and differ in name and in the number passed: 2 for
			// blue and 1 for red. The tutorial's minion also passes 1.
			Resources.Register("Minions/MinionBlue", () => Units.Minion("MinionBlue", 2));
			Resources.Register("Minions/MinionRed", () => Units.Minion("MinionRed", 1));
		}

		/// <summary>
		/// Order matters here: PopUps.Manager must exist before Tutorial looks up its MessagePopUp,
		/// and Hud must fill HUDPanel before Tutorial finds slots in it. Transform.Find returns
		/// null for a missing child, so running Tutorial first would end in a null reference.
		/// </summary>
		static void Battlefield()
		{
			// The main camera sits 12 up and 12 back from the origin, matching the height and
			// distance SmoothFollow is given next.
			Camera main = Build.MainCamera(new Vector3(0, 12, -12), Vector3.zero);
			Build.Add<SmoothFollow>(main.gameObject, f => { f.height = 12; f.distance = 12; });
			Build.Object("AudioListener");
			Build.Add<HUDFPS>(Build.Object("FPS", null, typeof(GUIText)));
			GameObject guiCamera = Build.Object("GUICamera");
			// An orthographic camera placed far back at z -500. The HUD and the windows are
			// parented under it, and HUD slots sit at local z 10.
			Camera gui = Build.Add<Camera>(guiCamera, c => { c.orthographic = true; c.transform.position = new Vector3(0, 0, -500); });
			Build.Add<Analytics>(Build.Object("Analytics"));
			PopUpManager popUps = PopUps.Manager(gui);
			Build.Add<ItemManager>(Build.Object("ItemManager"));
			Hud(guiCamera.transform);
			Tutorial(guiCamera.transform, popUps);

			// AIStats gets a Timer text. Its glow effect lives on the HUD's store button, built by
			// path under the GUI camera. InGameStore later turns that same object into the button
			// that opens the store.
			GameObject stats = Build.Object("AIStats");
			Build.Text("Timer", stats.transform);
			GameObject store = Build.Object("HUDPanel/GameStore/BtnStore", guiCamera.transform);
			Build.Add<AIStats>(stats, a =>
			{
				a.glowEffect = Build.Add<BtnStoreGlowEffect>(store, g =>
				{
					g.whiteButton = Build.Quad("White", store.transform);
					g.glowRenderer = Build.Quad("Glow", store.transform);
					g.glow = g.glowRenderer.transform;
				});
				// In each pair the gold is half the XP; for example, a tower gives 150 XP and 75
				// gold.
				a.xpPerMinion = 20; a.goldPerMinion = 10;
				a.xpPerTower = 150; a.goldPerTower = 75;
				a.xpPerHero = 100; a.goldPerHero = 50;
			});
			Build.Text("HUDPanel/GameStore/BtnStore/Text", guiCamera.transform);

			GameObject input = Build.Object("InputManager");
			Build.Add<InputController>(input, i =>
			{
				i.setas = Build.Object("Arrows", input.transform);
				// Movement picks only the Ground and GUI layers. The click-all and skill masks add
				// both teams' unit and structure layers, and those two masks hold the same six
				// layers.
				i.movementMask = Mask("Ground", "GUI");
				i.all = Mask("Ground", "GUI", "BlueSide", "RedSide", "BlueStructures", "RedStructures");
				// Height and distance share the limits 6 to 16. Going 0.6 of the way from 6 to 16
				// gives 12, the same height and distance SmoothFollow starts with.
				i.minHeight = i.minDistance = 6; i.maxHeight = i.maxDistance = 16; i.currentZoom = 0.6f;
				i.skillMask = Mask("Ground", "GUI", "BlueSide", "RedSide", "BlueStructures", "RedStructures");
			});
			Build.Add<SceneInitializer>(Build.Object("SceneInitializer"), s =>
			{
				// Three empty entries, one per hero slot (_PlayerSlot1 to 3) that the HUD builds.
				s.Heroes01 = new System.Collections.Generic.List<GameObject> { null, null, null };
				s.hudCamera = guiCamera;
				// Two blank 16x16 textures, blue first and then red, told apart only by name.
				s.xMap = new[] { new Texture2D(16, 16) { name = "blue x" }, new Texture2D(16, 16) { name = "red x" } };
				s.feedbackMessagesLabel = Build.Text("HUDPanel/Messages", guiCamera.transform);
				// The post-match window is built and stored before its Next button, so the button
				// can hang under s.postMatch and call QuitMatch on this SceneInitializer.
				s.postMatch = PostMatchWindow(guiCamera.transform);
				Build.Button("Buttons/Next", s.postMatch.transform, s, "QuitMatch");
				// The pause windows are built inside this setup, after the post-match window, but
				// they only take the GUI camera and set nothing on s.
				PauseWindows(guiCamera.transform);
			});
			// Turns the store button built above into the one that opens the store, and builds the
			// store itself.
			InGameStore(store);
		}

		// A window: a label, icon, bar, button or sound for each of T's public component fields (four of each list).
		static T Window<T>(string name, Transform gui, System.Action<T> setup = null) where T : Component
		{
			GameObject window = Build.Object(name, gui);
			return Build.Add<T>(window, w =>
			{
				// GetFields with no arguments lists only public fields. Fields whose type is not a
				// Component are left for setup (Pause sets isPause there), and TrialManager fields
				// are skipped.
				foreach (System.Reflection.FieldInfo f in typeof(T).GetFields())
				{
					// An array field is judged by its element type, so a Renderer[] counts like a
					// Renderer.
					System.Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
					if (!typeof(Component).IsAssignableFrom(t) || t == typeof(TrialManager)) continue;
					// A single field gets one part named exactly after the field.
					if (!f.FieldType.IsArray) { f.SetValue(w, Part(t, f.Name, window.transform)); continue; }
					// An array field gets its parts named after the field plus a digit, for
					// example skillIcons0 to skillIcons3. PauseWindows indexes heroIcons and
					// skillIcons on that count.
					System.Array parts = System.Array.CreateInstance(t, 4);
					for (int i = 0; i < 4; i++) parts.SetValue(Part(t, f.Name + i, window.transform), i);
					f.SetValue(w, parts);
				}
				// setup runs last, after every Component field is filled, so it can rely on them.
				if (setup != null) setup(w);
			});
		}

		/// <summary>
		/// Every part starts as a quad under the window, and the field type then picks what is
		/// returned. That is the quad's Transform, its Renderer, an IconAnimation with four child
		/// quads (black, white, filled, increasing), or any other Component added to the quad with
		/// AddComponent.
		/// </summary>
		static Component Part(System.Type t, string name, Transform parent)
		{
			Renderer quad = Build.Quad(name, parent);
			GameObject go = quad.gameObject;
			if (t == typeof(Transform)) return go.transform;
			if (t == typeof(Renderer)) return quad;
			if (t != typeof(IconAnimation)) return go.AddComponent(t);
			return Build.Add<IconAnimation>(go, a =>
			{
				a.blackIcon = Build.Quad("Black", go.transform).transform;
				a.whiteIcon = Build.Quad("White", go.transform).transform;
				a.filledIcon = Build.Quad("Filled", go.transform).transform;
				a.increasingIcon = Build.Quad("Increasing", go.transform).transform;
			});
		}

		// The post-match window, and the pause windows: the match stats (Options) and the characters page.
		static PostMatch PostMatchWindow(Transform gui)
		{
			// Two victory effect sprites under the window, one below the Victory path and one
			// below Victory_ptbr.
			PostMatch window = Window<PostMatch>("PostMatchWindow", gui);
			foreach (string v in new[] { "Victory", "Victory_ptbr" }) Build.Add<SimpleSprite>(Build.Object("PostMatch/RightSide/" + v + "/FilledIcon/VictoryEffect", window.transform));
			return window;
		}

		static void PauseWindows(Transform gui)
		{
			// The pause window is an Options window whose setup sets isPause.
			Options pause = Window<Options>("Pause", gui, o => o.isPause = true);
			// Each pair is a button name and the method it calls on the pause window. So Resume
			// and the HUD's pause button below both call Pause.
			foreach (string[] b in new[] { new[] { "Resume", "Pause" }, new[] { "Characters", "ShowCharacterStats" }, new[] { "MainMenu", "AskToMainMenu" } })
				Build.Button("Buttons/" + b[0], pause.transform, pause, b[1]);
			Build.Button("HUDPanel/PauseButton", gui, pause, "Pause");
			PauseCharacterStats characters = Window<PauseCharacterStats>("PauseCharacter", gui);
			// The characters page is kept in the scene but moved 2000 units down from the GUI
			// origin.
			characters.transform.position = new Vector3(0, -2000, 22);
			// skillLevelUp is a part Window made from its field's type. Pressing it calls
			// IncreaseSkillLevel on the page itself.
			characters.skillLevelUp.scriptWithMethodToInvoke = characters;
			characters.skillLevelUp.methodToInvoke = "IncreaseSkillLevel";
			Build.Button("Buttons/Back", characters.transform, characters, "HideCharacterStats");
			// Its hero and skill icons select the hero and the skill shown.
			for (int i = 0; i < 4; i++)
			{
				// Hero icons 0 to 2 send SelectHero with 0 to 2, while skill icons 0 to 3 send
				// SelectSkill with 1 to 4, so skill numbers are 1-based. Both go by name to
				// PauseCharacter, the name Window gave this page's object.
				if (i < 3) Parameters(Build.Add<UIButton>(characters.heroIcons[i].gameObject), "PauseCharacter", "SelectHero", i);
				Parameters(Build.Add<UIButton>(characters.skillIcons[i].gameObject), "PauseCharacter", "SelectSkill", i + 1);
			}
		}

		// The tutorial's manager: its elements (camera waypoints, lesson spots, walls and triggers), its minion, pointers,
		// camera fly-through times, and the HUD buttons its lessons lead through; the message's OK button ends it.
		static void Tutorial(Transform gui, PopUpManager popUps)
		{
			Build.Button("Pivot/Buttons/01OK", popUps.transform.Find("MessagePopUp"), null, "");
			Build.Add<TutorialManager>(Build.Object("TutorialManager"), t =>
			{
				// Both prefabs come from Prefab, each with its builder below and its static slot
				// declared at the top of the class.
				t.TutorialElementsPrefab = Prefab(ref tutorialElements, TutorialElements);
				t.minionPrefab = Prefab(ref tutorialMinion, TutorialMinion);
				t.pointerArrows.Add(Units.Fx("PointerArrow", t.transform).transform);
				t.interfaceHighLights.Add(Build.Add<SimpleSprite>(Units.Fx("Highlight", t.transform)).transform);
				t.directionPointer = Units.Fx("DirectionPointer", t.transform).transform;
				// Unlike the arrows, highlight, direction pointer and camera target, the pointer
				// finger is not parented under the manager.
				t.pointerFinger = Units.Fx("PointerFinger").transform;
				t.animatedCameraTarget = Build.Object("CameraTarget", t.transform).transform;
				// The loop runs i from 0 to 4 inclusive, so each of the three camera lists gets
				// five entries: time 1, delay 0.5 and zoom 0.5.
				t.totalPathPoints = 4;
				for (int i = 0; i <= t.totalPathPoints; i++) { t.cameraAnimationEventTimes.Add(1); t.cameraAnimationEventDelays.Add(0.5f); t.cameraAnimationEventZoom.Add(0.5f); }
				// Looks up the HUD that Hud built under the same GUI camera. Find returns null
				// when no child has that name, so this setup needs Hud to have run first.
				Transform hud = gui.Find("HUDPanel");
				// These are the three hero slots and the level-up buttons of all four skills. The
				// lesson's level-up and use buttons are skill 2's.
				for (int i = 1; i <= 3; i++) t.changeHeroButtons.Add(hud.Find("HeroSlots/_PlayerSlot" + i).GetComponent<UIButton>());
				for (int i = 1; i <= 4; i++) t.disabledButtons.Add(hud.Find("Skill0" + i + "Slot/LevelUp").gameObject);
				t.skillLevelUp = hud.Find("Skill02Slot/LevelUp").GetComponent<UIButton>();
				t.useSkill = hud.Find("Skill02Slot").GetComponent<UIButton>();
			});
		}

		static GameObject TutorialElements()
		{
			GameObject go = Build.Object("TutorialElements");
			// The four camera waypoints, named 1 to 4 in this order, run from far up the z axis
			// through the origin and out to the right lane side.
			Vector3[] path = { new Vector3(0, 0, 40), new Vector3(-10, 0, 15), new Vector3(0, 0, 0), new Vector3(10, 0, 15) };
			for (int i = 0; i < path.Length; i++) Build.Object("CameraWaypoint" + (i + 1), go.transform).transform.position = path[i];
			// Two waypoints each for the attack and skill lessons, all near x 13 to 15 and z 51 to
			// 53.
			Build.Object("TutorialAttackMinionWaypoint1", go.transform).transform.position = new Vector3(13.3f, 0, 53.4f);
			Build.Object("TutorialAttackMinionWaypoint2", go.transform).transform.position = new Vector3(15.5f, 0, 53.3f);
			Build.Object("TutorialSkillMinionWaypoint1", go.transform).transform.position = new Vector3(13, 0, 51);
			Build.Object("TutorialSkillMinionWaypoint2", go.transform).transform.position = new Vector3(15, 0, 51);
			// BaseWall sits across z -30 and EnemyBaseWall across z 30, each at a fixed world
			// position.
			Build.Object("BaseWall", go.transform).transform.position = new Vector3(0, 0, -30);
			Build.Object("EnemyBaseWall", go.transform).transform.position = new Vector3(0, 0, 30);
			foreach (string trigger in new[] { "OutOfBase", "TowerWarning" })
			{
				GameObject area = Build.Object(trigger, go.transform, typeof(BoxCollider));
				// OutOfBase sits at z -28, just inside BaseWall, and TowerWarning sits at z 5, ten
				// units short of the red towers Map places at z 15. Each is a trigger box 60 wide
				// along x and 2 deep.
				area.transform.position = new Vector3(0, 0, trigger == "OutOfBase" ? -28 : 5);
				area.GetComponent<BoxCollider>().size = new Vector3(60, 2, 2);
				area.GetComponent<BoxCollider>().isTrigger = true;
				// EnterMethod is set to the trigger's own object name, so the OutOfBase box names
				// OutOfBase.
				Build.Add<TutorialTriggerHeroEvents>(area, e => { e.enterEvent = true; e.EnterMethod = trigger; });
			}
			return go;
		}

		// A red minion whose fall counts for the lesson.
		static GameObject TutorialMinion()
		{
			GameObject minion = Units.Minion("TutorialMinion", 1);
			// Looks up the PlayMaker state named Zero HP on the minion's FSM.
			FsmState zero = minion.GetComponent<PlayMakerFSM>().Fsm.GetState("Zero HP");
			// The existing OnEnter is saved and called first, so the state still does its old work
			// before TutorialManager.instance hears of the kill. TutorialManager.instance must be
			// set by the time the state is entered.
			System.Action<Fsm> enter = zero.OnEnter;
			zero.OnEnter = f => { enter(f); TutorialManager.instance.SendMessage("OnKilledTutorialMinion"); };
			return minion;
		}

		// The in-game store: its panel with the player's five item slots, the list of items, the cash and the HUD button that opens it.
		static void InGameStore(GameObject button)
		{
			// A manager root holds a single store panel, and the list, texts, frame pieces and
			// slots all hang off that panel.
			GameObject root = Build.Object("InGameStoreManager");
			Build.Add<UIPanelManager>(root);
			Transform panel = Build.Add<UIPanel>(Build.Object("StorePanel", root.transform)).transform;
			Build.Add<ItemInformationInGame>(Build.Object("Items", panel), i =>
			{
				// The scroll list sits on the same object as ItemInformationInGame, with rows
				// spaced 2 apart.
				i.lstStoreItems = Build.Add<UIScrollList>(i.gameObject, l => l.itemSpacing = 2);
				i.itemTemplate = Prefab(ref storeItem, StoreItem);
				i.emptySpace = Prefab(ref endOfList, EndOfList);
			});
			Build.Add<InGameStoreManager>(root, m =>
			{
				m.goldAmount = Build.Text("Gold", panel);
				m.crystalAmount = Build.Text("Crystals", panel);
				m.playerLevel = Build.Text("PlayerLevel", panel);
				// The Resume text is found as the Text child of the button Build.Button makes.
				// StoreItem reads its buy button's text the same way.
				m.resumeText = Build.Button("Resume", panel, m, "CloseStore").transform.Find("Text").GetComponent<SpriteText>();
				m.selectedSlotMark = Build.Quad("SelectedSlot", panel).transform;
				m.background = Build.Add<SimpleSprite>(Build.Object("Frame/Background", panel)).transform;
				m.upperFrame = Build.Add<SimpleSprite>(Build.Object("Frame/Upper", panel)).transform;
				m.bottomFrame = Build.Add<SimpleSprite>(Build.Object("Frame/Bottom", panel)).transform;
				m.upperFrameDetail = Build.Object("Frame/UpperDetail", panel).transform;
				m.bottomFrameDetail = Build.Object("Frame/BottomDetail", panel).transform;
				m.leftShadow = Build.Object("Frame/LeftShadow", panel).transform;
				m.rightShadow = Build.Object("Frame/RightShadow", panel).transform;
				for (int i = 1; i <= 5; i++)
				{
					// Slots 1 to 5 send OnSelectItemSlot with their number, by name, to root.name
					// (InGameStoreManager).
					UIButton slot = Parameters(Build.Button("Slots/Slot" + i, panel, null, ""), root.name, "OnSelectItemSlot", i);
					Build.Text("BackgroundLevel/ItemLevel", slot.transform);
					Build.Text("Quantity/QuantityText", slot.transform);
					// itemSlots and itemSlotIcons are filled in the same order, so index i of each
					// list is slot i + 1.
					m.itemSlots.Add(slot.transform);
					m.itemSlotIcons.Add(Build.Add<SimpleSprite>(Build.Object("Icon", slot.transform)));
				}
				// The HUD store button passed in from Battlefield calls OpenStore on this manager.
				Build.Add<UIButton>(button, b => { b.scriptWithMethodToInvoke = m; b.methodToInvoke = "OpenStore"; });
			});
		}

		// A row of the store's list: the item's name, icon, price in gold or crystals, units or level, and its buy button.
		static GameObject StoreItem()
		{
			// One row template: ItemTemplateInGame holds the row's texts and pieces, and the buy
			// button's InGameItemStoreButton points back to it through template.
			GameObject go = Build.Object("StoreItem");
			Build.Add<UIListItemContainer>(go);
			ItemTemplateInGame t = Build.Add<ItemTemplateInGame>(go);
			t.stName = Build.Text("Name", go.transform);
			t.icon = Build.Add<SimpleSprite>(Build.Object("Icon", go.transform));
			t.price = Build.Text("Price", go.transform);
			// The gold and crystal icons are built as buttons with no target or method.
			t.goldIcon = Build.Button("Gold", go.transform, null, "");
			t.crystalIcon = Build.Button("Crystals", go.transform, null, "");
			t.quantityBackground = Build.Object("QuantityBackground", go.transform).transform;
			t.itemQuantity = Build.Text("QuantityBackground/Quantity", go.transform);
			t.levelBackground = Build.Object("LevelBackground", go.transform).transform;
			t.levelText = Build.Text("LevelBackground/Level", go.transform);
			UIButton buy = Build.Button("Button", go.transform, null, "");
			t.button = Build.Add<InGameItemStoreButton>(buy.gameObject, b =>
			{
				b.template = t;
				b.buttonBlue = Build.Quad("Blue", buy.transform).transform;
				b.buttonOrange = Build.Quad("Orange", buy.transform).transform;
				b.buttonGreen = Build.Quad("Green", buy.transform).transform;
				b.buttonText = buy.transform.Find("Text").GetComponent<SpriteText>();
			});
			// The buy button calls ButtonPress on its InGameItemStoreButton, which by now has its
			// template, colour quads and text set.
			buy.scriptWithMethodToInvoke = t.button;
			buy.methodToInvoke = "ButtonPress";
			return go;
		}

		static LayerMask Mask(params string[] layers)
		{
			int mask = 0;
			// ORs in one bit per layer name; for example, a layer at index 8 adds 1 << 8 = 256.
			// NameToLayer gives -1 for an unknown name, and C# masks an int shift count to five
			// bits, so that name sets bit 31.
			foreach (string l in layers) mask |= 1 << LayerMask.NameToLayer(l);
			return mask;
		}

		// The battle HUD the units and the input controller look up.
		static void Hud(Transform gui)
		{
			Transform hud = Build.Object("HUDPanel", gui).transform;
			// Every slot is a Slot button under HUDPanel at local z 10. Skill slot i sits at x
			// -1.5 + 1.2i, so slots 1 to 4 fall at x -0.3, 0.9, 2.1 and 3.3 along y -4.
			for (int i = 1; i <= 4; i++)
			{
				Transform slot = Slot("Skill0" + i + "Slot", hud, "UseSkill", i, new Vector3(-1.5f + 1.2f * i, -4, 10));
				Build.Add<UIProgressBar>(Build.Object("Cooldown", slot));
				Build.Add<UIProgressBar>(Build.Object("SkillLevelBar", slot));
				// Each skill's LevelUp is itself a Slot, 0.8 above its skill, sending
				// IncreaseSkillLevel with the same skill number. Slot makes this one fire on lift.
				Slot("LevelUp", slot, "IncreaseSkillLevel", i, new Vector3(0, 0.8f, 0));
				Build.Add<SimpleSprite>(Build.Object("Icon", slot));
				Build.Button("Cancel", slot, null, "");
			}
			Transform slots = Build.Object("HeroSlots", hud).transform;
			Build.Quad("HeroButtonPanel/Up", slots);
			Build.Quad("HeroButtonPanel/Down", slots);
			Build.Object("Selected", slots, typeof(BoxCollider));
			for (int i = 1; i <= 3; i++)
			{
				// Hero slots send Switch with a 0-based index, so slot 1 sends 0. They stack at x
				// -6.5, with y at 4.0, 2.8 and 1.6.
				Transform slot = Slot("_PlayerSlot" + i, slots, "Switch", i - 1, new Vector3(-6.5f, 5.2f - 1.2f * i, 10));
				Build.Add<SimpleSprite>(Build.Object("HeroIcon", slot, typeof(MeshRenderer)));
				Build.Text("BackgroundLevel/HeroLevel", slot);
				Build.Text("RespawnHero", slot);
				Build.Object("RespawnBlackScreen", slot);
				Build.Quad("FeedbackNearDeath", slot);
			}
			for (int i = 1; i <= 5; i++)
			{
				// Item slots 1 to 5 send UseItem with their 1-based number, placed from x 3.4 to
				// 7.0 in steps of 0.9 at y -1.2.
				Transform slot = Slot("Item0" + i + "Slot", hud, "UseItem", i, new Vector3(2.5f + 0.9f * i, -1.2f, 10));
				Build.Add<SimpleSprite>(Build.Object("Icon", slot));
				Build.Text("QuantityIcon/Quantity", slot);
				Build.Text("BackgroundLevel/ItemLevel", slot);
			}
			Build.Text("HeroHUDName", hud);
			Build.Text("HeroHUDHP", hud);
			Build.Text("HeroHUDXP", hud);
			Build.Add<UIProgressBar>(Build.Object("HPBar", hud));
			Build.Add<UIProgressBar>(Build.Object("XPBar", hud));
			Build.Quad("FeedbackDeath_Player", hud);
			Build.Quad("FeedbackNearDeath_Player", hud);
			// The minimap camera is a root object, outside the HUD.
			Build.Add<Camera>(Build.Object("MinimapCamera"));
			// The minimap is a button 2 wide and 3 tall on the GUI layer at (6, -3.5).
			// MinimapPress turns presses on it into map points using this scale.
			GameObject minimap = Build.Button("Minimap", hud, null, "").gameObject;
			minimap.layer = LayerMask.NameToLayer("GUI");
			minimap.transform.localPosition = new Vector3(6, -3.5f, 10);
			minimap.transform.localScale = new Vector3(2, 3, 1);
			Build.Add<MinimapPress>(minimap);
			// Ping is a root object, which MinimapPress finds by this name. It holds a 3D target
			// quad and a minimap target quad.
			GameObject ping = Build.Object("Ping");
			Build.Add<PingObject>(ping, p => { p.target_3D = Build.Quad("Target3D", ping.transform).transform; p.target_mini_map = Build.Quad("TargetMiniMap", ping.transform).transform; });
		}

		// A HUD slot at its place on screen, pressed by a finger.
		static Transform Slot(string name, Transform parent, string method, int index, Vector3 at)
		{
			// Every slot sends its method and index to the object named InputManager, the name
			// Battlefield gives InputController's object. GUI is one of the layers in all three of
			// InputController's masks.
			Transform slot = Parameters(Build.Button(name, parent, null, ""), "InputManager", method, index).transform;
			slot.gameObject.layer = LayerMask.NameToLayer("GUI");
			slot.localPosition = at;
			// Only the LevelUp slots (method IncreaseSkillLevel) fire on lift; every other slot
			// fires on press.
			Build.Add<SlotPress>(slot.gameObject, s => s.onLift = method == "IncreaseSkillLevel");
			return slot;
		}

		// A button that sends its method with its number (EZButtonParameters) to an object by name.
		static UIButton Parameters(UIButton button, string target, string method, int index)
		{
			// The button calls SendParameters on an EZButtonParameters added to its own object.
			// That component holds the target object's name, the method and the int. The same
			// button is returned so calls can nest, as Slot does.
			button.scriptWithMethodToInvoke = Build.Add<EZButtonParameters>(button.gameObject, p => { p.gameObjectName = target; p.methodToInvoke = method; p.paramInt = index; p.parameterType = EZButtonParameters.ParameterType._int; });
			button.methodToInvoke = "SendParameters";
			return button;
		}

		// A map: ground, the two lanes with their waypoints (from the red side), spawn points, the towers and nexus of each side, altars.
		static void Map(int waypoints)
		{
			// Installs a single empty lightmap entry.
			LightmapSettings.lightmaps = new[] { new LightmapData() };
			// The box is 200 by 200 and 1 tall, centred at y -0.5, so its top face lies at y 0. It
			// is on the Ground layer that InputController's movement mask picks.
			GameObject ground = Build.Object("Ground", null, typeof(BoxCollider));
			ground.layer = LayerMask.NameToLayer("Ground");
			ground.GetComponent<BoxCollider>().size = new Vector3(200, 1, 200);
			ground.transform.position = new Vector3(0, -0.5f, 0);
			Build.Object("Targets");
			GameObject spawn = Build.Object("SpawnController");
			for (int lane = 0; lane < 2; lane++)
			{
				string name = lane == 0 ? "LaneA" : "LaneB";
				float x = lane == 0 ? -10 : 10;
				Transform laneT = Build.Object("Lanes/" + name, spawn.transform).transform;
				for (int w = 0; w < waypoints; w++)
				{
					GameObject point = Build.Object("waypoint" + w, laneT, typeof(BoxCollider));
					point.layer = LayerMask.NameToLayer("Waypoints");
					// Waypoints step evenly from z 30 to z -30. With 8 waypoints, w = 0 is at 30
					// and w = 7 at -30, each step being 60/7, about 8.57. 60f keeps the division
					// in floats, and a count of 1 would divide 0 by 0 and give NaN.
					point.transform.position = new Vector3(x, 0, 30 - 60f * w / (waypoints - 1));
					point.GetComponent<BoxCollider>().isTrigger = true;
					// Lane A lies at x -10 with laneNumber 1, and lane B at x 10 with laneNumber
					// 2.
					Build.Add<LaneWaypoint>(point, p => p.laneNumber = lane + 1);
				}
				Build.Add<LaneWaypointController>(laneT.gameObject);
			}
			// Each group has six points one unit apart, moving outward: A groups at x -10, B
			// groups at x 10, blue from z -32 to -37 and red from z 32 to 37. For example,
			// LaneRedB Point2 lands at (10, 0, 34).
			foreach (string side in new[] { "LaneBlueA", "LaneBlueB", "LaneRedA", "LaneRedB" })
				for (int i = 0; i < 6; i++) Build.Object("SpawnPoints/" + side + "/Point" + i, spawn.transform).transform.position = new Vector3(side.EndsWith("A") ? -10 : 10, 0, side.Contains("Blue") ? -32 - i : 32 + i);
			Build.Add<SpawnMinion>(spawn);
			for (int i = 1; i <= 3; i++)
			{
				// Three hero spawns per side at x 0, 2 and 4, at z ±36, the same z as that side's
				// altar.
				Build.Object("BlueSpawn" + i).transform.position = new Vector3(-2 + 2 * i, 0, -36);
				Build.Object("RedSpawn" + i).transform.position = new Vector3(-2 + 2 * i, 0, 36);
			}
			Transform structures = Build.Object("NEXUS E TORRES").transform;
			// Each side gets a tower on each lane's x (±10) at z ±15, and a nexus on the centre
			// line at z ±40, behind its spawns.
			Units.Tower(structures, "BlueTower", true, new Vector3(-10, 0, -15));
			Units.Tower(structures, "BlueTower", true, new Vector3(10, 0, -15));
			Units.Tower(structures, "RedTower", false, new Vector3(-10, 0, 15));
			Units.Tower(structures, "RedTower", false, new Vector3(10, 0, 15));
			Units.Nexus(structures, "NexusBlue", true, new Vector3(0, 0, -40));
			Units.Nexus(structures, "NexusRed", false, new Vector3(0, 0, 40));
			Units.Altar("AltarRegenerationBlue", AltarRegeneration.AltarSide.Blue, new Vector3(0, 0, -36));
			Units.Altar("AltarRegenerationRed", AltarRegeneration.AltarSide.Red, new Vector3(0, 0, 36));
			GameObject quality = Build.Object("Quality");
			// This QualitySettings has scenario fields and is added as a component, so it is a
			// game class and not Unity's static class of the same name.
			Build.Add<QualitySettings>(quality, q =>
			{
				q.HighScenario = Build.Object("High", quality.transform);
				q.MidScenario = Build.Object("Mid", quality.transform);
				q.LowScenario = Build.Object("Low", quality.transform);
				q.lightmapsFolder = "Lightmaps/";
			});
		}
	}

	// The HUD slots' graph: a finger down on a slot presses its button, whose parameters send its method (Switch, UseSkill,
	// IncreaseSkillLevel, UseItem) with its number to InputController, or to TutorialManager where the tutorial points them.
	// A hero slot switches when the finger lifts soon and sends that hero to the altar when held (InputController times it).
	// A skill's level-up button, which hides once pressed, is pressed as the finger lifts (EZGUI's tap), once the game has
	// seen the touch end on it.
	public class SlotPress : MonoBehaviour
	{
		/// <summary>
		/// Set by Slot; true only for the skills' LevelUp buttons.
		/// </summary>
		public bool onLift;
		/// <summary>
		/// Both handlers end in the same Tap; onLift only picks which of the two messages triggers
		/// it.
		/// </summary>
		void OnPress() { if (!onLift) GetComponent<UIButton>().Tap(); }
		void OnTap() { if (onLift) GetComponent<UIButton>().Tap(); }
	}

	// The minimap's graph: a finger on it pings the map's point under it (the map spans x -20..20, z -45..45).
	public class MinimapPress : MonoBehaviour
	{
		void OnPress()
		{
			// Uses the GUI camera, found by name, to turn the pointer position into world space,
			// then measures it from the minimap's centre.
			Camera gui = GameObject.Find("GUICamera").camera;
			Vector3 p = gui.ScreenToWorldPoint(Input.mousePosition) - transform.position;
			// Dividing by the minimap's world scale and adding 0.5 maps its area to 0..1. A press
			// at the centre gives u = v = 0.5 and pings (0, 0, 0), and the left edge gives u = 0
			// and x -20. Mathf.Lerp clamps its fraction, so points past the edges land on the
			// map's border.
			float u = p.x / transform.lossyScale.x + 0.5f, v = p.y / transform.lossyScale.y + 0.5f;
			GameObject.Find("Ping").SendMessage("ShowPing", new Vector3(Mathf.Lerp(-20, 20, u), 0, Mathf.Lerp(-45, 45, v)));
		}
	}
}

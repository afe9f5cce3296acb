// The menu's item shop, real-money store, options and language pop-up, with their card and row prefabs.
using UnityEngine;

namespace GameHost
{
	public static partial class Scenes
	{
		/// <summary>
		/// Prefab caches like those in MenuScene. packs holds the three pack assets once they are
		/// built.
		/// </summary>
		static GameObject itemCard, storeRow;
		static GameObject[] packs;

		/// <summary>
		/// Runs at the end of Menu. It sets the item card material on SetUpMatch, puts the item
		/// shop list on IAPReferences, builds the store list into the store panel, and finally
		/// builds the options anchor, whose BackFromStore button lives on that same panel.
		/// </summary>
		static void MenuShop(Transform main, UIPanel store, SetUpMatch match, IAPReferences references)
		{
			match.itemCardMaterials = new[] { new Material { name = "item cards" } };
			// The item shop, in every build: ItemInformation lists what the build sells.
			references.itemScrollList = ItemShop(main);
			Build.Add<Etcetera>(Build.Object("Etcetera"));
			Store(store);
			Build.Add<MenuAd>(Build.Object("MenuAd"));
			references.optionsAnchor = OptionsAnchor(main, store);
		}

		static GameObject ItemShop(Transform main)
		{
			// The item list sits on the main panel, next to the hero and map lists.
			GameObject items = Build.Object("ItemScrollList", main);
			Build.Add<UIScrollList>(items, l => l.itemSpacing = 10);
			Build.Add<ItemInformation>(items, i =>
			{
				i.template = Prefab(ref itemCard, ItemCard);
				i.lastItem = Prefab(ref endOfList, EndOfList);
				// The three packs are built once, in every build version, even where none is
				// listed. Each pack names two items, which Pack looks up by Skill name among the
				// loaded "Items".
				if (packs == null) packs = new[] { Engine.BuildAsset(() => Pack(ItemPackage.Kind.ATTACKER, "War Drums", "Battle Banner")), Engine.BuildAsset(() => Pack(ItemPackage.Kind.HEALER, "Health Potion", "Regeneration Flask")), Engine.BuildAsset(() => Pack(ItemPackage.Kind.LEADER, "Iron Amulet", "Troll Heart")) };
				// A pack shows its items' cards, which only the builds that sell items list.
				i.powerUpPacks = Constants.VERSION == Constants.VERSIONS.CasualGameKorea ? System.Array.ConvertAll(packs, p => p.GetComponent<ItemPackage>()) : new ItemPackage[0];
			});
			// The item information pop-up goes on the main panel, beside the list.
			ItemPopUp(main);
			return items;
		}

		static void Store(UIPanel store)
		{
			GameObject storeList = Build.Object("StoreScrollList", store.transform);
			Build.Add<UIScrollList>(storeList, l => l.itemSpacing = 10);
			Build.Add<IAPItemInformation>(storeList, s =>
			{
				s.iapItemTemplate = Prefab(ref storeRow, StoreRow);
				// All five store text files, one per store variant, read the same "Store" asset.
				s.textItemsFile = s.textItemsFilePremium = s.textItemsFilePremiumMoveEnd = s.textItemsFileSamsungApps = s.textItemsFileAmazon = (TextAsset)Resources.Load("Store");
			});
		}

		/// <summary>
		/// Template for one item shop entry: name, description, image, featured, quantity and level
		/// badges, a button state of kind ITEM, and an Info button that calls ShowInformation.
		/// </summary>
		static GameObject ItemCard()
		{
			GameObject go = Build.Object("ItemCard");
			Build.Add<UIListItemContainer>(go);
			ItemTemplate t = Build.Add<ItemTemplate>(go);
			t.itemName = Build.Text("Name", go.transform);
			t.itemDescription = Build.Text("Description", go.transform);
			t.image = Build.Add<SimpleSprite>(Build.Object("Image", go.transform, typeof(MeshRenderer)));
			t.featuredItem = Build.Object("Featured", go.transform).transform;
			t.featuredText = Build.Text("Featured/Text", go.transform);
			t.quantityBackground = Build.Object("QuantityBackground", go.transform).transform;
			t.quantity = Build.Text("QuantityBackground/Quantity", go.transform);
			t.levelBackground = Build.Object("LevelBackground", go.transform).transform;
			t.levelText = Build.Text("LevelBackground/Level", go.transform);
			Transform card = Build.Object("Card", go.transform).transform;
			t.buttonState = ButtonState(card, GUIButtonState.ControllerKind.ITEM);
			// These lookups need ButtonState to run first, since it made Gold and Crystals on the
			// card and Price under the button.
			t.goldIcon = card.Find("Gold");
			t.crystalIcon = card.Find("Crystals");
			t.price = t.buttonState.transform.Find("Price").GetComponent<SpriteText>();
			Build.Button("Info", go.transform, t, "ShowInformation");
			return go;
		}

		static GameObject Pack(ItemPackage.Kind kind, params string[] itemNames)
		{
			// The object is named "Pack" plus the enum name, for example PackHEALER.
			GameObject go = Build.Object("Pack" + kind);
			Build.Add<UIListItemContainer>(go);
			ItemPackage p = Build.Add<ItemPackage>(go, k => k.packKind = kind);
			Object[] all = Resources.LoadAll("Items", typeof(GameObject));
			// Each name is matched against the sName of the Skill on every loaded item. Array.Find
			// returns null when no name matches, and calling GetComponent on that null throws, so
			// every name must belong to an item in Items.All.
			p.itemsInPack = System.Array.ConvertAll(itemNames, n => ((GameObject)System.Array.Find(all, o => ((GameObject)o).GetComponent<Skill>().sName == n)).GetComponent<Skill>());
			// Two quantities and two labels, matching the two item names that each call here
			// passes.
			p.packQuantity = new[] { 3, 2 };
			p.labels = new[] { Build.Text("Item1", go.transform), Build.Text("Item2", go.transform) };
			p.title = Build.Text("Title", go.transform);
			// text is the Text child of the Buy button, which calls BuyPackage.
			p.text = Build.Button("Buy", go.transform, p, "BuyPackage").transform.Find("Text").GetComponent<SpriteText>();
			return go;
		}

		static void ItemPopUp(Transform parent)
		{
			GameObject go = Build.Object("ItemInformationPopUp", parent);
			ItemInformationPopUp p = Build.Add<ItemInformationPopUp>(go);
			p.ItemName = Build.Text("Name", go.transform);
			p.ItemDescription = Build.Text("Description", go.transform);
			p.ItemQuantity = Build.Text("Quantity", go.transform);
			p.ItemPicture = Build.Add<SimpleSprite>(Build.Object("Picture", go.transform));
			Build.Button("Close", go.transform, p, "Hide");
			// Hide, the same method the Close button calls, runs once when the pop-up is built.
			p.Hide();
		}

		/// <summary>
		/// Template for one store row with two offers, Left and Right. Each offer has a
		/// description, an image, a button with no target, and a free text.
		/// </summary>
		static GameObject StoreRow()
		{
			GameObject go = Build.Object("StoreRow");
			Build.Add<UIListItemContainer>(go);
			IAPItemTemplate t = Build.Add<IAPItemTemplate>(go);
			t.iDescription1 = Build.Text("Left/Description", go.transform);
			t.iImage1 = Build.Add<SimpleSprite>(Build.Object("Left/Image", go.transform, typeof(MeshRenderer)));
			t.button1 = Build.Button("Left/Button", go.transform, null, "");
			t.freeText1 = Build.Text("Left/Free", go.transform);
			t.iDescription2 = Build.Text("Right/Description", go.transform);
			t.iImage2 = Build.Add<SimpleSprite>(Build.Object("Right/Image", go.transform, typeof(MeshRenderer)));
			t.button2 = Build.Button("Right/Button", go.transform, null, "");
			t.freeText2 = Build.Text("Right/Free", go.transform);
			return go;
		}

		// The menu side of Options: sound, music, notifications, links, store, restore, language.
		static GameObject OptionsAnchor(Transform main, UIPanel store)
		{
			GameObject go = Build.Object("OptionsAnchor");
			Options o = Build.Add<Options>(go);
			Transform t = go.transform;
			o.spriteSoundFXOn = Build.Quad("Sound/On", t);
			o.spriteSoundFXOff = Build.Quad("Sound/Off", t);
			o.spriteMusicOn = Build.Quad("Music/On", t);
			o.spriteMusicOff = Build.Quad("Music/Off", t);
			o.notificationOn = Build.Quad("Notifications/On", t);
			o.notificationOff = Build.Quad("Notifications/Off", t);
			// Builds fifteen buttons, each named Buttons/ plus the method it calls on Options; for
			// example, Buttons/ShowStore calls ShowStore.
			foreach (string method in new[] { "SetSoundFx", "SetMusic", "ChangeNotification", "DeleteSave", "Website", "Email", "Twitter", "Facebook", "GetLeaderBoards", "GetAchievements", "RestorePurchases", "AskChangeLanguage", "ShowStore", "ChangeQuality", "DisableBanner" })
				Build.Button("Buttons/" + method, t, o, method);
			// Options removes its restore button when there is nothing to restore.
			typeof(Options).GetField("restoreButton", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(o, t.Find("Buttons/RestorePurchases").gameObject);
			// Depends on the RestorePurchases button created by the loop above.
			o.restoreText = t.Find("Buttons/RestorePurchases/Text").GetComponent<SpriteText>();
			// This back button goes on the store panel rather than on the anchor, but it still
			// calls Options.
			Build.Button("BackFromStore", store.transform, o, "BackFromStore");
			o.aboutList = Build.Add<UIScrollList>(Build.Object("About", t));
			Build.Add<UIListItemContainer>(Build.Object("AboutItem", t));
			o.aboutText = Build.Text("AboutItem/Text", t);
			o.btnBackFrame = Build.Object("BackFrame", t);
			o.backButton = Build.Add<UIBtnChangePanel>(Build.Object("Back", t));
			o.level = Build.Text("Level", t);
			o.gold = Build.Text("Gold", t);
			o.crystals = Build.Text("Crystals", t);

			GameObject popUp = Build.Object("LanguagePopUp", t);
			// Placed at z -2000, the same depth as the hero stats pop-up.
			popUp.transform.position = new Vector3(0, 0, -2000);
			o.languagePopUp = popUp.transform;
			Build.Add<LanguageMenu>(popUp, m =>
			{
				m.tittleText = Build.Text("Title", popUp.transform);
				// OK confirms through ChangeLanguage and Cancel through BackFromLanguage, both on
				// Options. LanguageMenu only holds their texts.
				m.okText = Build.Button("OK", popUp.transform, o, "ChangeLanguage").transform.Find("Text").GetComponent<SpriteText>();
				m.cancelText = Build.Button("Cancel", popUp.transform, o, "BackFromLanguage").transform.Find("Text").GetComponent<SpriteText>();
			});
			UIScrollList list = Build.Add<UIScrollList>(Build.Object("List", popUp.transform));
			o.languagePopUpScrollList = list;
			// Fixes the order of the language list. An option's myIndex is its position here, so
			// SPANISH gets 4 and KOREAN gets 8.
			Constants.LANGUAGES[] order = { Constants.LANGUAGES.ENGLISH, Constants.LANGUAGES.PORTUGUESE, Constants.LANGUAGES.RUSSIAN, Constants.LANGUAGES.CHINESE, Constants.LANGUAGES.SPANISH, Constants.LANGUAGES.FRENCH, Constants.LANGUAGES.JAPANESE, Constants.LANGUAGES.GERMAN, Constants.LANGUAGES.KOREAN };
			for (int i = 0; i < order.Length; i++)
			{
				// Each option's object is named after the enum value, for example ENGLISH.
				GameObject item = Build.Object(order[i].ToString(), list.transform);
				Build.Add<UIListItemContainer>(item);
				LanguageOption option = Build.Add<LanguageOption>(item, l => { l.languagesList = list; l.language = order[i]; });
				option.myIndex = i;
				option.switchOn = Build.Object("On", item.transform).transform;
				option.switchOff = Build.Object("Off", item.transform).transform;
				Build.Button("Button", item.transform, option, "SelectLanguage");
				// Each item is added to the list only after its children and button exist, in the
				// order above.
				list.AddItem(item.GetComponent<UIListItemContainer>());
			}
			return go;
		}
	}
}

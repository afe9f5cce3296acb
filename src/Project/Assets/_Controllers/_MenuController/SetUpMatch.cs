using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The menu's controller, on "SetUpMatchManager": the player's money, the team of three, the chosen map, the items
// bought, the menu tutorial, and the start of a match.
public class SetUpMatch : MonoBehaviour
{
	const int TEAM_SIZE = 3;
	// The account level from which quick match opens.
	public int quickMatchLevel = 2;

	public AudioClip audioClick;
	public SpriteText goldText;
	public SpriteText crystalsText;
	public UIButton quickMatchButton;
	// The team slots: each hero's icon and level.
	public SimpleSprite[] playerSlotIcons = new SimpleSprite[TEAM_SIZE];
	public SpriteText[] playerSlotLevels = new SpriteText[TEAM_SIZE];
	public Material[] itemCardMaterials;

	public int accountLevel = 1;
	public MapsAttributesController tutorialMap;
	public MapsAttributesController quickMatchMap;
	public int mapListIndex;

	public Dictionary<string, int> alreadyBought = new Dictionary<string, int>();
	public List<Skill> allItems = new List<Skill>();
	public int receivedGold;
	public int receivedCrystals;

	readonly HeroStats[] team = new HeroStats[TEAM_SIZE];
	int nextSlot;
	MapsAttributesController selectedMap;
	UIListItemContainer tutorialHero;

	void Start()
	{
		foreach (HeroStats hero in HeroSelectionTemplate.allHeroes)
			if (hero != null && hero.levelCurrent > accountLevel) accountLevel = hero.levelCurrent;
		LoadTeam();
		UpdateGold();
		UpdatePlayerSlots();
		CheckEnableQuickMatch();
		StartCoroutine(FadeIn());
		AdsManager.DisplayAd("main_menu");
		if (tutorialHero != null) StartCoroutine(MenuTutorial());
	}

	// The screen fades in on the menu once a fade to black under way has ended.
	IEnumerator FadeIn()
	{
		while (SceneTransitionEffect.instance != null && SceneTransitionEffect.instance.fadeToBlack) yield return null;
		if (SceneTransitionEffect.instance != null) SceneTransitionEffect.instance.FadeToTransparent();
	}

	// The menu tutorial of a fresh profile: maps, heroes, skills and items, each pass once its pop-up is closed.
	IEnumerator MenuTutorial()
	{
		yield return new WaitForSeconds(0.5f);
		InterfaceTutorial tutorial = InterfaceTutorial.instance;
		if (tutorial == null) yield break;
		tutorial.ShowMapTutorial();
		yield return StartCoroutine(WaitTutorialPopUp(tutorial));
		UIScrollList heroes = tutorialHero.transform.parent.GetComponent<UIScrollList>();
		if (heroes != null) heroes.ScrollListTo((float)tutorialHero.Index / heroes.Count);
		tutorial.ShowHeroesTutorial();
		yield return StartCoroutine(WaitTutorialPopUp(tutorial));
		tutorial.ShowSkillsTutorial();
		yield return StartCoroutine(WaitTutorialPopUp(tutorial));
		tutorial.ShowItemTutorial();
		yield return StartCoroutine(WaitTutorialPopUp(tutorial));
		Profile.instance.Save(SaveKey.TUTORIAL_MENU_CHARACTER, 1);
	}

	IEnumerator WaitTutorialPopUp(InterfaceTutorial tutorial)
	{
		// Another pop-up over the tutorial's holds the pass until it is closed too.
		while (tutorial.tutorialPopUp.PanelManager.CurrentPanel != null) yield return null;
	}

	// The saved team, or the first three playable heroes.
	void LoadTeam()
	{
		string[] keys = { SaveKey.PLAYER_HERO_1, SaveKey.PLAYER_HERO_2, SaveKey.PLAYER_HERO_3 };
		bool saved = PlayerPrefs.HasKey(SaveKey.PLAYER_HERO_1);
		int next = 0;
		for (int i = 0; i < TEAM_SIZE; i++)
		{
			int id = Profile.instance.RestoreInt(keys[i]);
			HeroStats hero = saved ? HeroSelectionTemplate.allHeroes.Find(h => h != null && h.AutoID == id && h.playable) : null;
			while (hero == null && next < HeroSelectionTemplate.allHeroes.Count)
			{
				HeroStats candidate = HeroSelectionTemplate.allHeroes[next++];
				if (candidate != null && candidate.playable && System.Array.IndexOf(team, candidate) < 0) hero = candidate;
			}
			if (hero != null) Select(hero, i);
		}
		SaveTeam();
	}

	void Select(HeroStats hero, int slot)
	{
		if (team[slot] != null && team[slot].card != null)
		{
			team[slot].alreadySelected = false;
			team[slot].card.buttonState.SetSelected(false);
			team[slot].card.buttonState.state = GUIButtonState.State.Available;
			team[slot].card.buttonState.UpdateButton();
		}
		team[slot] = hero;
		hero.alreadySelected = true;
		if (hero.card != null)
		{
			hero.card.buttonState.SetSelected(true);
			hero.card.buttonState.state = GUIButtonState.State.Selected;
		}
	}

	void SaveTeam()
	{
		string[] keys = { SaveKey.PLAYER_HERO_1, SaveKey.PLAYER_HERO_2, SaveKey.PLAYER_HERO_3 };
		for (int i = 0; i < TEAM_SIZE; i++)
			if (team[i] != null) Profile.instance.Save(keys[i], team[i].AutoID);
	}

	// A hero chosen on its card takes the next team slot in turn, replacing the one there.
	public void OnSelectHero(HeroStats hero)
	{
		if (System.Array.IndexOf(team, hero) >= 0) return;
		Select(hero, nextSlot);
		nextSlot = (nextSlot + 1) % TEAM_SIZE;
		SaveTeam();
		UpdatePlayerSlots();
	}

	public void UpdatePlayerSlots()
	{
		for (int i = 0; i < TEAM_SIZE; i++)
		{
			if (team[i] == null) continue;
			if (playerSlotIcons[i] != null)
			{
				playerSlotIcons[i].SetMaterial(team[i].heroIconsMaterial);
				playerSlotIcons[i].SetPixelDimensions(new Vector2(team[i].iconSmall.width, team[i].iconSmall.height));
				playerSlotIcons[i].SetLowerLeftPixel(new Vector2(team[i].iconSmall.x, team[i].iconSmall.y));
			}
			if (playerSlotLevels[i] != null) playerSlotLevels[i].Text = Strings.HUD_LV + team[i].levelCurrent;
		}
	}

	public void OnSelectMap(MapsAttributesController map)
	{
		if (selectedMap != null && selectedMap != map && selectedMap.card != null)
		{
			GUIButtonState previous = selectedMap.card.GetComponentInChildren<GUIButtonState>();
			if (previous != null) previous.ChangeState(GUIButtonState.State.Available);
		}
		selectedMap = map;
		mapListIndex = map.listIndex;
	}

	// The play button: the chosen map, or the last one open, for the campaign.
	public void PlayMatch()
	{
		PlayClickSound();
		MapsAttributesController map = selectedMap;
		if (map == null)
		{
			MapInformation maps = FindObjectOfType(typeof(MapInformation)) as MapInformation;
			UIScrollList list = maps != null ? maps.GetComponent<UIScrollList>() : null;
			MapSelectionTemplate card = list != null && list.Count > mapListIndex ? list.GetItem(mapListIndex).gameObject.GetComponent<MapSelectionTemplate>() : null;
			map = card != null ? card.GetAttributes() : null;
		}
		if (map == null || map.isLocked) return;
		StartMatch(map, SaveKey.GAMEFLOW_FROM_CAMPAIGN);
	}

	public void QuickMatch()
	{
		PlayClickSound();
		if (quickMatchMap == null || accountLevel < quickMatchLevel) return;
		StartMatch(quickMatchMap, SaveKey.GAMEFLOW_FROM_QUICKMATCH);
	}

	void StartMatch(MapsAttributesController map, string gameFlow)
	{
		SaveTeam();
		map.LoadMap();
		Profile.instance.Save(gameFlow, 1);
		LoadingManager.instance.SetLoadingLevel(Constants.LEVEL_INITIAL_SCENE, false);
	}

	public void CheckEnableQuickMatch()
	{
		if (quickMatchButton != null) quickMatchButton.gameObject.SetActive(accountLevel >= quickMatchLevel);
	}

	public void UpdateGold()
	{
		if (goldText != null) goldText.Text = Profile.instance.RestoreInt(SaveKey.GOLD).ToString();
		if (crystalsText != null) crystalsText.Text = Profile.instance.RestoreInt(SaveKey.CRYSTALS).ToString();
	}

	public void PlayClickSound() { AudioManager.instance.Play(audioClick); }
	public void NotEnoughGoldPopUp() { PopUpManager.instance.NotEnoughGoldPopUp(); }
	public void NotEnoughCrystalsPopUp() { PopUpManager.instance.NotEnoughCrystalsPopUp(); }

	// The menu tutorial starts on Ravager's card while it has not been done.
	public void SetTutorialHero(UIListItemContainer card) { tutorialHero = card; }

	// An item bought on its card: one more unit, or the next level of a passive item.
	public void OnSelectItem(Skill item)
	{
		if (item.isPassive && item.itemQuantity >= item.itemMaxLevel) return;
		item.itemQuantity++;
		Profile.instance.Save(SaveKey.ITEM_QUANTITY_PREFIX + item.sName, item.itemQuantity);
		if (item.isPassive) item.indexLevel = item.itemQuantity - 1;
		alreadyBought[item.sName] = item.itemQuantity;
		if (!allItems.Contains(item)) allItems.Add(item);
	}

	public int GetItemsQuantity(string itemName)
	{
		return Profile.instance.RestoreInt(SaveKey.ITEM_QUANTITY_PREFIX + itemName);
	}

	public void BuyItemPack(Skill item, int quantity)
	{
		Profile.instance.Save(SaveKey.ITEM_QUANTITY_PREFIX + item.sName, quantity, false);
		item.itemQuantity = GetItemsQuantity(item.sName);
		alreadyBought[item.sName] = item.itemQuantity;
	}

	// Owned items first, by name.
	public void SortItemsList()
	{
		allItems.Sort((a, b) => a.itemQuantity > 0 != b.itemQuantity > 0 ? (a.itemQuantity > 0 ? -1 : 1) : string.CompareOrdinal(a.sName, b.sName));
	}
}

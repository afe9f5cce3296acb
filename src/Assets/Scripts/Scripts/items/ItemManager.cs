using UnityEngine;
using System.Collections.Generic;

// The player's item slots in battle (Item01Slot..Item05Slot): the items in them, their cooldowns, icons and owned units.
public class ItemManager : MonoBehaviour
{
	public static ItemManager instance;
	const int SLOTS = 5;

	public AttributesController playerHero;
	public List<GameObject> lstItens = new List<GameObject>();
	public List<Rect> normalIcons = new List<Rect>();
	public List<Rect> grayIcons = new List<Rect>();
	public List<float> cooldownLst = new List<float>();
	public List<int> itemQuantity = new List<int>();

	// The HUD slots and their parts.
	public GameObject[] ItemSlot = new GameObject[SLOTS];
	public SimpleSprite[] ItemIcons = new SimpleSprite[SLOTS];
	public SpriteText[] quantityText = new SpriteText[SLOTS];
	public Transform[] quantityBackground = new Transform[SLOTS];
	public Transform[] levelBackground = new Transform[SLOTS];
	public SpriteText[] levelText = new SpriteText[SLOTS];

	bool itemUsageEnabled = true;
	bool isTutorial;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this) instance = null;
	}

	// Finds the HUD slots; called by SceneInitializer while it builds the match.
	public void AwakeMe()
	{
		for (int i = 0; i < SLOTS; i++)
		{
			ItemSlot[i] = GameObject.Find("Item0" + (i + 1) + "Slot");
			if (ItemSlot[i] == null) continue;
			Transform slot = ItemSlot[i].transform;
			ItemIcons[i] = slot.FindChild("Icon").GetComponent<SimpleSprite>();
			quantityBackground[i] = slot.FindChild("QuantityIcon");
			quantityText[i] = slot.FindChild("QuantityIcon/Quantity").GetComponent<SpriteText>();
			levelBackground[i] = slot.FindChild("BackgroundLevel");
			levelText[i] = levelBackground[i] != null ? levelBackground[i].FindChild("ItemLevel").GetComponent<SpriteText>() : null;
			ItemSlot[i].SetActive(false);
		}
	}

	public void Initialize()
	{
		lstItens.Clear();
		normalIcons.Clear();
		grayIcons.Clear();
		cooldownLst.Clear();
		itemQuantity.Clear();
	}

	// The player's owned items go into the slots, five at most.
	public void StartMe()
	{
		foreach (Object o in Resources.LoadAll("Items", typeof(GameObject)))
		{
			if (lstItens.Count >= SLOTS) break;
			Skill item = ((GameObject)o).GetComponent<Skill>();
			if (Profile.instance.RestoreInt(SaveKey.ITEM_QUANTITY_PREFIX + item.sName) > 0) AddItem((GameObject)o);
		}
		UpdateShowItemSlots();
		Invoke("EnablePassives", 0.1f);
	}

	// The passive items work on the heroes once the items have started.
	void EnablePassives()
	{
		foreach (GameObject item in lstItens) item.GetComponent<Skill>().EnablePassive();
	}

	// The tutorial gives one health potion for its item lesson, usable once the lesson allows it.
	public void SetTutorial(bool tutorial)
	{
		isTutorial = tutorial;
		if (!tutorial) return;
		foreach (Object o in Resources.LoadAll("Items", typeof(GameObject)))
			if (((GameObject)o).GetComponent<Skill>().sName == Constants.IN_GAME_STORE_ITEMS[0])
			{
				AddItem((GameObject)o);
				itemQuantity[0] = 1;
			}
		UpdateShowItemSlots();
	}

	void AddItem(GameObject prefab)
	{
		GameObject item = (GameObject)Instantiate(prefab);
		Skill skill = item.GetComponent<Skill>();
		lstItens.Add(item);
		normalIcons.Add(skill.picture);
		grayIcons.Add(skill.grayPicture);
		cooldownLst.Add(0f);
		itemQuantity.Add(Profile.instance.RestoreInt(SaveKey.ITEM_QUANTITY_PREFIX + skill.sName));
		item.SendMessage("StartMe", SendMessageOptions.DontRequireReceiver);
	}

	public void EnableItemUsage(bool enable) { itemUsageEnabled = enable; }

	// Uses the item of a slot for a hero; refused while it cools down, when none is owned, or when usage is off.
	public void UseItem(int slot, GameObject hero)
	{
		if (!itemUsageEnabled || slot < 0 || slot >= lstItens.Count || lstItens[slot] == null) return;
		Skill skill = lstItens[slot].GetComponent<Skill>();
		if (skill.isPassive || cooldownLst[slot] > 0f || itemQuantity[slot] <= 0) return;
		skill.SetHero(hero);
		skill.UseItem(0, slot, hero);
	}

	// The item went off: one owned unit is used up.
	public void ConfirmItemActivation(int team, int slot)
	{
		if (slot < 0 || slot >= lstItens.Count) return;
		itemQuantity[slot] = Mathf.Max(0, itemQuantity[slot] - 1);
		if (!isTutorial) Profile.instance.Save(SaveKey.ITEM_QUANTITY_PREFIX + lstItens[slot].GetComponent<Skill>().sName, itemQuantity[slot]);
		UpdateShowItemSlots();
	}

	public void SetCooldown(int team, int slot, float seconds)
	{
		if (slot < 0 || slot >= cooldownLst.Count) return;
		cooldownLst[slot] = seconds;
		UpdateShowItemSlots();
	}

	// The item could not be cast: its slot is ready again.
	public void FailedItem(int slot)
	{
		if (slot < 0 || slot >= cooldownLst.Count) return;
		cooldownLst[slot] = 0f;
		UpdateShowItemSlots();
	}

	// With every hero of the player dead, no item can be used; a dead hero loses its passive items until it respawns.
	public void CheckDeadHeros()
	{
		int dead = 0;
		AttributesController[] heroes = InputController.instance.myHeroes;
		for (int i = 0; i < heroes.Length; i++)
		{
			if (heroes[i] != null && heroes[i].gameObject.layer != LayerMask.NameToLayer("Morto")) continue;
			dead++;
			if (heroes[i] != null) DeactivateAllPassives(i);
		}
		EnableItemUsage(dead < heroes.Length);
	}

	public void ActivateAllPassives(int heroIndex)
	{
		foreach (GameObject item in lstItens)
			if (item != null && item.GetComponent<Skill>().isPassive) item.SendMessage("ActivatePassive", heroIndex, SendMessageOptions.DontRequireReceiver);
	}

	public void DeactivateAllPassives(int heroIndex)
	{
		foreach (GameObject item in lstItens)
			if (item != null && item.GetComponent<Skill>().isPassive) item.SendMessage("DeactivatePassive", heroIndex, SendMessageOptions.DontRequireReceiver);
	}

	void Update()
	{
		bool changed = false;
		for (int i = 0; i < cooldownLst.Count; i++)
		{
			if (cooldownLst[i] <= 0f) continue;
			cooldownLst[i] -= Time.deltaTime;
			if (cooldownLst[i] <= 0f) { cooldownLst[i] = 0f; changed = true; }
		}
		if (changed) UpdateShowItemSlots();
	}

	// Shows a slot for each item: its icon (grey while cooling down or with none left) and its units or level.
	public void UpdateShowItemSlots()
	{
		for (int i = 0; i < SLOTS; i++)
		{
			if (ItemSlot[i] == null) continue;
			// An item the store has just put in a slot counts its units when the store closes.
			bool used = i < itemQuantity.Count && lstItens[i] != null;
			ItemSlot[i].SetActive(used);
			if (!used) continue;
			Skill skill = lstItens[i].GetComponent<Skill>();
			Rect icon = cooldownLst[i] > 0f || (!skill.isPassive && itemQuantity[i] <= 0) ? grayIcons[i] : normalIcons[i];
			ItemIcons[i].SetPixelDimensions(new Vector2(icon.width, icon.height));
			ItemIcons[i].SetLowerLeftPixel(new Vector2(icon.x, icon.y));
			quantityText[i].Text = itemQuantity[i].ToString();
			if (levelText[i] != null) levelText[i].Text = Strings.HUD_LV + itemQuantity[i];
			if (quantityBackground[i] != null) quantityBackground[i].gameObject.SetActive(!skill.isPassive);
			if (levelBackground[i] != null) levelBackground[i].gameObject.SetActive(skill.isPassive);
		}
	}
}

/*
 * Runs an in-game store panel as a scene singleton. It lays out the panel lazily on first open,
 * pauses the game shortly after opening, and resumes it on close. It copies item state from
 * ItemManager's parallel per-item lists into both the HUD item slots and the store's own slots,
 * reading counts from Profile. The not-enough-cash popups record whether gold or crystals ran
 * short, and ConfirmPurchase uses that flag to pick which consumable product to buy.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class InGameStoreManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake. Later copies destroy themselves, and OnDestroy clears it only for
	/// the registered object.
	/// </summary>
	public static InGameStoreManager instance;
	public AudioClip audioClick, audioBack;
	public PopUpFrame notEnoughCash;
	public Transform selectedSlotMark;
	/// <summary>
	/// Zero-based index into itemSlots. OnSelectItemSlot receives a one-based slot and stores slot
	/// - 1 here.
	/// </summary>
	public int iSelectedSlot = 0;
	public SpriteText crystalAmount, goldAmount, resumeText;
	public Transform background, upperFrame, bottomFrame, upperFrameDetail, bottomFrameDetail, leftShadow, rightShadow;
	public SpriteText playerLevel;
	public List<Transform> itemSlots = new List<Transform>();
	/// <summary>
	/// These four lists are filled by AdjustLayout in itemSlots order, so index i in each refers to
	/// the same slot. UpdateStoreSlots indexes them by item index, so there must be at least as
	/// many slots as ItemManager.lstItens entries.
	/// </summary>
	private List<Transform> quantityBackground = new List<Transform>();
	private List<Transform> levelBakckground = new List<Transform>();
	private List<SpriteText> itemSlotsQuantity = new List<SpriteText>();
	private List<SpriteText> itemSlotsLevelText = new List<SpriteText>();
	public List<SimpleSprite> itemSlotIcons = new List<SimpleSprite>();
	public List<GameObject> inGameStoreItems = new List<GameObject>();
	public ItemInformationPopUpSingle infoPopUp;
	/// <summary>
	/// Added to a slot's position so the selection mark sits one unit along negative z from the
	/// slot.
	/// </summary>
	private Vector3 selectedOffset;
	private UIPanelManager panelManager;
	private bool isGold;
	private ItemInformationInGame itemInformation;
	/// <summary>
	/// Stays null when no object named Analytics exists in the scene.
	/// </summary>
	private Analytics analytics;
	private Options options;
    public GameObject[] notInPremium;
	private SpriteText shopText;

	public void PlayClickSound()
	{
		AudioManager.instance.Play(audioClick);
	}

	public void PlayBackSound()
	{
		AudioManager.instance.Play(audioBack);
	}

	/// <summary>
	/// Only the first instance initialises; every later one destroys its whole GameObject. The Find
	/// calls require GUICamera, NotEnoughCash and Pause objects with those components to exist, or
	/// GetComponent is called on null.
	/// </summary>
	void Awake() 
	{
		if (instance == null)
		{
			// The Mini version removes every object listed in notInPremium before anything else
			// runs.
			if (Constants.VERSION == Constants.VERSIONS.Mini)
			{
                foreach(GameObject m in notInPremium)
                {
                    Destroy(m);
                }
			}
			if(resumeText != null)
				resumeText.Text = Strings.MENU_RESUME;

			shopText = GameObject.Find("GUICamera/HUDPanel/GameStore/BtnStore/Text").GetComponent<SpriteText>();
			shopText.Text = Strings.INGAME_STORE;

			instance = this;
			panelManager = gameObject.GetComponent<UIPanelManager>();
			itemInformation = GetComponentInChildren<ItemInformationInGame>();

			notEnoughCash = GameObject.Find("NotEnoughCash").GetComponent<PopUpFrame>();

			options = GameObject.Find("Pause").GetComponent<Options>();

			if (GameObject.Find("Analytics") != null)
			{
				analytics = GameObject.Find("Analytics").GetComponent<Analytics>();
			}
			
			selectedOffset = new Vector3(0, 0, -1);
			// Every EZScreenPlacement under this object is bound to the GUICamera so placement
			// uses the GUI camera's screen space.
			foreach(EZScreenPlacement s in GetComponentsInChildren<EZScreenPlacement>())
			{
				s.SetCamera(GameObject.Find("GUICamera").camera);
			}
		} 
		else 
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Called from StartStore, which OpenStore calls only while inGameStoreItems is empty. Each
	/// call appends to the four slot lists rather than replacing them.
	/// </summary>
	private void AdjustLayout()
	{
		foreach(Transform t in itemSlots)
		{
			levelBakckground.Add(t.FindChild("BackgroundLevel"));
			quantityBackground.Add(t.FindChild("Quantity"));
			itemSlotsLevelText.Add(t.FindChild("BackgroundLevel/ItemLevel").GetComponent<SpriteText>());
			itemSlotsQuantity.Add(t.FindChild("Quantity/QuantityText").GetComponent<SpriteText>());
		}

		SimpleSprite backgroundSprite = background.GetComponent<SimpleSprite>();
		// j is the world distance between screen pixel rows 0 and 1 at bottomFrameDetail's depth,
		// i.e. world units per screen pixel. The plane through the camera along its forward axis
		// gives that depth.
		Plane p = new Plane(backgroundSprite.renderCamera.transform.forward,backgroundSprite.renderCamera.transform.position);
		float dist = p.GetDistanceToPoint(bottomFrameDetail.position);
		float j = Vector3.Distance(backgroundSprite.renderCamera.ScreenToWorldPoint(new Vector3(0,1,dist)),backgroundSprite.renderCamera.ScreenToWorldPoint(new Vector3(0,0,dist)));
	
		// Screen width is divided by the parent's x scale so the sprite still spans the screen
		// after scaling. For example, a parent scale of 2 and an 800-pixel screen give 400 pixels.
		backgroundSprite.SetPixelDimensions(new Vector2((1f/background.parent.localScale.x)*Screen.width,backgroundSprite.pixelDimensions.y));

		SimpleSprite uiTop = upperFrame.GetComponent<SimpleSprite>();
		uiTop.SetPixelDimensions(new Vector2((1f/background.parent.localScale.x)*Screen.width,uiTop.pixelDimensions.y));

		SimpleSprite uiDown = bottomFrame.GetComponent<SimpleSprite>();
		uiDown.SetPixelDimensions(new Vector2((1f/background.parent.localScale.x)*Screen.width,uiDown.pixelDimensions.y));

		// Screen.width / 2 is integer division, so an 801-pixel screen uses 400. With j = 0.01 the
		// frame details move 4 world units left of the background centre, reaching the left screen
		// edge.
		bottomFrameDetail.position = new Vector3(background.position.x - (Screen.width / 2) * j, bottomFrameDetail.position.y, bottomFrameDetail.position.z);
		upperFrameDetail.position = new Vector3(background.position.x - (Screen.width / 2) * j, upperFrameDetail.position.y, upperFrameDetail.position.z);

		// The shadows are offset by the half-width rounded up to a whole world unit. For example,
		// 4.005 becomes 5, so the shadows sit at or just beyond the screen edges.
		leftShadow.position = new Vector3(background.position.x - Mathf.CeilToInt((Screen.width / 2) * j),leftShadow.position.y,leftShadow.position.z);
		rightShadow.position = new Vector3(background.position.x + Mathf.CeilToInt((Screen.width / 2) * j),rightShadow.position.y,rightShadow.position.z);
	}

    public void StartStore()
    {
		// Sends StartInGameItems to this object and all its children. Children without that method
		// are ignored, and the layout is built afterwards.
		gameObject.BroadcastMessage("StartInGameItems", SendMessageOptions.DontRequireReceiver);     
		AdjustLayout();
    }

	public void OpenStore() 
	{
		if (inGameStoreItems.Count == 0) StartStore();
		UpdateCash();
		UpdateStoreSlots();

		UpdateButtons();

		options.HideHUD();

		panelManager.BringIn(0);
		// Passes iSelectedSlot + 1 because OnSelectItemSlot subtracts one. This re-marks the
		// previously selected slot and plays the click sound.
		OnSelectItemSlot(iSelectedSlot + 1);
		// Pausing is deferred 0.2 seconds. Invoke runs on scaled time, which is still 1 at this
		// point, and CloseStore cancels the call so a quick close does not leave the game paused.
		Invoke("RefreshItemList",0.2f);
		
	}

	void RefreshItemList()
	{
		// Freezes scaled time while the store is open and hides the scene message.
		Time.timeScale = 0;		
		SceneInitializer.instance.HideMessage(true);
	}

	public void CloseStore() 
	{
		CancelInvoke("RefreshItemList");
		PlayClickSound();
		options.ShowHUD();
		// Time is restored before the slots are refreshed and the panel is dismissed.
		Time.timeScale = 1;
		UpdateItemSlots();
		UpdateStoreSlots();
		panelManager.Dismiss();
	}

	/// <summary>
	/// Syncs the HUD item slots and grows ItemManager's parallel lists (itemQuantity, cooldownLst,
	/// normalIcons, grayIcons). The loop runs from 0 upward, so when an entry is missing, Count
	/// equals i and Add places the new value exactly at index i; otherwise the value at i is
	/// overwritten.
	/// </summary>
	void UpdateItemSlots()
	{
		if(ItemManager.instance.lstItens.Count > 0)
		{
			for(int i = 0; i < ItemManager.instance.lstItens.Count; i++)
			{								
				var itemSlot = ItemManager.instance.ItemSlot[i].transform;
				itemSlot.gameObject.SetActive(true);
				
				SimpleSprite icon = itemSlot.FindChild("Icon").GetComponent<SimpleSprite>();
				
				Rect rect = ItemManager.instance.lstItens[i].GetComponent<Skill>().picture;

				icon.SetPixelDimensions(new Vector2 (rect.width, rect.height));
				icon.SetLowerLeftPixel(new Vector2 (rect.x, rect.y));

				// The level and quantity badges swap depths. The one in use goes to z 1.25 and the
				// other to z -2000, so passive items show a level and active items show a
				// quantity.
				if(ItemManager.instance.lstItens[i].GetComponent<Skill>().isPassive)
				{
					ItemManager.instance.levelBackground[i].localPosition = new Vector3(ItemManager.instance.levelBackground[i].localPosition.x,ItemManager.instance.levelBackground[i].localPosition.y,1.25f);
					// The level is read from the same ITEM_QUANTITY key as the quantity, so a
					// passive item's stored count is its level.
					ItemManager.instance.levelText[i].Text = Strings.HUD_LV + Profile.instance.RestoreInt(SaveKey.ITEM_QUANTITY_PREFIX + ItemManager.instance.lstItens[i].GetComponent<Skill>().sName).ToString();
					ItemManager.instance.quantityBackground[i].localPosition = new Vector3(ItemManager.instance.quantityBackground[i].localPosition.x,ItemManager.instance.quantityBackground[i].localPosition.y,-2000f);
					
					if(ItemManager.instance.itemQuantity.Count <= i) //item quantity (levelDisplay) não foi inicializado ainda
					{
						ItemManager.instance.itemQuantity.Add(Profile.instance.RestoreInt(SaveKey.ITEM_QUANTITY_PREFIX + ItemManager.instance.lstItens[i].GetComponent<Skill>().sName));
					}
					else
					{
						ItemManager.instance.itemQuantity[i] = Profile.instance.RestoreInt(SaveKey.ITEM_QUANTITY_PREFIX + ItemManager.instance.lstItens[i].GetComponent<Skill>().sName);
					}
				}
				else
				{
					ItemManager.instance.quantityBackground[i].localPosition = new Vector3(ItemManager.instance.quantityBackground[i].localPosition.x,ItemManager.instance.quantityBackground[i].localPosition.y,1.25f);
					ItemManager.instance.levelBackground[i].localPosition = new Vector3(ItemManager.instance.levelBackground[i].localPosition.x,ItemManager.instance.levelBackground[i].localPosition.y,-2000f);
					
					if(ItemManager.instance.itemQuantity.Count <= i) //item quantity (levelDisplay) não foi inicializado ainda
					{
						ItemManager.instance.itemQuantity.Add(Profile.instance.RestoreInt(SaveKey.ITEM_QUANTITY_PREFIX + ItemManager.instance.lstItens[i].GetComponent<Skill>().sName));
					}
					else
					{
						ItemManager.instance.itemQuantity[i] = Profile.instance.RestoreInt(SaveKey.ITEM_QUANTITY_PREFIX + ItemManager.instance.lstItens[i].GetComponent<Skill>().sName);
					}
				}
				
				//ICONS
				if(ItemManager.instance.cooldownLst.Count <= i) //cooldown não foi inicializado ainda
				{
					// A new cooldown entry starts at 0, and the item receives StartMe only at that
					// moment, so once per item across calls.
					ItemManager.instance.cooldownLst.Add(0f);
					ItemManager.instance.lstItens[i].SendMessage("StartMe",SendMessageOptions.DontRequireReceiver);
				}

				if(ItemManager.instance.normalIcons.Count <= i)
				{
					ItemManager.instance.normalIcons.Add(ItemManager.instance.lstItens[i].GetComponent<Skill>().picture);
				}
				else
				{
					ItemManager.instance.normalIcons[i] = ItemManager.instance.lstItens[i].GetComponent<Skill>().picture;
				}
				
				if(ItemManager.instance.grayIcons.Count <= i)
				{
					ItemManager.instance.grayIcons.Add(ItemManager.instance.lstItens[i].GetComponent<Skill>().grayPicture);
				}
				else
				{
					ItemManager.instance.grayIcons[i] = ItemManager.instance.lstItens[i].GetComponent<Skill>().grayPicture;
				}
				
				// A positive remaining cooldown selects the gray icon rectangle; zero or less
				// selects the normal one.
				if(ItemManager.instance.cooldownLst[i] > 0f)
				{
					ItemManager.instance.ItemIcons[i].SetPixelDimensions(new Vector2 (ItemManager.instance.grayIcons[i].width, ItemManager.instance.grayIcons[i].height));
					ItemManager.instance.ItemIcons[i].SetLowerLeftPixel(new Vector2 (ItemManager.instance.grayIcons[i].x, ItemManager.instance.grayIcons[i].y));
				}
				else
				{
					ItemManager.instance.ItemIcons[i].SetPixelDimensions(new Vector2 (ItemManager.instance.normalIcons[i].width, ItemManager.instance.normalIcons[i].height));
					ItemManager.instance.ItemIcons[i].SetLowerLeftPixel(new Vector2 (ItemManager.instance.normalIcons[i].x, ItemManager.instance.normalIcons[i].y));
				}

				SpriteText quantity = itemSlot.FindChild("QuantityIcon/Quantity").GetComponent<SpriteText>();
				quantity.Text = ItemManager.instance.itemQuantity[i].ToString();
			}
		}		
	}

	/// <summary>
	/// Refreshes the store's own slots. normalIcons and grayIcons are read but never grown here, so
	/// they must already hold an entry for every item in lstItens. Only cooldownLst is padded with
	/// 0.
	/// </summary>
	public void UpdateStoreSlots()
	{
		if(ItemManager.instance.lstItens.Count > 0)
		{
			for(int i = 0; i < ItemManager.instance.lstItens.Count; i++)
			{
				if(ItemManager.instance.cooldownLst.Count <= i) //cooldown não foi inicializado ainda
				{
					ItemManager.instance.cooldownLst.Add(0f);
				}

				// Same rule as the HUD: cooldown at or below 0 shows the normal icon. It is
				// written with the branches reversed.
				if(ItemManager.instance.cooldownLst[i] <= 0f)
				{
					itemSlotIcons[i].SetPixelDimensions(new Vector2(ItemManager.instance.normalIcons[i].width, ItemManager.instance.normalIcons[i].height));
					itemSlotIcons[i].SetLowerLeftPixel(new Vector2(ItemManager.instance.normalIcons[i].x, ItemManager.instance.normalIcons[i].y));
				}
				else
				{
					itemSlotIcons[i].SetPixelDimensions(new Vector2(ItemManager.instance.grayIcons[i].width, ItemManager.instance.grayIcons[i].height));
					itemSlotIcons[i].SetLowerLeftPixel(new Vector2(ItemManager.instance.grayIcons[i].x, ItemManager.instance.grayIcons[i].y));
				}

				itemSlotsQuantity[i].Text = Profile.instance.RestoreInt(SaveKey.ITEM_QUANTITY_PREFIX + ItemManager.instance.lstItens[i].GetComponent<Skill>().sName).ToString();		
				itemSlotsLevelText[i].Text = Strings.HUD_LV + Profile.instance.RestoreInt(SaveKey.ITEM_QUANTITY_PREFIX + ItemManager.instance.lstItens[i].GetComponent<Skill>().sName).ToString();
				
				if(!ItemManager.instance.lstItens[i].GetComponent<Skill>().isPassive)
				{
					// The store panel uses z 0.25 for the badge in use, while the HUD uses 1.25;
					// -2000 is the other badge's depth in both.
					quantityBackground[i].localPosition = new Vector3(quantityBackground[i].localPosition.x,quantityBackground[i].localPosition.y,0.25f);
					levelBakckground[i].localPosition = new Vector3(levelBakckground[i].localPosition.x,levelBakckground[i].localPosition.y,-2000f);
				}
				else
				{
					quantityBackground[i].localPosition = new Vector3(quantityBackground[i].localPosition.x,quantityBackground[i].localPosition.y,-2000f);
					levelBakckground[i].localPosition = new Vector3(levelBakckground[i].localPosition.x,levelBakckground[i].localPosition.y,0.25f);
				}
			}
		}


		// Takes the highest levelCurrent among the player's heroes. Levels 3, 7 and 5 give 7, and
		// an empty hero list gives 0.
		int currentLevel = 0;
		foreach(AttributesController ac in InputController.instance.myHeroes)
		{
			if(ac.levelCurrent > currentLevel)
			{
				currentLevel = ac.levelCurrent;
			}
		}

		playerLevel.Text = Strings.MENU_LEVEL + currentLevel.ToString();
	}

	public void UpdateCash()
	{
		goldAmount.Text = Profile.instance.RestoreInt(SaveKey.GOLD).ToString();
		// The crystal label is optional; gold is always written.
		if(crystalAmount != null)
			crystalAmount.Text = Profile.instance.RestoreInt(SaveKey.CRYSTALS).ToString();
	}

    public void NotEnoughGoldPopUp()
    {
        notEnoughCash.CreatePopUpButtons(string.Empty, Strings.GOLD_NOTENOUGH + Strings.BUY_MORE, 100f, 0f);
        notEnoughCash.OnSelect();
        // Recorded for ConfirmPurchase, which buys gold when true and crystals when false.
        isGold = true;
    }

    public void NotEnoughCrystalsPopUp()
    {
        notEnoughCash.CreatePopUpButtons(string.Empty, Strings.CRYSTALS_NOTENOUGH + Strings.BUY_MORE, 100f, 0f);
        notEnoughCash.OnSelect();
        isGold = false;
    }

    public void AskConfirmation()
    {
    	Debug.Log("teste0");
        // The waiting popup is requested and the purchase starts immediately in the same call,
        // with no step between them.
        PopUpManager.instance.SendMessage("WaitingPopUpIAP", Strings.IAP_WAITING);
        ConfirmPurchase();
    }

    public void ConfirmPurchase()
    {
       // isGold defaults to false, so without either popup having run, the crystal pack is bought.
       // The crystal product ID is the same on every platform.
       if(!isGold)
        {
            IAPManager.instance.BuyConsumableProduct("lh_cristal_pack01");
        }

        else
        {
            // Each platform maps to its own gold product ID. Any IAP_VERSION not listed here buys
            // nothing.
            if (Constants.IAP_VERSION == Constants.IAP_VERSIONS.STEAM)
            {
                IAPManager.instance.BuyConsumableProduct("lh_gold_pack01");
            }
            else if (Constants.IAP_VERSION == Constants.IAP_VERSIONS.ANDROID)
            {
                IAPManager.instance.BuyConsumableProduct("1040163");
            }
            else if (Constants.IAP_VERSION == Constants.IAP_VERSIONS.WP8)
            {
                IAPManager.instance.BuyConsumableProduct("lh_gold_pack01");
            }
            else if (Constants.IAP_VERSION == Constants.IAP_VERSIONS.PLAYSTATION)
            {
                IAPManager.instance.BuyConsumableProduct("006");
            }
            else if (Constants.IAP_VERSION == Constants.IAP_VERSIONS.AMAZON)
            {
                IAPManager.instance.BuyConsumableProduct("lh_gold_pack01");
            }
        }        
    }

    public void ShowInfo(Skill item, ItemTemplateInGame template)
	{
		// The popup is filled with the item's data before it is shown.
		infoPopUp.UpdatePopUp(item, template);
		infoPopUp.Show();
	}

	public void UpdateButtons()
	{
		itemInformation.UpdateButtons();
	}

	/// <summary>
	/// slot is one-based, so slot 1 marks itemSlots[0]. A slot of 0 or above itemSlots.Count makes
	/// the list indexer throw.
	/// </summary>
	public void OnSelectItemSlot(int slot)
	{
		PlayClickSound();
		iSelectedSlot = slot - 1;
		selectedSlotMark.position = itemSlots[iSelectedSlot].position + selectedOffset;
	}

	void OnDestroy()
	{		
		// Only the registered instance clears the static reference, so destroying a duplicate from
		// Awake leaves the live instance in place.
		if (instance == this)
		{
			instance = null;
		}
	}
}

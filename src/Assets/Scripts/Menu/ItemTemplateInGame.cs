/*
 * Runs one item row of the in-game store. SetTemplate binds an item GameObject's Skill, reads the
 * saved quantity, picks gold or crystals and a price, places icons and backgrounds by z, and
 * refreshes the row's InGameItemStoreButton. The other methods use the itemScript and quantity it
 * leaves, so it must run first. BuyProduct upgrades an equipped item, equips into a free slot
 * while fewer than five are held, or replaces the store's selected slot, charging the chosen
 * currency and saving the quantity. It then has InGameStoreManager refresh and re-prices passive
 * items.
 */
using UnityEngine;

public class ItemTemplateInGame : MonoBehaviour
{	
    public SpriteText stName;
    public SpriteText price;
    public SpriteText itemQuantity;
    public SpriteText levelText;
    public SimpleSprite icon;
    public SpriteText moreInfo;
    public UIButton crystalIcon;
    public UIButton goldIcon;
    public string sName;
    public int iPrice;
    public bool isGold;
    public InGameItemStoreButton button;
    private GameObject instantiatedItem;
    private Skill itemScript;
    public Transform quantityBackground;
    public Transform levelBackground;
    /// <summary>
    /// Saved count under ITEM_QUANTITY_PREFIX plus sName; for passive items it doubles as the level
    /// used to index the price arrays.
    /// </summary>
    private int quantity;
    
    public void SetTemplate(GameObject item){
        instantiatedItem = item;
        itemScript = instantiatedItem.GetComponent<Skill>();
        sName = itemScript.sName;
        // The display name comes from ITEM_DESCRIPTION at an id saved under the item's name plus
        // ITEM_TEMP_AUTOID.
        stName.Text = Strings.ITEM_DESCRIPTION[Profile.instance.RestoreInt(itemScript.sName + SaveKey.ITEM_TEMP_AUTOID)].ItemName;
        // The icon shows the atlas region given by the Skill's picture rectangle: its size first,
        // then its lower-left corner.
        icon.SetPixelDimensions(new Vector2(itemScript.picture.width, itemScript.picture.height));
        icon.SetLowerLeftPixel(new Vector2(itemScript.picture.x, itemScript.picture.y));
        if (moreInfo != null)
        {
            moreInfo.Text = Strings.MENU_MORE_INFO;
        }

        instantiatedItem.SendMessage("StartMe", SendMessageOptions.DontRequireReceiver);
        itemScript = instantiatedItem.GetComponent<Skill>();
        quantity = Profile.instance.RestoreInt(SaveKey.ITEM_QUANTITY_PREFIX + sName);
        // Skill.itemQuantity must hold the saved value before the price branches below, which read
        // it.
        itemScript.itemQuantity = quantity;
        itemQuantity.Text = quantity.ToString();
        levelText.Text = Strings.HUD_LV + quantity.ToString();

        // The FULL version always prices in gold; otherwise an active item uses gold when its
        // first gold price is positive, and a passive item uses gold when its gold price at the
        // current level is positive.
        if (Constants.VERSION == Constants.VERSIONS.FULL)
        {
            isGold = true;
        } else
        {
            if (!itemScript.isPassive)
            {
                if (itemScript.itemGold[0] > 0)
                {
                    isGold = true;
                } else
                {
                    isGold = false;
                }
            } else
            {
                // A maxed passive item matches none of these branches, so isGold keeps the value
                // it already had.
                if (itemScript.itemQuantity < itemScript.itemMaxLevel)
                {
                    if (itemScript.itemGold[itemScript.itemQuantity] > 0)
                    {
                        isGold = true;
                    } else
                    {
                        isGold = false;
                    }
                }
            }
        }      
        
        if(isGold){
            // Gold branch: the crystal icon goes to z -2000; active items show the quantity
            // background at z 0.25, passive items the level background.
            crystalIcon.transform.localPosition = new Vector3(crystalIcon.transform.localPosition.x, crystalIcon.transform.localPosition.y, -2000);
            if (!itemScript.isPassive)
            {
                levelBackground.transform.localPosition = new Vector3(levelBackground.transform.localPosition.x, levelBackground.transform.localPosition.y, -2000);
                quantityBackground.transform.localPosition = new Vector3(quantityBackground.transform.localPosition.x, quantityBackground.transform.localPosition.y, 0.25f);
                // Active items always use the first price entry, taking itemPremiumGold in the
                // FULL version.
                iPrice = Constants.VERSION == Constants.VERSIONS.FULL ? itemScript.itemPremiumGold[0] : itemScript.itemGold[0];
            }
            else
            {
                levelBackground.transform.localPosition = new Vector3(levelBackground.transform.localPosition.x, levelBackground.transform.localPosition.y, 0.25f);
                quantityBackground.transform.localPosition = new Vector3(quantityBackground.transform.localPosition.x, quantityBackground.transform.localPosition.y, -2000);
                // Passive prices are clamped to the last level: with itemMaxLevel 3, quantity 1
                // uses itemGold[1] and quantity 3 uses itemGold[2].
                if (quantity < itemScript.itemMaxLevel)
                {
                    iPrice = itemScript.itemGold[quantity];
                }
                else
                {
                    iPrice = itemScript.itemGold[itemScript.itemMaxLevel - 1];
                }
            }
        } else {
            // The crystal branch mirrors the gold one, with the gold icon moved away, backgrounds
            // at z -1 and itemCrystal prices.
            goldIcon.transform.localPosition = new Vector3(goldIcon.transform.localPosition.x, goldIcon.transform.localPosition.y, -2000);
            if (!itemScript.isPassive)
			{
				levelBackground.transform.localPosition = new Vector3(levelBackground.transform.localPosition.x, levelBackground.transform.localPosition.y, -2000);
				quantityBackground.transform.localPosition = new Vector3(quantityBackground.transform.localPosition.x, quantityBackground.transform.localPosition.y, -1);
				iPrice = itemScript.itemCrystal[0];
			}
			else 
			{
				levelBackground.transform.localPosition = new Vector3(levelBackground.transform.localPosition.x, levelBackground.transform.localPosition.y, -1);
				quantityBackground.transform.localPosition = new Vector3(quantityBackground.transform.localPosition.x, quantityBackground.transform.localPosition.y, -2000);
				if (itemScript.itemQuantity < itemScript.itemMaxLevel)
				{
					iPrice = itemScript.itemCrystal[quantity];
				}
				else 
				{
					iPrice = itemScript.itemCrystal[itemScript.itemMaxLevel - 1];
				}
			}           
        }

        // A maxed passive item has nothing left to buy, so both currency icons move away and the
        // price is blank.
        if (itemScript.isPassive && itemScript.itemQuantity >= itemScript.itemMaxLevel)
        {
            crystalIcon.transform.localPosition = new Vector3(crystalIcon.transform.localPosition.x, crystalIcon.transform.localPosition.y, -2000);
            goldIcon.transform.localPosition = new Vector3(goldIcon.transform.localPosition.x, goldIcon.transform.localPosition.y, -2000);
            price.Text = string.Empty;
        } else
        {
            price.Text = iPrice.ToString();
        }
        
        // The button reads the equipped list and the saved quantity itself, so it is refreshed
        // last.
        button.UpdateButton();
    }
    
    /// <summary>
    /// Handles a purchase press; every outcome, refusals included, ends with the store refresh
    /// calls at the end.
    /// </summary>
    public void BuyProduct()
    {
        InGameStoreManager.instance.PlayClickSound();
        // Whether an item of the same name is already equipped decides between upgrading and
        // equipping.
        bool sameIdFound = false;
        foreach (GameObject item in ItemManager.instance.lstItens)
        {
            Skill iScript = item.GetComponent<Skill>();
            if (iScript.sName == sName)
            {
                sameIdFound = true;
                break;
            }
        }

        // Crystal path; the gold path below repeats it with GOLD and the gold pop-up.
        if (!isGold)
        {
            if (sameIdFound)
            {
                // Active items can always be bought again, passive ones only below their last
                // level, so a maxed passive item does nothing here.
                if (!itemScript.isPassive || itemScript.indexLevel < itemScript.itemMaxLevel - 1)
                {
                    if (Profile.instance.RestoreInt(SaveKey.CRYSTALS) < iPrice)
                    {
                        InGameStoreManager.instance.NotEnoughCrystalsPopUp();
                    } else
                    {
                        itemScript.UpgradeItem();
                        // Records one more unit or level for this item and charges iPrice.
                        Profile.instance.Save(SaveKey.ITEM_QUANTITY_PREFIX + sName, 1, false);
                        Profile.instance.Save(SaveKey.CRYSTALS, -iPrice, false);
                    }
                }
            } else
            {
                // Five is the slot limit; lstItens, normalIcons and grayIcons are kept
                // index-aligned, so all three grow together.
                if (ItemManager.instance.lstItens.Count < 5)
                {
                    // A lack of funds only blocks an unowned item: with quantity 2 and 0 crystals
                    // the item still equips, and the charge below is skipped.
                    if (Profile.instance.RestoreInt(SaveKey.CRYSTALS) < iPrice && quantity <= 0)
                    {
                        InGameStoreManager.instance.NotEnoughCrystalsPopUp();
                    } else
                    {
                        ItemManager.instance.lstItens.Add(instantiatedItem);
                        ItemManager.instance.normalIcons.Add(itemScript.picture);
                        ItemManager.instance.grayIcons.Add(itemScript.grayPicture);
                        itemScript.EnablePassive();
                        if (quantity <= 0)
                        {
                            Profile.instance.Save(SaveKey.ITEM_QUANTITY_PREFIX + sName, 1, true);
                            Profile.instance.Save(SaveKey.CRYSTALS, -iPrice, false);
                        }
                    }
                } else
                {
                    // With all slots full, the item replaces the slot selected in the store, but
                    // only once that slot's cooldown has run out.
                    if (ItemManager.instance.cooldownLst[InGameStoreManager.instance.iSelectedSlot] <= 0)
                    {
                        if (Profile.instance.RestoreInt(SaveKey.CRYSTALS) < iPrice && quantity <= 0)
                        {
                            InGameStoreManager.instance.NotEnoughCrystalsPopUp();
                        } else
                        {
                            // The outgoing item's passive is disabled before its three list
                            // entries are overwritten at the same index.
                            ItemManager.instance.lstItens[InGameStoreManager.instance.iSelectedSlot].GetComponent<Skill>().DisablePassive();
                            ItemManager.instance.lstItens[InGameStoreManager.instance.iSelectedSlot] = instantiatedItem;
                            ItemManager.instance.normalIcons[InGameStoreManager.instance.iSelectedSlot] = itemScript.picture;
                            ItemManager.instance.grayIcons[InGameStoreManager.instance.iSelectedSlot] = itemScript.grayPicture;
                            itemScript.EnablePassive();
                            if (quantity <= 0)
                            {
                                Profile.instance.Save(SaveKey.ITEM_QUANTITY_PREFIX + sName, 1, true);
                                Profile.instance.Save(SaveKey.CRYSTALS, -iPrice, false);
                            }
                        }
                    }                   
                    else
                    {
                        PopUpManager.instance.ShowMessage(Strings.CANT_SWITCH_ITEM);
                    }
                }
            }
        }
        else 
		{
			// Same flow as the crystal path, paid in gold.
			if (sameIdFound)
			{
				if (!itemScript.isPassive || itemScript.indexLevel < itemScript.itemMaxLevel - 1)
				{
					if (Profile.instance.RestoreInt(SaveKey.GOLD) < iPrice)
					{
						InGameStoreManager.instance.NotEnoughGoldPopUp();
					} else
					{
						itemScript.UpgradeItem();
						Profile.instance.Save(SaveKey.ITEM_QUANTITY_PREFIX + sName, 1, false);
						Profile.instance.Save(SaveKey.GOLD, -iPrice, false);
					}
				}
			} else
			{
				if (ItemManager.instance.lstItens.Count < 5)
				{
					if (Profile.instance.RestoreInt(SaveKey.GOLD) < iPrice && quantity <= 0)
					{
						InGameStoreManager.instance.NotEnoughGoldPopUp();
					} else
					{
						ItemManager.instance.lstItens.Add(instantiatedItem);
						ItemManager.instance.normalIcons.Add(itemScript.picture);
						ItemManager.instance.grayIcons.Add(itemScript.grayPicture);
						itemScript.EnablePassive();
						if (quantity <= 0)
						{
							Profile.instance.Save(SaveKey.ITEM_QUANTITY_PREFIX + sName, 1, true);
							Profile.instance.Save(SaveKey.GOLD, -iPrice, false);
						}
					}
				} else
				{
					if (ItemManager.instance.cooldownLst[InGameStoreManager.instance.iSelectedSlot] <= 0)
					{
						if (Profile.instance.RestoreInt(SaveKey.GOLD) < iPrice && quantity <= 0)
						{
							InGameStoreManager.instance.NotEnoughGoldPopUp();
						} else
						{
							ItemManager.instance.lstItens[InGameStoreManager.instance.iSelectedSlot].GetComponent<Skill>().DisablePassive();
							ItemManager.instance.lstItens[InGameStoreManager.instance.iSelectedSlot] = instantiatedItem;
							ItemManager.instance.normalIcons[InGameStoreManager.instance.iSelectedSlot] = itemScript.picture;
							ItemManager.instance.grayIcons[InGameStoreManager.instance.iSelectedSlot] = itemScript.grayPicture;
							itemScript.EnablePassive();
							if (quantity <= 0)
							{
								Profile.instance.Save(SaveKey.ITEM_QUANTITY_PREFIX + sName, 1, true);
								Profile.instance.Save(SaveKey.GOLD, -iPrice, false);
							}
						}
					}
					else
					{
						PopUpManager.instance.ShowMessage(Strings.CANT_SWITCH_ITEM);
					}
				}
			}
		}
        
        // These refreshes run after every branch, whether or not anything was bought.
        InGameStoreManager.instance.UpdateStoreSlots();
        InGameStoreManager.instance.UpdateCash();
        InGameStoreManager.instance.UpdateButtons();
        UpdatePassivePrice();
    }

    /// <summary>
    /// Re-prices a passive item at its current level, preferring gold: when itemGold at that level
    /// is 0 or less, the crystal price is used and isGold is cleared, so itemGold {100, 0} at
    /// itemQuantity 1 gives itemCrystal[1]. Active items are left untouched.
    /// </summary>
    public void UpdatePassivePrice(){
        if (itemScript.isPassive){
            if (itemScript.itemQuantity < itemScript.itemMaxLevel)
            {
                iPrice = itemScript.itemGold[itemScript.itemQuantity];
                if (iPrice <= 0)
                {
                    isGold = false;
                    iPrice = itemScript.itemCrystal[itemScript.itemQuantity];
                    crystalIcon.transform.localPosition = new Vector3(crystalIcon.transform.localPosition.x, crystalIcon.transform.localPosition.y, -1);
                    goldIcon.transform.localPosition = new Vector3(goldIcon.transform.localPosition.x, goldIcon.transform.localPosition.y, -2000);
                } else
                {
                    isGold = true;
                    crystalIcon.transform.localPosition = new Vector3(crystalIcon.transform.localPosition.x, crystalIcon.transform.localPosition.y, -2000);
                    goldIcon.transform.localPosition = new Vector3(goldIcon.transform.localPosition.x, goldIcon.transform.localPosition.y, -1);
                }
                price.Text = iPrice.ToString();
            } else
            {
                // At or past itemMaxLevel there is no next level, so both icons move away and the
                // price is blank.
                goldIcon.transform.localPosition = new Vector3(goldIcon.transform.localPosition.x, goldIcon.transform.localPosition.y, -2000);
                crystalIcon.transform.localPosition = new Vector3(crystalIcon.transform.localPosition.x, crystalIcon.transform.localPosition.y, -2000);
                price.Text = string.Empty;
            }
        }
    }
    
    /// <summary>
    /// Re-reads the saved quantity and refreshes the labels and the button; the price is not
    /// recomputed here.
    /// </summary>
    public void UpdateButton()
    {
        quantity = Profile.instance.RestoreInt(SaveKey.ITEM_QUANTITY_PREFIX + sName);
        itemScript.itemQuantity = quantity;
        itemQuantity.Text = quantity.ToString();
        levelText.Text = Strings.HUD_LV + quantity.ToString();
        button.UpdateButton();
    }
    
    /// <summary>
    /// Hands this row and its Skill to the store manager's info view.
    /// </summary>
    public void ShowInfo(){
        InGameStoreManager.instance.ShowInfo(itemScript, this);
    }
}

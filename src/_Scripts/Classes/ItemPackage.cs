/*
 * Runs one item-pack card in the shop. InitializePack titles the card by its kind, writes a
 * quantity-and-name label for each item, sums the pack's crystal value and shows the store price
 * when the product is in Constants.iapList. UpdatePrice later rewrites that text with a price and
 * a discount measured against the crystal value. BuyPackage opens a waiting popup and starts the
 * purchase, and PackagePurchased grants the items through SetUpMatch. Awake must run before
 * InitializePack, which must run before PackagePurchased.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemPackage : MonoBehaviour
{
    public enum Kind
    {
        HEALER,
        ATTACKER,
        LEADER
    }

    public Kind         packKind;
    /// <summary>
    /// Parallel to packQuantity and labels: entry i of each describes the same item, so both must
    /// be at least as long as this array.
    /// </summary>
    public Skill []     itemsInPack;
    /// <summary>
    /// Filled by InitializePack in itemsInPack order, so index i matches itemsInPack[i] when
    /// PackagePurchased reads it.
    /// </summary>
    private List<ItemTemplate> itemInPackTemplates;
    public int []       packQuantity;
    public SpriteText[] labels;
    public SpriteText   title;
    public SpriteText   text;
    SetUpMatch          setupMatch;
    /// <summary>
    /// Sum of quantity times unit crystal cost over the pack, and the base for the discount in
    /// UpdatePrice.
    /// </summary>
    float               totalCrystals;
    int                 index;

    public void Awake()
    {
        itemInPackTemplates = new List<ItemTemplate>();
    }

    public void InitializePack(ItemInformation itemInfo, int index) 
    {
        setupMatch = GameObject.Find("SetUpMatchManager").GetComponent<SetUpMatch>();

        switch (packKind)
        {
            case ItemPackage.Kind.ATTACKER:
                title.Text = Strings.ITEMPACKAGE_ATTACKERS_PACK.ToUpper();
                break;

            case ItemPackage.Kind.HEALER:
                title.Text = Strings.ITEMPACKAGE_HEALERS_KIT.ToUpper();
                break;

            case ItemPackage.Kind.LEADER:
                title.Text = Strings.ITEMPACKAGE_LEADER_REGALIA.ToUpper();
                break;
        }

        // Fallback text that stays until a store price from iapList replaces it further down.
        text.Text = Strings.MENU_BUY;
        totalCrystals = 0.0f;

        for (int i = 0; i < itemsInPack.Length; ++i) 
        {
            labels[i].Text = packQuantity[i].ToString() + " " + Strings.ITEM_DESCRIPTION[itemsInPack[i].ItemAutoID].ItemName;
            itemInPackTemplates.Add(itemInfo.templateDict[itemsInPack[i].gameObject.name]);
            // The first itemCrystal entry is used as the unit cost; for example, 3 items at 50
            // plus 2 at 20 give 190.
            totalCrystals += packQuantity[i] * itemsInPack[i].itemCrystal[0];
        }

        this.index = index;

        switch (packKind) 
        {
            case ItemPackage.Kind.ATTACKER:
                if (Constants.iapList.ContainsKey("lh_pack_attacker"))
                {
			        text.Text = Constants.iapList["lh_pack_attacker"].price;
                }
                break;

            case ItemPackage.Kind.HEALER:
                if (Constants.iapList.ContainsKey("lh_pack_healer"))
                {
			        text.Text = Constants.iapList["lh_pack_healer"].price;
                }
                break;

            case ItemPackage.Kind.LEADER:
                if (Constants.iapList.ContainsKey("lh_pack_leader_regalia"))
                {
			        text.Text = Constants.iapList["lh_pack_leader_regalia"].price;
                }
                break;
        }
    }

    public void UpdatePrice(float price, string currencySymbol) 
    {
        // A zero price leaves the current button text as it is.
        if (price != 0.0f) 
        {

            float crystalPrice = totalCrystals * Constants.crystalCurrency;
            // Example: 190 crystals at a crystalCurrency of 0.05 is 9.5, and a price of 7.6 gives
            // (9.5 - 7.6) / 9.5 = 0.2, so 20 percent.
            int discount = Mathf.RoundToInt(((crystalPrice - price) / crystalPrice) * 100.0f);
            Constants.itemPackCrystalCurrency[index] = currencySymbol + price.ToString() + "  (" + discount.ToString() + Strings.IAP_DISCOUNT +")";
            text.Text = Constants.itemPackCrystalCurrency[index] + Constants.itemPackDiscountString[index];
        }
    }

    public void BuyPackage()
    {
        PopUpManager.instance.SendMessage("WaitingPopUpIAP", Strings.IAP_WAITING);

        switch (packKind)
        {
            case ItemPackage.Kind.ATTACKER:
			    IAPManager.instance.BuyConsumableProduct("lh_pack_attacker");
                break;

            case ItemPackage.Kind.HEALER:
			    IAPManager.instance.BuyConsumableProduct("lh_pack_healer");
                break;

            case ItemPackage.Kind.LEADER:
			    IAPManager.instance.BuyConsumableProduct("lh_pack_leader_regalia");
                break;
        }
    }

    public void PackagePurchased() 
    {
        for (int i = 0; i < itemsInPack.Length; i++)
        {
            setupMatch.BuyItemPack(itemsInPack[i], packQuantity[i]);

            // Items not yet in allItems get an entry built from the matching template, and the
            // list is sorted once after the loop.
            if (!setupMatch.allItems.Contains(itemsInPack[i]))
            {
                setupMatch.allItems.Add(itemInPackTemplates[i].GetAttributes());
            }
        }

        setupMatch.SortItemsList();
    }
}

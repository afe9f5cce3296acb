/*
 * Fills the item shop's scroll list once, at Start, from every GameObject under Resources/Items.
 * Retired items refund their stored quantities to the profile as gold or crystals and are zeroed.
 * Each active item gets its load position as ID and may publish one of the randomly drawn reward
 * items to MapInfoLoader. If it is priced for the current version it also gets a list entry, and
 * drawn items are created at position 0. The list ends with lastItem and, outside the CN version,
 * the power-up packs, which UpdatePrice and PurchasedItemPack later reach by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemInformation : MonoBehaviour
{
    public GameObject template;
    public GameObject lastItem;

    private UIScrollList list;
    
    public ItemPackage[] powerUpPacks;
  
    /// <summary>
    /// Names of the two items drawn as win rewards and the two drawn as lose rewards; both lists
    /// use the same pair of random indices.
    /// </summary>
    private string indexWinItem1;
    private string indexWinItem2;
    private string indexLoseItem1;
    private string indexLoseItem2;

    private int tempIndex1;
    private int tempIndex2;

    /// <summary>
    /// True only while the current item is one of the drawn names, so that it is created as a
    /// featured entry.
    /// </summary>
    private bool foundWinItem1;
    private bool foundWinItem2;
    private bool foundLoseItem1;
    private bool foundLoseItem2;
    private bool isFeatured;

    /// <summary>
    /// List entries keyed by prefab name, filled in Start.
    /// </summary>
    public Dictionary<string, ItemTemplate> templateDict; 
    
    /// <summary>
    /// Pack instances in powerUpPacks order; each pack's index from InitializePack is its slot
    /// here.
    /// </summary>
    private List<ItemPackage> itemsPackInstances;
    
    private SetUpMatch setupMatch;
    void Start()
    {
        templateDict = new Dictionary<string, ItemTemplate>();
        itemsPackInstances = new List<ItemPackage>();

        foundWinItem1 = false;
        foundWinItem2 = false;
        foundLoseItem1 = false;
        foundLoseItem2 = false;
        isFeatured = true;

        list = GetComponent<UIScrollList>();
        Object[] charsources = Resources.LoadAll("Items", typeof(GameObject)) as Object[];

        // Draws two distinct indices, redrawing the second until it differs. With five entries and
        // a first draw of 3, a second draw of 3 is rolled again until it lands on 0, 1, 2 or 4.
        tempIndex1 = Random.Range(0, Constants.WIN_RANDOM_ITEMS.Length);
        tempIndex2 = Random.Range(0, Constants.WIN_RANDOM_ITEMS.Length);
        if (tempIndex2 == tempIndex1)
        {
            do
            {
                tempIndex2 = Random.Range(0, Constants.WIN_RANDOM_ITEMS.Length);
            } while (tempIndex1 == tempIndex2);
        }

        indexWinItem1 = Constants.WIN_RANDOM_ITEMS[tempIndex1];
        indexWinItem2 = Constants.WIN_RANDOM_ITEMS[tempIndex2];
        // The lose rewards reuse the win indices, taken from LOSE_RANDOM_ITEMS.
        indexLoseItem1 = Constants.LOSE_RANDOM_ITEMS[tempIndex1];
        indexLoseItem2 = Constants.LOSE_RANDOM_ITEMS[tempIndex2];

        setupMatch = FindObjectOfType(typeof(SetUpMatch)) as SetUpMatch;
        // A SetUpMatch must exist in the scene, and the refund totals below build up in it from
        // zero.
        setupMatch.receivedCrystals = 0;
        setupMatch.receivedGold = 0;
        
        for(int i = 0; i < charsources.Length; i++)
        {
            Skill s = (charsources[i] as GameObject).GetComponent<Skill>();
            
            if (s.itemDepreciated)
            {
                // o item foi desativado existem slots com os itens
                
                // recupera o numero de slots
                int temp2 = Profile.instance.RestoreInt(SaveKey.ITEM_QUANTITY_PREFIX + s.sName);
                // Non-passive items refund quantity times the first-level price. It is paid in
                // gold when that price has gold, and in crystals otherwise, so 3 stored at an
                // itemGold[0] of 50 add 150 gold.
                if (!s.isPassive)
                {
                    if (temp2 > 0)
                    {
                        if (s.itemGold[0] > 0)
                        {
                            // adiciona os GOLD referente ao slots dos itens
                            Profile.instance.Save(SaveKey.GOLD, temp2 * s.itemGold[0], false);
                            setupMatch.receivedGold += temp2 * s.itemGold[0];
                        }
                        else
                        {
                            // adiciona os CRYSTAL referente ao slots dos itens
                            Profile.instance.Save(SaveKey.CRYSTALS, temp2 * s.itemCrystal[0], false);
                            setupMatch.receivedCrystals += temp2 * s.itemCrystal[0];
                        }
                    }
                }
                else
                {
                    // Passive items refund each owned level's own price, from the highest level
                    // down. With quantity 2 they add level 1's price and then level 0's, each in
                    // gold or crystals by that level.
                    for (int j = temp2 - 1; j >= 0; j--)
                    {
                        if (s.itemGold[j] > 0)
                        {
                            // adiciona os GOLD referente ao slots dos itens
                            Profile.instance.Save(SaveKey.GOLD, s.itemGold[j], false);
                            setupMatch.receivedGold += s.itemGold[j];
                        }
                        else
                        {
                            // adiciona os CRYSTAL referente ao slots dos itens
                            Profile.instance.Save(SaveKey.CRYSTALS, s.itemCrystal[j], false);
                            setupMatch.receivedCrystals += s.itemCrystal[j];
                        }
                    }
                }
                // zera os slots
                Profile.instance.Save(SaveKey.ITEM_QUANTITY_PREFIX + s.sName, 0, true);
            }
            else
            {
                // o item está ativo, realiza a ordenação dos slots dos itens
            
                s.ItemAutoID = i;
                // The load position becomes the item's ID, stored in the Skill and the profile.
                // Strings.ITEM_DESCRIPTION is indexed by it below, so its order has to follow the
                // order LoadAll returns.
                Profile.instance.Save(s.sName + SaveKey.ITEM_TEMP_AUTOID, i, true);
                // an item features only in its own entry
                foundWinItem1 = foundWinItem2 = foundLoseItem1 = foundLoseItem2 = false;
                
                if (indexWinItem1 == s.sName)
                {
                    MapInfoLoader.itemWinName1 = Strings.ITEM_DESCRIPTION[s.ItemAutoID].ItemName;
                    MapInfoLoader.itemWinIcon1 = s.picture;
                    MapInfoLoader.itemWinDesc1 = Strings.ITEM_DESCRIPTION[s.ItemAutoID].ItemHint;
                    foundWinItem1 = true;
                }
                if (indexWinItem2 == s.sName)
                {
                    MapInfoLoader.itemWinName2 = Strings.ITEM_DESCRIPTION[s.ItemAutoID].ItemName;
                    MapInfoLoader.itemWinIcon2 = s.picture;
                    MapInfoLoader.itemWinDesc2 = Strings.ITEM_DESCRIPTION[s.ItemAutoID].ItemHint;
                    foundWinItem2 = true;
                }
                if (indexLoseItem1 == s.sName)
                {
                    MapInfoLoader.itemLoseName1 = Strings.ITEM_DESCRIPTION[s.ItemAutoID].ItemName;
                    MapInfoLoader.itemLoseIcon1 = s.picture;
                    MapInfoLoader.itemLoseDesc1 = Strings.ITEM_DESCRIPTION[s.ItemAutoID].ItemHint;
                    foundLoseItem1 = true;
                }
                if (indexLoseItem2 == s.sName)
                {
                    MapInfoLoader.itemLoseName2 = Strings.ITEM_DESCRIPTION[s.ItemAutoID].ItemName;
                    MapInfoLoader.itemLoseIcon2 = s.picture;
                    MapInfoLoader.itemLoseDesc2 = Strings.ITEM_DESCRIPTION[s.ItemAutoID].ItemHint;
                    foundLoseItem2 = true;
                }

                if(s.itemDisable == false)
                {
                    // Korea lists items with any gold or crystal price and CN only items with a
                    // premium gold price; other versions create no item entries.
                    if (Constants.VERSION == Constants.VERSIONS.CasualGameKorea &&
                        (s.itemGold[0] > 0 || s.itemCrystal[0] > 0) ||
                        Constants.VERSION == Constants.VERSIONS.CasualGameCN &&
                        (s.itemPremiumGold[0] > 0))
                    {
                        // cria o componente da lista
                        IUIListObject t;
                        
                        //itens de vitória
                        if (Profile.instance.RestoreInt(SaveKey.GAMEFLOW_LOSE_LASTBATTLE) == 0)
                        {
                            // Reached when GAMEFLOW_LOSE_LASTBATTLE is 0, which features the win
                            // rewards; any other value features the lose rewards below. Featured
                            // entries are created at position 0 and the others without a position.
                            if (foundWinItem1)
                            {
                                t = list.CreateItem(template, 0);
                                foundWinItem1 = false;
                                isFeatured = true;
                            }
                            else if (foundWinItem2)
                            {
                                t = list.CreateItem(template, 0);
                                foundWinItem2 = false;
                                isFeatured = true;
                            }
                            else
                            {
                                t = list.CreateItem(template);
                                isFeatured = false;
                            }
                        }
                        
                        //itens de derrota
                        else
                        {
                            if (foundLoseItem1)
                            {
                                t = list.CreateItem(template, 0);
                                foundLoseItem1 = false;
                                isFeatured = true;
                            }
                            else if (foundLoseItem2)
                            {
                                t = list.CreateItem(template, 0);
                                foundLoseItem2 = false;
                                isFeatured = true;
                            }
                            else
                            {
                                t = list.CreateItem(template);
                                isFeatured = false;
                            }
                        }
                        
                        // isFeatured is cleared after use so the next item starts unfeatured.
                        t.gameObject.GetComponent<ItemTemplate>().SetItem(s, isFeatured);
                        isFeatured = false;
                        
                        // Dictionary.Add throws on a repeated key, so listed prefab names must be
                        // unique.
                        templateDict.Add(charsources[i].name, t.gameObject.GetComponent<ItemTemplate>());
                    }
                }
                
                charsources[i] = null;
            }
        }

        // lastItem is created after every item entry and before the packs.
        list.CreateItem(lastItem);

        if (Constants.VERSION != Constants.VERSIONS.CasualGameCN)
        {
            for (int i = 0; i < powerUpPacks.Length; i++)
            {
                IUIListObject t = list.CreateItem(powerUpPacks[i].gameObject, 0);
                // Each pack gets this component and its index, matching its slot in
                // itemsPackInstances.
                t.gameObject.GetComponent<ItemPackage>().InitializePack(this, i);
                itemsPackInstances.Add(t.gameObject.GetComponent<ItemPackage>());
            }
        }
        charsources = null;
    }

    // wait IAPManager call this method after initialize
    void UpdatePrice(IAPManager.PackageInfo packInfo)
    {
        // Passes the store price and currency symbol to the pack at packInfo.index.
        itemsPackInstances[packInfo.index].UpdatePrice(packInfo.price, packInfo.currencySymbol);
    }

    /// <summary>
    /// Marks the pack at index as bought; the index follows powerUpPacks order.
    /// </summary>
    void PurchasedItemPack(int index)
    {
        itemsPackInstances[index].PackagePurchased();
    }

    void ShowNotification()
    {

    }
}

/*
 * Forwards purchase outcomes to menu objects: each handler relays a same-named message through
 * SendMessage to one assigned GameObject, and only PurchasedItemPack tolerates a missing receiver;
 * UpdateSubscriptionTime only logs, ignoring days.
 */
using UnityEngine;

public class IAPReferences : MonoBehaviour {

    public GameObject mapScrollList;
    public GameObject heroScrollList;
    public GameObject itemScrollList;
    public GameObject optionsAnchor;
    
    void BannerDisabled(){ optionsAnchor.SendMessage("BannerDisabled"); }
    void AllHeroesUnlocked(){ heroScrollList.SendMessage("AllHeroesUnlocked"); }
    void PillbugUnlocked(){ heroScrollList.SendMessage("PillbugUnlocked"); }
    void PurchasedItemPack(int index){ itemScrollList.SendMessage("PurchasedItemPack",index,SendMessageOptions.DontRequireReceiver); }
    void UpdateSubscriptionTime(int days){ Debug.Log("UpdateSubscriptionTime"); }    
    void FullVersionBought(){ mapScrollList.SendMessage("FullVersionBought"); }    
}

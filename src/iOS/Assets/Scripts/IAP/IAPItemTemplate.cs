/*
 * Fills one store row with up to two entries, chosen by secondItem, each with its own id,
 * description, image and button. SetTemplate wires each button by method name to a handler on this
 * component: store purchases to BuyItemA or BuyItemB, crystal-to-gold conversions to ConvertA or
 * ConvertB through SetConversion, video offers to PlayVideo and the offer wall to TJShowOfferWall.
 * Every handler plays the click through the SetUpMatch found in Start and reads the ids, costs and
 * amounts that SetTemplate and SetConversion saved.
 */
using UnityEngine;

public class IAPItemTemplate : MonoBehaviour
{	
    private string id1;   
    public SpriteText iDescription1;
    public SimpleSprite iImage1;
    public UIButton button1;
    private int iCost1;
    private int iAmount1;
    public SpriteText freeText1;

    private string id2;  
    public SpriteText iDescription2;
    public SimpleSprite iImage2;
    public UIButton button2;
    private int iCost2;
    private int iAmount2;
    public SpriteText freeText2;

    public bool destroy=false;
    private SetUpMatch setUpMatchManager;
    private Analytics _analytics;
    
    /// <summary>
    /// Looks up the object named Analytics on first use and caches its component; Unity's null test
    /// also catches a destroyed component, which triggers a fresh lookup.
    /// </summary>
    private Analytics analytics
    {
        get
        {
            if( !_analytics )
                _analytics = GameObject.Find("Analytics").GetComponent<Analytics>();
            return _analytics;
        }
    }

    void Start ()
    {        
        // Every button handler uses this reference, so a SetUpMatchManager object must exist in
        // the scene.
        setUpMatchManager = GameObject.Find("SetUpMatchManager").GetComponent<SetUpMatch>();
    }
    
    public void SetTemplate(string id, string iDescription, Texture2D iImage, IAPItemInformation.Kind iapKind, int iCost, int iAmount, bool secondItem){
        if(secondItem==false){
            id1 = id;
            // The description width is 65, narrowed to 55 on screens taller than 700 pixels.
            iDescription1.maxWidth=65;
            if(Screen.height > 700){iDescription1.maxWidth=55;}
            iDescription1.Text = iDescription;     
            iImage1.renderer.material.SetTexture("_MainTex", iImage);
            // Setting up the first entry also clears the second entry's free text, so the first
            // must be set before the second, or an offer-wall label on the second is wiped.
            freeText1.Text = string.Empty;
            freeText2.Text = string.Empty;

            // The button needs a child named Text that holds its label.
            SpriteText buttonText1 = button1.transform.FindChild("Text").GetComponent<SpriteText>();
            switch (iapKind)
            {
                case IAPItemInformation.Kind.REGULAR:
                    button1.methodToInvoke = "BuyItemA";
                    button1.scriptWithMethodToInvoke = this;
                    buttonText1.Text = Strings.MENU_BUY_NOW;
                    // Shows the store's price for a known product id, otherwise the generic buy
                    // label.
                    if(Constants.iapList.ContainsKey(id1))
                    {
                        buttonText1.Text = Constants.iapList[id1].price;
                    }
                break;

                case IAPItemInformation.Kind.CONVERSION:
                    // The label text is left as it was for conversions.
                    SetConversion(secondItem, iCost, iAmount);
                break;

                case IAPItemInformation.Kind.VIDEOAD:
                    button1.methodToInvoke = "PlayVideo";
                    button1.scriptWithMethodToInvoke = this;
                    buttonText1.Text = Strings.ADCOLONY_PLAYVIDEO;
                break;

                case IAPItemInformation.Kind.OFFERWALL:
                    // Only an offer wall in the first entry moves the whole row, to local z -150.
                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -150);
                    button1.methodToInvoke = "TJShowOfferWall";
                    button1.scriptWithMethodToInvoke = this;
                    buttonText1.Text = Strings.TAPJOY_SHOWOFFERWALL;
                    freeText1.Text = Strings.MENU_FREE_CRYSTALS;
                break;
            }
        }
        else
        {
            id2 = id;  
            iDescription2.maxWidth=65;
            if(Screen.height > 700){iDescription2.maxWidth=55;}
            iDescription2.Text = iDescription;
            iImage2.renderer.material.SetTexture("_MainTex", iImage);

            SpriteText buttonText2 = button2.transform.FindChild("Text").GetComponent<SpriteText>();
            switch (iapKind)
            {
                case IAPItemInformation.Kind.REGULAR:
                    button2.methodToInvoke = "BuyItemB";
                    button2.scriptWithMethodToInvoke = this;
                    buttonText2.Text = Strings.MENU_BUY_NOW;
                    if(Constants.iapList.ContainsKey(id2))
                    {
                        buttonText2.Text = Constants.iapList[id2].price;
                    }
                break;

                case IAPItemInformation.Kind.CONVERSION:
                    SetConversion(secondItem, iCost, iAmount);
                break;

                case IAPItemInformation.Kind.VIDEOAD:
                    button2.methodToInvoke = "PlayVideo";
                    button2.scriptWithMethodToInvoke = this;
                    buttonText2.Text = Strings.ADCOLONY_PLAYVIDEO;
                break;

                case IAPItemInformation.Kind.OFFERWALL:
                    button2.methodToInvoke = "TJShowOfferWall";
                    button2.scriptWithMethodToInvoke = this;
                    buttonText2.Text = Strings.TAPJOY_SHOWOFFERWALL;
                    freeText2.Text = Strings.MENU_FREE_CRYSTALS;
                break;
            }
        }
    }

    /// <summary>
    /// Stores the cost and amount that a later ConvertA or ConvertB reads, and wires that entry's
    /// button to it.
    /// </summary>
    public void SetConversion(bool secondItem, int iCost, int iAmount)
    {
        if (secondItem == false)
        {
            button1.methodToInvoke = "ConvertA";
            button1.scriptWithMethodToInvoke = this;
            iCost1 = iCost;
            iAmount1 = iAmount;
        }
        else
        {
            button2.methodToInvoke = "ConvertB";
            button2.scriptWithMethodToInvoke = this;
            iCost2 = iCost;
            iAmount2 = iAmount;
        }
    }

    public void ConvertA()
    {
        setUpMatchManager.PlayClickSound();
        
        // A balance equal to the cost is enough: cost 10, amount 500 and 12 crystals leave 2
        // crystals and add 500 gold.
        if (Profile.instance.RestoreInt(SaveKey.CRYSTALS) >= iCost1)
        {
            Profile.instance.Save(SaveKey.CRYSTALS, -iCost1, false);
            Profile.instance.Save(SaveKey.GOLD, iAmount1, false);
            setUpMatchManager.UpdateGold();
        }
        else
        {
            // Otherwise nothing is charged and only the conversion error message shows.
            PopUpManager.instance.SendMessage("ShowMessage", Strings.IAP_CONVERSIONERROR);
        }
    }

    /// <summary>
    /// Same as ConvertA, for the second entry.
    /// </summary>
    public void ConvertB()
    {
        setUpMatchManager.PlayClickSound();

        if (Profile.instance.RestoreInt(SaveKey.CRYSTALS) >= iCost2)
        {
            Profile.instance.Save(SaveKey.CRYSTALS, -iCost2, false);
            Profile.instance.Save(SaveKey.GOLD, iAmount2, false);
            setUpMatchManager.UpdateGold();
        }
        else
        {
            PopUpManager.instance.SendMessage("ShowMessage", Strings.IAP_CONVERSIONERROR);
        }
    }

    public void BuyItemA()
    {
        setUpMatchManager.PlayClickSound();
        // The click is logged with the product id before the waiting pop-up opens and the
        // consumable purchase is requested.
        analytics.ClearData();
        analytics.AddData(SaveKey.FLURRY_IAP_CLICK, id1);
        analytics.SendData(SaveKey.FLURRY_PURCHASE);
        
        PopUpManager.instance.SendMessage("WaitingPopUpIAP", Strings.IAP_WAITING);
		IAPManager.instance.BuyConsumableProduct(id1);
    }

    public void BuyItemB()
    {
        setUpMatchManager.PlayClickSound();
        analytics.ClearData();
        analytics.AddData(SaveKey.FLURRY_IAP_CLICK, id2);
        analytics.SendData(SaveKey.FLURRY_PURCHASE);

		PopUpManager.instance.SendMessage("WaitingPopUpIAP", Strings.IAP_WAITING);
		IAPManager.instance.BuyConsumableProduct(id2);
    }

    // The video row: offered as the not-enough pop-up offers it; its VungleVideo plays the ad.
    public void PlayVideo()
    {
        setUpMatchManager.PlayClickSound();
        PopUpManager.instance.SendMessage("ShowConfirmation", new ConfirmationAction(GameObject.Find("NotEnoughCash"), "VungleVideo", " ", Strings.ADCOLONY_CONFIRMATION));
    }

    /// <summary>
    /// Only plays the click and records FLURRY_TAPJOY with FLURRY_CLICK under the
    /// FLURRY_FREE_CRYSTALS event.
    /// </summary>
    public void TJShowOfferWall()
    {   
        setUpMatchManager.PlayClickSound();
        analytics.ClearData();
        analytics.AddData(SaveKey.FLURRY_TAPJOY, SaveKey.FLURRY_CLICK);
        analytics.SendData(SaveKey.FLURRY_FREE_CRYSTALS);
    }
}

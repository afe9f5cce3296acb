/*
 * Chooses which of three button backgrounds an item row shows and what its label says. The chosen
 * background moves to this object's z and the other two to z 5000: orange when ItemManager already
 * holds an item with the template's name, blue when it isn't held but a saved quantity exists,
 * green otherwise. Presses are handed to the template's BuyProduct.
 */
using UnityEngine;

public class InGameItemStoreButton : MonoBehaviour
{	
    public ItemTemplateInGame template;
    public Transform buttonBlue;
    public Transform buttonOrange;
    public Transform buttonGreen;
    public SpriteText buttonText;

	public void UpdateButton(){
        bool sameIdFound = false;
        foreach (GameObject item in ItemManager.instance.lstItens)
        {
            Skill iScript = item.GetComponent<Skill>();
            // Items are matched by sName; the first match decides and stops the loop.
            if (iScript.sName == template.sName)
            {
                sameIdFound = true;
                buttonOrange.position = new Vector3(buttonOrange.position.x, buttonOrange.position.y, transform.position.z);
                buttonBlue.position = new Vector3(buttonBlue.position.x, buttonBlue.position.y, 5000);
                buttonGreen.position = new Vector3(buttonGreen.position.x, buttonGreen.position.y, 5000);
                if (iScript.isPassive)
                {
                    // Passive items offer an upgrade below their last level: with itemMaxLevel 3,
                    // indexLevel 0 or 1 reads Upgrade and 2 reads Select.
                    if (iScript.indexLevel < iScript.itemMaxLevel - 1)
                    {
                        buttonText.Text = Strings.MENU_UPGRADE;
                    }
                    else
                    {
                        buttonText.Text = Strings.MENU_SELECT_ITEM_SHORT;
                    }
                }
                else
                {
                    buttonText.Text = Strings.MENU_BUY;
                }
                // The label sits 0.5 units in front of the chosen background, along negative z.
                buttonText.transform.position = buttonOrange.position + new Vector3(0, 0, -0.5f);
                break;
            }
        }

        if (!sameIdFound)
        {
            // A positive saved quantity means the item is owned but not equipped, so BuyProduct
            // equips it without charging.
            if (Profile.instance.RestoreInt(SaveKey.ITEM_QUANTITY_PREFIX + template.sName) > 0)
            {
                buttonBlue.position = new Vector3(buttonBlue.position.x, buttonBlue.position.y, transform.position.z);
                buttonOrange.position = new Vector3(buttonOrange.position.x, buttonOrange.position.y, 5000);
                buttonGreen.position = new Vector3(buttonGreen.position.x, buttonGreen.position.y, 5000);
                buttonText.Text = Strings.MENU_SELECT_ITEM_SHORT;
                buttonText.transform.position = buttonBlue.position + new Vector3(0, 0, -0.5f);
            }
            else
            {
                buttonGreen.position = new Vector3(buttonGreen.position.x, buttonGreen.position.y, transform.position.z);
                buttonBlue.position = new Vector3(buttonBlue.position.x, buttonBlue.position.y, 5000);
                buttonOrange.position = new Vector3(buttonOrange.position.x, buttonOrange.position.y, 5000);
                buttonText.Text = Strings.MENU_BUY;
                buttonText.transform.position = buttonGreen.position + new Vector3(0, 0, -0.5f);
            }
        }
    }
    
    public void ButtonPress(){     
        InGameStoreManager.instance.PlayClickSound();
        template.BuyProduct();
    }
}

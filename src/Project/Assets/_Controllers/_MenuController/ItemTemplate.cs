/*
 * Fills one shop item card from a Skill. SetItem reads the owned quantity from the profile, picks
 * the description and price for the item's level, registers owned items with SetUpMatch, and links
 * the Skill and the card to each other. Awake must find SetUpMatch before SetItem runs.
 * ShowInformation and UpdateQuantity read the Skill that SetItem stored.
 */
using UnityEngine;

public class ItemTemplate : MonoBehaviour
{
	public SpriteText itemName;
	public SpriteText itemDescription;
	public SpriteText quantity;
	public SpriteText price;
	
	public SimpleSprite image;
	
	public Transform crystalIcon;
	public Transform goldIcon;
	public Transform featuredItem;
	
	public GUIButtonState buttonState;
	
	/// <summary>
	/// The Skill passed to the last SetItem call; null before that.
	/// </summary>
	private Skill attributes;
	
	SetUpMatch setupMatch;
	
	public SpriteText featuredText;
	
	public Transform quantityBackground;
	public Transform levelBackground;
	public SpriteText levelText;
	
	public Skill GetAttributes()
	{
		return attributes;
	}
	
	void Awake()
	{
		// Needs an object named SetUpMatchManager with SetUpMatch; SetItem uses its card materials
		// and item registries.
		setupMatch = GameObject.Find("SetUpMatchManager").GetComponent<SetUpMatch>();
	}
		
	public void SetItem(Skill attributes, bool isFeatured)
	{
		if(isFeatured == false){
			featuredItem.localPosition = new Vector3(featuredItem.localPosition.x, featuredItem.localPosition.y, -2000.0f);
		}
		else{
			featuredText.Text = Strings.MENU_FEATURED;
		}

		// itemCardMaterial indexes setupMatch.itemCardMaterials, and itemCardImage gives the pixel
		// rectangle on that material.
		image.SetMaterial(setupMatch.itemCardMaterials[attributes.itemCardMaterial]);
		image.SetPixelDimensions(new Vector2(attributes.itemCardImage.width, attributes.itemCardImage.height));
		image.SetLowerLeftPixel(new Vector2(attributes.itemCardImage.x, attributes.itemCardImage.y));
		
		itemName.Text = Strings.ITEM_DESCRIPTION[attributes.ItemAutoID].ItemName;
		
		// Descriptions wrap narrower, at 65 instead of 75, on screens taller than 700 pixels.
		itemDescription.maxWidth = 75f;
		if(Screen.height > 700)
		{
			itemDescription.maxWidth = 65f;
		}

		attributes.itemQuantity = Profile.instance.RestoreInt((SaveKey.ITEM_QUANTITY_PREFIX + attributes.sName));
		
		// For passive items, the saved quantity is the item level; a value above itemMaxLevel is
		// capped and saved back.
		if(attributes.isPassive == true)
		{
			if(attributes.itemQuantity > attributes.itemMaxLevel)
			{
				attributes.itemQuantity = attributes.itemMaxLevel;
				Profile.instance.Save(SaveKey.ITEM_QUANTITY_PREFIX + attributes.sName, attributes.itemQuantity, true);
			}
			
			// The level index is quantity minus one, with a floor of 0. Quantity 3 selects the
			// description and prices at index 2, and quantities 0 and 1 both use index 0.
			attributes.indexLevel = attributes.itemQuantity - 1;
			
			if(attributes.indexLevel < 0){
				attributes.indexLevel = 0;
			}
						
			quantityBackground.localPosition = new Vector3(quantityBackground.localPosition.x, quantityBackground.localPosition.y, -2000.0f);
			levelText.Text = Strings.MENU_LEVEL + attributes.itemQuantity.ToString() + " / " + attributes.itemMaxLevel;
			itemDescription.Text = Strings.ITEM_DESCRIPTION[attributes.ItemAutoID].ItemDescription[attributes.indexLevel];
			
		}
		else
		{
			// Consumables always use the first description and price, and the label shows the
			// count owned.
			attributes.indexLevel = 0;
			levelBackground.localPosition = new Vector3(levelBackground.localPosition.x, levelBackground.localPosition.y, -2000.0f);
			quantity.Text = attributes.itemQuantity.ToString();
			itemDescription.Text = Strings.ITEM_DESCRIPTION[attributes.ItemAutoID].ItemDescription[0];
		}
		
		if(attributes.itemQuantity > 0)
		{
			// Only owned items are written, keyed by item sName; an item at 0 leaves alreadyBought
			// unchanged.
			setupMatch.alreadyBought[attributes.sName] = attributes.itemQuantity;
		}

		buttonState.state = GUIButtonState.State.Buyable;
		
		int goldToSet = 0;
		int crystalsToSet = 0;
		
		// FINLAND uses the gold price and GOOGLE the premium gold price. Any other build leaves
		// gold at 0 and so shows the crystal price.
		switch(Constants.VERSION)
		{
		case Constants.VERSIONS.FINLAND:
			goldToSet = attributes.itemGold[attributes.indexLevel];
			break;
		case Constants.VERSIONS.GOOGLE:
			goldToSet = attributes.itemPremiumGold[attributes.indexLevel];
			break;
		}
		
		crystalsToSet = attributes.itemCrystal[attributes.indexLevel];
		
		// A gold price above 0 takes precedence over the crystal price. The icon not in use goes
		// to z -2000, and the one shown goes to -4.
		if(goldToSet > 0)
		{
			buttonState.isGold = true;
			goldIcon.localPosition = new Vector3(goldIcon.localPosition.x, goldIcon.localPosition.y, -4);
			crystalIcon.localPosition = new Vector3(crystalIcon.localPosition.x, crystalIcon.localPosition.y, -2000);
			price.Text = goldToSet.ToString();
		}
		else 
		{
			buttonState.isGold = false;
			goldIcon.localPosition = new Vector3(goldIcon.localPosition.x, goldIcon.localPosition.y, -2000);
			crystalIcon.transform.localPosition = new Vector3(crystalIcon.localPosition.x, crystalIcon.localPosition.y, -4);
			price.Text = crystalsToSet.ToString();
		}
		
		if(attributes.itemQuantity > 0)
		{
			setupMatch.allItems.Add(attributes);
		}
		
		attributes.itemCard = this;
		this.attributes = attributes;
		
		// Called after state and isGold are set, so the button state starts from these values.
		buttonState.Start();
	}
	
	// The card's info button: the item's details pop-up.
	void ShowInformation()
	{
		ItemInformationPopUp popUp = (ItemInformationPopUp)FindObjectOfType(typeof(ItemInformationPopUp));
		popUp.ItemName.Text = itemName.Text;
		popUp.ItemDescription.Text = itemDescription.Text;
		popUp.ItemQuantity.Text = attributes.itemQuantity.ToString();
		popUp.Show();
	}
	
	/// <summary>
	/// Refreshes the level or count label from the stored Skill after its itemQuantity changes;
	/// SetItem must have run first.
	/// </summary>
	public void UpdateQuantity()
	{
		if(attributes.isPassive == true)
		{
			levelText.Text = Strings.MENU_LEVEL + attributes.itemQuantity.ToString() + " / " + attributes.itemMaxLevel;
		}
		else
		{
			quantity.Text = attributes.itemQuantity.ToString();
		}
	}
}

/*
 * Drives one card button on the match setup screen for a hero, item or map. It keeps a State value
 * and shows the matching one of four UIButton faces, with its price, currency icon and labels.
 * Awake caches scene objects and child labels. Start reads the card's data once to pick the first
 * state and price, and wires three faces to ChangeStateClickSound. Each click then goes through
 * ChangeState, which moves the state, spends gold or crystals from Profile, tells SetUpMatch about
 * selections and redraws through UpdateButton; selected, tempGold, tempCrystal and isGold are
 * shared along that path, so Start must run before any click or redraw.
 */
using UnityEngine;

public class GUIButtonState : MonoBehaviour
{
	/// <summary>
	/// Picks which template Start reads from the grandparent and which branch ChangeState and
	/// UpdateButton take.
	/// </summary>
	public enum ControllerKind
	{
		None,
		HERO,
		ITEM,
		MAP
	}

	/// <summary>
	/// UpdateButton brings forward only the face for the current state; Start gives a click
	/// callback to the Available, Buyable and Selected faces only.
	/// </summary>
	public enum State
	{
		Available,
		Buyable,
		Selected,
		Locked
	}

	public ControllerKind controllerClass			= ControllerKind.None;//Tells what type of button it is. HERO, ITEM, MAP...
	public State state								= State.Available;//Tells the state of the button.
	public UIButton buttonSelected					= null;//Button state: Selected
	public UIButton buttonAvailable					= null;//Button state: Available
	public UIButton buttonBuyable					= null;//Button state: Buyable
	public UIButton buttonLocked					= null;//Button state: Locked

	private Transform transformSelected				= null;//UIButton transform: Selected
	private Transform transformAvailable			= null;//UIButton transform: Available
	private Transform transformBuyable				= null;//UIButton transform: Buyable
	private Transform transformLocked				= null;//UIButton transform: Locked

	public bool isGold								= false;//Tells if the item is Gold or Dragon Blood

	private SetUpMatch setupMatch					= null;//Setup for match

	private Transform locked						= null;//Locked card

	private Transform gold							= null;//Gold icon
	private Transform crystals						= null;//Crystal icon

	private SpriteText price						= null;//Price
	private SpriteText text							= null;//Text in the middle of the button (BUTTON_TEXT_OFFSET_X)
	private SpriteText centerText					= null;//Extra text between left and right (BUTTON_TEXT_OFFSET_Y)
	private SpriteText quantity						= null;//Quantity
	private Transform levelUpHeroButton				= null;
	private SpriteText levelUpPrice					= null;//Price
	private SpriteText levelUpText					= null;//Text

	private HeroSelectionTemplate heroTemplate		= null;//Hero card
	private HeroStats heroStats						= null;//Hero 

	private Skill iAttributes						= null;//Skill 
	private MapsAttributesController mAttributes	= null;//MapAttributes
	/// <summary>
	/// While true, Available to Selected does not notify SetUpMatch, Selected does not fall back to
	/// Available, and a Buyable item shows its Selected face instead of the Buyable one.
	/// </summary>
	private bool selected							= false;//Selected tells that the Skill or Map is selected
	private Analytics analytics						= null;//Flurry Analytcis
	/// <summary>
	/// Gold price that UpdateButton prints and ChangeState charges; for items a value of zero or
	/// less means the button sells for crystals.
	/// </summary>
	private int tempGold							= 0;//Temporary gold quantity.
	/// <summary>
	/// Used for items only; hero crystal purchases read heroStats.crystals instead.
	/// </summary>
	private int tempCrystal							= 0;//Temporary crystal quantity

	public void Awake()
	{
		// Both lookups are by scene name, so an object called SetUpMatchManager with a SetUpMatch
		// must exist or Awake throws; Analytics is optional and a null reference just skips
		// reporting.
		setupMatch = GameObject.Find("SetUpMatchManager").GetComponent<SetUpMatch>();

		if(GameObject.Find("Analytics") != null)
			analytics = GameObject.Find("Analytics").GetComponent<Analytics>();

		// Map buttons skip these lookups, so price and text stay null for them; UpdateButton
		// checks text for null before most uses.
		if(controllerClass != ControllerKind.MAP)
		{
			centerText	= transform.FindChild("CenterText").GetComponent<SpriteText>();
			price		= transform.FindChild("Price").GetComponent<SpriteText>();
			text		= transform.FindChild("Text").GetComponent<SpriteText>();
		}

		// All four face buttons must be assigned, since their transforms are cached here and moved
		// on every UpdateButton.
		transformBuyable		= buttonBuyable.transform;
		transformAvailable		= buttonAvailable.transform;
		transformSelected		= buttonSelected.transform;
		transformLocked			= buttonLocked.transform;
		

		// The currency icons are siblings under the same parent, and CenterText is looked up for
		// every kind, so map buttons need that child too.
		gold		= transform.parent.Find("Gold");
		crystals	= transform.parent.Find("Crystals");
		centerText	= transform.FindChild("CenterText").GetComponent<SpriteText>();

	}

	/// <summary>
	/// Lets the setup, including the profile writes and callback wiring, run once even if Start is
	/// also called directly.
	/// </summary>
	private bool started = false;
	/// <summary>
	/// Start.
	/// </summary>
	public void Start()
	{
		if (started)
			return;
		started = true;

		switch (controllerClass)
		{
			case ControllerKind.HERO:


				// The hero card template sits on the grandparent; its stats object is the one
				// whose trialRemaining and playable this method updates.
				heroTemplate = transform.parent.parent.GetComponent<HeroSelectionTemplate>();
				heroStats = heroTemplate.GetStats();

				// When the all-heroes purchase flag is 1, this hero's trial value is written as
				// -1.
				if (Profile.instance.RestoreInt(SaveKey.UNLOCKED_IAP_ALL_HEROES) == 1)	
				{
					Profile.instance.Save(heroStats.sName + "_trial", -1, true);
				}
                
                // These eleven heroes get -1 written on every Start, before the trial value is
                // read below.
                Profile.instance.Save("Crusader_trial", -1, true);
				Profile.instance.Save("Electric Demon_trial", -1, true);
				Profile.instance.Save("Ghost Emperor_trial", -1, true);
				Profile.instance.Save("Mind-Eater_trial", -1, true);
				Profile.instance.Save("Pill Bug_trial", -1, true);
				Profile.instance.Save("Ravager_trial", -1, true);
				Profile.instance.Save("Red Storm_trial", -1, true);
				Profile.instance.Save("Sand Queen_trial", -1, true);
				Profile.instance.Save("Shade Countess_trial", -1, true);
				Profile.instance.Save("Soultaker_trial", -1, true);
				Profile.instance.Save("Sunbird_trial", -1, true);

                
                // A stored 0 means no trial yet: a bought hero gets -1, an unbought one keeps 0,
                // and the three heroes excluded below get -1 without reloading trialRemaining; any
                // other stored value is loaded into trialRemaining as is.
                if (Profile.instance.RestoreInt(heroStats.sName + "_trial") == 0)
                {
                	// ADDED CRUSADER, RAVAGER and SOULTAKER, to be immortal 
                	if(heroStats.sName != Strings.HEROES_RAVAGER_NAME && 
                	   heroStats.sName != Strings.HEROES_SOULTAKER_NAME &&
                	   heroStats.sName != Strings.HEROES_CRUSADER_NAME)
                	{
                		// if it was bought, set the trial status to infinity
						if(Profile.instance.RestoreInt(heroStats.sName + SaveKey.HERO_UNLOCKED) == 1)
						{
							Profile.instance.Save(heroStats.sName + "_trial", -1, true);
							heroStats.trialRemaining = Profile.instance.RestoreInt(heroStats.sName + "_trial");
						}
						// if it wasn't bought, we start with zero, which means the trial wasn't unlocked
						else
						{
							Profile.instance.Save(heroStats.sName + "_trial", 0, true);
							heroStats.trialRemaining = Profile.instance.RestoreInt(heroStats.sName + "_trial");
						}
					}
					else
					{
						Profile.instance.Save(heroStats.sName + "_trial", -1, true);
					}
				}
                
                
				else
				{
                	// ADDED CRUSADER, RAVAGER and SOULTAKER, to be immortal
					if(heroStats.sName != Strings.HEROES_RAVAGER_NAME &&
					   heroStats.sName != Strings.HEROES_SOULTAKER_NAME &&
					   heroStats.sName != Strings.HEROES_CRUSADER_NAME)
					{
                		// load the current trial status
						heroStats.trialRemaining = Profile.instance.RestoreInt(heroStats.sName + "_trial");
					}
					else
					{
						Profile.instance.Save(heroStats.sName + "_trial", -1, true);
					}
				}

				// The three checks run in order and later ones win: a comingSoon hero with
				// trialRemaining 2 ends Available, while a non-playable hero at -1, which is not
				// above 0, ends Buyable.
				if (!heroStats.playable && heroStats.trialRemaining <= 0)
				{
					state = State.Buyable;
				}

				if(heroStats.comingSoon)
				{
					state = State.Locked;
				}

				// With trial uses left the hero is free to play, so the gold and crystal icons are
				// moved back to z -3000.
				if(heroStats.trialRemaining > 0){
					state = State.Available;
					gold.localPosition = new Vector3(gold.localPosition.x, gold.localPosition.y, -3000f);
					crystals.localPosition = new Vector3(crystals.localPosition.x, crystals.localPosition.y, -3000f);
				}

				// Cached here because SetBoughtHero hides the locked overlay and shows the
				// level-up widgets after a purchase.
				locked			= transform.parent.FindChild("Locked");
				levelUpHeroButton	= transform.FindChild("LevelUp");
				levelUpPrice		= transform.FindChild("LevelUpPrice").GetComponent<SpriteText>();
				levelUpText		= transform.FindChild("LevelUpText").GetComponent<SpriteText>();

				// The CN version prices heroes in premiumGold; every other version uses gold.
				tempGold = Constants.VERSION == Constants.VERSIONS.CN ? heroStats.premiumGold : heroStats.gold;
			                    		
				break;
			case ControllerKind.ITEM:
                    
				// Item prices come from arrays indexed by level: a passive item at itemQuantity 2
				// of max 5 reads index 2, the price of its next level, while an active item reads
				// index 0.
				iAttributes	= transform.parent.parent.GetComponent<ItemTemplate>().GetAttributes();
				quantity	= transform.parent.parent.GetComponent<ItemTemplate>().quantity;

				if (iAttributes.itemQuantity > 0)
				{
					state = State.Available;
				}

				// A passive item already at max level keeps both prices at 0, so it counts as a
				// crystal item.
				if(iAttributes.isPassive)
				{
					if(iAttributes.itemQuantity < iAttributes.itemMaxLevel){
						if(iAttributes.itemGold.Length > 0){
							tempGold = Constants.VERSION == Constants.VERSIONS.CN ? iAttributes.itemPremiumGold[iAttributes.itemQuantity] : iAttributes.itemGold[iAttributes.itemQuantity];
						}
						if(iAttributes.itemCrystal.Length > 0){
							tempCrystal = iAttributes.itemCrystal[iAttributes.itemQuantity];
						}

					}
				}
				else
				{
					tempGold = Constants.VERSION == Constants.VERSIONS.CN ? iAttributes.itemPremiumGold[0] : iAttributes.itemGold[0];
					tempCrystal = iAttributes.itemCrystal[0];
				}

				// A positive gold price makes the button sell for gold; otherwise it sells for
				// crystals.
				if(tempGold > 0){
					isGold = true;
				}
				else
				{
					isGold = false;
				}

				break;
			case ControllerKind.MAP:
				// isLocked is checked first and fullVersionButton second, so a map with both set
				// ends Buyable.
				mAttributes = transform.parent.parent.GetComponent<MapSelectionTemplate>().GetAttributes();
				if (mAttributes.isLocked)
				{
					state = State.Locked;
				}
				if(mAttributes.card.fullVersionButton)
				{
					state = State.Buyable;
				}
				locked		= transform.parent.FindChild("Locked");
				break;
			default:
				break;
		}

		// The callback is given by method name, so the string must keep matching
		// ChangeStateClickSound.
		buttonBuyable.scriptWithMethodToInvoke	= gameObject.GetComponent<GUIButtonState>();
		buttonBuyable.methodToInvoke			= "ChangeStateClickSound";
		buttonSelected.scriptWithMethodToInvoke	= gameObject.GetComponent<GUIButtonState>();
		buttonSelected.methodToInvoke			= "ChangeStateClickSound";
		buttonAvailable.scriptWithMethodToInvoke	= gameObject.GetComponent<GUIButtonState>();
		buttonAvailable.methodToInvoke				= "ChangeStateClickSound";

		// Draws the starting state once prices and references are set.
		UpdateButton();
	}

	/// <summary>
	/// Sets the select.
	/// Sets if the button is selected or not.
	/// </summary>
	/// <param name="isSelected">If set to <c>true</c> is selected.</param>
	public void SetSelected(bool isSelected)
	{
		// Only stores the flag; nothing is redrawn until ChangeState or UpdateButton runs.
		selected = isSelected;

	}

	/// <summary>
	/// Changes the state, playing the click sound.
	/// </summary>
	public void ChangeStateClickSound()
	{
		// The sound plays before the change, so it plays even when a purchase fails for lack of
		// funds.
		setupMatch.PlayClickSound();
		ChangeState();
	}

	/// <summary>
	/// This method changes the button state
	/// and makes the actions.
	/// </summary>
	public void ChangeState()
	{
		// Every kind and state ends in UpdateButton, so the fields changed here are what the
		// redraw shows.
		switch (controllerClass)
		{
			case ControllerKind.HERO://Hero controller
				switch (state)
				{
					case State.Available:
						// A hero moves to Selected, and SetUpMatch hears of it only while the
						// selected flag is false.
						state = State.Selected;
						if (!selected)
						{
							setupMatch.OnSelectHero(heroStats);
						}
						break;
					case State.Buyable:
					// The balance is checked against tempGold, which UpdateButton may have lowered
					// by the trial offer; on success the unlock is saved and SetBoughtHero(false)
					// skips its own redraw because UpdateButton runs at the end here.
					if(isGold)
					{
						if(Profile.instance.RestoreInt(SaveKey.GOLD) >= tempGold)
						{
							Profile.instance.Save(SaveKey.GOLD, tempGold * -1, false);
							Profile.instance.Save(heroStats.sName + SaveKey.HERO_UNLOCKED, 1, true);
							SetBoughtHero(false);
							
						}
						else
						{
							setupMatch.NotEnoughGoldPopUp();
						}
					}
					else
					{
						// The crystal price is heroStats.crystals, which UpdateButton may have
						// lowered by the trial offer.
						if(Profile.instance.RestoreInt(SaveKey.CRYSTALS) >= heroStats.crystals)
						{
							Profile.instance.Save(SaveKey.CRYSTALS, (heroStats.crystals * -1), false);

                                Profile.instance.Save(heroStats.sName + SaveKey.HERO_UNLOCKED, 1, true);
                                SetBoughtHero(false);
                        }
						else
						{
							setupMatch.NotEnoughCrystalsPopUp();
						}
					}
						// Runs whether or not the purchase went through.
						setupMatch.UpdateGold();
						break;
					case State.Selected:
						if (!selected)
						{
							state = State.Available;
						}
						break;
					default:
						break;
				}
					break;
			case ControllerKind.ITEM://Item controller
				switch (state)
				{
					// Selecting an item sends it to SetUpMatch and flips the card back to Buyable.
					case State.Available:
						setupMatch.OnSelectItem(iAttributes);
						state = State.Buyable;
						break;
					case State.Buyable:

						// A passive item at max level is not charged; this break leaves the inner
						// switch without the gold refresh, though UpdateButton still runs.
						if(iAttributes.isPassive && iAttributes.itemQuantity >= iAttributes.itemMaxLevel)
						{
							break;
						}

					if(isGold){
						if(Profile.instance.RestoreInt(SaveKey.GOLD) >= tempGold){

								if (analytics != null)
								{
									analytics.ClearData();
									analytics.AddData(SaveKey.FLURRY_ITEMS, iAttributes.sName);
									analytics.SendData(SaveKey.FLURRY_PURCHASE);
								}

								Profile.instance.Save(SaveKey.GOLD, tempGold * -1, false);
							// After paying, the next price of a passive item is read at
							// itemQuantity as it stands after OnSelectItem; a next gold price of 0
							// or less switches the button to crystals.
							setupMatch.OnSelectItem(iAttributes);
							if(iAttributes.isPassive && iAttributes.itemQuantity < iAttributes.itemMaxLevel){
								tempGold = Constants.VERSION == Constants.VERSIONS.GL ? iAttributes.itemGold[iAttributes.itemQuantity] : iAttributes.itemPremiumGold[iAttributes.itemQuantity];
								if(tempGold <= 0){
									isGold = false;
									tempCrystal = iAttributes.itemCrystal[iAttributes.itemQuantity];
								}
							}
						}
						else
						{
							setupMatch.NotEnoughGoldPopUp();
						}
					}
					else
					{
						if(Profile.instance.RestoreInt(SaveKey.CRYSTALS) >= tempCrystal){

								if (analytics != null)
								{
									analytics.ClearData();
									analytics.AddData(SaveKey.FLURRY_ITEMS, iAttributes.sName);
									analytics.SendData(SaveKey.FLURRY_PURCHASE);
								}

								Profile.instance.Save(SaveKey.CRYSTALS, tempCrystal * -1, false);
							setupMatch.OnSelectItem(iAttributes);
							if(iAttributes.isPassive && iAttributes.itemQuantity < iAttributes.itemMaxLevel){
								// The reverse case: a next crystal price of 0 or less switches the
								// button to gold.
								tempCrystal = iAttributes.itemCrystal[iAttributes.itemQuantity];
								if(tempCrystal <= 0){
									isGold = true;
									tempGold = Constants.VERSION == Constants.VERSIONS.GL ? iAttributes.itemGold[iAttributes.itemQuantity] : iAttributes.itemPremiumGold[iAttributes.itemQuantity];
								}
							}
						}
						else
						{
							setupMatch.NotEnoughCrystalsPopUp();
						}
					}
						setupMatch.UpdateGold();
						break;
					case State.Selected:
						state = State.Available;
						break;
					default:
						break;
				}
					break;
			case ControllerKind.MAP://Map controller
				switch (state)
				{
			        // Maps select like heroes: only while selected is false does SetUpMatch hear
			        // of it or does Selected fall back to Available.
			        case State.Available:
						state = State.Selected;
						if (!selected)
						{
							setupMatch.OnSelectMap(mAttributes);
						}
						break;
					case State.Selected:
						if (!selected)
						{
							state = State.Available;
						}
						break;
			        case State.Buyable:
						Debug.Log(1);
						IAPManager.instance.BuyConsumableProduct(string.Empty);
						break;
					// A locked map opens only once its attributes no longer say it is locked.
					case State.Locked:
						if(!mAttributes.isLocked)
						{
							state = State.Available;
						}
						break;
				}
				// Maps refresh the gold display after every click, whatever the state.
				setupMatch.UpdateGold();
				break;
			default:
				break;
		}
		UpdateButton();
    }

    private void ShowNotification()
	{
	}
	
	/// <summary>
	/// Updates the button.
	/// Changes the state based on the card and makes the necessary changes.
	/// </summary>
	public void UpdateButton()
	{
		// Every face is pushed back to z -3000 first, then the one for the current state is
		// brought to z -2, so only that face sits in front.
		transformBuyable.localPosition		= new Vector3(transformBuyable.localPosition.x, transformBuyable.localPosition.y, -3000f);
		transformAvailable.localPosition	= new Vector3(transformAvailable.localPosition.x, transformAvailable.localPosition.y, -3000f);
		transformSelected.localPosition		= new Vector3(transformSelected.localPosition.x, transformSelected.localPosition.y, -3000f);
		transformLocked.localPosition		= new Vector3(transformLocked.localPosition.x, transformLocked.localPosition.y, -3000f);

		switch (state)
		{
			case State.Available:
			if (controllerClass == ControllerKind.HERO)
				{
					// The stored trial value counts uses left; the label shows uses spent out of
					// 3.
					if(Profile.instance.RestoreInt(heroStats.sName + "_trial") > 0){
						if(text != null)
							text.Text = string.Empty;

						int trial = Profile.instance.RestoreInt(heroStats.sName + "_trial");

						// Turns uses left into uses spent: 3 left shows 0, 2 shows 1 and 1 shows
						// 2; any other value passes through unchanged.
						if(trial == 3)
							trial = 0;
						else if(trial == 2)
							trial = 1;
						else if(trial == 1)
							trial = 2;

						// Zero needs its own text because the custom "#" format prints nothing for
						// 0, which would give " (/3)"; for 2 the format gives " (2/3)".
						if(trial == 0)
							centerText.Text = Strings.TRIAL_TRY + " (0/3)";
						else
							centerText.Text = Strings.TRIAL_TRY + trial.ToString(" (#/3)");
	}
					else
					{
						if(text != null)
							text.Text = string.Empty;

						centerText.Text = Strings.MENU_SELECT_CHARACTER;
					}
				}
				else if (controllerClass == ControllerKind.ITEM)
				{
					if(text != null)
						text.Text = string.Empty;
					if(iAttributes.isPassive)
					{
						// Descriptions are indexed by level minus one, so a passive item needs
						// itemQuantity of at least 1 here.
						iAttributes.itemCard.itemDescription.Text = Strings.ITEM_DESCRIPTION[iAttributes.ItemAutoID].ItemDescription[iAttributes.itemQuantity - 1];
					}
					centerText.Text = Strings.MENU_SELECT_ITEM;

					// An available item shows no price, so both icons go to z -3000 and the price
					// text is cleared.
					gold.localPosition		= new Vector3(	gold.localPosition.x,
															gold.localPosition.y,
															-3000f);
					crystals.localPosition	= new Vector3(	crystals.localPosition.x,
															crystals.localPosition.y,
															-3000f);
					price.Text				= string.Empty;

				}
				else if (controllerClass == ControllerKind.MAP)
				{
					centerText.Text = Strings.MENU_SELECT_MAP;
				}
				transformAvailable.localPosition	= new Vector3(transformAvailable.localPosition.x, transformAvailable.localPosition.y, -2f);
				break;
            case State.Buyable:
			// Maps show only the unlock text; gold and crystal cards bring their own icon to z -4
			// and push the other back.
			if (controllerClass == ControllerKind.MAP)//Map
			{
				centerText.Text = Strings.MENU_UNLOCK;
			}
			else if(isGold)//Gold
			{
				crystals.localPosition		= new Vector3(crystals.localPosition.x, crystals.localPosition.y, -3000f);
				gold.localPosition			= new Vector3(gold.localPosition.x, gold.localPosition.y, -4f);
				price.Text					= tempGold.ToString();

				switch (controllerClass)
				{
					case ControllerKind.MAP:
						text.Text = Strings.MENU_UNLOCK;
						centerText.Text = string.Empty;
						break;
					case ControllerKind.HERO:
						// The trial offer takes 30 percent off, rounded down: 1000 gold gives a
						// 300 discount and a price of 700. The lowered value stays in tempGold,
						// which ChangeState charges.
						if(Profile.instance.RestoreInt(heroStats.sName + "_trialOffer") == 1)
						{
							int trialDiscount = Mathf.FloorToInt(tempGold * 0.3f);
							tempGold = tempGold - trialDiscount;
							price.Text = tempGold.ToString();
						}

						text.Text = Strings.MENU_UNLOCK;
						centerText.Text = string.Empty;
						break;
					case ControllerKind.ITEM:
						price.Text		= tempGold.ToString();
						centerText.Text = string.Empty;
						// An owned passive item shows its level and upgrade text; at max level the
						// price and icons are hidden and the card reads as selected.
						if(iAttributes.isPassive && iAttributes.itemQuantity > 0)
						{
							if(iAttributes.itemQuantity < iAttributes.itemMaxLevel)
							{
								iAttributes.itemCard.levelText.Text = 
									Strings.MENU_LEVEL + iAttributes.itemQuantity.ToString() +
										" / " + iAttributes.itemMaxLevel;
								iAttributes.itemCard.itemDescription.Text = 
									Strings.ITEM_DESCRIPTION[iAttributes.ItemAutoID].ItemUpgradeDescription[iAttributes.itemQuantity - 1];

								text.Text = Strings.MENU_UPGRADE;
                                   }
							else
							{
									iAttributes.itemCard.levelText.Text = 
										Strings.MENU_LEVEL + iAttributes.itemQuantity.ToString() +
											" / " + iAttributes.itemMaxLevel;
									iAttributes.itemCard.itemDescription.Text = 
										Strings.ITEM_DESCRIPTION[iAttributes.ItemAutoID].ItemUpgradeDescription[iAttributes.itemQuantity - 1];
									price.Text = string.Empty;
									text.Text = string.Empty;

								centerText.Text = Strings.MENU_SELECTED;

								gold.localPosition = new Vector3(gold.localPosition.x, 
																 gold.localPosition.y, 
																 -3000f);
								crystals.localPosition = new Vector3(crystals.localPosition.x, 
																	 crystals.localPosition.y, 
																	 -3000f);
							}
								
						}
						else{
							text.Text = Strings.MENU_BUY;
						}
						break;
					default:
						break;
				}
			}
			else//Crystal
			{
				gold.localPosition		= new Vector3(gold.localPosition.x, gold.localPosition.y, -3000f);
				crystals.localPosition	= new Vector3(crystals.localPosition.x, crystals.localPosition.y, -4f);

				switch (controllerClass)
				{
					case ControllerKind.MAP:
						text.Text		= Strings.MENU_UNLOCK;
						centerText.Text = string.Empty;
						break;
					case ControllerKind.HERO:
					text.Text = Strings.MENU_UNLOCK;
						centerText.Text = string.Empty;
					if(Profile.instance.RestoreInt(heroStats.sName + "_trialOffer") == 1)
					{
						// The discount starts from the crystals of the HeroInformation entry with
						// the same name, found in the scene: 100 crystals become 100 - 30 = 70.
						int crystals = System.Array.Find(((HeroInformation)FindObjectOfType(typeof(HeroInformation))).heroStatsArray, s => s.sName == heroStats.sName).crystals;
						heroStats.crystals = crystals - Mathf.FloorToInt(crystals * 0.3f);
					}
						price.Text = heroStats.crystals.ToString();
						break;
					case ControllerKind.ITEM:
						price.Text		= tempCrystal.ToString();
						centerText.Text = string.Empty;
						if(iAttributes.isPassive && iAttributes.itemQuantity > 0)
						{
							if(iAttributes.itemQuantity < iAttributes.itemMaxLevel)
							{
								iAttributes.itemCard.levelText.Text = 
									Strings.MENU_LEVEL + iAttributes.itemQuantity.ToString() +
										" / " + iAttributes.itemMaxLevel;
								iAttributes.itemCard.itemDescription.Text = 
									Strings.ITEM_DESCRIPTION[iAttributes.ItemAutoID].ItemUpgradeDescription[iAttributes.itemQuantity - 1];

								text.Text = Strings.MENU_UPGRADE;
							}
							else
							{
								iAttributes.itemCard.levelText.Text = 
									Strings.MENU_LEVEL + iAttributes.itemQuantity.ToString() +
										" / " + iAttributes.itemMaxLevel;
								iAttributes.itemCard.itemDescription.Text = 
									Strings.ITEM_DESCRIPTION[iAttributes.ItemAutoID].ItemUpgradeDescription[iAttributes.itemQuantity - 1];
								price.Text = string.Empty;
								text.Text = string.Empty;

								centerText.Text = Strings.MENU_SELECTED;

								gold.localPosition = new Vector3(gold.localPosition.x, 
																 gold.localPosition.y, 
																 -3000f);
								crystals.localPosition = new Vector3(crystals.localPosition.x, 
																	 crystals.localPosition.y, 
																	 -3000f);
							}
								
						}
						else{
							text.Text = Strings.MENU_BUY;
						}
						break;
					default:
						break;
				}
			}
			// A selected item shows its Selected face instead of the Buyable one; a selected hero
			// or map shows no face in this state.
			if (!selected)
			{
				transformBuyable.localPosition = new Vector3(transformBuyable.localPosition.x, 
						                                     transformBuyable.localPosition.y, 
						                                     -2f);
            }
				else if(controllerClass == ControllerKind.ITEM)
            {
					transformSelected.localPosition = new Vector3(transformSelected.localPosition.x, 
						                                          transformSelected.localPosition.y, 
						                                          -2f);
            }
            break;
			case State.Selected:
				// Without a center label, the state text goes on the main text label.
				if (centerText == null)
				{
					if(text != null)
						text.Text = Strings.MENU_SELECTED;
				}
				else
				{
					if(text != null)
						text.Text = string.Empty;
					centerText.Text = Strings.MENU_SELECTED;
				}
				transformSelected.localPosition = new Vector3(transformSelected.localPosition.x, 
					                                          transformSelected.localPosition.y, 
					                                          -2f);
				break;
			case State.Locked:
				if (centerText == null)
				{
					if(text != null)
						text.Text = Strings.MENU_LOCKED;
				}
				else
				{
					if(text != null)
						text.Text = string.Empty;
					centerText.Text = Strings.MENU_LOCKED;
					// Locked heroes read as coming soon, which matches the comingSoon check in
					// Start.
					if(controllerClass == ControllerKind.HERO){
						centerText.Text = Strings.MENU_COMING_SOON;
					}
				}
				transformLocked.localPosition = new Vector3(transformLocked.localPosition.x, 
					                                        transformLocked.localPosition.y, 
					                                        -2f);
				break;
			default:
				break;
		}

		// Item cards refresh their count from SetUpMatch on every redraw; prepending string.Empty
		// turns the number into text.
		if(controllerClass == ControllerKind.ITEM)
		{
			if(iAttributes != null)
			{
				quantity.Text = string.Empty + setupMatch.GetComponent<SetUpMatch>().GetItemsQuantity(iAttributes.sName);
			}
			else if(selected)
			{
				state = State.Available;
			}
		}
	}

	/// <summary>
	/// Changes the state.
	/// </summary>
	/// <param name="newState">New state.</param>
	public void ChangeState(State newState)
	{
		// Sets the state and then runs the normal click transition from it, so
		// ChangeState(State.Available) on a hero card ends Selected and notifies SetUpMatch while
		// selected is false.
		state = newState;
		ChangeState();
	}

	/// <summary>
	/// Saves the bought hero.
	/// </summary>
	public void SaveBoughtHero()
	{
		// Saves the unlock and checks achievements without touching the UI, state or analytics,
		// which SetBoughtHero handles.
		Profile.instance.Save(heroStats.sName + SaveKey.HERO_UNLOCKED, 1, true);
		CheckAchievement();
	}

	/// <summary>
	/// Checks the achievement.
	/// Checks the hero achievement for GameCenter.
	/// </summary>
	private void CheckAchievement()
	{
		// Only these five hero names report an achievement; any other name, or a null heroStats,
		// does nothing.
		if (heroStats == null)
			return;

		switch (heroStats.sName)
		{
			case "Sunbird":
				GameCenter.instance.CheckAchievement(new GameCenterAchievementData("lh_unlock_sunbird", SaveKey.ACHIEVEMENT_UNLOCK_SUNBIRD, 1, 1, Strings.ACHIEVEMENT_UNLOCK_SUNBIRD, false));
				break;
			case "Red Storm":
				GameCenter.instance.CheckAchievement(new GameCenterAchievementData("lh_unlock_redstorm", SaveKey.ACHIEVEMENT_UNLOCK_REDSTORM, 1, 1, Strings.ACHIEVEMENT_UNLOCK_REDSTORM, false));
				break;
			case "Pill Bug":
				GameCenter.instance.CheckAchievement(new GameCenterAchievementData("lh_unlock_pillbug", SaveKey.ACHIEVEMENT_UNLOCK_PILLBUG, 1, 1, Strings.ACHIEVEMENT_UNLOCK_PILLBUG, false));
				break;
			case "Ghost Emperor":
				GameCenter.instance.CheckAchievement(new GameCenterAchievementData("lh_unlock_ghostemperor", SaveKey.ACHIEVEMENT_UNLOCK_GHOSTEMPEROR, 1, 1, Strings.ACHIEVEMENT_UNLOCK_GHOSTEMPEROR, false));
				break;
			case "Shade Countess":
				GameCenter.instance.CheckAchievement(new GameCenterAchievementData("lh_unlock_shadecountess", SaveKey.ACHIEVEMENT_UNLOCK_SHADECOUNTESS, 1, 1, Strings.ACHIEVEMENT_UNLOCK_SHADECOUNTESS, false));
				break;
		}
	}

	/// <summary>
	/// Changes the state of the bought hero and makes the necessary save and ui actions.
	/// </summary>
	/// <param name="forceUpdate">If set to <c>true</c> force update.</param>
	public void SetBoughtHero(bool forceUpdate)
	{
		if(analytics != null)
		{
			analytics.ClearData();
			analytics.AddData(SaveKey.FLURRY_HERO_UNLOCK, heroStats.sName);
			analytics.SendData(SaveKey.FLURRY_PURCHASE);
		}


		// The hero becomes playable and Available, and the card's level label, featured marker,
		// locked overlay, icons and price are set directly here.
		state = State.Available;
		heroStats.playable = true;
		heroTemplate.heroLevel.Text			= Strings.HUD_LV + heroStats.levelCurrent;

		heroTemplate.featured.localPosition	= new Vector3(heroTemplate.featured.localPosition.x, 
															heroTemplate.featured.localPosition.y, 
															-3000f);
		locked.localPosition				= new Vector3(locked.localPosition.x, 
														  locked.localPosition.y, 
														  -3000f);
		gold.localPosition					= new Vector3(gold.localPosition.x, 
														  gold.localPosition.y, 
														  -3000f);
		crystals.localPosition				= new Vector3(crystals.localPosition.x, 
														  crystals.localPosition.y, 
														  -3000f);
		price.Text							= string.Empty;

		// Outside the CN version, the level-up button comes forward at z -2 with its crystal cost.
		if(Constants.VERSION != Constants.VERSIONS.CN)
		{
			levelUpHeroButton.localPosition		= new Vector3(levelUpHeroButton.localPosition.x, 
															  levelUpHeroButton.localPosition.y, 
															  -2f);
			levelUpPrice.Text					= heroStats.crystalLevelUp.ToString();
			levelUpText.Text					= Strings.MENU_LEVELUP;
		}

		if(heroStats.sName == "Pill Bug")
		{
			// Sent by message to an object found by name, so a HeroScrollList object must exist in
			// the scene.
			GameObject.Find("HeroScrollList").SendMessage("RemovePillbugCard");
		}

		CheckAchievement();

		// Callers that redraw afterwards, as ChangeState does, pass false.
		if (forceUpdate)
		{
			UpdateButton();
		}
	}

}

/*
 * Builds the hero selection scroll list and reacts to hero unlock purchases. Awake filters
 * heroStatsArray by game version, picks the next locked hero to feature and saves that choice. It
 * then fills the list: an optional unlock-all card first, one card per listed hero, a closing
 * item, and an optional Pill Bug card at index 1. The purchase handlers' names match the messages
 * IAPManager sends to the Menu object. Each handler saves a flag first, so a repeated message
 * grants nothing; it then makes cards playable, adds crystals and removes the offer cards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroInformation : MonoBehaviour {
	
	public GameObject heroTemplate;
	public GameObject lastItem;
	private UIScrollList scrollList;
	public List<HeroStats> heroStatsList;
	public HeroStats[] heroStatsArray;
	
	public bool enableUnlockAllHeroes;
	public GameObject unlockAllHeroesTemplate;
	public GameObject pillbugUnlockCard;
	
	private UnlockHeroesTemplate unlockTemplate;
	
	private HeroSelectionTemplate pillbugTemplate;
	private IUIListObject pillbugUIListObject;
	
	void Awake () {	
			
		heroStatsList = new List<HeroStats>();
		scrollList = GetComponent<UIScrollList>();

		
		// Cards for heroes on a trial offer are inserted at this index. It is 0, or 1 when the
		// unlock-all card occupies slot 0.
		int trialSelection = 0;
		bool isAllHeroesUnlocked = false;

		/* the first element of the titer menu will be the SelectCharacterButton */
		/* if the user doesnt have all heroes unlocked */
		if(Constants.VERSION != Constants.VERSIONS.DEMO){
			if(enableUnlockAllHeroes) {
				if(Profile.instance.RestoreInt(SaveKey.UNLOCKED_IAP_ALL_HEROES) == 0) {
					IUIListObject obj = scrollList.CreateItem(unlockAllHeroesTemplate);
					unlockTemplate = obj.gameObject.GetComponent<UnlockHeroesTemplate>();
					trialSelection = 1;
				} else {
					isAllHeroesUnlocked = true;
				}
			}
		}
		/* build a list with all available heroes */
		int autoID = 0;
		// AutoID numbers every array entry in order, including heroes that the version filter
		// drops.
		foreach(HeroStats tStats in heroStatsArray) {
			tStats.AutoID = autoID++;
			if( (Constants.VERSION == Constants.VERSIONS.FULL && (tStats.playable || tStats.crystals > 0 || tStats.gold > 0) ) ||
			  (Constants.VERSION == Constants.VERSIONS.DEMO && (tStats.playable || tStats.premiumGold > 0) )) {
				
				heroStatsList.Add( tStats );
				// Any hero with a non-zero crystal cost is repriced to 250 crystals.
				if(tStats.crystals != 0) {
					tStats.crystals = 250;
				}
				
				// Once all heroes have been bought, every listed hero becomes playable.
				if(enableUnlockAllHeroes && isAllHeroesUnlocked) {
					tStats.playable = true;
				}				
			}
		}					
		
	
		// The featured index moves back one step per Awake. A stored 0 wraps to the last index,
		// and any other value is decremented. With 5 heroes, a stored 3 becomes 2 and a stored 0
		// becomes 4.
		if(Profile.instance.RestoreInt(SaveKey.LAST_FEATURED_HERO) == 0) {
			Profile.instance.Save(SaveKey.LAST_FEATURED_HERO , heroStatsList.Count - 1);
		} else {
			Profile.instance.Save(SaveKey.LAST_FEATURED_HERO , Profile.instance.RestoreInt(SaveKey.LAST_FEATURED_HERO) - 1);
		}
		
		int selectedIndex = Profile.instance.RestoreInt(SaveKey.LAST_FEATURED_HERO);
		bool bFoundHero = false;
		
		// Searches from the stored index down to 0 for a hero that is not playable, not coming
		// soon and not saved as unlocked. The first match is saved as the featured hero.
		for(int i = selectedIndex; i >= 0; --i) {						
			if(heroStatsList[i].playable == false
				&& heroStatsList[i].comingSoon == false
				&& (Profile.instance.RestoreInt(heroStatsList[i].sName + SaveKey.HERO_UNLOCKED) == 0)) {
				bFoundHero = true;
				Profile.instance.Save(SaveKey.LAST_FEATURED_HERO, i);
				break;
			}
		}
		
		if(!bFoundHero) {
			// If nothing is found below, the search wraps to the end of the list and stops just
			// above the starting index. With no match at all, the decremented value stays stored.
			for(int i = heroStatsList.Count - 1; i > selectedIndex; --i) {
				if(heroStatsList[i].playable == false
					&& heroStatsList[i].comingSoon == false
					&& (Profile.instance.RestoreInt(heroStatsList[i].sName + SaveKey.HERO_UNLOCKED) == 0)) {
					bFoundHero = true;
					Profile.instance.Save(SaveKey.LAST_FEATURED_HERO, i);
					break;
				}
			}
		}
		
		bool grab = false;
		foreach(HeroStats tStats in heroStatsList) {
			// index is the hero's position in the filtered list, not its AutoID.
			int index = heroStatsList.IndexOf( tStats );
			if( (Constants.VERSION == Constants.VERSIONS.FULL && (tStats.crystals != 0 || tStats.gold != 0 || tStats.playable || tStats.comingSoon) ) ||
			  (Constants.VERSION == Constants.VERSIONS.DEMO && (tStats.premiumGold != 0 || tStats.playable || tStats.comingSoon))) {
				
				IUIListObject obj;
				// A hero saved with a trial offer goes to the front of the hero cards instead of
				// being appended.
				if(Profile.instance.RestoreInt(tStats.sName + "_trialOffer") == 1) {
					obj = scrollList.CreateItem(heroTemplate, trialSelection);
				} else {
					obj = scrollList.CreateItem(heroTemplate);
				}
				
				// The Pill Bug card is kept so that PillbugUnlocked can make it playable later.
				if(tStats.sName == "Pill Bug") {
					pillbugTemplate = obj.gameObject.GetComponent<HeroSelectionTemplate>();
				}
				
                obj.gameObject.GetComponent<HeroSelectionTemplate>().SetTemplate(tStats, index, grab); 
				grab = false;
			}
		}
		// The closing item is appended here. AllHeroesUnlocked's loop stops one item short of
		// Count, so it skips the last item.
		scrollList.CreateItem(lastItem);
		
		/* cria card de desbloqueio do Pill Bug */
		if(Constants.VERSION != Constants.VERSIONS.DEMO) {
			if((Profile.instance.RestoreInt("Pill Bug" + SaveKey.HERO_UNLOCKED) != 1)) {
				// The Pill Bug offer goes to slot 1, which shifts the cards after it down by one.
				pillbugUIListObject = scrollList.CreateItem(pillbugUnlockCard, 1);
			}
		}
		
		
		heroStatsList.Clear();
		 
	}
	
	/// <summary>
	/// Refreshes the unlock-all card's price, and does nothing when that card was never created.
	/// </summary>
	void UpdatePriceAllHeroes () {
		if(unlockTemplate != null) {
			unlockTemplate.UpdatePrice();
		}
	}
	
	void UpdatePillbugPrice () {
		if(pillbugUIListObject != null) {
			pillbugUIListObject.gameObject.GetComponent<UnlockHeroesTemplate>().UpdatePrice();
		}
	}
	
	/// <summary>
	/// Shows a waiting pop-up and starts the Pill Bug purchase. The result arrives later through
	/// IAPManager.Purchased.
	/// </summary>
	void Unlockbillbug () {
		PopUpManager.instance.SendMessage("WaitingPopUpIAP", Strings.IAP_WAITING);
		IAPManager.instance.BuyNonConsumableProduct("lh_unlock_pillbug");
	}

	/// <summary>
	/// UNLOCKED_IAP_SINGLE_HERO is saved before anything is granted. A second delivery, such as a
	/// restore, then returns early without adding another 100 crystals.
	/// </summary>
	void PillbugUnlocked () {
		
		if(Profile.instance.RestoreInt(SaveKey.UNLOCKED_IAP_SINGLE_HERO) == 1)
			return;
		
		Profile.instance.Save(SaveKey.UNLOCKED_IAP_SINGLE_HERO, 1);
		
		Profile.instance.AddCrystals(100);

		// Needs the Pill Bug card that Awake found. A Pill Bug that is already playable is left
		// unchanged.
		if(!pillbugTemplate.GetStats().playable) {
			pillbugTemplate.buttonState.ChangeState(GUIButtonState.State.Selected);
			pillbugTemplate.buttonState.SaveBoughtHero();
			pillbugTemplate.SetPlayable();
		}

		RemovePillbugCard();
		
	}
	
	void RemovePillbugCard () {
		if(pillbugUIListObject != null) {
			scrollList.RemoveItem(pillbugUIListObject, true);
		}
	}
	
	void UnlockAllHeroes () {
		PopUpManager.instance.SendMessage("WaitingPopUpIAP", Strings.IAP_WAITING);
		IAPManager.instance.BuyNonConsumableProduct("lh_unlock_heroes");
	}
	
	void ShowNotification () {
	}	
	
	
	void AllHeroesUnlocked () {
		//Check if already unlocked;
		if(Profile.instance.RestoreInt(SaveKey.UNLOCKED_IAP_ALL_HEROES) == 1)
			return;
		
		Profile.instance.Save(SaveKey.UNLOCKED_IAP_ALL_HEROES, 1);
		
		// Walks every item except the last, and touches only hero cards. A trial hero has its
		// trial value set to -1 before it is made playable.
		for(int i = 0; i < scrollList.Count - 1; i++)
		{
			GameObject current = scrollList.GetItem(i).gameObject;
			if(current.GetComponent<HeroSelectionTemplate>() != null) {
				HeroSelectionTemplate template = current.GetComponent<HeroSelectionTemplate>();
				
				if(Profile.instance.RestoreInt(template.GetStats().sName + "_trial") > 0) {
					Profile.instance.Save(template.GetStats().sName + "_trial", -1);
					template.buttonState.ChangeState(GUIButtonState.State.Selected);
					template.buttonState.SaveBoughtHero();
					template.SetPlayable();
				}
				
				if(!template.GetStats().playable) {
					template.buttonState.ChangeState(GUIButtonState.State.Selected);
					template.buttonState.SaveBoughtHero();
					template.SetPlayable();	
				}
			}
		}
		RemovePillbugCard();
		// Removes item 0, which is where Awake put the unlock-all card while this purchase was not
		// yet saved.
		scrollList.RemoveItem (scrollList.GetItem (0), true);
		Profile.instance.AddCrystals(300);	
	}	
}

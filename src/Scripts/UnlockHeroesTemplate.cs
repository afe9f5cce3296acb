/*
 * Shows an unlock offer card, either for all heroes or for Pill Bug alone as singleHero selects,
 * along with its title and price.
 */
using UnityEngine;

public class UnlockHeroesTemplate : MonoBehaviour {
	
	public SpriteText title;
	public SpriteText text;
	public SpriteText centerText;
	public SpriteText price;
	
	public bool singleHero;
	
	// Use this for initialization
	void Start () {
		
		if(!singleHero) {
			title.Text = Strings.MENU_UNLOCK_ALL_HEROES;
		} else {
			title.Text = Strings.MENU_UNLOCK_HERO_PILLBUG;
		}
		
		UpdatePrice ();
	}
	
	public void UpdatePrice () {
		
		// The Buy label is only a fallback. A price found in Constants.iapList for the matching
		// product replaces it, and a missing one leaves the current text.
		if(string.IsNullOrEmpty(centerText.text)) {
			centerText.Text = Strings.MENU_BUY;
		}
		
		if(!singleHero) {
			if(Constants.iapList.ContainsKey("lh_unlock_heroes"))
			centerText.Text = Constants.iapList["lh_unlock_heroes"].price;
		} else {
			if(Constants.iapList.ContainsKey("lh_unlock_pillbug"))
			centerText.Text = Constants.iapList["lh_unlock_pillbug"].price;
		}
	}
}

/*
 * Shows a hero's details popup: name, description, level, five stats with bars, four skills, a
 * skin browser and buy buttons for the hero and its skins. BringIn fills everything from one
 * HeroStats, loads its own copy of the hero's skin material and moves the popup to z -160. Dismiss
 * destroys that copy and moves the popup back to z -2000. Purchases compare the price with the
 * balance read from Profile, save the unlock and the spent currency, then re-read the balance for
 * the gold or crystal label. SwitchSkin sets curIndexSkin and tmpSkinAtt, and BuySkin acts on
 * them, so BringIn must run before any skin purchase.
 */
using UnityEngine;

public class HeroStatsPopUp : MonoBehaviour 
{	
	private HeroStats myHeroStats;
	/// <summary>
	/// Second HeroStats given to BringIn. After a hero purchase its card's button state is marked
	/// bought, but every price and stat comes from myHeroStats.
	/// </summary>
	private HeroStats mySingleHeroStats;
	
	
	public SpriteText heroNameText;
	public SpriteText heroDescriptionText;
	public SimpleSprite heroImage;
	
	public SpriteText currLevelText;
	
	public SpriteText armorText;
	public UIProgressBar armorBar;
	
	public SpriteText damageText;
	public UIProgressBar damageBar;
	
	public SpriteText healhText;
	public UIProgressBar healthBar;
	
	public SpriteText speedText;
	public UIProgressBar speedBar;
	
	public SpriteText rangeText;
	public UIProgressBar rangeBar;
	
	public SpriteText[] skillName;
	public SpriteText[] skillDescription;
	public SimpleSprite[] skillIcon;
	
	public SpriteText buyBtnText;
	public SpriteText priceBtnText;
	public Transform buyBtn;
	public Transform goldIcon;
	public Transform crystalIcon;
	public SpriteText watchVideoBtnText;
	
	private Transform myTransform;
	
	private Material heroSkinsMaterial;

	/// <summary>
	/// Index into myHeroStats.skinAttList for the skin on show; each BringIn resets it to 0 and the
	/// arrow methods wrap it.
	/// </summary>
	private int curIndexSkin = 0;
	
	//SkinMode
	public SpriteText skinPrice;
	public SpriteText skinBuyText;
	public Transform skinBuyBtn;
	public SpriteText goldText;
	public SpriteText crystalText;
	private SkinTemplate tmpSkinAtt;
	
	void Start () 
	{
		skinBuyText.Text = Strings.MENU_BUY;
		buyBtnText.Text = Strings.MENU_BUY;
		watchVideoBtnText.Text = Strings.MULTIPLAYER_WATCH_VIDEO;
		// BringIn and Dismiss use this cached transform, so Start must have run before the popup
		// is first brought in.
		myTransform = transform;
	}
	
	public void BringIn(HeroStats heroStats, HeroStats singlePlayer)
	{		
		crystalText.Text = Profile.instance.RestoreInt(SaveKey.CRYSTALS).ToString();
		goldText.Text = Profile.instance.RestoreInt(SaveKey.GOLD).ToString();
		
		myHeroStats = heroStats;
		mySingleHeroStats = singlePlayer;
		curIndexSkin = 0;
		
		// Each call instantiates a fresh copy of the loaded material, and only Dismiss destroys
		// it. The path is HeroesSkin/, then the hero's sName, then /SkinsMaterial.
		heroSkinsMaterial = Instantiate(Resources.Load("HeroesSkin/"+myHeroStats.sName+"/SkinsMaterial", typeof(Material))) as Material;
		heroImage.renderer.material = heroSkinsMaterial;
		
		// Shows skin 0. If that skin is free or owned, SwitchSkin also saves 0 as this hero's
		// chosen skin.
		SwitchSkin(curIndexSkin);
		
		heroNameText.Text = myHeroStats.displayName;
		heroDescriptionText.Text = myHeroStats.heroStrings.Description;
		
		currLevelText.Text = Strings.MENU_LEVEL + myHeroStats.levelCurrent;
				
		armorText.Text = myHeroStats.armor.ToString();			
		damageText.Text = myHeroStats.damage.ToString();		
		healhText.Text = myHeroStats.hpMax.ToString();			
		speedText.Text = myHeroStats.movement.ToString();				
		// Range is shown as attackRange times three, truncated to an int: an attackRange of 2.5
		// shows 7.
		rangeText.Text = ((int)(myHeroStats.attackRange*3)).ToString();								

		// Exactly four skills are filled, so skillName, skillDescription, skillIcon,
		// SkillsDescriptions and UV_SKILL_ICONS each need at least four entries.
		skillName[0].Text = myHeroStats.heroStrings.SkillsDescriptions[0].SkillName;
		skillDescription[0].Text = myHeroStats.heroStrings.SkillsDescriptions[0].SkillDescription;
		skillIcon[0].SetMaterial(myHeroStats.heroIconsMaterial);
		skillIcon[0].SetPixelDimensions(new Vector2(Constants.UV_SKILL_ICONS[0].width, Constants.UV_SKILL_ICONS[0].height));
		skillIcon[0].SetLowerLeftPixel(new Vector2(Constants.UV_SKILL_ICONS[0].x, Constants.UV_SKILL_ICONS[0].y));
		
		skillName[1].Text = myHeroStats.heroStrings.SkillsDescriptions[1].SkillName;
		skillDescription[1].Text = myHeroStats.heroStrings.SkillsDescriptions[1].SkillDescription;
		skillIcon[1].SetMaterial(myHeroStats.heroIconsMaterial);
		skillIcon[1].SetPixelDimensions(new Vector2(Constants.UV_SKILL_ICONS[1].width, Constants.UV_SKILL_ICONS[1].height));
		skillIcon[1].SetLowerLeftPixel(new Vector2(Constants.UV_SKILL_ICONS[1].x, Constants.UV_SKILL_ICONS[1].y));
		
		skillName[2].Text = myHeroStats.heroStrings.SkillsDescriptions[2].SkillName;
		skillDescription[2].Text = myHeroStats.heroStrings.SkillsDescriptions[2].SkillDescription;
		skillIcon[2].SetMaterial(myHeroStats.heroIconsMaterial);
		skillIcon[2].SetPixelDimensions(new Vector2(Constants.UV_SKILL_ICONS[2].width, Constants.UV_SKILL_ICONS[2].height));
		skillIcon[2].SetLowerLeftPixel(new Vector2(Constants.UV_SKILL_ICONS[2].x, Constants.UV_SKILL_ICONS[2].y));
		
		skillName[3].Text = myHeroStats.heroStrings.SkillsDescriptions[3].SkillName;
		skillDescription[3].Text = myHeroStats.heroStrings.SkillsDescriptions[3].SkillDescription;
		skillIcon[3].SetMaterial(myHeroStats.heroIconsMaterial);
		skillIcon[3].SetPixelDimensions(new Vector2(Constants.UV_SKILL_ICONS[3].width, Constants.UV_SKILL_ICONS[3].height));
		skillIcon[3].SetLowerLeftPixel(new Vector2(Constants.UV_SKILL_ICONS[3].x, Constants.UV_SKILL_ICONS[3].y));
		
		// Each bar maps its stat onto a fixed span: armor 2 gives 0.5, damage 14 gives 1, hpMax 95
		// gives 0.5, movement 130 gives 1, and a shown range of 6 gives (6 - 2.5) / 7.5, about
		// 0.47.
		armorBar.Value = myHeroStats.armor/4f;
		damageBar.Value = (myHeroStats.damage - 7)/7f;
		healthBar.Value = (myHeroStats.hpMax - 70)/50f;
		speedBar.Value = (myHeroStats.movement - 75)/55f;
		rangeBar.Value = ((int)(myHeroStats.attackRange*3) - 2.5f)/7.5f;
		
		
		
		// A playable or already unlocked hero has its buy button pushed to z -2000, the depth
		// Dismiss uses for the whole popup. Otherwise the button comes forward to z -1.
		if(heroStats.playable || Profile.instance.RestoreInt(heroStats.sName+SaveKey.HERO_UNLOCKED) == 1)
		{
			buyBtn.localPosition = new Vector3(buyBtn.localPosition.x, buyBtn.localPosition.y, -2000);
		}
		else
		{
			// A crystal price above zero takes priority. The gold price is shown only when
			// crystals is zero or less, and the other currency's icon is pushed back.
			if(heroStats.crystals > 0)
			{
				buyBtn.localPosition = new Vector3(buyBtn.localPosition.x, buyBtn.localPosition.y, -1);
				priceBtnText.Text = heroStats.crystals.ToString();
				goldIcon.localPosition = new Vector3(goldIcon.localPosition.x, goldIcon.localPosition.y, -2000);
				crystalIcon.localPosition = new Vector3(crystalIcon.localPosition.x, crystalIcon.localPosition.y, -1);
			}
			else
			{
				buyBtn.localPosition = new Vector3(buyBtn.localPosition.x, buyBtn.localPosition.y, -1);
				priceBtnText.Text = heroStats.gold.ToString();
				goldIcon.localPosition = new Vector3(goldIcon.localPosition.x, goldIcon.localPosition.y, -1);
				crystalIcon.localPosition = new Vector3(crystalIcon.localPosition.x, crystalIcon.localPosition.y, -2000);
			}
		}
		
		myTransform.position = new Vector3(0, 0, -160);
	}
	
	/// <summary>
	/// Picks the currency the same way BringIn does: crystals when the crystal price is above zero,
	/// gold otherwise. On success it clears the price, pushes the button back, saves the unlock
	/// flag before taking the currency, marks the single-player card bought and re-reads the
	/// balance. If the balance is too low it shows the not-enough message.
	/// </summary>
	public void BuyHero()
	{
		if(myHeroStats.crystals > 0)
		{
			if(Profile.instance.RestoreInt(SaveKey.CRYSTALS) >= myHeroStats.crystals)
			{
				priceBtnText.Text = string.Empty;
				buyBtn.localPosition = new Vector3(buyBtn.localPosition.x, buyBtn.localPosition.y, -2000);
				Profile.instance.Save(myHeroStats.sName+SaveKey.HERO_UNLOCKED, 1, true);
				Profile.instance.Save(SaveKey.CRYSTALS, -myHeroStats.crystals, false);
				
				mySingleHeroStats.card.buttonState.SetBoughtHero(true);
				
				crystalText.Text = Profile.instance.RestoreInt(SaveKey.CRYSTALS).ToString();
			}
			else
			{
				PopUpManager.instance.ShowMessage(Strings.CRYSTALS_NOTENOUGH);
			}
		}
		else
		{
			if(Profile.instance.RestoreInt(SaveKey.GOLD) >= myHeroStats.gold)
			{
				priceBtnText.Text = string.Empty;
				buyBtn.localPosition = new Vector3(buyBtn.localPosition.x, buyBtn.localPosition.y, -2000);
				Profile.instance.Save(myHeroStats.sName+SaveKey.HERO_UNLOCKED, 1, true);
				Profile.instance.Save(SaveKey.GOLD, -myHeroStats.gold, false);
				
				mySingleHeroStats.card.buttonState.SetBoughtHero(true);
				
				goldText.Text = Profile.instance.RestoreInt(SaveKey.GOLD).ToString();
			}
			else
			{
				PopUpManager.instance.ShowMessage(Strings.GOLD_NOTENOUGH);
			}
		}
	}
	
	public void WatchVideo()
	{
		
	}
	
	/// <summary>
	/// Removes the material from the renderer before destroying it, so the sprite is not left
	/// pointing at a destroyed material.
	/// </summary>
	public void Dismiss()
	{
		heroImage.renderer.material = null;
		DestroyImmediate(heroSkinsMaterial);
		myTransform.position = new Vector3(0, 0, -2000);
	}
	
	//skins
	private void SwitchSkin(int index)
	{
		// Sets the preview region for the index first. A free or owned skin (profile value 1 under
		// its skinID) is saved as the hero's chosen skin and its buy button is pushed back. Any
		// other skin shows its price, marked # for gold or @ for crystals as in the purchase
		// popup, and its button comes forward.
		tmpSkinAtt = myHeroStats.skinAttList[index];
		heroImage.Setup(1,1,myHeroStats.SkinRegion(index), new Vector2(myHeroStats.skinWidht, myHeroStats.skinHeight));
		if(tmpSkinAtt.isFree || Profile.instance.RestoreInt(tmpSkinAtt.skinID) == 1)
		{
			Profile.instance.Save(myHeroStats.sName + SaveKey.SKIN_ID, index, true);
			skinPrice.Text = string.Empty;
			skinBuyBtn.localPosition = new Vector3(skinBuyBtn.localPosition.x, skinBuyBtn.localPosition.y, -2000);
			return;
		}
		else
		{
			if(tmpSkinAtt.isGold)
				skinPrice.Text = tmpSkinAtt.price.ToString()+" #";
			else
				skinPrice.Text = tmpSkinAtt.price.ToString()+" @";
			
			skinBuyBtn.localPosition = new Vector3(skinBuyBtn.localPosition.x, skinBuyBtn.localPosition.y, -1 );
		}
	}
	
	private void BuySkin()
	{
		// A skin cannot be bought while the hero itself is locked. Instead the purchase
		// confirmation opens at the hero's price, crystals again taking priority, and names
		// BuyHero as the method to run on this object.
		if(!myHeroStats.playable && Profile.instance.RestoreInt(myHeroStats.sName+SaveKey.HERO_UNLOCKED) != 1)
		{
			if(myHeroStats.crystals > 0)
			{
				PopUpManager.instance.ShowConfirmationPurchasePopUp(myHeroStats.crystals,
				false,
				new ConfirmationAction(this.gameObject, "BuyHero", string.Empty, Strings.MULTIPLAYER_SKIN_HERO_NOT_AVAIBLE));
			}
			else
			{
				PopUpManager.instance.ShowConfirmationPurchasePopUp(myHeroStats.gold,
				true,
				new ConfirmationAction(this.gameObject, "BuyHero", string.Empty, Strings.MULTIPLAYER_SKIN_HERO_NOT_AVAIBLE));
			}
			return;
		}
		// Pays in the skin's own currency. On success it saves ownership, then the current index
		// as the chosen skin, then takes the price, and refreshes that currency's label.
		if(tmpSkinAtt.isGold)
		{
			if(Profile.instance.RestoreInt(SaveKey.GOLD) >= tmpSkinAtt.price)
			{
				Profile.instance.Save(tmpSkinAtt.skinID, 1, true);
				Profile.instance.Save(myHeroStats.sName + SaveKey.SKIN_ID, curIndexSkin, true);
				Profile.instance.Save(SaveKey.GOLD, -tmpSkinAtt.price, false);
				
				skinPrice.Text = string.Empty;
				skinBuyBtn.localPosition = new Vector3(skinBuyBtn.localPosition.x, skinBuyBtn.localPosition.y, -2000);
				
				goldText.Text = Profile.instance.RestoreInt(SaveKey.GOLD).ToString();
			}
			else
			{
				PopUpManager.instance.ShowMessage(Strings.GOLD_NOTENOUGH);
			}
		}
		else
		{
			if(Profile.instance.RestoreInt(SaveKey.CRYSTALS) >= tmpSkinAtt.price)
			{
				Profile.instance.Save(tmpSkinAtt.skinID, 1, true);
				Profile.instance.Save(myHeroStats.sName + SaveKey.SKIN_ID, curIndexSkin, true);
				Profile.instance.Save(SaveKey.CRYSTALS, -tmpSkinAtt.price, false);
				
				skinPrice.Text = string.Empty;
				skinBuyBtn.localPosition = new Vector3(skinBuyBtn.localPosition.x, skinBuyBtn.localPosition.y, -2000);
				
				crystalText.Text = Profile.instance.RestoreInt(SaveKey.CRYSTALS).ToString();
			}
			else
			{
				PopUpManager.instance.ShowMessage(Strings.CRYSTALS_NOTENOUGH);
			}
		}
	}
	
	private void RightArrow()
	{
		// Wraps to 0 past the last skin: with numberOfSkins 3, index 2 goes to 0.
		curIndexSkin++;
		if(curIndexSkin >= myHeroStats.numberOfSkins)
		{
			curIndexSkin = 0;
		}
		SwitchSkin(curIndexSkin);
	}
	
	private void LeftArrow()
	{
		// Wraps to the last skin below 0: with numberOfSkins 3, index 0 goes to 2.
		curIndexSkin--;
		if(curIndexSkin < 0)
		{
			curIndexSkin = myHeroStats.numberOfSkins - 1;
		}
		SwitchSkin(curIndexSkin);
	}
}

/*
 * Fills one hero card in the selection menu from a base HeroStats. SetTemplate copies the stats
 * into a new HeroStats component on the card, applies saved progress (experience, unlock, level,
 * skill levels, trial state), then lays out the labels, bars and buttons. Cards add their copies
 * to the static allHeroes list, and three named heroes also go into fixed slots of allHeroesFixed;
 * every card shares both. The level-up and video buttons call back into LevelUpCharacter and
 * PlayHeroVideo by name. SetPlayable switches a card to the owned layout and reads lockedTransform
 * and myHeroStats, so SetTemplate must run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class HeroSelectionTemplate : MonoBehaviour {
	/// <summary>
	/// Every card shares this list. SetTemplate appends the copy of each hero not marked
	/// comingSoon, and OnDestroy on any card clears it and sets it to null; Awake then recreates it
	/// for later cards.
	/// </summary>
	public static List<HeroStats> allHeroes = new List<HeroStats>();
	/// <summary>
	/// Slots 0, 1 and 2 hold the copies for Ravager, Crusader and Soultaker; a slot stays null
	/// until that hero's card is set up.
	/// </summary>
	public static HeroStats[] allHeroesFixed = new HeroStats[3];
	
	public UIProgressBar movementBar;
	public UIProgressBar armorBar;
	public UIProgressBar hpBar;
	public UIProgressBar damageBar;
	public UIProgressBar rangeBar;
	
	/// <summary>
	/// Found by name in SetTemplate and used for click sounds, currency refresh, account level,
	/// quick match and the tutorial hero.
	/// </summary>
	SetUpMatch setupMatchGO;
	
	/// <summary>
	/// SetTemplate rebuilds the four entries, which match the four skill descriptions and the
	/// UV_SKILL_ICONS indexes.
	/// </summary>
	public SkillTemplate[] skillsDesc = new SkillTemplate[4];
	
	public SpriteText heroName;
	public SpriteText heroLevel;
	
	public SpriteText heroHP;
	public SpriteText heroMovement;
	public SpriteText heroDamage;
	public SpriteText heroArmor;
	public SpriteText heroRange;
	
	public SimpleSprite heroIcon;
	
	public GUIButtonState buttonState;
	
	public Transform gold;
	public Transform crystal;
	public SpriteText price;
	
	public Transform levelUpHeroButton;
	private UIButton levelUpHeroBtn;
	public SpriteText levelUpPrice;
	public SpriteText levelUpText;
	
	public UIButton locked;
	public Transform featured;
	
	/// <summary>
	/// The card's own HeroStats component, added in SetTemplate; level-ups and labels work on this
	/// copy, not on the source passed in.
	/// </summary>
	HeroStats myHeroStats;
	Transform lockedTransform;
	
	public GameObject popUpManager;

	// Offer trial to heroes
	private bool trialOffer;
	public Transform trialTransform;
	public Transform detailsTransform;
	public SpriteText trialDescription;
	/// <summary>
	/// Length of the trial offer window, set to 24 hours when a trial flag is found.
	/// </summary>
	private TimeSpan trialTime;

	// Tutorial video
	public Transform videoButton;
	public SpriteText videoText;
	private UIButton videoHeroBtn;
	
	private Analytics _analytics;
	/// <summary>
	/// Looks the Analytics object up by name on every read; if it is missing, the last component
	/// found is returned, or null if none was ever found.
	/// </summary>
	private Analytics analytics
	{
		get
		{
			if(GameObject.Find("Analytics") != null)
			{
				_analytics = GameObject.Find("Analytics").GetComponent<Analytics>();
			}
			return _analytics;
		}
	}
	
	public SpriteText featuredText;
	
	public HeroStats GetStats()
	{
		return myHeroStats;
	}
	
	void Awake()
	{
		// Recreates the shared list after an earlier card's OnDestroy set it to null.
		if(allHeroes == null)
			allHeroes = new List<HeroStats>();
	}
	
	/// <summary>
	/// Builds the card for heroStats. index becomes the copy's AutoID, and isFeatured chooses the
	/// featured layout over the details or trial layout.
	/// </summary>
	public void SetTemplate(HeroStats heroStats, int index, bool isFeatured)
	{
		levelUpText.Text = Strings.MENU_LEVELUP;
		
		// A new component on the card keeps later level-ups from changing the source stats.
		myHeroStats = gameObject.AddComponent<HeroStats>();
		
		myHeroStats.sName = heroStats.sName;
		myHeroStats.levelCurrent = heroStats.levelCurrent;
		
		myHeroStats.hpCurrent = heroStats.hpCurrent;
		myHeroStats.hpMax = heroStats.hpMax;
		myHeroStats.hpMaxIncreasePerLevel = heroStats.hpMaxIncreasePerLevel;
		
		// Experience comes from the profile, keyed by hero name, not from the source stats.
		myHeroStats.xpCurrent = Profile.instance.RestoreInt(myHeroStats.sName + SaveKey.HERO_CURRENT_EXPERIENCE);
		myHeroStats.xpPowerPerLevel = heroStats.xpPowerPerLevel;
		// Worked example: level 3 with power 1.5 gives 3^1.5 = 5.196, times 100 is 519.6, and over
		// 10 is 51.96. Convert.ToInt32 rounds that to 52, and times 10 gives 520, so the threshold
		// is a multiple of 10.
		float xpCalcMax = (Mathf.Pow(myHeroStats.levelCurrent, myHeroStats.xpPowerPerLevel)*100)/10;
		myHeroStats.xpNextLevel = Convert.ToInt32(xpCalcMax)*10;
		
		myHeroStats.damage = heroStats.damage;
		myHeroStats.damageIncreasePerLevel = heroStats.damageIncreasePerLevel;
		
		myHeroStats.movement = heroStats.movement;
		myHeroStats.movementIncreasePerLevel = heroStats.movementIncreasePerLevel;
		
		// The copy stores three times the source range, so 2 becomes 6; the label and the range
		// bar use this scaled value.
		myHeroStats.attackRange = heroStats.attackRange * 3;
		myHeroStats.attackIncreasePerLevel = heroStats.attackIncreasePerLevel;
		
		myHeroStats.armor = heroStats.armor;
		myHeroStats.armorIncreasePerLevel = heroStats.armorIncreasePerLevel;
		
		myHeroStats.gold = heroStats.gold;
		myHeroStats.premiumGold = heroStats.premiumGold;
		myHeroStats.crystals = heroStats.crystals;
		
		myHeroStats.playable = heroStats.playable;
		myHeroStats.card = heroStats.card;
		myHeroStats.iconSmall = heroStats.iconSmall;
		myHeroStats.AutoID = index;

		// A saved flag of 1 marks a started trial offer. The offer stays open for 24 hours from
		// the time saved in PlayerPrefs as a binary DateTime string.
		if (Profile.instance.RestoreInt (myHeroStats.sName + "_trialOffer") == 1) {
						DateTime dateTime = DateTime.Now;
		
						string dateWithID = "_trialOfferTime" + myHeroStats.sName;

						// With no saved time, the default "0" decodes to the earliest DateTime, so
						// the elapsed time exceeds 24 hours and the flag is reset to 0.
						long temp = Convert.ToInt64 (PlayerPrefs.GetString (dateWithID, "0"));
						DateTime pastDate = DateTime.FromBinary (temp);
			
						TimeSpan elapsedTime  = dateTime.Subtract(pastDate);
			
						print ("Difference: " + elapsedTime);

						trialTime = new TimeSpan (24, 0, 0);
			
						if(elapsedTime > trialTime){
							Debug.Log ("NO OFFER");
							Profile.instance.Save(myHeroStats.sName + "_trialOffer", 0, true);
							trialOffer = false;
						}
						else{
							Debug.Log ("OFFER!!!");
							Profile.instance.Save(myHeroStats.sName + "_trialOffer", 1, true);
							trialOffer = true;
						}
				}
		
		
		myHeroStats.comingSoon = heroStats.comingSoon;
		
		myHeroStats.skinList = heroStats.skinList;
		myHeroStats.numberOfSkins = heroStats.numberOfSkins;
		myHeroStats.FillSkinTemplateList();
		
		myHeroStats.heroSkinsMaterial = heroStats.heroSkinsMaterial;
		myHeroStats.heroIconsMaterial = heroStats.heroIconsMaterial;
		
		// Matches sName against HERO_STRINGS. A hero with no entry keeps its current displayName
		// and heroStrings, and the skill loop below reads heroStrings.
		for(int i = 0; i < Strings.HERO_STRINGS.Length; i++)
		{
			if(myHeroStats.sName == Strings.HERO_STRINGS[i].HeroID)
			{
				// Also writes to the source stats, so other holders of the base object see the
				// localized name and strings.
				heroStats.displayName = Strings.HERO_STRINGS[i].HeroName;
				myHeroStats.displayName = Strings.HERO_STRINGS[i].HeroName;
				
				heroStats.heroStrings = Strings.HERO_STRINGS[i];
				myHeroStats.heroStrings = Strings.HERO_STRINGS[i];
				break;
			}
		}
		
		// Heroes that are not playable by default become playable when the profile marks them
		// unlocked; only this path runs the unlock achievement check.
		if(myHeroStats.playable == false)
		{
			myHeroStats.playable = Profile.instance.RestoreInt(myHeroStats.sName + SaveKey.HERO_UNLOCKED) == 1 ? true : false;
			if(myHeroStats.playable)
			{
				CheckAchievement();	
			}
		}
		
		int storedLevel = Profile.instance.RestoreInt(myHeroStats.sName + SaveKey.HERO_CURRENT_LEVEL);
		
		// Applies saved levels. A stored level 5 on a base level 1 calls IncreaseStats four times;
		// a stored level at or below the base changes nothing.
		if(storedLevel > myHeroStats.levelCurrent)
		{
			int levelDifference = storedLevel - myHeroStats.levelCurrent;
			
			for(int i = 0; i < levelDifference; i++)
			{
				myHeroStats.IncreaseStats();
			}
		}
		
		// Requires an object named SetUpMatchManager with a SetUpMatch component in the scene.
		setupMatchGO = GameObject.Find("SetUpMatchManager").GetComponent<SetUpMatch>();
		
		gameObject.SetActive(true);
		
		heroIcon.SetMaterial(myHeroStats.heroSkinsMaterial);
		heroIcon.SetPixelDimensions(Constants.UV_HERO_CARD_DIMENSIONS);
		heroIcon.SetLowerLeftPixel(Constants.UV_HERO_CARD_PIXELS);
		
		heroName.Text = myHeroStats.displayName;

		heroHP.Text = myHeroStats.hpMax.ToString();
		heroMovement.Text = ((int)myHeroStats.movement).ToString();
		heroDamage.Text = ((int)myHeroStats.damage).ToString();
		heroArmor.Text = ((int)myHeroStats.armor).ToString();

		heroRange.Text = ((int)myHeroStats.attackRange).ToString();
		
		// Bars map stat ranges onto 0..1: movement 75 to 160, armor 0 to 22, damage 7 to 52, range
		// 2.5 to 12 and HP 70 to 510. For example, movement 117.5 fills half the bar.
		movementBar.Value = (myHeroStats.movement - 75) / 85;
		armorBar.Value = myHeroStats.armor / 22;
		damageBar.Value = (myHeroStats.damage - 7) / 45;
		rangeBar.Value = (myHeroStats.attackRange - 2.5f) / 9.5f;
		hpBar.Value = (myHeroStats.hpMax - 70) / 440f;
		
		price.Text = string.Empty;
		
		// Worked example: xpNextLevel 400 at level 2 gives 4 / ((0.4 + 1) × 0.8) = 4 / 1.12 ≈
		// 3.57, which rounds to 4 and times 5 gives a price of 20 crystals. Prices are always
		// multiples of 5.
		myHeroStats.crystalLevelUp = (int)Math.Round((myHeroStats.xpNextLevel/100f)/((myHeroStats.levelCurrent/5f+1f)*0.8f), 0) * 5;
		heroLevel.Text = string.Empty;

		// Non-featured cards show the details panel, or the trial panel with a -30% tag while an
		// offer is open. Here a z of -3000 is the hidden position and 0 the shown one.
		if(isFeatured == false){
			
			if(trialOffer == false)
			{
						trialTransform.localPosition = new Vector3(trialTransform.localPosition.x, trialTransform.localPosition.y, -3000.0f);
						detailsTransform.localPosition = new Vector3(detailsTransform.localPosition.x, detailsTransform.localPosition.y, 0);
						featured.localPosition = new Vector3(featured.localPosition.x, featured.localPosition.y, -3000.0f);
			}

						else{

							trialTransform.localPosition = new Vector3(trialTransform.localPosition.x, trialTransform.localPosition.y, 0);
							trialDescription.Text = Strings.TRIAL_OFFER_DESCRIPTION;
							
							detailsTransform.localPosition = new Vector3(detailsTransform.localPosition.x, detailsTransform.localPosition.y, -3000.0f);
							
							featuredText.pixelPerfect = false;
							featuredText.characterSize = 10;
							featuredText.Text = "-30%";
							}
				}

		else{
						// Featured cards keep the trial panel only while an offer is open and
						// always show the featured label.
						if(trialOffer == false)
										trialTransform.localPosition = new Vector3(trialTransform.localPosition.x, trialTransform.localPosition.y, -3000.0f);
						
						
						featuredText.Text = Strings.MENU_FEATURED;
			
			}	
		
		
		// SetPlayable moves this transform, so it must be cached before either SetPlayable call
		// below.
		lockedTransform = locked.gameObject.transform;
		if(myHeroStats.playable == true)
		{
			SetPlayable();
		}
		
		// A hero on trial gets the owned layout even when not unlocked, and SetPlayable also sets
		// playable to true on the copy.
		if(Profile.instance.RestoreInt(myHeroStats.sName + "_trial") > 0)
		{
					SetPlayable();	
		}
		
		// Hides the level-up button for the GOOGLE build, for heroes that are still not playable,
		// and at the level cap of 30.
		if(Constants.VERSION == Constants.VERSIONS.GOOGLE || myHeroStats.playable != true || myHeroStats.levelCurrent >= 30)
		{
			levelUpHeroButton.localPosition = new Vector3(levelUpHeroButton.localPosition.x, levelUpHeroButton.localPosition.y, -3000);
			levelUpPrice.Text = string.Empty;
			levelUpText.Text = string.Empty;
		}
		if(myHeroStats.comingSoon == true)
		{
			crystal.localPosition = new Vector3(crystal.localPosition.x, crystal.localPosition.y, -2000);
			gold.localPosition = new Vector3(gold.localPosition.x, gold.localPosition.y, -2000);
			price.Text = string.Empty;
		}
		
		// Marks the buy button as gold-priced for the FINLAND build when the hero has a gold
		// price, and always for the GOOGLE build.
		if(Constants.VERSION == Constants.VERSIONS.FINLAND && myHeroStats.gold > 0)
		{
			buttonState.isGold = true;
		}
		else if(Constants.VERSION == Constants.VERSIONS.GOOGLE)
		{
			buttonState.isGold = true;
		}
		
		levelUpHeroBtn = levelUpHeroButton.GetComponent<UIButton>();
		
		// The buttons call back by method name, so renaming LevelUpCharacter or PlayHeroVideo must
		// be matched in these strings.
		levelUpHeroBtn.methodToInvoke = "LevelUpCharacter";
		levelUpHeroBtn.scriptWithMethodToInvoke = this;

		videoHeroBtn = videoButton.GetComponent<UIButton>();
		
		videoHeroBtn.methodToInvoke = "PlayHeroVideo";
		videoHeroBtn.scriptWithMethodToInvoke = this;
		
		// This hero has no video, so its video button and label are hidden.
		if(myHeroStats.sName == "Electric Demon"){
			videoButton.localPosition = new Vector3(videoButton.localPosition.x, videoButton.localPosition.y, -3000);
			videoText.transform.localPosition = new Vector3(videoText.transform.localPosition.x, videoText.transform.localPosition.y, -3000);
		}
		
		// Only heroes not marked comingSoon get skill descriptions and an entry in the shared
		// lists.
		if (myHeroStats.comingSoon == false)
		{
			// Load the skills descriptions.
			for (int i = 0; i < skillsDesc.Length; i++)
			{
				skillsDesc[i] = new SkillTemplate();
				skillsDesc[i].sLevel = Profile.instance.RestoreInt(myHeroStats.sName + SaveKey.HERO_SKILL_LEVEL_PREFIX + i);
				skillsDesc[i].sName = myHeroStats.heroStrings.SkillsDescriptions[i].SkillName;
				
				skillsDesc[i].sDescription = myHeroStats.heroStrings.SkillsDescriptions[i].SkillDescription + "\n";
				
				// Stat values are indexed by skill level minus one, with a floor of 0. Level 3
				// reads SkillStatValues[2], and levels 0 and 1 both read index 0.
				int k = skillsDesc[i].sLevel - 1;
				if(k < 0)
				{
					k = 0;
				}
				
				foreach(SkillStatsStrings stats in myHeroStats.heroStrings.SkillsDescriptions[i].SkillStats)
				{
					skillsDesc[i].sDescription += "\n" + stats.SkillStatName + ": " + stats.SkillStatValues[k];
				}
				
				skillsDesc[i].sPicture = Constants.UV_SKILL_ICONS[i];
			}
			
			allHeroes.Add(myHeroStats);
			
			if(myHeroStats.sName == "Ravager")
			{
				allHeroesFixed[0] = myHeroStats;
			}
			else if(myHeroStats.sName == "Crusader")
			{
				allHeroesFixed[1] = myHeroStats;
			}
			else if(myHeroStats.sName == "Soultaker")
			{
				allHeroesFixed[2] = myHeroStats;
			}
		}
		
		// The card reference is set on the copy and then passed to the source below, so both point
		// at this template.
		myHeroStats.card = this;
		
		if(myHeroStats.sName == "Ravager")
		{
			// Until the menu character tutorial is marked done, the Ravager card is handed to
			// SetUpMatch as the tutorial hero.
			if(Profile.instance.RestoreInt(SaveKey.TUTORIAL_MENU_CHARACTER) != 1)
			{
				setupMatchGO.SetTutorialHero(GetComponent<UIListItemContainer>());
			}
		}
		
		heroStats.FillSkinTemplateList();
		heroStats.card = myHeroStats.card;
	}
	
	/// <summary>
	/// Opens a tutorial video for seven heroes matched by name; any other hero does nothing.
	/// </summary>
	public void PlayHeroVideo(){
		
		if(myHeroStats.sName == "Shade Countess"){
			Application.OpenURL("http://www.youtube.com/watch?v=di553l-J0Jk");
		}
		else if(myHeroStats.sName == "Red Storm"){
			Application.OpenURL("http://www.youtube.com/watch?v=LpVLNjvQBQE");
		}
		else if(myHeroStats.sName == "Pill Bug"){
			Application.OpenURL("http://www.youtube.com/watch?v=AXyQgrqXPVs");
		}
		else if(myHeroStats.sName == "Sand Queen"){
			Application.OpenURL("http://www.youtube.com/watch?v=hPMYXZZAOQI");
		}
		else if(myHeroStats.sName == "Sunbird"){
			Application.OpenURL("http://www.youtube.com/watch?v=3MUabCdfmE4");
		}
		else if(myHeroStats.sName == "Ghost Emperor"){
			Application.OpenURL("http://www.youtube.com/watch?v=FmthpzOAInU");
		}
		else if(myHeroStats.sName == "Mind-Eater"){
			Application.OpenURL("http://www.youtube.com/watch?v=EYQKbSfv3ws");
		}
		
	}
	
	// The card's details button.
	void ShowDetails()
	{
		((HeroStatsPopUp)FindObjectOfType(typeof(HeroStatsPopUp))).BringIn(Array.Find(((HeroInformation)FindObjectOfType(typeof(HeroInformation))).heroStatsArray, s => s.sName == myHeroStats.sName), myHeroStats);
	}
	
	/// <summary>
	/// Switches the card to the owned layout: hides the video button, lock, prices and featured
	/// tag, and shows the level. Below level 30 it also shows the level-up button with its crystal
	/// price.
	/// </summary>
	public void SetPlayable()
	{
		myHeroStats.playable = true;
		
		videoButton.localPosition = new Vector3(videoButton.localPosition.x, videoButton.localPosition.y, -3000);
		videoText.transform.localPosition = new Vector3(videoText.transform.localPosition.x, videoText.transform.localPosition.y, -3000);
		
		lockedTransform.localPosition = new Vector3(lockedTransform.localPosition.x, lockedTransform.localPosition.y, -3000);
		crystal.localPosition = new Vector3(crystal.localPosition.x, crystal.localPosition.y, -2000);
		gold.localPosition = new Vector3(gold.localPosition.x, gold.localPosition.y, -2000);
		price.Text = string.Empty;
		
		levelUpPrice.Text = myHeroStats.crystalLevelUp.ToString();
		heroLevel.Text = Strings.HUD_LV + myHeroStats.levelCurrent;
		
		featured.localPosition = new Vector3(featured.localPosition.x, featured.localPosition.y, -3000);
		
		if(myHeroStats.levelCurrent < 30)
		{
			levelUpHeroButton.localPosition = new Vector3(levelUpHeroButton.localPosition.x, levelUpHeroButton.localPosition.y, -2);
			levelUpPrice.Text = myHeroStats.crystalLevelUp.ToString();
			levelUpText.Text = Strings.MENU_LEVELUP;
		}
	}
	
	/// <summary>
	/// Buys one level for crystalLevelUp crystals. Heroes at level 30 return at once, and heroes on
	/// trial get a not-owned message instead of an upgrade.
	/// </summary>
	void LevelUpCharacter()
	{
		if(myHeroStats.levelCurrent >= 30)
		{
			return;
		}
		
		if(Profile.instance.RestoreInt(myHeroStats.sName + "_trial") > 0)
		{
			// If popUpManager is not assigned, it is found by name once and kept for later calls.
			if(popUpManager == null)
			{
				popUpManager = GameObject.Find("PopUpManager");
			}
			popUpManager.SendMessage("ShowMessage", Strings.TRIAL_HERO_NOT_OWNED);
			return;
		}
		
		setupMatchGO.PlayClickSound();
		
			
			// Reads the crystal balance from the profile; if it is below the price, only the
			// not-enough-crystals pop-up is shown.
			if (Profile.instance.RestoreInt(SaveKey.CRYSTALS) >= myHeroStats.crystalLevelUp) 
			{
				analytics.ClearData();
				analytics.AddData(SaveKey.FLURRY_HERO_UPGRADE, heroName.Text);
				analytics.SendData(SaveKey.FLURRY_PURCHASE);
				
				myHeroStats.IncreaseStats();
				
				Profile.instance.Save(myHeroStats.sName + SaveKey.HERO_CURRENT_LEVEL, myHeroStats.levelCurrent, true);
				
				heroLevel.Text = Strings.HUD_LV + myHeroStats.levelCurrent;
				
				heroHP.Text = myHeroStats.hpMax.ToString();
				heroMovement.Text = ((int)myHeroStats.movement).ToString();
				heroDamage.Text = ((int)myHeroStats.damage).ToString();
				heroArmor.Text = ((int)myHeroStats.armor).ToString();
				heroRange.Text = ((int)myHeroStats.attackRange).ToString();
				
				movementBar.Value = (myHeroStats.movement - 75) / 85;
				armorBar.Value = myHeroStats.armor / 22;
				damageBar.Value = (myHeroStats.damage - 7) / 45;
				rangeBar.Value = (myHeroStats.attackRange - 2.5f) / 9.5f;
				hpBar.Value = (myHeroStats.hpMax - 70) / 440f;
				
				// The charge uses the current price, so it must stay before the price is
				// recomputed below for the next level.
				Profile.instance.Save(SaveKey.CRYSTALS, -myHeroStats.crystalLevelUp, false);
				
				//the account level follows the highest hero level
				if(myHeroStats.levelCurrent > setupMatchGO.accountLevel)
				{
					setupMatchGO.accountLevel = myHeroStats.levelCurrent;
					setupMatchGO.CheckEnableQuickMatch();
				}
				
				setupMatchGO.UpdateGold();
				
				// Same formula as in SetTemplate, evaluated after the level-up.
				myHeroStats.crystalLevelUp = (int)Math.Round((myHeroStats.xpNextLevel/100f)/((myHeroStats.levelCurrent/5f+1f)*0.8f),0) * 5;
				levelUpPrice.Text = myHeroStats.crystalLevelUp.ToString();
				
				// Reaching 30 here hides the button, matching the cap checked at the top of this
				// method.
				if(myHeroStats.levelCurrent >= 30)
				{
					levelUpHeroButton.localPosition = new Vector3(levelUpHeroButton.localPosition.x, levelUpHeroButton.localPosition.y, -3000);
					levelUpPrice.Text = string.Empty;
					levelUpText.Text = string.Empty;
				}
				
				Profile.instance.Save(SaveKey.HERO_LEVELUP_PURCHASED, 1, false);
				
				setupMatchGO.UpdatePlayerSlots();
			}
			else
			{
				//Not enough crystals
				setupMatchGO.NotEnoughCrystalsPopUp();
			}
	}
	
	/// <summary>
	/// Reports an unlock achievement for five heroes matched by name, each with its own ID, save
	/// key and string; other names report nothing.
	/// </summary>
	private void CheckAchievement()
	{
		if(myHeroStats == null)
			return;
		
		switch(myHeroStats.sName)
		{
		case "Sunbird":
			GameCenter.instance.CheckAchievement(new GameCenterAchievementData(
				"lh_unlock_sunbird",
				SaveKey.ACHIEVEMENT_UNLOCK_SUNBIRD,
				1,
				1,
				Strings.ACHIEVEMENT_UNLOCK_SUNBIRD,
				false
			));
			break;
		case "Red Storm":
			GameCenter.instance.CheckAchievement(new GameCenterAchievementData(
				"lh_unlock_redstorm",
				SaveKey.ACHIEVEMENT_UNLOCK_REDSTORM,
				1,
				1,
				Strings.ACHIEVEMENT_UNLOCK_REDSTORM,
				false
			));
			break;
		case "Pill Bug":
			GameCenter.instance.CheckAchievement(new GameCenterAchievementData(
				"lh_unlock_pillbug",
				SaveKey.ACHIEVEMENT_UNLOCK_PILLBUG,
				1,
				1,
				Strings.ACHIEVEMENT_UNLOCK_PILLBUG,
				false
			));
			break;
		case "Ghost Emperor":
			GameCenter.instance.CheckAchievement(new GameCenterAchievementData(
				"lh_unlock_ghostemperor",
				SaveKey.ACHIEVEMENT_UNLOCK_GHOSTEMPEROR,
				1,
				1,
				Strings.ACHIEVEMENT_UNLOCK_GHOSTEMPEROR,
				false
			));
			break;
		case "Shade Countess":
			GameCenter.instance.CheckAchievement(new GameCenterAchievementData(
				"lh_unlock_shadecountess",
				SaveKey.ACHIEVEMENT_UNLOCK_SHADECOUNTESS,
				1,
				1,
				Strings.ACHIEVEMENT_UNLOCK_SHADECOUNTESS,
				false
			));
			break;
		}
	}
	
	/// <summary>
	/// The list is static, so destroying any one card empties it and sets it to null for every
	/// card; Awake on the next card creates a new one.
	/// </summary>
	void OnDestroy()
	{
		if(allHeroes != null)
		{
			allHeroes.Clear();
			allHeroes.TrimExcess();
			allHeroes = null;	
		}
	}
}

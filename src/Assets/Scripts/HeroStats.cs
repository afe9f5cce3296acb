using System;
using UnityEngine;
using System.Collections.Generic;
	
/// <summary>
/// Holds a hero's stats, currencies, level progress and skin layout. IncreaseStats raises the level
/// by one, up to a cap of 30, adds each per-level increment and recomputes the XP needed for the
/// next level. FillSkinTemplateList gathers the SkinTemplate children of skinList, including
/// inactive ones, and links each back to this component. SkinRegion maps a skin index to a pixel
/// offset in a 3-by-2 grid of 133-by-256 cells.
/// </summary>
public class HeroStats : MonoBehaviour {
	
	public string sName;
	public string displayName;
	public int hpMax;
	public int hpMaxIncreasePerLevel;
	public int hpCurrent;
	public float xpCurrent;
	public float xpNextLevel;
	public float xpPowerPerLevel = 1.6f;
	public float abilityRegeneration;
	public float abilityRegenerationIncreasePerLevel;
	public float damage;
	public float damageIncreasePerLevel;
	public float movement;
	public float movementIncreasePerLevel;
	public float armor;
	public float armorIncreasePerLevel;
	public float attackRange;
	public float viewRange;
    public float chaseRange;
	public float attackIncreasePerLevel;
	public int levelCurrent;
	public bool playable;
	public int crystals;
	public int gold;
    public int premiumGold;
	public int crystalLevelUp;
	public int skillPoints;
	public Rect iconSmall;
	public bool alreadySelected;
	public HeroSelectionTemplate card;
	public int AutoID;
	public Material heroIconsMaterial;
	public Material heroSkinsMaterial;
	public HeroStrings heroStrings;
	public bool comingSoon;	
	public int myIconTemplateIndex;
    public GameObject skinList;
    public int numberOfSkins;
    public bool trial;
    public int trialRemaining;

    public List<SkinTemplate> skinAttList = new List<SkinTemplate>();
	
	public int skinWidht
	{
		get
		{
			return 133;	
		}
	}
	
	public int skinHeight
	{
		get
		{
			return 256;
		}
	}
	
	public void FillSkinTemplateList()
	{
        // Cleared first so repeated calls do not add duplicates.
        skinAttList.Clear();
        if (skinList != null)
        {
            foreach (SkinTemplate skinTemp in skinList.GetComponentsInChildren<SkinTemplate>(true))
            {
                skinTemp.myHeroStats = this;
                skinTemp.SetSkin();
                skinAttList.Add(skinTemp);
            }
        }
	}
	
	public void IncreaseStats()
	{
        // At level 30 or above the call does nothing, so no stats or skill points are gained.
        if (levelCurrent >= 30)
            return;

		levelCurrent++;
		skillPoints++;
		
		hpMax += hpMaxIncreasePerLevel;
		abilityRegeneration += abilityRegenerationIncreasePerLevel;
		damage += damageIncreasePerLevel;
		movement += movementIncreasePerLevel;
		armor += armorIncreasePerLevel;
		attackRange += attackIncreasePerLevel;
		
		// For example, level 2 with power 1.6 gives 2^1.6 ≈ 3.03, times 10 ≈ 30.3, which rounds to
		// 30 and becomes 300 XP. The threshold is therefore always a multiple of 10.
		float xpFloat = Mathf.Pow(levelCurrent, xpPowerPerLevel) * 100 / 10;
        xpNextLevel = Convert.ToInt32(xpFloat) * 10;
		
		// Current HP rises by the same amount as max HP, so the missing HP stays unchanged after a
		// level-up.
		hpCurrent += hpMaxIncreasePerLevel;
	}
	
	public Vector2 SkinRegion ( int index )
	{
		// Indexes 0–2 fill the top row and 3–5 the second, so index 4 gives (133, 256). Any other
		// index falls back to the first cell.
		switch(index)
		{
		case 0:
			return new Vector2(0 * skinWidht, 0 * skinHeight);
			
		case 1:
			return new Vector2(1 * skinWidht, 0 * skinHeight);
			
		case 2:
			return new Vector2(2 * skinWidht, 0 * skinHeight);
			
		case 3:
			return new Vector2(0 * skinWidht, 1 * skinHeight);
			
		case 4:
			return new Vector2(1 * skinWidht, 1 * skinHeight);
			
		case 5:
			return new Vector2(2 * skinWidht, 1 * skinHeight);
			
		default:
			return new Vector2(0 * skinWidht, 0 * skinHeight);
		}			
	}
}

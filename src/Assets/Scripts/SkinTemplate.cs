/*
 * One skin slot with its ID, price and currency flags. SetSkin needs myHeroStats assigned first,
 * and it uses the background color's enum number as a region index on the hero's skin sheet. On
 * Android every skin becomes gold-priced, with 250 mapped to 7300, 190 mapped to 5000 and other
 * prices left unchanged.
 */
using UnityEngine;

public class SkinTemplate : MonoBehaviour 
{
	public int intIndex;
	public int intPosition;
	public enum BACKGROUND_COLOR{NONE, BLUE, GREEN, RED, YELLOW, PURPLE};
	public BACKGROUND_COLOR backgroundColor;
	[HideInInspector]
	public HeroStats myHeroStats;
	
	public string skinID;
	public int price;
	public bool isGold;
	public bool isFree;
	[HideInInspector]
	public bool isSelected;
	
	public SimpleSprite background;
	public SimpleSprite heroImage;
	
	public void SetSkin()
	{
		if(Constants.VERSION == Constants.VERSIONS.ANDROID)
		{
			isGold = true;
			//original values to gold
			if(price == 250)
				price = 7300;
			if(price == 190)
				price = 5000;
		}
		
		background.Setup(1, 1, myHeroStats.SkinRegion((int)backgroundColor), new Vector2(myHeroStats.skinWidht, myHeroStats.skinHeight));
		heroImage.Setup(1, 1, myHeroStats.SkinRegion(intIndex), new Vector2(myHeroStats.skinWidht, myHeroStats.skinHeight));
	}
}

/*
 * Builds the map catalogue in Awake by parsing an XML TextAsset: the lite file in the lite version
 * and the premium file otherwise. Each child of the root element becomes one
 * MapsAttributesController, filled from its attributes and from its MAP, SECONDARY_OBJECTIVES,
 * level, level-up time and HEROES children. A tutorial map and a quick match map are handed to the
 * SetUpMatch component, every other map becomes a scroll list row through MapSelectionTemplate,
 * and a lastItem row is appended at the end. FullVersionBought later saves a purchase flag and
 * updates every row except that last one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class MapInformation : MonoBehaviour 
{
	public GameObject mapTemplate;
	public GameObject lastItem;
	private UIScrollList scrollList;
	
	public TextAsset mapsFile;
	public TextAsset mapsPremiumFile;
	
	private XmlDocument xmlDocument;
	
	/// <summary>
	/// Reset to true for each map; it sends the first OBJECTIVE element to slot 1 and the second to
	/// slot 2.
	/// </summary>
	private bool firstSecondary;
	
	private MapInfoLoader.SecondaryObjective tempSecondaryObj;
	
	/// <summary>
	/// Scratch holder for the HeroConfig being built; each one is added to the current map before
	/// the next overwrites it.
	/// </summary>
	private HeroConfig tempHero;
	
	private bool hasSkills;
	
	/// <summary>
	/// Receives the tutorial and quick match maps instead of the scroll list.
	/// </summary>
	private SetUpMatch setupMatchGO;
	
	void Awake()
	{
		// Awake needs a scene object named SetUpMatchManager that carries SetUpMatch; without it
		// the GetComponent call throws.
		setupMatchGO = GameObject.Find( "SetUpMatchManager" ).GetComponent<SetUpMatch>();
		hasSkills = false;
		scrollList = GetComponent<UIScrollList>();
		xmlDocument = new XmlDocument();
		
		MemoryStream mapsXML;
		// Only the lite version reads mapsFile; every other version reads mapsPremiumFile.
		if( Constants.VERSION == Constants.VERSIONS.LITE )
			mapsXML = new MemoryStream(mapsFile.bytes);
		else
			mapsXML = new MemoryStream(mapsPremiumFile.bytes);
			
		XmlTextReader mapsXMLReader = new XmlTextReader(mapsXML);
		xmlDocument.Load(mapsXMLReader);
		
		// The document's first child is treated as the root, and each of its children is parsed as
		// one map.
		XmlNode mapsNode = xmlDocument.ChildNodes[0]; // acess MAPS tag
		
		// i also indexes Strings.MAP_DESCRIPTIONS, so the descriptions must follow the XML map
		// order, including the tutorial and quick match maps.
		for(int i = 0; i < mapsNode.ChildNodes.Count; i++)
		{

			XmlNode mapNode = mapsNode.ChildNodes[i];
			
			MapsAttributesController map = new MapsAttributesController();
			
			// Reset for every map so that its first OBJECTIVE fills slot 1 again.
			firstSecondary = true;
			
			// Map attributes
			map.id = int.Parse(mapNode.Attributes["ID"].Value);
			// Attributes read here are required: a missing one yields a null attribute and throws,
			// and int.Parse throws on non-numeric text.
			map.victoryBonus = int.Parse(mapNode.Attributes["VICTORY_BONUS"].Value);

			// Premium multiplies the bonus; for example, VICTORY_BONUS 100 with a multiplier of 2
			// would give 200.
			if( Constants.VERSION == Constants.VERSIONS.PREMIUM )
				map.victoryBonus *= Constants.PREMIUM_REWARD_MULTIPLIER;
			
			// primary objective
			map.primaryObjective = MapInfoLoader.PrimaryObjective.SOURCE;
			// Any OBJECTIVE value other than the three cases, compared case-sensitively, leaves
			// the SOURCE default.
			switch(mapNode.Attributes["OBJECTIVE"].Value) 
			{
				case "tutorial": map.primaryObjective = MapInfoLoader.PrimaryObjective.TUTORIAL; break;
				case "survival": map.primaryObjective = MapInfoLoader.PrimaryObjective.SURVIVAL; break;
				case "timeAttack": map.primaryObjective = MapInfoLoader.PrimaryObjective.TIME_ATTACK; break;
			}
			
			// round time
			map.matchTime = int.Parse(mapNode.Attributes["TIME"].Value);
			// bool.Parse accepts only true or false, in any letter case, and throws on anything
			// else.
			map.isQuickMatch = bool.Parse(mapNode.Attributes["IS_QUICKMATCH"].Value);

			map.stageName = Strings.MAP_DESCRIPTIONS[i].MapName;
			map.hint = Strings.MAP_DESCRIPTIONS[i].MapHint;
			
			// Children with names not matched below are ignored; when a name repeats, the later
			// element overwrites the earlier values.
			foreach(XmlNode mapItem in mapNode)
			{
				// map
				if(mapItem.Name == "MAP")
				{
					map.unityMap = mapItem.Attributes["ID"].Value;
					
					// illumination
					map.illumination = MapInfoLoader.IluminationKind.DAY;
					// Only the exact value night gives NIGHT; anything else stays DAY.
					if(mapItem.Attributes["ILLUMINATION"].Value == "night") 
						map.illumination = MapInfoLoader.IluminationKind.NIGHT;

				}
				//secondary objetives
				else if(mapItem.Name == "SECONDARY_OBJECTIVES")
				{
					foreach(XmlNode secondaryObjective in mapItem.ChildNodes)
					{
						// Children not named OBJECTIVE are skipped and do not use up a slot.
						if(secondaryObjective.Name == "OBJECTIVE")
						{
							// A TYPE matching no case still uses up a slot, because the flag
							// switch after this statement runs either way.
							switch(secondaryObjective.Attributes["TYPE"].Value) 
							{
								case "sourceNoDamage":
									{
										if(firstSecondary)
										{
											map.secondaryObjective1 = MapInfoLoader.SecondaryObjective.SOURCE_NO_DAMAGE;
											map.objective1Big = Strings.LOADING_SUBMISSION_SOURCENODAMAGE;
											map.objective1 = Strings.STAGES_SUBMISSION_SOURCENODAMAGE;
										}
										else
										{
											map.secondaryObjective2 = MapInfoLoader.SecondaryObjective.SOURCE_NO_DAMAGE;
											map.objective2Big = Strings.LOADING_SUBMISSION_SOURCENODAMAGE;
											map.objective2 = Strings.STAGES_SUBMISSION_SOURCENODAMAGE;
										}
									}
								break;
								case "invencibility":
									{
										if(firstSecondary) 
										{
											map.secondaryObjective1 = MapInfoLoader.SecondaryObjective.INVENCIBILITY;
											map.objective1Big = Strings.LOADING_SUBMISSION_INVENCIBILITY;
											map.objective1 = Strings.STAGES_SUBMISSION_INVENCIBILITY;
										}
										else
										{
											map.secondaryObjective2 = MapInfoLoader.SecondaryObjective.INVENCIBILITY;
											map.objective2Big = Strings.LOADING_SUBMISSION_INVENCIBILITY;
											map.objective2 = Strings.STAGES_SUBMISSION_INVENCIBILITY;
										}
									}
								break;
								case "dominance":
									{
										if(firstSecondary) 
										{
											map.secondaryObjective1 = MapInfoLoader.SecondaryObjective.DOMINANCE;
											// Both slots write the same dominanceObjective field,
											// so when both objectives are dominance the second
											// one's QUANTITY is kept.
											map.dominanceObjective = int.Parse(secondaryObjective.Attributes["QUANTITY"].Value);
											map.objective1Big = Strings.LOADING_SUBMISSION_DOMINANCE;
											map.objective1 = Strings.STAGES_SUBMISSION_DOMINANCE;
										}
										else
										{
											map.secondaryObjective2 = MapInfoLoader.SecondaryObjective.DOMINANCE;
											// Same shared field as slot 1, so this value replaces
											// any quantity slot 1 set.
											map.dominanceObjective = int.Parse(secondaryObjective.Attributes["QUANTITY"].Value);
											map.objective2Big = Strings.LOADING_SUBMISSION_DOMINANCE;
											map.objective2 = Strings.STAGES_SUBMISSION_DOMINANCE;
										}
									}
								break;
								case "keepTowers":
									{
										if(firstSecondary)
										{
											map.secondaryObjective1 = MapInfoLoader.SecondaryObjective.KEEP_TOWERS;
											map.objective1Big = Strings.LOADING_SUBMISSION_KEEPTOWERS;
											map.objective1 = Strings.STAGES_SUBMISSION_KEEPTOWERS;
										}
										else
										{
											map.secondaryObjective2 = MapInfoLoader.SecondaryObjective.KEEP_TOWERS;
											map.objective2Big = Strings.LOADING_SUBMISSION_KEEPTOWERS;
											map.objective2 = Strings.STAGES_SUBMISSION_KEEPTOWERS;
										}
									}
								break;
								
								case "oneTowerNoDamage":
									{
										if(firstSecondary) // First objective
										{
											map.secondaryObjective1 =  MapInfoLoader.SecondaryObjective.ONE_TOWER_NO_DAMAGE;
											map.objective1Big = Strings.LOADING_SUBMISSION_ONETOWERNODAMAGE;
											map.objective1 = Strings.STAGES_SUBMISSION_ONETOWERNODAMAGE;
										}
										else // Second objective
										{
											map.secondaryObjective2 = MapInfoLoader.SecondaryObjective.ONE_TOWER_NO_DAMAGE;
											map.objective2Big = Strings.LOADING_SUBMISSION_ONETOWERNODAMAGE;
											map.objective2 = Strings.STAGES_SUBMISSION_ONETOWERNODAMAGE;
										}
									}
								break;
								case "allTowersNoDamage":
									{
										if(firstSecondary) // First objective
										{
											map.secondaryObjective1 =  MapInfoLoader.SecondaryObjective.ALL_TOWERS_NO_DAMAGE;
											map.objective1Big = Strings.LOADING_SUBMISSION_ALLTOWERSNODAMAGE;
											map.objective1 = Strings.STAGES_SUBMISSION_ALLTOWERSNODAMAGE;
										}
										else // Second objective
										{
											map.secondaryObjective2 = MapInfoLoader.SecondaryObjective.ALL_TOWERS_NO_DAMAGE;
											map.objective2Big = Strings.LOADING_SUBMISSION_ALLTOWERSNODAMAGE;
											map.objective2 = Strings.STAGES_SUBMISSION_ALLTOWERSNODAMAGE;
										}
									}
								break;
								case "killHero":
									{
										if(firstSecondary) // First objective
										{
											map.secondaryObjective1 = MapInfoLoader.SecondaryObjective.KILL_HERO;
											// The hero name and kill count fields are shared by
											// both slots, so a second killHero objective replaces
											// them.
											map.enemyHeroNameObjective = secondaryObjective.Attributes["HERO"].Value;
											map.killsHeroQuantityObjective = int.Parse(secondaryObjective.Attributes["QUANTITY"].Value);
											// Example: HERO X with QUANTITY 3 gives
											// LOADING_SUBMISSION_KILLHERO1 + "X 3" +
											// LOADING_SUBMISSION_KILLHERO2.
											map.objective1Big = Strings.LOADING_SUBMISSION_KILLHERO1 + map.enemyHeroNameObjective +  " " + map.killsHeroQuantityObjective + Strings.LOADING_SUBMISSION_KILLHERO2;
											// The short text leaves out the hero name; with
											// quantity 3 it is STAGES_SUBMISSION_KILLHERO1 + "3" +
											// STAGES_SUBMISSION_KILLHERO2.
											map.objective1 = Strings.STAGES_SUBMISSION_KILLHERO1 + map.killsHeroQuantityObjective + Strings.STAGES_SUBMISSION_KILLHERO2;
										}
										else // Second objective
										{
											map.secondaryObjective2 = MapInfoLoader.SecondaryObjective.KILL_HERO;
											map.enemyHeroNameObjective = secondaryObjective.Attributes["HERO"].Value;
											map.killsHeroQuantityObjective = int.Parse(secondaryObjective.Attributes["QUANTITY"].Value);
											map.objective2Big = Strings.LOADING_SUBMISSION_KILLHERO1 + map.enemyHeroNameObjective +  " " + map.killsHeroQuantityObjective + Strings.LOADING_SUBMISSION_KILLHERO2;
											map.objective2 = Strings.STAGES_SUBMISSION_KILLHERO1 + map.killsHeroQuantityObjective + Strings.STAGES_SUBMISSION_KILLHERO2;
										}
									}
								break;
								case "killingSpree":
									{
										if(firstSecondary) // First objective
										{
											map.secondaryObjective1 = MapInfoLoader.SecondaryObjective.KILLING_SPREE;
											// The spree count is one field shared by both slots,
											// so the later killingSpree objective's value is the
											// one kept.
											map.killsSpreeQuantityObjective = int.Parse(secondaryObjective.Attributes["QUANTITY"].Value);
											map.objective1Big = Strings.LOADING_SUBMISSION_KILLINGSPREE1 + map.killsSpreeQuantityObjective + Strings.LOADING_SUBMISSION_KILLINGSPREE2;
											// The short form appends only the number, for example
											// STAGES_SUBMISSION_KILLINGSPREE + "5".
											map.objective1 = Strings.STAGES_SUBMISSION_KILLINGSPREE + map.killsSpreeQuantityObjective ;
										}
										else // Second objective
										{
											map.secondaryObjective2 = MapInfoLoader.SecondaryObjective.KILLING_SPREE;
											map.killsSpreeQuantityObjective = int.Parse(secondaryObjective.Attributes["QUANTITY"].Value);
											map.objective2Big = Strings.LOADING_SUBMISSION_KILLINGSPREE1 + map.killsSpreeQuantityObjective + Strings.LOADING_SUBMISSION_KILLINGSPREE2;
											map.objective2 = Strings.STAGES_SUBMISSION_KILLINGSPREE + map.killsSpreeQuantityObjective;
										}
									}
								break;
							}
							// After the first OBJECTIVE the flag turns off; after the second,
							// break leaves the foreach, so a third or later OBJECTIVE is never
							// read.
							if(firstSecondary)
								firstSecondary = false;
							else
								break;
						}
					}		
				}
				else if(mapItem.Name == "ALLIES_LEVEL")
				{
					// Allied levels for source, towers and minions, all required integer
					// attributes.
					map.sourceLevel = int.Parse(mapItem.Attributes["SOURCE"].Value);
					map.towerLevel = int.Parse(mapItem.Attributes["TOWERS"].Value);
					map.minionLevel = int.Parse(mapItem.Attributes["MINIONS"].Value);
				}
				else if(mapItem.Name == "ENEMIES_LEVEL")
				{
					map.enemySourceLevel = int.Parse(mapItem.Attributes["SOURCE"].Value);
					map.enemyTowerLevel = int.Parse(mapItem.Attributes["TOWERS"].Value);
					map.enemyMinionLevel = int.Parse(mapItem.Attributes["MINIONS"].Value);
				}
				else if(mapItem.Name == "ENEMEIS_LEVEL_UP_TIME")
				{
					// Four enemy level-up times read as integers; any missing attribute throws.
					map.enemyLevelUpTimeHeroes = int.Parse(mapItem.Attributes["HEROES"].Value);
					map.enemyLevelUpTimeSource = int.Parse(mapItem.Attributes["SOURCE"].Value);
					map.enemyLevelUpTimeTower = int.Parse(mapItem.Attributes["TOWERS"].Value);
					map.enemyLevelUpTimeMinion = int.Parse(mapItem.Attributes["MINIONS"].Value);
				}
				
				else if(mapItem.Name == "HEROES")
				{
					// Each HERO child becomes one enemy HeroConfig appended to map.enemyHeroes in
					// XML order; other child names are skipped.
					foreach(XmlNode mapHero in mapItem.ChildNodes)
					{
						if(mapHero.Name == "HERO")
						{
							List<HeroConfig.SKILL_REPLACE> skillReplaceTemp = new List<HeroConfig.SKILL_REPLACE>();
							
							// A bonus absent from ATTRIBUTE_BONUS stays 0.
							float hp = 0;
							float attack = 0;
							float defense = 0;
							float speed = 0;
							float skill = 0;
							float range = 0;
							
							foreach(XmlNode mapHeroItem in mapHero.ChildNodes)
							{
								if(mapHeroItem.Name == "ATTRIBUTE_BONUS")
								{
									foreach(XmlNode mapHeroItemBonus in mapHeroItem.ChildNodes)
									{
										// Bonuses are stored as tenths: HP 25 becomes 2.5.
										// int.Parse rejects text like 2.5, so the XML must hold
										// whole numbers.
										if(mapHeroItemBonus.Name == "HP")
											hp = int.Parse(mapHeroItemBonus.InnerText)/10f;
										else if(mapHeroItemBonus.Name == "DAMAGE")
											attack = int.Parse(mapHeroItemBonus.InnerText)/10f;
										else if(mapHeroItemBonus.Name == "ARMOR")
											defense = int.Parse(mapHeroItemBonus.InnerText)/10f;
										else if(mapHeroItemBonus.Name == "MOVE")
											speed = int.Parse(mapHeroItemBonus.InnerText)/10f;
										else if(mapHeroItemBonus.Name == "ABILITY")
											skill = int.Parse(mapHeroItemBonus.InnerText)/10f;
										else if(mapHeroItemBonus.Name == "RANGE")
											range = int.Parse(mapHeroItemBonus.InnerText)/10f;
									}
								}
								else if(mapHeroItem.Name == "SKILLS")
								{
									// Every child of SKILLS is read whatever its name, and each
									// must carry ID and PREFAB attributes.
									foreach(XmlNode mapHeroSkill in mapHeroItem.ChildNodes)
									{
										skillReplaceTemp.Add(new HeroConfig.SKILL_REPLACE(int.Parse(mapHeroSkill.Attributes["ID"].Value), mapHeroSkill.Attributes["PREFAB"].Value));
									}
								}
							}
							
							// A hero with no skill entries gets null rather than an empty array.
							tempHero = new HeroConfig(
								mapHero.Attributes["ID"].Value, 
								int.Parse(mapHero.Attributes["LEVEL"].Value), 
								int.Parse(mapHero.Attributes["SKIN"].Value), 
								new HeroConfig.HERO_ATTRIBUTES(hp, attack, defense, speed, skill, range),
								(skillReplaceTemp.Count > 0 ? skillReplaceTemp.ToArray() : null)
							);
							
							map.enemyHeroes.Add(tempHero);
						}
					}
				}
				
			}
			
			// The tutorial check comes first, so a tutorial map is never listed even if
			// IS_QUICKMATCH is true. When several maps qualify, the last one parsed wins.
			if(map.primaryObjective == MapInfoLoader.PrimaryObjective.TUTORIAL)
			{
				setupMatchGO.tutorialMap = map;
			}
			else if(map.isQuickMatch)
			{
				setupMatchGO.quickMatchMap = map;
			}
			else
			{
				// Add to scroll list
				map.menuList = scrollList;
				// The row is created before listIndex is read, so uii.Index records this map's
				// position in the list.
				IUIListObject uii = scrollList.CreateItem(mapTemplate);
			
				// Set list object
				map.listIndex = uii.Index;		
				
				
				// The template receives the fully parsed map, including its list reference and
				// index.
				uii.gameObject.GetComponent<MapSelectionTemplate>().SetMap(map);
			}
		
		}
		//add the full version Map
		scrollList.CreateItem(lastItem);
	}
	
	/// <summary>
	/// Saves the full-version flag through Profile, then updates each row except the last, which is
	/// the lastItem row added in Awake. It clears the full-version button flag and sets the select
	/// button state to Locked. With an empty list, Count-1 is negative and the loop runs zero
	/// times.
	/// </summary>
	void FullVersionBought()
	{
		Profile.instance.Save(SaveKey.IAP_FULLVERSION, 1, true);
		for(int i = 0;i < scrollList.Count-1;i++)
		{
			MapSelectionTemplate temp = scrollList.GetItem(i).gameObject.GetComponent<MapSelectionTemplate>();
			
			temp.fullVersionButton = false;
			temp.selectButton.ChangeState(GUIButtonState.State.Locked);
		}
			
	}
	
}

/*
 * Data holder for a hero setup: an id, a level, a skin, six float attributes and a list of skill
 * replacements. The constructors only copy their arguments.
 */
using UnityEngine;

public class HeroConfig
{
	public class HERO_ATTRIBUTES
	{
		public float HP;
		public float Damage;
		public float Armor;
		public float Move;
		public float Ability;
		public float Range;


		public HERO_ATTRIBUTES(float hp, float damage, float armor, float move, float ability, float range)
		{
			HP  = hp;
			Damage = damage;
			Armor = armor;
			Move = move;
			Ability = ability;
			Range = range;

		}
	}

	/// <summary>
	/// Each entry pairs a skill index with the name of the prefab to use at that index.
	/// </summary>
	public class SKILL_REPLACE
	{
		public int index;
		public string prefabName;

		public SKILL_REPLACE(int index, string prefabName)
		{
			this.index = index;
			this.prefabName = prefabName;
		}
	}
	public int level;
	public string id;
	public int skinID;
	public HERO_ATTRIBUTES attributes;
	public SKILL_REPLACE[] newSkills;

	public HeroConfig (string id, int level, int skinID, HERO_ATTRIBUTES attributes, SKILL_REPLACE[] newSkills)
	{
		this.level = level;
		this.id = id;
		this.skinID = skinID;
		this.attributes = attributes;
		this.newSkills = newSkills;
		
	}
}

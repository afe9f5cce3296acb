// The items' inspector values (Items/*): each prefab's Skill with its name, prices per level, levels and icons.
using UnityEngine;

namespace GameHost
{
	/// <summary>
	/// One row of Items.All: the shop name, whether the item is passive, one gold and one crystal
	/// price per level, and the SkillData that the item's skill is equipped with.
	/// </summary>
	public class ItemData
	{
		public string name;
		public bool passive;
		/// <summary>
		/// Each array holds three entries, one per level. In every entry of All one of the two
		/// arrays is all zeros, so each item is priced in a single currency; for example, Troll
		/// Heart costs 20, 40, then 60 crystals.
		/// </summary>
		public int[] gold, crystals;
		public SkillData effect;
		/// <summary>
		/// The item's script type comes from its effect. Prefab names the built object after this
		/// type, so Health Potion's object is named ItemHealth.
		/// </summary>
		public System.Type script { get { return effect.script; } }

		public ItemData(string name, bool passive, int[] gold, int[] crystals, SkillData effect)
		{
			// The arrays are stored by reference, so the Skill that Prefab builds points at the
			// same arrays as the entry in All.
			this.name = name; this.passive = passive; this.gold = gold; this.crystals = crystals; this.effect = effect;
		}
	}

	public static class Items
	{
		/// <summary>
		/// The level count for passive items. Prefab caps non-passive items at one level, although
		/// their price arrays also hold three entries.
		/// </summary>
		public const int Levels = 3;

		// In the order of the language table's items: the order of Resources "Items". Each prefab is named by its item.
		public static readonly ItemData[] All =
		{
			new ItemData("Health Potion", false, new[] { 100, 100, 100 }, new[] { 0, 0, 0 },
				new SkillData(typeof(ItemHealth), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.CasterOnly, 100)),
			new ItemData("Elixir of Might", false, new[] { 0, 0, 0 }, new[] { 5, 5, 5 },
				new SkillData(typeof(ItemHealthAndBuff), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.CasterOnly, 80, AttributesController.BuffType.DamageBuff, 8) { duration = 10 }),
			new ItemData("Regeneration Flask", false, new[] { 150, 150, 150 }, new[] { 0, 0, 0 },
				new SkillData(typeof(ItemHealthOverTime), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.CasterOnly, 20, overTime: true)
				// Its script applies the effect again each second while in use: an aura, refreshed rather than stacked.
				{ build = skill => skill.GetComponentInChildren<SkillEffect>().effectManagement = AttributesController.EffectManagement.Aura }),
			new ItemData("Troll Heart", true, new[] { 0, 0, 0 }, new[] { 20, 40, 60 },
				new SkillData(typeof(ItemHealthOverTimeHeroBuffPassive), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.AllyTeam, 0, AttributesController.BuffType.HealthBuff, 50)),
			new ItemData("War Drums", false, new[] { 200, 200, 200 }, new[] { 0, 0, 0 },
				new SkillData(typeof(ItemHeroBuff), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.CasterOnly, 0, AttributesController.BuffType.DamageBuff, 10) { duration = 10 }),
			new ItemData("Iron Amulet", true, new[] { 1000, 2000, 3000 }, new[] { 0, 0, 0 },
				new SkillData(typeof(ItemHeroBuffPassive), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.AllyTeam, 0, AttributesController.BuffType.ArmorBuff, 4)),
			new ItemData("Earthquake Scroll", false, new[] { 0, 0, 0 }, new[] { 8, 8, 8 },
				new SkillData(typeof(ItemEarthquake), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.EnemyTeam, -30) { flag = "affectUnits" }),
			new ItemData("Entangling Roots", false, new[] { 250, 250, 250 }, new[] { 0, 0, 0 },
				new SkillData(typeof(ItemEntangle), Skill.typePosition.Local, SkillEffect.typeTarget.EnemyTeam, -15) { stun = 3, parts = new[] { "graphics/Area" } }),
			new ItemData("Town Portal", false, new[] { 80, 80, 80 }, new[] { 0, 0, 0 },
				new SkillData(typeof(ItemTeleport), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.CasterOnly) { flag = "isTowngate" }),
			new ItemData("Pilgrim Boots", true, new[] { 0, 0, 0 }, new[] { 15, 30, 45 },
				new SkillData(typeof(ItemTeleportHeroBuffPassive), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.AllyTeam, 0, AttributesController.BuffType.MovementBuff, 1)),
			new ItemData("Battle Banner", false, new[] { 300, 300, 300 }, new[] { 0, 0, 0 },
				new SkillData(typeof(ItemAreaBuff), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.AllyTeam, 0, AttributesController.BuffType.ArmorBuff, 5) { type = Skill.typeSkill.Stay }),
			new ItemData("Healing Totem", false, new[] { 0, 0, 0 }, new[] { 10, 10, 10 },
				new SkillData(typeof(ItemAreaBuffAndHealthOverTime), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.AllyTeam, 15, AttributesController.BuffType.ArmorBuff, 3, true) { type = Skill.typeSkill.Stay }),
			new ItemData("Sacred Spring", false, new[] { 350, 350, 350 }, new[] { 0, 0, 0 },
				new SkillData(typeof(ItemAreaHealthOverTime), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.AllyTeam, 15, overTime: true) { type = Skill.typeSkill.Stay }),
			new ItemData("Void Orb", false, new[] { 0, 0, 0 }, new[] { 12, 12, 12 },
				new SkillData(typeof(ItemBlackHole), Skill.typePosition.Local, SkillEffect.typeTarget.EnemyTeam, -10)),
			new ItemData("Concussion Bomb", false, new[] { 220, 220, 220 }, new[] { 0, 0, 0 },
				new SkillData(typeof(ItemConcussionBomb), Skill.typePosition.Local, SkillEffect.typeTarget.EnemyTeam, -20)),
			new ItemData("Thunder Bomb", false, new[] { 0, 0, 0 }, new[] { 9, 9, 9 },
				new SkillData(typeof(ItemConcussionBombHeroBuff), Skill.typePosition.Local, SkillEffect.typeTarget.EnemyTeam, -25) { stun = 2 }),
		};

		/// <summary>
		/// Registers one builder per entry of All, under "Items/" plus the item name. Each builder
		/// runs Prefab with its entry and that entry's position in All, and the position picks the
		/// item's icons.
		/// </summary>
		public static void Register()
		{
			for (int i = 0; i < All.Length; i++)
			{
				ItemData d = All[i];
				// A copy is made for each iteration. A lambda that captured the for variable i
				// itself would share one variable across all iterations and would see its final
				// value, All.Length, when it runs.
				int index = i;
				// The item name is both the resource path and, through Prefab, the Skill's sName.
				// MenuShop's Pack relies on that sName to find items such as "War Drums".
				Resources.Register("Items/" + d.name, () => Prefab(d, index));
			}
		}

		/// <summary>
		/// Builds one item's object in two steps: first a Skill holding the item's name, prices and
		/// atlas rects, then the effect's components through Units.Equip.
		/// </summary>
		static GameObject Prefab(ItemData d, int index)
		{
			GameObject go = Build.Object(d.script.Name);
			Build.Add<Skill>(go, s =>
			{
				s.sName = d.name;
				s.isItem = true;
				s.sounds = new AudioClip[8];
				s.isPassive = d.passive;
				// Passive items get Levels (3) levels to buy, and all others get 1. For Iron
				// Amulet the three levels cost 1000, 2000 and 3000 gold.
				s.itemMaxLevel = d.passive ? Levels : 1;
				s.itemGold = d.gold;
				s.itemCrystal = d.crystals;
				s.itemPremiumGold = d.gold;
				// Icons are 64-pixel cells in one row, one cell per item in All order, with the
				// gray version one row below. Town Portal, at index 8, gets Rect(512, 0, 64, 64),
				// gray Rect(512, 64, 64, 64) and card image Rect(1024, 0, 128, 128).
				s.picture = new Rect(64 * index, 0, 64, 64);
				s.grayPicture = new Rect(64 * index, 64, 64, 64);
				s.itemCardImage = new Rect(128 * index, 0, 128, 128);
			});
			Units.Equip(go, d.effect);
			// Runs after Equip, so for passive items Permanent is the last management value
			// written to the SkillEffect found in the children.
			if (d.passive) go.GetComponentInChildren<SkillEffect>().effectManagement = AttributesController.EffectManagement.Permanent;
			return go;
		}
	}
}

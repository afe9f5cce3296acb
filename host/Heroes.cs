// The eleven heroes' inspector values, shared by their menu stats (HeroesStats/*) and their battle prefabs (Heroes/*).
using System;
using UnityEngine;

namespace GameHost
{
	public class HeroData
	{
		public string prefab, name;
		public int hp, gold, crystals;
		public float damage, movement, armor, range;
		public bool playable;
		public SkillData[] skills;
		public string[] parts = new string[0], clips = new string[0];

		public HeroData(string prefab, string name, int hp, float damage, float movement, float armor, float range, int gold, int crystals, bool playable)
		{
			this.prefab = prefab; this.name = name; this.hp = hp; this.damage = damage; this.movement = movement;
			this.armor = armor; this.range = range; this.gold = gold; this.crystals = crystals; this.playable = playable;
		}
	}

	// A hero's skill: its script, how it aims, and its effect: on whom, health change (damage negative), buff, over time;
	// a lasting area (Stay), an inspector switch of the script (flag) and the effect art its script finds by path (parts).
	public class SkillData
	{
		public Type script;
		public SkillEffect.typeTarget target;
		public float health, buffValue, stun;
		public AttributesController.BuffType buff;
		public bool overTime;
		public Skill.typePosition position;
		public Skill.typeSkill type;
		public string flag;
		public string[] parts = new string[0];

		public SkillData(Type script, Skill.typePosition position, SkillEffect.typeTarget target, float health, AttributesController.BuffType buff = AttributesController.BuffType.NoBuff, float buffValue = 0, bool overTime = false)
		{
			this.script = script; this.position = position; this.target = target; this.health = health; this.buff = buff; this.buffValue = buffValue; this.overTime = overTime;
		}
	}

	public static class Heroes
	{
		// The Soultaker's knife in one hand (L or R), down its bone path.
		static string Knife(string side)
		{
			return "Graphics/Base HumanPelvis/Base HumanSpine1/Base HumanSpine2/Base HumanSpine3/Base HumanRibcage/Base Human" + side + "Collarbone/Base Human" + side + "Upperarm/Base Human" + side + "Forearm/Base Human" + side + "Palm/rending leap_knife";
		}
		public const int Skins = 3;

		// In the order of SceneInitializer's hero names (PLAYER_HERO_n is the index).
		public static readonly HeroData[] All =
		{
			new HeroData("01Orc", "Ravager", 480, 38, 120, 12, 1, 0, 0, true) { skills = new[] {
				new SkillData(typeof(OrcLeap), Skill.typePosition.Local, SkillEffect.typeTarget.EnemyTeam, -40),
				new SkillData(typeof(OrcViciousSwing), Skill.typePosition.Rotation, SkillEffect.typeTarget.EnemyTeam, -80),
				new SkillData(typeof(OrcRegeneration), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.CasterOnly, 20, overTime: true),
				new SkillData(typeof(OrcPossession), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.CasterOnly, 0, AttributesController.BuffType.DamageBuff, 10) },
				parts = new[] { "Graphics/ViciousSwing_particle" } },
			new HeroData("02Paladin", "Crusader", 420, 30, 110, 16, 1, 0, 0, true) { skills = new[] {
				new SkillData(typeof(PaladinEagleFlight), Skill.typePosition.Local, SkillEffect.typeTarget.EnemyTeam, -50) { parts = new[] { "BrightSword/big_sword", "BrightSword/big_sword/swordcometa", "BrightSword/big_sword/swordexplosion", "BrightSword/big_sword/pivotFire/swordfire" } },
				new SkillData(typeof(PaladinLayOnHands), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.AllyTeam, 60),
				new SkillData(typeof(PaladinSweep), Skill.typePosition.Rotation, SkillEffect.typeTarget.EnemyTeam, -45),
				new SkillData(typeof(PaladinBlindingLight), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.EnemyTeam, 0, AttributesController.BuffType.DamageBuff, -10) { type = Skill.typeSkill.Stay } },
				parts = new[] { "Graphics/EagleFlight", "Graphics/blindingball/blinding_fire", "Graphics/blindingball/blinding_plane1", "Graphics/blindingball/blinding_plane2", "Graphics/blinding_meshsky", "Graphics/root/spine/chest/r_cravicle/r_forarm/r_arm/r_hand/sword/sword0/heal_sword", "Graphics/root/spine/chest/r_cravicle/r_forarm/r_arm/r_hand/sword/sword0/sword_mesh" } },
			new HeroData("03Soultaker", "Soultaker", 320, 34, 130, 8, 3.5f, 0, 0, true) { skills = new[] {
				new SkillData(typeof(SoultakerHornetNest), Skill.typePosition.Local, SkillEffect.typeTarget.EnemyTeam, -10, overTime: true),
				new SkillData(typeof(SoultakerCalledShot), Skill.typePosition.Opponent, SkillEffect.typeTarget.EnemyTeam, -60) { parts = new[] { "GFX_ParalyzeFX", "Hit_Effect" } },
				new SkillData(typeof(SoultakerRendingDash), Skill.typePosition.Rotation, SkillEffect.typeTarget.EnemyTeam, -40),
				new SkillData(typeof(SoultakerSacrificialDagger), Skill.typePosition.Opponent, SkillEffect.typeTarget.EnemyTeam, -15, overTime: true) { parts = new[] { "Hit_Effect" } } },
				parts = new[] { "Graphics/AttackPivot", "Graphics/rending_dash_trails", Knife("L"), Knife("R") },
				clips = new[] { "attack3", "attack4", "hornet nest", "rending leap_start", "rending leap_end" } },
			new HeroData("04SandQueen", "Sand Queen", 300, 36, 115, 7, 3, 5000, 250, false) { skills = new[] {
				new SkillData(typeof(SQueenClaimLife), Skill.typePosition.Opponent, SkillEffect.typeTarget.EnemyTeam, -40),
				new SkillData(typeof(SQCurse), Skill.typePosition.Opponent, SkillEffect.typeTarget.EnemyTeam, -10, AttributesController.BuffType.ArmorBuff, -3, true) { parts = new[] { "FXTargets/cilindro", "FXTargets/cilindro/cilindro_cursefinish1", "FXTargets/cilindro/cilindro_cursefinish2", "FXTargets/esfera", "FXTargets/esfera/plane_cursedown1", "FXTargets/esfera/plane_cursedown2", "FXTargets/esfera/sphere_curse" } },
				new SkillData(typeof(SQStorm), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.EnemyTeam, -30),
				new SkillData(typeof(SQSummoning), Skill.typePosition.Opponent, SkillEffect.typeTarget.EnemyTeam, -50) },
				parts = new[] { "Graphics/claimlife_ball", "Graphics/claimlife_in", "Graphics/magic1", "Graphics/magic2", "Graphics/root/spine1/spine2/chest/neck/head/head0/plane_sands", "Graphics/summoning", "skillTarget" },
				clips = new[] { "claimlife", "curse", "bots", "summoning" } },
			new HeroData("05MindEater", "Mind-Eater", 340, 32, 110, 9, 2.5f, 6000, 250, false),
			new HeroData("06Phoenix", "Sunbird", 310, 33, 125, 7, 3, 0, 250, false),
			new HeroData("07PillBug", "Pill Bug", 450, 30, 105, 18, 2, 0, 250, false),
			new HeroData("08RedStorm", "Red Storm", 460, 40, 120, 14, 1, 0, 250, false),
			new HeroData("09GhostEmperor", "Ghost Emperor", 350, 35, 115, 10, 3, 0, 250, false),
			new HeroData("10DarkElf", "Shade Countess", 290, 42, 135, 6, 4, 0, 250, false),
			new HeroData("11ElectricDemon", "Electric Demon", 330, 40, 115, 8, 3, 8000, 250, false),
		};

		// HeroesStats/*: each hero's menu stats, prices and skins.
		public static void RegisterStats()
		{
			for (int i = 0; i < All.Length; i++)
			{
				HeroData d = All[i];
				int index = i;
				Resources.Register("HeroesStats/" + d.prefab, () => Stats(d, index));
				Resources.Register("HeroesSkin/" + d.name + "/SkinsMaterial", () => new Material { name = d.name + " skins" });
			}
		}

		static GameObject Stats(HeroData d, int index)
		{
			GameObject go = Build.Object(d.prefab);
			HeroStats s = Build.Add<HeroStats>(go);
			s.sName = d.name;
			s.hpMax = s.hpCurrent = d.hp;
			s.hpMaxIncreasePerLevel = d.hp / 10;
			s.damage = d.damage;
			s.damageIncreasePerLevel = 2;
			s.movement = d.movement;
			s.movementIncreasePerLevel = 1;
			s.armor = d.armor;
			s.armorIncreasePerLevel = 0.5f;
			s.attackRange = d.range;
			s.attackIncreasePerLevel = 0.05f;
			s.levelCurrent = 1;
			s.gold = d.gold;
			s.crystals = d.crystals;
			s.playable = d.playable;
			s.iconSmall = new Rect(64 * index, 0, 64, 64);
			s.heroIconsMaterial = new Material { name = d.name + " icons" };
			s.heroSkinsMaterial = new Material { name = d.name + " skins" };
			s.numberOfSkins = Skins;
			s.skinList = Build.Object("Skins", go.transform);
			for (int k = 0; k < Skins; k++)
			{
				SkinTemplate skin = Build.Add<SkinTemplate>(Build.Object("Skin" + k, s.skinList.transform));
				skin.intIndex = k;
				skin.backgroundColor = (SkinTemplate.BACKGROUND_COLOR)(k + 1);
				skin.skinID = d.name + "_skin" + k;
				skin.isFree = k == 0;
				skin.isGold = k == 1;
				skin.price = k == 1 ? 3000 : 190;
				skin.background = Build.Add<SimpleSprite>(Build.Object("Background", skin.transform));
				skin.heroImage = Build.Add<SimpleSprite>(Build.Object("HeroImage", skin.transform));
			}
			return go;
		}
	}
}

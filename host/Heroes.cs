// The eleven heroes' inspector values, shared by their menu stats (HeroesStats/*) and their battle prefabs (Heroes/*).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameHost
{
	/// <summary>
	/// One hero's data. prefab keys its Heroes/ and HeroesStats/ resources, and name keys its skins
	/// path and labels its stats and materials.
	/// </summary>
	public class HeroData
	{
		public string prefab, name;
		public int hp, gold, crystals;
		public float damage, movement, armor, range;
		public bool playable;
		/// <summary>
		/// Each hero in All lists four skills. Index 0 is SKILL1 when SkillStats builds its key.
		/// </summary>
		public SkillData[] skills;
		/// <summary>
		/// parts and clips start as empty arrays rather than null, and rows in All set only the
		/// ones they use.
		/// </summary>
		public string[] parts = new string[0], clips = new string[0];
		/// <summary>
		/// Null unless set. In All only the Mind-Eater sets it, adding a SkinnedMeshRenderer on a
		/// new object at Graphics/parasita/head/parasite/mesh.
		/// </summary>
		public Action<GameObject> build;

		/// <summary>
		/// The numbers come in an order unlike the fields: hp, damage, movement, armor, range, then
		/// gold, crystals and playable. The Orc's row reads hp 480, damage 38, movement 120, armor
		/// 12 and range 1, costs 0 gold and 0 crystals, and is playable.
		/// </summary>
		public HeroData(string prefab, string name, int hp, float damage, float movement, float armor, float range, int gold, int crystals, bool playable)
		{
			this.prefab = prefab; this.name = name; this.hp = hp; this.damage = damage; this.movement = movement;
			this.armor = armor; this.range = range; this.gold = gold; this.crystals = crystals; this.playable = playable;
		}
	}

	// A hero's skill or an item: its script, how it aims, and its effect: on whom, health change (damage negative), buff,
	// over time (a hero's skill has its values per level in the language table, HEROn.SKILLm.STATS; an item's stand here);
	// a lasting area (Stay), an inspector switch of the script (flag), other inspector values ("field value", per level
	// for arrays), how many such effects it holds, the effect art its script finds by path (parts) and what else its
	// prefab holds or changes (build, given the skill object once its effects are set).
	public class SkillData
	{
		/// <summary>
		/// A Type such as typeof(OrcLeap), not an instance of the script.
		/// </summary>
		public Type script;
		public SkillEffect.typeTarget target;
		/// <summary>
		/// stun and duration are set by neither constructor, so they stay 0 unless an initializer
		/// sets them.
		/// </summary>
		public float health, buffValue, stun, duration;
		public AttributesController.BuffType buff;
		public bool overTime;
		public Skill.typePosition position;
		public Skill.typeSkill type;
		public string flag;
		public string[] parts = new string[0], values = new string[0];
		/// <summary>
		/// Starts at 1. In All only the Pill Bug's firebomb and the Red Storm's charge raise it, to
		/// 2.
		/// </summary>
		public int effects = 1;
		public Action<GameObject> build;

		/// <summary>
		/// The form that takes health and buffValue. buff defaults to NoBuff and overTime to false.
		/// </summary>
		public SkillData(Type script, Skill.typePosition position, SkillEffect.typeTarget target, float health, AttributesController.BuffType buff = AttributesController.BuffType.NoBuff, float buffValue = 0, bool overTime = false)
		{
			this.script = script; this.position = position; this.target = target; this.health = health; this.buff = buff; this.buffValue = buffValue; this.overTime = overTime;
		}

		/// <summary>
		/// Chains to the full form with health 0 and buffValue 0. Calls with three arguments, a
		/// BuffType fourth, or a named overTime resolve here, since the other form needs a float
		/// health. Every row in All uses this form, so their health stays 0.
		/// </summary>
		public SkillData(Type script, Skill.typePosition position, SkillEffect.typeTarget target, AttributesController.BuffType buff = AttributesController.BuffType.NoBuff, bool overTime = false)
			: this(script, position, target, 0, buff, 0, overTime) { }
	}

	public static class Heroes
	{
		// A hand (L or R) down a biped's bone path (its bones named after it).
		static string Palm(string biped, string side)
		{
			// The biped name is joined to each bone name without a separator. So Palm("Base
			// Human", "L") runs Graphics/Base HumanPelvis/... down to Base HumanLPalm, and the
			// Pill Bug's right palm ends in PillbugRPalm.
			return "Graphics/" + biped + "Pelvis/" + biped + "Spine1/" + biped + "Spine2/" + biped + "Spine3/" + biped + "Ribcage/" + biped + side + "Collarbone/" + biped + side + "Upperarm/" + biped + side + "Forearm/" + biped + side + "Palm";
		}
		/// <summary>
		/// The number of skins each hero gets in Stats.
		/// </summary>
		public const int Skins = 3;

		// The Firewall's five shots, their targets in a row before the Sunbird, and where each lands a fireplace and a
		// burnt floor; a fireplace's clip ends (played back) by calling DismissFireplace through the game's AnimationEvent.
		static void Firewall(GameObject skill)
		{
			// The build hook receives the skill object, which by now already holds its
			// PhoenixFirewall script.
			PhoenixFirewall wall = skill.GetComponent<PhoenixFirewall>();
			// Each pass adds one entry to each of the four lists, so index i of targets, shots,
			// fireplace and burnFloor all belong to shot i.
			for (int i = 0; i < 5; i++)
			{
				Transform target = Build.Object("Position/Target" + i, skill.transform).transform;
				// Targets sit in a row three ahead on local z, with x from -2 to 2: shot 0 at (-2,
				// 0, 3) and shot 4 at (2, 0, 3).
				target.localPosition = new Vector3(i - 2, 0, 3);
				wall.targets.Add(target);
				Transform shot = Build.Object("Shot" + i, skill.transform).transform;
				Units.Fx("ShotPivot/phoenix_shot/trail", shot);
				wall.shots.Add(shot);
				GameObject fireplace = Units.Fx("Fireplace" + i + ":firewall_fireplace", skill.transform);
				// Fully qualified because the next line uses the game's own class named
				// AnimationEvent. This adds a Unity event to the fireplace's first clip that calls
				// OnActivate 0.05 s in.
				fireplace.GetComponent<Animation>().clips[0].events.Add(new UnityEngine.AnimationEvent { functionName = "OnActivate", time = 0.05f });
				// objectToActivate is the skill object, the one holding PhoenixFirewall.
				Build.Add<AnimationEvent>(fireplace, e => { e.objectToActivate = skill; e.method = "DismissFireplace"; });
				wall.fireplace.Add(fireplace.transform);
				wall.burnFloor.Add(Units.Fx("BurnFloor" + i, skill.transform).transform);
			}
		}

		// In the order of SceneInitializer's hero names (PLAYER_HERO_n is the index).
		public static readonly HeroData[] All =
		{
			new HeroData("01Orc", "Ravager", 480, 38, 120, 12, 1, 0, 0, true) { skills = new[] {
				new SkillData(typeof(OrcLeap), Skill.typePosition.Local, SkillEffect.typeTarget.EnemyTeam),
				new SkillData(typeof(OrcViciousSwing), Skill.typePosition.Rotation, SkillEffect.typeTarget.EnemyTeam),
				new SkillData(typeof(OrcRegeneration), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.CasterOnly, overTime: true),
				new SkillData(typeof(OrcPossession), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.CasterOnly, AttributesController.BuffType.DamageBuff) },
				parts = new[] { "Graphics/ViciousSwing_particle" } },
			new HeroData("02Paladin", "Crusader", 420, 30, 110, 16, 1, 0, 0, true) { skills = new[] {
				new SkillData(typeof(PaladinEagleFlight), Skill.typePosition.Local, SkillEffect.typeTarget.EnemyTeam) { parts = new[] { "BrightSword/big_sword", "BrightSword/big_sword/swordcometa", "BrightSword/big_sword/swordexplosion", "BrightSword/big_sword/pivotFire/swordfire" } },
				new SkillData(typeof(PaladinLayOnHands), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.AllyTeam),
				new SkillData(typeof(PaladinSweep), Skill.typePosition.Rotation, SkillEffect.typeTarget.EnemyTeam),
				new SkillData(typeof(PaladinBlindingLight), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.EnemyTeam, AttributesController.BuffType.DamageBuff) { type = Skill.typeSkill.Stay, values = new[] { "timeToFinish 2" } } },
				parts = new[] { "Graphics/EagleFlight", "Graphics/blindingball/blinding_fire", "Graphics/blindingball/blinding_plane1", "Graphics/blindingball/blinding_plane2", "Graphics/blinding_meshsky", "Graphics/root/spine/chest/r_cravicle/r_forarm/r_arm/r_hand/sword/sword0/heal_sword", "Graphics/root/spine/chest/r_cravicle/r_forarm/r_arm/r_hand/sword/sword0/sword_mesh" } },
			new HeroData("03Soultaker", "Soultaker", 320, 34, 130, 8, 3.5f, 0, 0, true) { skills = new[] {
				new SkillData(typeof(SoultakerHornetNest), Skill.typePosition.Local, SkillEffect.typeTarget.EnemyTeam, overTime: true),
				new SkillData(typeof(SoultakerCalledShot), Skill.typePosition.Opponent, SkillEffect.typeTarget.EnemyTeam) { parts = new[] { "GFX_ParalyzeFX", "Hit_Effect" } },
				new SkillData(typeof(SoultakerRendingDash), Skill.typePosition.Rotation, SkillEffect.typeTarget.EnemyTeam),
				new SkillData(typeof(SoultakerSacrificialDagger), Skill.typePosition.Opponent, SkillEffect.typeTarget.EnemyTeam, overTime: true) { parts = new[] { "Hit_Effect" } } },
				parts = new[] { "Graphics/AttackPivot", "Graphics/rending_dash_trails", Palm("Base Human", "L") + "/rending leap_knife", Palm("Base Human", "R") + "/rending leap_knife" },
				clips = new[] { "attack3", "attack4", "hornet nest", "rending leap_start", "rending leap_end" } },
			new HeroData("04SandQueen", "Sand Queen", 300, 36, 115, 7, 3, 5000, 250, false) { skills = new[] {
				new SkillData(typeof(SQueenClaimLife), Skill.typePosition.Opponent, SkillEffect.typeTarget.EnemyTeam),
				new SkillData(typeof(SQCurse), Skill.typePosition.Opponent, SkillEffect.typeTarget.EnemyTeam, AttributesController.BuffType.ArmorBuff, true) { parts = new[] { "FXTargets/cilindro", "FXTargets/cilindro/cilindro_cursefinish1", "FXTargets/cilindro/cilindro_cursefinish2", "FXTargets/esfera", "FXTargets/esfera/plane_cursedown1", "FXTargets/esfera/plane_cursedown2", "FXTargets/esfera/sphere_curse" } },
				new SkillData(typeof(SQStorm), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.EnemyTeam) { values = new[] { "timeToFinish 2" } },
				new SkillData(typeof(SQSummoning), Skill.typePosition.Opponent, SkillEffect.typeTarget.EnemyTeam) },
				parts = new[] { "Graphics/claimlife_ball", "Graphics/claimlife_in", "Graphics/magic1", "Graphics/magic2", "Graphics/root/spine1/spine2/chest/neck/head/head0/plane_sands", "Graphics/summoning", "skillTarget" },
				clips = new[] { "claimlife", "curse", "bots", "summoning" } },
			new HeroData("05MindEater", "Mind-Eater", 340, 32, 110, 9, 2.5f, 6000, 250, false) { skills = new[] {
				new SkillData(typeof(MindEaterParasite), Skill.typePosition.Opponent, SkillEffect.typeTarget.EnemyTeam),
				new SkillData(typeof(MindEaterDevourMind), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.EnemyTeam, overTime: true) { type = Skill.typeSkill.Stay,
					build = skill => { for (int i = 0; i < 12; i++) Build.New("devour_stun", skill.transform); } },
				new SkillData(typeof(MindEaterHiveMind), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.AllyTeam, AttributesController.BuffType.ArmorBuff) { type = Skill.typeSkill.Stay, values = new[] { "effectDuration 4" },
					build = skill => skill.GetComponent<MindEaterHiveMind>().mindEyes = new[] { Units.Fx("mind_eye1", skill.transform).transform, Units.Fx("mind_eye2", skill.transform).transform, Units.Fx("mind_eye3", skill.transform).transform } },
				new SkillData(typeof(MindEaterBlackHole), Skill.typePosition.Local, SkillEffect.typeTarget.EnemyTeam) },
				parts = new[] { "Graphics/root/brain:cerebro_alpha", "Graphics/root/rays", "Graphics/root/blackhole_waves", "Graphics/root/devour_circle", "Graphics/root/parasite_splash", "Graphics/AttackPivot", "Graphics/gosma", "Graphics/splash2", "Graphics/parasita/head", "Graphics/parasita/head/parasite:reaver" },
				clips = new[] { "parasite" }, build = hero => Build.Add<SkinnedMeshRenderer>(Build.Object("Graphics/parasita/head/parasite/mesh", hero.transform)) },
			new HeroData("06Phoenix", "Sunbird", 310, 33, 125, 7, 3, 0, 250, false) { skills = new[] {
				new SkillData(typeof(PhoenixEnflame), Skill.typePosition.Opponent, SkillEffect.typeTarget.EnemyTeam, overTime: true) { type = Skill.typeSkill.Stay, values = new[] { "speed 0.3", "overtimeDuration 3" } },
				new SkillData(typeof(PhoenixFirewall), Skill.typePosition.Rotation, SkillEffect.typeTarget.EnemyTeam, overTime: true) { type = Skill.typeSkill.Stay, values = new[] { "duration 2" }, build = Firewall },
				new SkillData(typeof(PhoenixFlameOfHope), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.AllyTeam),
				new SkillData(typeof(PhoenixRebirth), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.EnemyTeam) { parts = new[] { "rebirth_egg/fireeffect", "TargetsPosition/Explosions/rebirth_explosion1", "TargetsPosition/Explosions/rebirth_explosion2", "TargetsPosition/Explosions/rebirth_explosion3", "HitPivot" } } },
				parts = new[] { "Graphics/Rebirth/selfExplosion", "Graphics/Rebirth/rebirth_fireball", "Graphics/Rebirth/rebirth_yellowphoenix/phoenix/sparckles" },
				clips = new[] { "enflame", "firewall", "flameOfHope", "rebirth", "rebirth_to_egg" } },
			new HeroData("07PillBug", "Pill Bug", 450, 30, 105, 18, 2, 0, 250, false) { skills = new[] {
				new SkillData(typeof(PillbugChakram), Skill.typePosition.Opponent, SkillEffect.typeTarget.EnemyTeam) { parts = new[] { "pill_rang_pivot/trail", "pill_rang_pivot/chakram_hit1", "pill_rang_pivot/chakram_hit2", "pill_rang_pivot/chakram_hit3", "pill_rang_pivot/chakram_hit4", "pill_rang_pivot/pill_rangAnimation/pill_Rang" } },
				new SkillData(typeof(PillbugFlashBomb), Skill.typePosition.Local, SkillEffect.typeTarget.EnemyTeam) { parts = new[] { "FlashBomb_pivot", "TargetsPosition/explosion_pivot/FlashBomb_explosion" } },
				new SkillData(typeof(PillbugBurrow), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.CasterOnly, AttributesController.BuffType.MovementBuff),
				new SkillData(typeof(PillbugDFirebomb), Skill.typePosition.WaveLocal, SkillEffect.typeTarget.EnemyTeam) { effects = 2 } },
				parts = new[] { "Graphics/burrow_pile_pivot/burrow_pile:armorOut,armorIn", "Graphics/burrow_pile_pivot/burrow_pile/monte3:pile_moving", "Graphics/burrow_pile_pivot/burrow_pile/avalanche", "Graphics/burrow_pile_pivot/burrow_pile/pedras", "Graphics/burrow_explosion", "Graphics/burrow_hole:burrow_in,burrow_out", "Graphics/pillbug_trail", "Graphics/ultimate_ball/Pillbug_UltimateBall", "Graphics/ultimate_ball/Ultimate_BallTrail", "Graphics/ultimate_ball/Plane001", "Graphics/ultimate_ball/explosion", Palm("Pillbug", "R") + "/pill_rang", Palm("Pillbug", "R") + "/Flash_bomb" },
				clips = new[] { "burrowin", "burrowout", "chakram", "ultimatein", "UltimateBall", "ultimateout", "flashbomb" } },
			new HeroData("08RedStorm", "Red Storm", 460, 40, 120, 14, 1, 0, 250, false) { skills = new[] {
				new SkillData(typeof(RedStormCharge), Skill.typePosition.WaveOpponent, SkillEffect.typeTarget.EnemyTeam) { effects = 2, values = new[] { "distance 6" } },
				new SkillData(typeof(RedStormCaladbolg), Skill.typePosition.WaveRotation, SkillEffect.typeTarget.EnemyTeam) { values = new[] { "speedFactor 0.8", "scaleFactor 1.1", "minSpeed 2", "damageMultiplier 2", "constDamage 5" } },
				new SkillData(typeof(RedStormPushThrough), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.EnemyTeam, overTime: true) { type = Skill.typeSkill.Stay, values = new[] { "duration 2" } },
				new SkillData(typeof(RedStormShatterBlow), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.EnemyTeam) },
				parts = new[] { "Graphics/root/spine1/spine2/torax/r_cravicle/r_forarm/r_arm/r_hand/joint22/trail_caladbolg", "Graphics/root/spine1/spine2/torax/r_cravicle/r_forarm/r_arm/r_hand/joint22/caladbolg_fire", "Graphics/root/spine1/spine2/torax/r_cravicle/r_forarm/r_arm/r_hand/joint22/ultimate_glow_arma", "Graphics/root/spine1/spine2/torax/r_cravicle/r_forarm/r_arm/r_hand/joint22/push_brilho_arma", "Graphics/charge/explosion", "Graphics/charge/fx_horizontal", "Graphics/charge/fx_vertical", "Graphics/push/escudos", "Graphics/push/escudos/arco", "Graphics/push/push_chao", "Graphics/ultimate/explosion", "Graphics/ultimate/explosion/dust", "Graphics/ultimate/rachaduras", "Graphics/ultimate/pedras/peca1", "Graphics/ultimate/pedras/peca2", "Graphics/ultimate/pedras/peca3", "Graphics/ultimate/pedras/peca4" },
				clips = new[] { "caladbolg", "charge", "chargeHit", "push", "ultimate" } },
			new HeroData("09GhostEmperor", "Ghost Emperor", 350, 35, 115, 10, 3, 0, 250, false) { skills = new[] {
				new SkillData(typeof(GhostEmperorChiBlast), Skill.typePosition.Rotation, SkillEffect.typeTarget.EnemyTeam) { values = new[] { "timesToEffect 1", "timeEffectInterval 0.3" }, parts = new[] { "dragonHead/trail", "energySphere:skill1_dummy" } },
				new SkillData(typeof(GhostEmperorInspire), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.AllyTeam, AttributesController.BuffType.DamageBuff) { type = Skill.typeSkill.Stay, values = new[] { "effectDuration 4" }, parts = new[] { "spriteEffect/Pivot/skill2_floor:skill2_floor_start", "spriteEffect/fire1", "spriteEffect/fire2", "activationEffect:skill2_flare" },
					build = skill => Build.Add<InspireComponent>(skill.transform.Find("spriteEffect").gameObject, i => i.fireList.AddRange(i.GetComponentsInChildren<Renderer>())) },
				new SkillData(typeof(GhostEmperorSpiritForm), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.CasterOnly, AttributesController.BuffType.ArmorBuff) { parts = new[] { "spriteEffect/Pivot" } },
				new SkillData(typeof(GhostEmperorEternalArmy), Skill.typePosition.Opponent, SkillEffect.typeTarget.EnemyTeam, overTime: true) { type = Skill.typeSkill.Stay, parts = new[] { "army/leader_army" },
					build = skill => Build.Add<TriggerSendMessage>(Build.Object("Area", skill.transform, typeof(SphereCollider)), t => { t.go = skill.GetComponent<GhostEmperorEternalArmy>(); t.collider.isTrigger = true; ((SphereCollider)t.collider).radius = 4; }) } } },
			new HeroData("10DarkElf", "Shade Countess", 290, 42, 135, 6, 4, 0, 250, false) { skills = new[] {
				new SkillData(typeof(DarkElfPoisonBolt), Skill.typePosition.Opponent, SkillEffect.typeTarget.EnemyTeam, overTime: true) { parts = new[] { "poisonBolt/trail" } },
				new SkillData(typeof(DarkElfHailOfArrows), Skill.typePosition.Local, SkillEffect.typeTarget.EnemyTeam) { parts = new[] { "pentagramAssets/Effects/pentagrama_darkelf", "pentagramAssets/Effects/circle", "pentagramAssets/Effects/targets/target1", "pentagramAssets/Effects/targets/target2", "pentagramAssets/Effects/targets/target3", "pentagramAssets/Effects/targets/target4", "pentagramAssets/Effects/targets/target5", "pentagramAssets/Effects/arrow_skill2_1", "pentagramAssets/Effects/arrow_skill2_2", "pentagramAssets/Effects/arrow_skill2_3", "pentagramAssets/Effects/arrow_skill2_4", "pentagramAssets/Effects/arrow_skill2_5", "arrowLaunch/big_arrow:big_arrow", "arrowLaunch/trail" } },
				new SkillData(typeof(DarkElfVoidStep), Skill.typePosition.Local, SkillEffect.typeTarget.CasterOnly, AttributesController.BuffType.MovementBuff),
				new SkillData(typeof(DarkElfVoidPortal), Skill.typePosition.Opponent, SkillEffect.typeTarget.EnemyTeam) { parts = new[] { "voidHand/evil_hand:Take 001", "voidHand/FX/fx_evilhand:smoke_anims" } } },
				clips = new[] { "attack1", "ultimate" } },
			new HeroData("11ElectricDemon", "Electric Demon", 330, 40, 115, 8, 3, 8000, 250, false) { skills = new[] {
				new SkillData(typeof(DemonCallLightning), Skill.typePosition.Local, SkillEffect.typeTarget.EnemyTeam) { values = new[] { "explosionArea 1", "explosionAreaRain 1.5" }, parts = new[] { "TargetsPosition/skill1/cajado", "TargetsPosition/skill1/cajado/raios", "TargetsPosition/skill1/skill1_cajado Inicio/dark", "TargetsPosition/skill1/parent/raios ceu:raios ceu", "TargetsPosition/skill1/explosao:plane_explosion" } },
				new SkillData(typeof(DemonStaticField), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.EnemyTeam) { values = new[] { "rainMult 2", "timeToFinish 3" }, parts = new[] { "FX:dome_start" } },
				new SkillData(typeof(DemonDustDevil), Skill.typePosition.Opponent, SkillEffect.typeTarget.EnemyTeam) { values = new[] { "range 5", "rangRain 8" } },
				new SkillData(typeof(DemonReapTheWhirlwind), Skill.typePosition.HeroLocal, SkillEffect.typeTarget.EnemyTeam) { values = new[] { "timeToFinish 5" } } },
				parts = new[] { Palm("Eletric Demon", "L") + "/skill2_item001", Palm("Eletric Demon", "L") + "/skill3_start", Palm("Eletric Demon", "L") + "/tambor", Palm("Eletric Demon", "R") + "/skill2_item", Palm("Eletric Demon", "R") + "/skill3_start", "Graphics/hit", "skillTarget" } },
		};

		// A hero's skill values a level, as the language table lists them for the characters page ("STAT_DAMAGE:40/55/...;...").
		public static Dictionary<string, float[]> SkillStats(HeroData d, int skill)
		{
			// The key comes from the hero's 1-based place in All and the 1-based skill. For
			// example, the Crusader (index 1) with skill 0 gives HERO2.SKILL1.STATS plus a tab. A
			// hero missing from All gets IndexOf -1, and so HERO0.
			string key = "HERO" + (Array.IndexOf(All, d) + 1) + ".SKILL" + (skill + 1) + ".STATS\t";
			Dictionary<string, float[]> stats = new Dictionary<string, float[]>();
			// The text is loaded again on every call. Carriage returns are stripped so CRLF and LF
			// files split alike. Every line that begins with the key is read, so a key listed
			// twice merges both lines, and the later line wins for each stat name.
			foreach (string line in ((TextAsset)Resources.Load("Languages")).text.Replace("\r", "").Split('\n'))
				if (line.StartsWith(key))
					foreach (string stat in line.Substring(key.Length).Split(';'))
					{
						// Each piece must hold a colon. A piece without one, including the empty
						// piece a trailing semicolon leaves, has no parts[1] and throws.
						string[] parts = stat.Split(':');
						// Values are parsed with the invariant culture, so the decimal mark is '.'
						// whatever the device locale. A piece X:1.5/2 stores {1.5, 2} under X.
						stats[parts[0]] = Array.ConvertAll(parts[1].Split('/'), v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture));
					}
			// Empty when no line has the key.
			return stats;
		}

		// HeroesStats/*: each hero's menu stats, prices and skins.
		public static void RegisterStats()
		{
			for (int i = 0; i < All.Length; i++)
			{
				HeroData d = All[i];
				// d is already a fresh local each pass, but i belongs to the whole loop. Capturing
				// i itself would leave every lambda seeing 11 after the loop.
				int index = i;
				Resources.Register("HeroesStats/" + d.prefab, () => Stats(d, index));
				// This material and the one Stats makes share a name, but each call creates a new
				// Material.
				Resources.Register("HeroesSkin/" + d.name + "/SkinsMaterial", () => new Material { name = d.name + " skins" });
			}
		}

		/// <summary>
		/// Builds the menu stats object, named after the prefab key. It fills HeroStats from the
		/// hero's data plus fixed per-level growth shared by every hero.
		/// </summary>
		static GameObject Stats(HeroData d, int index)
		{
			GameObject go = Build.Object(d.prefab);
			HeroStats s = Build.Add<HeroStats>(go);
			s.sName = d.name;
			s.hpMax = s.hpCurrent = d.hp;
			// Integer division: 480 gives 48, 310 gives 31 and 290 gives 29.
			s.hpMaxIncreasePerLevel = d.hp / 10;
			s.damage = d.damage;
			s.damageIncreasePerLevel = 2;
			s.movement = d.movement;
			s.movementIncreasePerLevel = 1;
			s.armor = d.armor;
			s.armorIncreasePerLevel = 0.5f;
			s.abilityRegeneration = 1;
			s.abilityRegenerationIncreasePerLevel = 0.03f;
			s.attackRange = d.range;
			s.attackIncreasePerLevel = 0.05f;
			// Every hero starts at level 1 with full HP, since hpCurrent was set equal to hpMax.
			s.levelCurrent = 1;
			s.gold = d.gold;
			s.crystals = d.crystals;
			s.playable = d.playable;
			// A 64 by 64 cell picked by the hero's place in All, all on row 0: the first hero at x
			// 0, the eleventh at x 640.
			s.iconSmall = new Rect(64 * index, 0, 64, 64);
			// Both materials are new and empty, told apart only by name.
			s.heroIconsMaterial = new Material { name = d.name + " icons" };
			s.heroSkinsMaterial = new Material { name = d.name + " skins" };
			s.numberOfSkins = Skins;
			s.skinList = Build.Object("Skins", go.transform);
			for (int k = 0; k < Skins; k++)
			{
				SkinTemplate skin = Build.Add<SkinTemplate>(Build.Object("Skin" + k, s.skinList.transform));
				skin.intIndex = k;
				// Skin k uses background colour k + 1 (1, 2, 3) and gets an id such as
				// Ravager_skin0.
				skin.backgroundColor = (SkinTemplate.BACKGROUND_COLOR)(k + 1);
				skin.skinID = d.name + "_skin" + k;
				// Skin 0 is free, skin 1 is the gold one at 3000, and skin 2 is neither. Skins 0
				// and 2 both carry a price of 190.
				skin.isFree = k == 0;
				skin.isGold = k == 1;
				skin.price = k == 1 ? 3000 : 190;
				skin.background = Build.Add<SimpleSprite>(Build.Object("Background", skin.transform));
				skin.heroImage = Build.Add<SimpleSprite>(Build.Object("HeroImage", skin.transform));
				// Skins are added in index order, so skinAttList[k].intIndex is k.
				s.skinAttList.Add(skin);
			}
			return go;
		}
	}
}

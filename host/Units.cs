// The battle units' prefabs and scene objects: heroes (with generic skill prefabs), minions, towers, nexus, altars,
// and the PlayMaker graphs the scripts drive by event and state name.
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

namespace GameHost
{
	public static class Units
	{
		static GameObject healthBar, ammunition;

		public static void Reset() { healthBar = ammunition = null; }

		static GameObject HealthBar()
		{
			if (healthBar == null)
				healthBar = Engine.BuildAsset(() =>
				{
					GameObject go = Build.Object("HealthBar");
					Build.Add<MeshRenderer>(go);
					Build.Add<UIProgressBar>(go);
					Build.Add<HealthBar>(go, h => h.redMaterial = new Material { name = "red bar" });
					Build.Button("LevelBG", go.transform, null, "");
					return go;
				});
			return healthBar;
		}

		static GameObject Ammunition()
		{
			if (ammunition == null)
				ammunition = Engine.BuildAsset(() =>
				{
					GameObject go = Build.Object("Ammunition");
					Build.Add<Ammunition>(go, a => a.speed = 20);
					return go;
				});
			return ammunition;
		}

		static void Unit(GameObject go, string tag, float radius)
		{
			go.tag = tag;
			Build.Add<SphereCollider>(go, c => c.radius = radius);
			Build.Add<Rigidbody>(go);
			Build.Add<HealthManager>(go, h => h.healthBarPrefab = HealthBar());
			Build.Add<MeshRenderer>(Build.Object("x_minimap", go.transform, typeof(keepRotation)));
			Build.Add<AudioSource>(Build.Object("SoundEffect", go.transform));
			Build.Object("target", go.transform);
		}

		static Animation Graphics(GameObject go, params string[] clips)
		{
			Animation a = Build.Add<Animation>(Build.Object("Graphics", go.transform));
			a.clips.AddRange(Array.ConvertAll(clips, Clip));
			return a;
		}

		static AnimationClip Clip(string name)
		{
			return new AnimationClip { name = name, length = 1, wrapMode = name == "idle" || name == "run" ? WrapMode.Loop : WrapMode.Once };
		}

		static void Range(GameObject go, string name, float radius, bool player)
		{
			GameObject range = Build.Object(name, go.transform, typeof(SphereCollider));
			SphereCollider c = range.GetComponent<SphereCollider>();
			c.isTrigger = true;
			c.radius = radius;
			if (player) Build.Add<TriggerPlayer>(range, t => t.range = TriggerPlayer.tipo.Attack);
			Build.Add<TriggerControllers>(range, t => t.range = name == "AttackRange" ? TriggerControllers.tipo.Attack : TriggerControllers.tipo.View);
		}

		public static GameObject Hero(HeroData d, bool boss)
		{
			GameObject go = Build.Object(d.prefab);
			Unit(go, "Hero", 0.1f);
			HeroStats stats = ((GameObject)Resources.Load("HeroesStats/" + d.prefab)).GetComponent<HeroStats>();
			Graphics(go, "idle", "run", "attack", "death", "skill1", "skill2", "skill3", "skill4").clips.AddRange(Array.ConvertAll(d.clips, Clip));
			Build.Object("Graphics/levelup", go.transform);
			foreach (string part in d.parts) Fx(part, go.transform);
			if (d.build != null) d.build(go);
			Build.Add<TrailRenderer>(Build.Object("Graphics/trail", go.transform), t => t.enabled = false);
			Build.Quad("Graphics/stun", go.transform, false);
			Build.Object("Graphics/altarEffect", go.transform);
			Build.Quad("Graphics/_high/shadow", go.transform);
			for (int k = 0; k < Heroes.Skins; k++)
			{
				Renderer mesh = Build.Quad("Skins/Skin" + k, go.transform, false);
				Build.Add<SkinAttributes>(mesh.gameObject, s => { s.skinMaterial = new Material { name = d.name + " skin " + k }; s.skinRenders = new[] { mesh }; s.setMaterialOnly = new Renderer[0]; });
			}
			Build.Object("ancora1", go.transform);
			Range(go, "AttackRange", d.range, true);
			Range(go, "ViewRange", 6, false);
			Build.Add<SphereCollider>(Build.Object("AISensor", go.transform), c => { c.isTrigger = true; c.radius = 0.2f; });
			MinimapSensor(go);
			foreach (string color in new[] { "Red", "Blue" })
				foreach (string kind in new[] { "", "Tower", "Source" }) Build.Object("Feedback/Selection" + color + kind, go.transform);
			Pivot(go, "PivotHead", AnchorPivot.PivotPosition.head, 2);
			Pivot(go, "PivotTop", AnchorPivot.PivotPosition.top, 2.5f);
			Pivot(go, "PivotRip", AnchorPivot.PivotPosition.rip, 0);
			Pivot(go, "PivotFeet", AnchorPivot.PivotPosition.feet, 0);
			Pivot(go, "CameraTarget", AnchorPivot.PivotPosition.cameraTarget, 0);
			Build.Add<SteeringAgentComponent>(go);
			Build.Add<Interaction_Chase>(go);
			Build.Add<AttributesController>(go, a =>
			{
				a.heroStats = stats;
				a.LaneNumber = 1;
				a.sName = stats.sName;
				a.iconSmall = stats.iconSmall;
				a.hpMax = stats.hpMax;
				a.hpMaxIncreasePerLevel = stats.hpMaxIncreasePerLevel;
				a.damage = stats.damage;
				a.damageIncreasePerLevel = stats.damageIncreasePerLevel;
				a.movement = stats.movement;
				a.movementIncreasePerLevel = stats.movementIncreasePerLevel;
				a.armor = stats.armor;
				a.armorIncreasePerLevel = stats.armorIncreasePerLevel;
				a.attackRange = stats.attackRange;
				a.attackIncreasePerLevel = stats.attackIncreasePerLevel;
				a.isRanged = d.range > 2;
				a.isBoss = boss;
				a.levelCurrent = 1;
				a.viewRange = 6;
				a.chaseRange = 8;
				a.cooldownSkills = new float[4];
				a.cooldownToCast = new float[4];
				if (a.isRanged) a.lstAmmunition.Add(Ammunition().GetComponent<Ammunition>());
			});
			SkillController skills = Build.Add<SkillController>(go);
			skills.skillState = new SkillController.state[4];
			for (int i = 0; i < 4; i++)
			{
				int index = i;
				skills.skill[i] = Engine.BuildAsset(() => Skill(d.prefab + "Skill" + (index + 1), index, d.skills == null ? null : d.skills[index], Heroes.SkillStats(d, index)));
			}
			Build.Add<Brain>(go);
			Build.Add<AISensor>(go.transform.Find("AISensor").gameObject);
			Fsm(go, "AI", HeroStates);
			Fsm(go, "Player", HeroStates);
			return go;
		}

		static void Pivot(GameObject go, string name, AnchorPivot.PivotPosition position, float height)
		{
			GameObject p = Build.Object(name, go.transform);
			p.transform.localPosition = new Vector3(0, height, 0);
			Build.Add<AnchorPivot>(p, a => a.pivotPosition = position);
		}

		// A skill: its Skill and the hero's skill script (none yet for some heroes), aim and targets, and its effect with
		// its values per level (stats).
		static GameObject Skill(string name, int index, SkillData data, Dictionary<string, float[]> stats)
		{
			GameObject root = Build.Object(name);
			GameObject skill = Build.Object("Skill", root.transform);
			// An AI hero's Brain uses a heal when low and an attack on an enemy hero in range.
			Build.Add<Skill>(skill, s => { s.sName = name; s.sounds = new AudioClip[8]; s.skillRange = 5; s.isHealing = stats.ContainsKey("STAT_HEAL"); s.isFrequent = stats.ContainsKey("STAT_DAMAGE"); });
			Equip(skill, data, stats);
			return root;
		}

		// What a skill or item object holds under its Skill: the aim and targets area, its effect and its script; a hero's
		// skill takes its values per level from its stats.
		public static void Equip(GameObject skill, SkillData data, Dictionary<string, float[]> stats = null)
		{
			stats = stats ?? new Dictionary<string, float[]>();
			GameObject position = Build.Object("Position", skill.transform, typeof(SphereCollider), typeof(AudioSource), typeof(MeshRenderer));
			position.GetComponent<SphereCollider>().isTrigger = true;
			position.GetComponent<SphereCollider>().radius = 3;
			Build.Add<SkillPosition>(position);
			Build.Add<SkillTargets>(position);
			SkillEffect effect = Build.Add<SkillEffect>(Build.Object("Effects/Effect", skill.transform));
			Build.Add<SkillEffectManager>(skill.transform.Find("Effects").gameObject);
			if (data == null) return;
			skill.GetComponent<Skill>().positionType = data.position;
			skill.GetComponent<Skill>().skillType = data.type;
			Component script = skill.AddComponent(data.script);
			if (data.flag != null) data.script.GetField(data.flag).SetValue(script, true);
			PerLevel(script);
			foreach (System.Reflection.FieldInfo f in data.script.GetFields())
				if (f.Name.StartsWith("cooldown") && f.FieldType == typeof(float[]) && stats.ContainsKey("STAT_COOLDOWN")) f.SetValue(script, stats["STAT_COOLDOWN"]);
			foreach (string value in data.values)
			{
				string[] field = value.Split(' ');
				System.Reflection.FieldInfo f = data.script.GetField(field[0]);
				float v = float.Parse(field[1], System.Globalization.CultureInfo.InvariantCulture);
				f.SetValue(script, f.FieldType == typeof(float[]) ? Levels(v) : f.FieldType == typeof(int) ? (object)(int)v : v);
			}
			Build.Serialized(script);
			foreach (string part in data.parts) Fx(part, skill.transform);
			for (int i = 0; i < data.effects; i++) Effect(i == 0 ? effect : Build.Add<SkillEffect>(Build.Object("Effects/Effect" + i, skill.transform)), data, stats);
			if (data.build != null) data.build(skill);
			// Its effect art and markers: a placeholder for each linked object, renderer, trail or animation.
			foreach (System.Reflection.FieldInfo f in data.script.GetFields())
			{
				if (f.GetValue(script) as UnityEngine.Object != null) continue;
				if (f.FieldType == typeof(GameObject)) f.SetValue(script, Fx(f.Name));
				else if (f.FieldType == typeof(Transform)) f.SetValue(script, Fx(f.Name, skill.transform).transform);
				else if (f.FieldType == typeof(Renderer)) f.SetValue(script, Fx(f.Name, skill.transform).renderer);
				else if (f.FieldType == typeof(TrailRenderer)) f.SetValue(script, Fx(f.Name, skill.transform).AddComponent<TrailRenderer>());
				else if (f.FieldType == typeof(Animation)) f.SetValue(script, Fx(f.Name, skill.transform).GetComponent<Animation>());
				else if (f.FieldType == typeof(Material)) f.SetValue(script, new Material { name = (data.script.Name + " " + f.Name).ToLower() });
				else if (f.FieldType == typeof(SkillEffect)) f.SetValue(script, f.Name == "selfEffect" ? SelfEffect(skill) : effect);
				else if (f.FieldType == typeof(SkillEffect[])) f.SetValue(script, skill.GetComponentsInChildren<SkillEffect>());
				else if (f.FieldType == typeof(List<Transform>) && ((List<Transform>)f.GetValue(script)).Count == 0) ((List<Transform>)f.GetValue(script)).Add(Fx(f.Name, skill.transform).transform);
			}
		}

		// An effect's values a level: its stats' where it has them, else the item's. A lasting area's effects hold while a
		// unit stays in it; others end after their duration (over time, their three ticks).
		static void Effect(SkillEffect effect, SkillData data, Dictionary<string, float[]> stats)
		{
			PerLevel(effect);
			effect.targetType = data.target;
			effect.isHealthOverTime = data.overTime;
			effect.buffType = data.buff;
			effect.effectManagement = data.type == global::Skill.typeSkill.Stay ? AttributesController.EffectManagement.Aura : AttributesController.EffectManagement.Duration;
			effect.StunTarget = data.stun > 0 || stats.ContainsKey("STAT_STUN");
			effect.stunDuration = Stat(stats, "STAT_STUN", data.stun);
			effect.effectHealthValue = stats.ContainsKey("STAT_DAMAGE") ? Array.ConvertAll(stats["STAT_DAMAGE"], v => -v) : Stat(stats, "STAT_HEAL", data.health);
			effect.effectBuffValue = Stat(stats, "STAT_BONUS", data.buffValue);
			effect.effectDuration = Stat(stats, "STAT_DURATION", data.overTime ? 3 : data.duration);
			effect.applicationTimes = Array.ConvertAll(Levels(data.overTime ? 3 : 1), v => (int)v);
			effect.applicationIntervals = Levels(data.overTime ? 1 : 0);
		}

		static float[] Stat(Dictionary<string, float[]> stats, string name, float value) { return stats.ContainsKey(name) ? stats[name] : Levels(value); }

		// The caster's own effect (what a skill costs it), whose value the script sets.
		static SkillEffect SelfEffect(GameObject skill)
		{
			SkillEffect self = Build.Add<SkillEffect>(Build.Object("Effects/SelfEffect", skill.transform));
			PerLevel(self);
			self.targetType = SkillEffect.typeTarget.CasterOnly;
			return self;
		}

		// Placeholder effect art, shown and hidden by Activate and Deactivate, with its animation and particles;
		// "path:a,b" gives its animation the clips a and b, and a trail its TrailRenderer.
		public static GameObject Fx(string name, Transform parent = null)
		{
			string[] clips = name.Split(':');
			GameObject go = parent != null ? Build.Quad(clips[0], parent, false).gameObject : Engine.BuildAsset(() => Build.Quad(clips[0], null, false).gameObject);
			Build.Add<Fx>(go);
			Animation a = Build.Add<Animation>(go);
			if (clips.Length > 1) a.clips.AddRange(Array.ConvertAll(clips[1].Split(','), Clip));
			if (go.name.StartsWith("trail") || go.name.EndsWith("_trail")) Build.Add<TrailRenderer>(go);
			Build.Add<ParticleEmitter>(go);
			return go;
		}

		static float[] Levels(float value) { float[] v = new float[8]; for (int i = 0; i < 8; i++) v[i] = value; return v; }

		// A script's per-level arrays get eight levels, its times short ones (the effect before the end): the prefab's
		// inspector values.
		static void PerLevel(Component c)
		{
			foreach (System.Reflection.FieldInfo f in c.GetType().GetFields())
			{
				if (f.FieldType == typeof(float[]) && ((float[])f.GetValue(c) ?? new float[0]).Length < 8) f.SetValue(c, Levels(f.Name.StartsWith("cooldown") ? 5 : 1));
				else if (f.FieldType == typeof(float) && (float)f.GetValue(c) == 0) f.SetValue(c, f.Name == "timeToFinish" ? 1.2f : f.Name == "timeToEffect" ? 0.7f : f.Name == "speed" ? 10 : 0.5f);
				else if (f.FieldType.IsArray && f.GetValue(c) == null) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), typeof(Component).IsAssignableFrom(f.FieldType.GetElementType()) ? 0 : 8));
			}
		}

		// A unit's minimap sensor, on the red side's trigger layer: its marker shows while a blue unit is within it.
		static void MinimapSensor(GameObject go)
		{
			GameObject sensor = Build.Object("MinimapSensor", go.transform, typeof(SphereCollider));
			sensor.GetComponent<SphereCollider>().isTrigger = true;
			sensor.layer = LayerMask.NameToLayer("TriggerRed");
			Build.Add<MinimapController>(sensor);
		}

		public static GameObject Minion(string name, int side)
		{
			GameObject go = Build.Object(name);
			Unit(go, "Minion", 0.1f);
			Graphics(go, "run", "idle", "attack", "death");
			Range(go, "AttackRange", 1.2f, false);
			Range(go, "ViewRange", 5, false);
			// Each side's minion prefab has its ranges on its side's trigger layer; a red minion shows on the minimap in sight.
			Build.Quad("plane_minimap", go.transform);
			if (side == 1) MinimapSensor(go);
			foreach (SphereCollider range in go.GetComponentsInChildren<SphereCollider>())
				if (range.gameObject != go) range.gameObject.layer = LayerMask.NameToLayer(side == 2 ? "TriggerBlue" : "TriggerRed");
			Build.Add<SteeringAgentComponent>(go);
			Build.Add<Interaction_Chase>(go);
			Build.Add<AttributesController>(go, a =>
			{
				a.sName = name;
				a.minionSide = side;
				a.hpMax = 120;
				a.hpMaxIncreasePerLevel = 12;
				a.damage = 8;
				a.damageIncreasePerLevel = 1;
				a.movement = 100;
				a.attackRange = 1.2f;
				a.viewRange = 5;
				a.levelCurrent = 1;
			});
			Fsm(go, "FSM", MinionStates);
			return go;
		}

		// A tower or a nexus: a still unit of its side's structures.
		static GameObject Structure(Transform parent, string name, bool blue, Vector3 position, string tag, float radius)
		{
			GameObject go = Build.New(name, parent);
			go.transform.position = position;
			go.layer = LayerMask.NameToLayer(blue ? "BlueStructures" : "RedStructures");
			Unit(go, tag, radius);
			go.GetComponent<Rigidbody>().isKinematic = true;
			Graphics(go, "idle");
			return go;
		}

		public static void Tower(Transform parent, string name, bool blue, Vector3 position)
		{
			GameObject go = Structure(parent, name, blue, position, "Tower", 1);
			Build.Add<AttributesController>(go, a =>
			{
				a.sName = name;
				a.hpMax = 1500;
				a.hpMaxIncreasePerLevel = 150;
				a.armor = 5;
				a.damage = 40;
				a.levelCurrent = 1;
				a.lstAmmunition.Add(Ammunition().GetComponent<Ammunition>());
			});
			GameObject range = Build.Object("Range", go.transform, typeof(SphereCollider), typeof(AudioSource));
			range.GetComponent<SphereCollider>().isTrigger = true;
			range.GetComponent<SphereCollider>().radius = 6;
			range.layer = LayerMask.NameToLayer(blue ? "TriggerBlue" : "TriggerRed");
			Build.Add<TowerBehaviour>(range, t =>
			{
				t.radial = Build.Object("radial", go.transform, typeof(Animation));
				t.towerStatic = Build.Quad("towerStatic", go.transform).gameObject;
				t.towerAnim = Build.Quad("towerAnim", go.transform, false).gameObject;
				t.lstAmmunition.Add(Ammunition().GetComponent<Ammunition>());
			});
			Fsm(go, "FSM", StructureStates);
		}

		public static void Nexus(Transform parent, string name, bool blue, Vector3 position)
		{
			GameObject go = Structure(parent, name, blue, position, "Nexus", 2);
			Build.Object("Pivots/Pivot0", go.transform);
			Build.Add<AttributesController>(go, a => { a.sName = name; a.hpMax = 3000; a.hpMaxIncreasePerLevel = 300; a.armor = 8; a.levelCurrent = 1; });
			Build.Add<global::Nexus>(go, n => { n.sourceStatic = Build.Quad("sourceStatic", go.transform).gameObject; n.sourceAnim = Build.Quad("sourceAnim", go.transform, false).gameObject; Build.Add<Animation>(n.sourceAnim); });
			Fsm(go, "FSM", StructureStates);
		}

		public static void Altar(string name, AltarRegeneration.AltarSide side, Vector3 position)
		{
			GameObject go = Build.Object(name, null, typeof(SphereCollider));
			go.transform.position = position;
			go.GetComponent<SphereCollider>().isTrigger = true;
			go.GetComponent<SphereCollider>().radius = 3;
			Build.Add<AltarRegeneration>(go, a => { a.altarTeam = side; a.effectFrequency = 1; a.effectHP = 20; });
		}

		static readonly string[] HeroStates = { "start", "Idle", "Check Idle", "Move To Target", "Chase", "ChaseSkill", "Attack", "Skill Anticipation", "Skill", "Stun", "Zero HP", "Dead", "Waiting Respawn", "Spawn", "Flee", "Find Minions", "Follow Minions" };
		static readonly string[] MinionStates = { "start", "Spawn", "Idle", "Move To Target", "Chase", "Attack", "Stun", "Zero HP", "Dead" };
		static readonly string[] StructureStates = { "start", "Idle", "Zero HP", "Dead" };

		const float AttackPeriod = 1f;

		// The states' actions, as the graphs' PlayMaker actions did: walk to the target, chase and hit the opponent.
		static void Actions(Fsm fsm)
		{
			FsmState move = fsm.GetState("Move To Target");
			if (move != null) move.OnUpdate = f =>
			{
				GameObject target = f.GetFsmGameObject("target").Value;
				if (target == null) return;
				Vector3 d = target.transform.position - f.GameObject.transform.position;
				d.y = 0;
				if (d.magnitude < 0.6f) f.Event("OnNavigationRequestSucceeded");
			};
			FsmState chase = fsm.GetState("Chase");
			if (chase != null) chase.OnEnter = f =>
			{
				GameObject opponent = f.GetFsmGameObject("Opponent").Value;
				Interaction_Chase c = f.GameObject.GetComponent<Interaction_Chase>();
				if (opponent != null && c != null) c.SetChaseTarget(opponent);
			};
			// An AI hero walks to its "target" (its lane, or its altar when it flees) or follows a friendly minion.
			// A hero with a skill aimed out of its range walks to the skill's "target" until in range.
			foreach (string state in new[] { "Find Minions", "Flee", "Follow Minions", "ChaseSkill" })
			{
				FsmState walk = fsm.GetState(state);
				string goal = state == "Follow Minions" ? "friendMinion" : "target";
				if (walk != null) walk.OnEnter = f =>
				{
					GameObject to = f.GetFsmGameObject(goal).Value;
					if (to != null) f.GameObject.GetComponent<Interaction_Chase>().SetChaseTarget(to);
				};
			}
			FsmState attack = fsm.GetState("Attack");
			// The attacker keeps closing in on its opponent while it hits.
			if (attack != null) attack.OnUpdate = f =>
			{
				if (f.StateTime < AttackPeriod) return;
				f.StateTime = 0;
				AttributesController a = f.GameObject.GetComponent<AttributesController>();
				if (a == null || a.behavior == null || a.behavior.Fsm != f) return;
				if (a.isRanged) a.RangedAttack();
				else a.Attack(1, false);
			};
			// At zero HP a unit stops counting as a target, its kill goes to the statistics and, after its death animation,
			// it is dead; a hero waits for its respawn; a tower or nexus breaks down.
			FsmState zero = fsm.GetState("Zero HP");
			zero.Transitions["FINISHED"] = "Dead";
			zero.OnEnter = f =>
			{
				f.GetFsmBool("isValid").Value = false;
				f.GetFsmBool("isDead").Value = f.GetState("Waiting Respawn") != null;
				GameObject stats = f.GetFsmGameObject("statistics").Value;
				string tag = f.GameObject.tag;
				if (stats != null && (tag == "Hero" || tag == "Minion" || tag == "Tower")) stats.SendMessage("SetDead" + tag, f.GameObject);
				if (tag == "Tower" || tag == "Nexus") f.GameObject.BroadcastMessage("Destroy" + tag);
				else f.GameObject.layer = LayerMask.NameToLayer("Morto");
			};
			zero.OnUpdate = f => { if (f.StateTime >= 1) f.Event("FINISHED"); };
			// A stunned unit stands still for its stunTime.
			FsmState stun = fsm.GetState("Stun");
			if (stun != null)
			{
				stun.Transitions["FINISHED"] = "Idle";
				stun.OnEnter = f => f.GameObject.GetComponent<Interaction_Chase>().ClearChaseTarget();
				stun.OnUpdate = f => { if (f.StateTime >= f.GetFsmFloat("stunTime").Value) f.Event("FINISHED"); };
			}
			FsmState skill = fsm.GetState("Skill");
			if (skill != null) skill.OnEnter = f =>
			{
				GameObject current = f.GetFsmGameObject("currentSkill").Value;
				if (current != null) current.SendMessage("ActivateSkill", f.GetFsmInt("indexSkill").Value, SendMessageOptions.DontRequireReceiver);
			};
		}

		// The graph: its states, the events that lead to them from anywhere, and the variables the scripts read.
		static void Fsm(GameObject go, string name, string[] states)
		{
			PlayMakerFSM fsm = go.AddComponent<PlayMakerFSM>();
			fsm.Fsm.Name = name;
			fsm.Fsm.StartState = "start";
			fsm.Fsm.States = Array.ConvertAll(states, s => new FsmState(s));
			Dictionary<string, string> to = fsm.Fsm.GlobalTransitions;
			foreach (string e in new[] { "AIIdle", "InvalidOpponent", "OnFinishedSkill", "OnFailSkill", "OnNavigationRequestSucceeded", "EndDead", "OutOfAttackRange", "OutOfChaseRange" }) to[e] = "Idle";
			to["Target Set"] = "Move To Target";
			foreach (string e in new[] { "SetChase", "AIChase", "OnViewRange" }) to[e] = "Chase";
			foreach (string e in new[] { "OnAttackRange", "OnPlayerAttackRange", "AIAttack" }) to[e] = "Attack";
			to["AIFindMinions"] = "Find Minions";
			to["AIFollowMinions"] = "Follow Minions";
			to["AIFlee"] = "Flee";
			to["OnTapSkill"] = "Skill Anticipation";
			to["FinishAnticipation"] = to["OnSkillRange"] = "Skill";
			to["OutOfSkillRange"] = "ChaseSkill";
			to["ToStun"] = "Stun";
			to["ZeroHP"] = "Zero HP";
			to["Spawn"] = "Spawn";
			// A skill in hand is not dropped for a fallen opponent.
			foreach (FsmState skill in fsm.Fsm.States)
				if (skill.Name.StartsWith("Skill")) skill.Transitions["InvalidOpponent"] = "";
			// A dying or dead unit hears only what brings it back.
			foreach (FsmState dead in fsm.Fsm.States)
				if (dead.Name == "Zero HP" || dead.Name == "Dead")
					foreach (string e in to.Keys) if (e != "Spawn" && e != "EndDead") dead.Transitions[e] = "";
			FsmVariables v = fsm.Fsm.Variables;
			v.GetFsmBool("isValid").Value = true;
			v.GetFsmFloat("timeToRespawn").Value = 10;
			foreach (string g in new[] { "Opponent", "target", "currentSkill", "statistics", "characterModel", "SpawnPoint", "friendMinion", "myGameObject" }) v.GetFsmGameObject(g);
			foreach (string i in new[] { "damage", "indexSkill", "myLayer" }) v.GetFsmInt(i);
			foreach (string b in new[] { "isDead", "started", "isPlayer" }) v.GetFsmBool(b);
			v.GetFsmFloat("stunTime");
			Actions(fsm.Fsm);
			// The graph leaves its start state on its first update, once every object of the scene has started.
			fsm.Fsm.GetState("start").OnUpdate = f => f.Event(f.GetState("Spawn") != null && f.GetFsmGameObject("SpawnPoint").Value != null ? "Spawn" : "AIIdle");
			FsmState spawn = fsm.Fsm.GetState("Spawn");
			// A unit spawns at its spawn point (a hero through its scripts' RespawnHero), then waits for orders.
			if (spawn != null) spawn.OnEnter = f =>
			{
				GameObject point = f.GetFsmGameObject("SpawnPoint").Value;
				if (point != null) f.GameObject.transform.position = point.transform.position;
				if (f.GameObject.tag == "Hero") f.GameObject.SendMessage("RespawnHero", SendMessageOptions.DontRequireReceiver);
				f.Event("AIIdle");
			};
			if (go.tag == "Minion") MinionActions(fsm.Fsm);
		}

		// A minion of the pool waits ready, as a dead one does; spawned, it walks to its "target" (the lane's waypoints move it on) and walks
		// on after a fight; dead and moved away, it is ready for the next wave.
		static void MinionActions(Fsm fsm)
		{
			fsm.GetState("start").Transitions["FINISHED"] = "Dead";
			fsm.GetState("start").OnEnter = f => { f.GameObject.SendMessage("SetReadyToSpawn"); f.Event("FINISHED"); };
			fsm.GetState("Spawn").OnEnter = f => { f.GetFsmBool("isValid").Value = true; Walk(f); };
			fsm.GetState("Idle").OnEnter = f => { if (!f.GameObject.GetComponent<AttributesController>().readyToSpawn) Walk(f); };
			fsm.GetState("Dead").OnUpdate = f => { if (f.StateTime >= 1.5f && !f.GameObject.GetComponent<AttributesController>().readyToSpawn) f.GameObject.SendMessage("SetReadyToSpawn"); };
		}

		static void Walk(Fsm f)
		{
			f.GameObject.GetComponent<Interaction_Chase>().SetChaseTarget(f.GetFsmGameObject("target").Value);
			f.Event("Target Set");
		}
	}

	// The game's effect objects: Activate shows one, Deactivate hides it.
	public class Fx : MonoBehaviour
	{
		void Activate() { foreach (Renderer r in GetComponentsInChildren<Renderer>()) r.enabled = true; }
		void Deactivate() { foreach (Renderer r in GetComponentsInChildren<Renderer>()) r.enabled = false; }
	}
}

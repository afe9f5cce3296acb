/*
 * Applies one configurable part of a skill to agents chosen by team, tag and caster rules: a buff,
 * an instant health change with an optional stun, or health over time. The team-wide methods pick
 * the ally or enemy list from the owning Skill based on the caster's layer and pass each agent to
 * a per-agent method. That method repeats the filters, checks the agent's layer and reads the
 * per-level values at skill.indexLevel. isHealthOverTime splits the paths: the instant methods
 * return early when it is set, and the over-time methods return early when it is clear. Agent-side
 * state is keyed by effectID, so the AttributesController can tell instances apart.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillEffect : MonoBehaviour {

    /// <summary>
    /// Who the effect may reach: only the caster, the caster's side, or the other side.
    /// </summary>
    public enum typeTarget {CasterOnly, AllyTeam, EnemyTeam};
    private const string TAG_HERO = "Hero";

    /// <summary>
    /// Set in Awake from global_effect_index, so each instance gets its own number, which
    /// AttributesController uses as the key for this effect's buffs and over-time health.
    /// </summary>
    [HideInInspector]
    public int     effectID;
    private Skill  skill;
    public  bool   affectStructures;
    public  typeTarget targetType;
    public  bool   affectHeroes = true;
    public  bool   affectMinions = true;
    public  bool   ignoreCaster;

    // Buffs
    public  AttributesController.BuffType buffType;
    public  AttributesController.EffectManagement effectManagement;

    // Effects
    public bool StunTarget;
    /// <summary>
    /// The per-level tables below are indexed by skill.indexLevel; the defaults hold 8 entries,
    /// meaning one application with no interval per level.
    /// </summary>
    public  float[] stunDuration;
    public  float[] effectHealthValue;
    public  float[] effectHealthValueIncreasePerApplication = new float[8];
    public  float[] effectBuffValue, effectDuration;
    public  int[]   applicationTimes = { 1, 1, 1, 1, 1, 1, 1, 1 };
    public  float[] applicationIntervals = new float[8];

    // Enable and Disable health over time.
    public  bool    isHealthOverTime, applyBeforeFirstInterval = true, ignoreArmor = true, ignoreInvincibility;

    public  bool    isStackable = true;
    /// <summary>
    /// Ally or enemy list picked by the team-wide methods; the per-agent methods use local ints of
    /// the same name to hold a layer.
    /// </summary>
    private List<GameObject> team;
    private int     redSideLayer,
                    blueSideLayer,
                    layer;


    private AttributesController agentAttributes;

    /// <summary>
    /// Shared by all instances and only ever incremented, so IDs grow in Awake order.
    /// </summary>
    public static int global_effect_index = 0;


    void Awake() {
        if (skill == null) {
            // The owning Skill is looked up on the grandparent transform, so this object must sit
            // two levels below it.
            skill = transform.parent.parent.GetComponent<Skill>();
        }

        blueSideLayer = LayerMask.NameToLayer("BlueSide");
        redSideLayer = LayerMask.NameToLayer("RedSide");

        this.effectID = global_effect_index;
        global_effect_index++;
    }


    /// <summary>
    /// Buffs one agent that passes the target filters, but only if the agent is on the expected
    /// layer and indexLevel is within range of both effectBuffValue and effectDuration; otherwise
    /// nothing happens.
    /// </summary>
    public void ApplyEffectBuffAgent(GameObject agent) {
        // No buffs at all.
        if (buffType == AttributesController.BuffType.NoBuff) {
            return;
        }
        if (ignoreCaster && agent == skill.hero) {
            return;
        }

        if (targetType == typeTarget.CasterOnly && agent != skill.hero) {
            return;
        }

        if(!affectHeroes && agent.tag == TAG_HERO) {
            return;
        }

        if(!affectMinions && agent.tag == "Minion") {
            return;
        }

        if(!affectStructures) {
            if(agent.tag == "Tower" || agent.tag == "Nexus") {
                return;
            }
        }


        int team = 0;

        // Ally and caster-only targeting use the caster's own layer. Enemy targeting takes the
        // opposite side, so a caster on BlueSide aims at RedSide, and a caster on any other layer
        // aims at BlueSide.
        if (targetType == typeTarget.AllyTeam || targetType == typeTarget.CasterOnly) {
            team = skill.hero.layer;
        } else {
            if (skill.hero.layer == blueSideLayer) {
                team = redSideLayer;
            } else {
                team = blueSideLayer;
            }
        }
        agentAttributes = agent.GetComponent<AttributesController>();

        // This layer test runs for every agent, so any agent on the wrong side in the passed list
        // is skipped.
        if (agent.layer == team) {
            if (effectBuffValue.Length > skill.indexLevel && effectDuration.Length > skill.indexLevel) {

                agentAttributes.SetBuff(this.effectID,
                                        gameObject,
                                        buffType,
                                        effectBuffValue[skill.indexLevel],
                                        effectManagement,
                                        effectDuration[skill.indexLevel],
                                        applicationTimes[skill.indexLevel],
                                        applicationIntervals[skill.indexLevel],
                                        applyBeforeFirstInterval,
                                        isStackable);
            }
        }
    }

    /// <summary>
    /// CasterOnly buffs just the hero. Otherwise the list is chosen from the caster's layer, and
    /// every entry goes through ApplyEffectBuffAgent, which reapplies all the filters.
    /// </summary>
    public void ApplyEffectBuff() {

        if (targetType == typeTarget.CasterOnly) {
            ApplyEffectBuffAgent(skill.hero);
            return;
        }

        if (targetType == typeTarget.AllyTeam) {
            if (skill.hero.layer == blueSideLayer) {
                team = skill.blueTeam;
            } else {
                team = skill.redTeam;
            }
        } else if (targetType == typeTarget.EnemyTeam) {
            if (skill.hero.layer == blueSideLayer) {
                team = skill.redTeam;
            } else {
                team = skill.blueTeam;
            }
        }

        if (team != null) {
            foreach (GameObject agent in team) {
                ApplyEffectBuffAgent(agent);
            }
        }
    }

    /// <summary>
    /// Instant effect on one agent, both at the current level: a health change and, when StunTarget
    /// is set, a stun. Skipped entirely for over-time effects.
    /// </summary>
    public void ApplyEffectCurrentAgent(GameObject agent) {

        // Do Not Apply Past or Future Damage Now !
        if (isHealthOverTime) {
            return;
        }

        if (ignoreCaster && agent == skill.hero) {
            return;
        }
        
        if (targetType == typeTarget.CasterOnly && agent != skill.hero) {
            return;
        }

        if (!affectHeroes && agent.tag == TAG_HERO) {
            return;
        }

        if (!affectMinions && agent.tag == "Minion") {
            return;
        }

        if (!affectStructures) {
            if (agent.tag == "Tower" || agent.tag == "Nexus") {
                return;
            }
        }

        layer = 0;

        if (targetType == typeTarget.AllyTeam || targetType == typeTarget.CasterOnly) {
            layer = skill.hero.layer;
        } else {
            if (skill.hero.layer == blueSideLayer) {
                layer = redSideLayer;
            } else {
                layer = blueSideLayer;
            }
        }

        agentAttributes = agent.GetComponent<AttributesController>();

        if (agent.layer == layer) {
            // A zero value skips the health call, so a stun-only effect leaves health untouched.
            // Convert.ToInt32 rounds to the nearest integer with ties to even, so 12.5 becomes 12
            // and 13.5 becomes 14.
            if (effectHealthValue.Length > skill.indexLevel && effectHealthValue[skill.indexLevel] != 0) {
                agent.GetComponent<AttributesController>().SetCurrentHealth(System.Convert.ToInt32(effectHealthValue[skill.indexLevel]),ignoreArmor,ignoreInvincibility);
            }

            // The stun needs a duration entry for the current level, or no stun is applied.
            if( StunTarget && stunDuration.Length > skill.indexLevel) {

                StunEffect(agent.GetComponent<AttributesController>());
            }
        }
    }


    /// <summary>
    /// Over-time counterpart of ApplyEffectBuffAgent: the same filters and layer test, then
    /// SetHealthOverTime with this level's amount, per-application increase, count, interval and
    /// duration.
    /// </summary>
    public void ApplyHealthOverTimeAgent(GameObject agent) {

        // Only apply hot.
        if (!isHealthOverTime) {
            return;
        }

        if (ignoreCaster && agent == skill.hero) {
            return;
        }

        if (targetType == typeTarget.CasterOnly && agent != skill.hero) {
            return;
        }

        if (!affectHeroes && agent.tag == TAG_HERO) {
            return;
        }

        if (!affectMinions && agent.tag == "Minion") {
            return;
        }

        if (!affectStructures) {
            if (agent.tag == "Tower" || agent.tag == "Nexus") {
                return;
            }
        }

        int team = 0;

        if (targetType == typeTarget.AllyTeam || targetType == typeTarget.CasterOnly) {
            team = skill.hero.layer;
        } else {
            if (skill.hero.layer == blueSideLayer) {
                team = redSideLayer;
            } else {
                team = blueSideLayer;
            }
        }

        agentAttributes = agent.GetComponent<AttributesController>();

            // Overtime!
        if (agent.layer == team) {
            // Only the length of effectHealthValue is tested here, so every table read below needs
            // an entry at indexLevel.
            if (effectHealthValue.Length > skill.indexLevel) {

                agentAttributes.SetHealthOverTime(  this.effectID,
                                                    gameObject,
                                                    effectManagement,
                                                    effectHealthValue[skill.indexLevel],
                                                    effectHealthValueIncreasePerApplication[skill.indexLevel],
                                                    applicationTimes[skill.indexLevel],
                                                    applicationIntervals[skill.indexLevel],
                                                    effectDuration[skill.indexLevel],
                                                    ignoreArmor,ignoreInvincibility,
                                                    applyBeforeFirstInterval,
                                                    isStackable);
            }
        }
    }

    /// <summary>
    /// Team-wide over-time effect: returns for instant effects; otherwise it picks the list the way
    /// ApplyEffectBuff does and passes each agent to ApplyHealthOverTimeAgent.
    /// </summary>
    public void ApplyHealthOverTime() {
        // Only apply hot.
        if (!isHealthOverTime) {
            return;
        }

        if (targetType == typeTarget.CasterOnly) {
            ApplyHealthOverTimeAgent(skill.hero);
            return;
        }

        if (targetType == typeTarget.AllyTeam) {
            if (skill.hero.layer == blueSideLayer) {
                team = skill.blueTeam;
            } else {
                team = skill.redTeam;
            }
        } else if (targetType == typeTarget.EnemyTeam) {
            if (skill.hero.layer == blueSideLayer) {
                team = skill.redTeam;
            } else {
                team = skill.blueTeam;
            }
        }

        if (team != null) {
            foreach (GameObject agent in team) {
                ApplyHealthOverTimeAgent(agent);
            }
        }
    }

    /// <summary>
    /// Keyed by effectID, so only this instance's effect changes on the agent.
    /// </summary>
    public void OutOfEffectRange(GameObject agent) {
        agent.GetComponent<AttributesController>().OutOfEffectRange(this.effectID);
    }

    /// <summary>
    /// Applies only the lasting parts, the buff and health over time, to one agent; instant health
    /// and the stun are left to ApplyEffectCurrent.
    /// </summary>
    public void InEffectRange(GameObject agent) {
        if (buffType != AttributesController.BuffType.NoBuff) {
            ApplyEffectBuffAgent(agent);
        }
        if (isHealthOverTime) {
            ApplyHealthOverTimeAgent(agent);
        }
    }

    /// <summary>
    /// Removal is keyed by effectID, so other effects on the agent stay.
    /// </summary>
    public void RemoveBuff(GameObject agent) {
        agent.GetComponent<AttributesController>().RemoveBuff(this.effectID);
    }

    /// <summary>
    /// Sends instant effects to the whole chosen list; over-time effects return at once and are
    /// left to ApplyHealthOverTime.
    /// </summary>
    public void ApplyEffectCurrent() {
        if (isHealthOverTime) {
            return;
        }

        if (targetType == typeTarget.CasterOnly) {
            ApplyEffectCurrentAgent(skill.hero);
            return;
        }

        if (targetType == typeTarget.AllyTeam) {
            if (skill.hero.layer == blueSideLayer) {
                team = skill.blueTeam;
            } else {
                team = skill.redTeam;
            }
        } else if (targetType == typeTarget.EnemyTeam) {
            if (skill.hero.layer == blueSideLayer) {
                team = skill.redTeam;
            } else {
                team = skill.blueTeam;
            }
        }

        // Unlike the other team-wide methods, this one also skips an empty list.
        if (team != null && team.Count > 0) {
            foreach (GameObject agent in team) {
                ApplyEffectCurrentAgent(agent);
            }
        }
    }


    /// <summary>
    /// Stuns only an agent that is off the "Morto" layer, not invincible, not invisible, and whose
    /// FSM is not in any of the listed death, respawn, spawn or start states.
    /// </summary>
    private void StunEffect(AttributesController agent)
    {
        if ( (agent.gameObject.layer != LayerMask.NameToLayer("Morto")) && (agent.isInvincible == false))
        {

            if ((agent.behavior.ActiveStateName == "Waiting Respawn") || (agent.behavior.ActiveStateName == "Dead") || (agent.behavior.ActiveStateName == "Zero HP")
               || (agent.behavior.ActiveStateName == "Spawn") || (agent.behavior.ActiveStateName == "Check Idle") || (agent.behavior.ActiveStateName == "start")) return;

            if (agent.isInvisible) return;


            // An agent in the Skill state has that skill reset first; the skill is found in its
            // SkillController by the FSM's indexSkill value.
            if (agent.behavior.ActiveStateName == "Skill")
            {

                agent.GetComponent<SkillController>().skill[agent.behavior.Fsm.GetFsmInt("indexSkill").Value].SendMessage("ResetScript");
            }


            // stunTime is written before ToStun is sent, so the value is already in place when the
            // FSM changes state.
            agent.behavior.Fsm.GetFsmFloat("stunTime").Value = stunDuration[skill.indexLevel];

            agent.behavior.Fsm.Event("ToStun");


        }
    }

}

/*
 * Trigger on one lane waypoint that steers the units passing through it. Players only have their
 * lane and waypoint index recorded. Minions on this waypoint's lane are aimed at the next waypoint
 * of their side, or at the enemy nexus past the last one. AI heroes on the lane use their flee or
 * find-minions state, their health and the farthest minion waypoint reported by AIStats to decide
 * whether to advance, idle or fall back toward their altar. Start looks up scene objects by name
 * and takes the waypoint arrays from the parent LaneWaypointController.
 */
using UnityEngine;

public class LaneWaypoint : MonoBehaviour
{
    private int blueLayer;
    private Brain brain;
    private AIStats aiStats;
    private AttributesController attributesController;
    private PlayMakerFSM behavior;
    private GameObject[] blueWaypoints;
    private GameObject[] redWaypoints;
    private int redLayer;
    private GameObject altarBlue;
    private GameObject altarRed;
    private GameObject nexusBlue;
    private GameObject nexusRed;
    private int otherLayer;
    /// <summary>
    /// Position of this waypoint in the blue and red waypoint arrays; each side indexes the lane
    /// separately.
    /// </summary>
    public int indexBlue;
    public int indexRed;
    public int laneNumber;
    public bool isTower;

    private const string ATTACK = "Attack";
    private const string DEAD = "Dead";
    private const string CHASE = "Chase";
    private const string TARGET = "target";
    private const string FIND_MINIONS = "Find Minions";
    private const string FLEE = "Flee";

    private const string TAG_MINION = "Minion";
    private const string TAG_HERO = "Hero";

    private void Start()
    {
        this.aiStats = GameObject.Find("AIStats").GetComponent<AIStats>();
        this.nexusRed = GameObject.Find("NexusRed");
        this.nexusBlue = GameObject.Find("NexusBlue");
        this.redLayer = LayerMask.NameToLayer("RedSide");
        this.blueLayer = LayerMask.NameToLayer("BlueSide");
        this.altarBlue = GameObject.Find("AltarRegenerationBlue");
        this.altarRed = GameObject.Find("AltarRegenerationRed");
        // Both arrays come from the parent object, so this waypoint must sit under a
        // LaneWaypointController.
        this.blueWaypoints = base.transform.parent.GetComponent<LaneWaypointController>().blueWaypoints;
        this.redWaypoints = base.transform.parent.GetComponent<LaneWaypointController>().redWaypoints;
    }

    private void OnTriggerStay(Collider other)
    {
        if (!enabled)
            return;

        // The cached fields are overwritten for every collider, so they describe only the unit
        // handled in this call.
        this.attributesController = other.GetComponent<AttributesController>();
        // Invisible units pass through without being steered or recorded.
        if (this.attributesController == null || this.attributesController.isInvisible)
            return;

        this.behavior = this.attributesController.behavior;
        this.brain = other.GetComponent<Brain>();
        this.otherLayer = other.gameObject.layer;
        if (this.behavior == null) return;
        // Players are only tagged with their position; their movement is never redirected here.
        if (this.attributesController.isPlayer)
        {
            if (this.attributesController.myLayer == this.redLayer)
            {
                this.attributesController.laneWayPoint = this.indexRed;
            }
            else if (this.attributesController.myLayer == this.blueLayer)
            {
                this.attributesController.laneWayPoint = this.indexBlue;
            }
            this.attributesController.LaneNumber = this.laneNumber;
            return;
        }
        // AI units react only to waypoints of the lane they are assigned to.
        if (this.attributesController.LaneNumber != this.laneNumber)
        {
            return;
        }
        if (other.tag == TAG_MINION)
        {
            GameObject value = this.behavior.FsmVariables.GetFsmGameObject("Opponent").Value;
            // A minion whose opponent is a tower keeps its current target.
            if (value != null && value.tag == "Tower")
                return;
            if (this.otherLayer == this.blueLayer)
            {
                this.attributesController.laneWayPoint = this.indexBlue;
                // Example: with 5 blue waypoints, a blue minion at index 2 heads for index 3, and
                // one at index 4 heads for the red nexus.
                if (this.indexBlue < this.blueWaypoints.Length - 1)
                {
                    this.behavior.FsmVariables.GetFsmGameObject(TARGET).Value.transform.position = this.blueWaypoints[this.indexBlue + 1].transform.position;
                }
                else
                {
                    this.behavior.FsmVariables.GetFsmGameObject(TARGET).Value.transform.position = this.nexusRed.transform.position;
                }
            }
            else if (this.otherLayer == this.redLayer)
            {
                this.attributesController.laneWayPoint = this.indexRed;
                if (this.indexRed < this.redWaypoints.Length - 1)
                {
                    this.behavior.FsmVariables.GetFsmGameObject(TARGET).Value.transform.position = this.redWaypoints[this.indexRed + 1].transform.position;
                }
                else
                {
                    this.behavior.FsmVariables.GetFsmGameObject(TARGET).Value.transform.position = this.nexusBlue.transform.position;
                }
            }
        }
        // Units that are chasing, attacking or dead are not steered further; this also applies to
        // minions after the target update above.
        if (this.behavior.ActiveStateName == CHASE || this.behavior.ActiveStateName == ATTACK || this.behavior.ActiveStateName == DEAD)
        {
            return;
        }
        if (other.tag == TAG_HERO)
        {
            // The hero's brain learns its lane before any decision is made.
            this.brain.SetLane(this.laneNumber);
            if (this.otherLayer == this.blueLayer)
            {
                this.attributesController.laneWayPoint = this.indexBlue;
                // Nothing further happens when the behavior has no active state.
                if (this.behavior.Fsm.ActiveState == null)
                    return;
                if (this.behavior.Fsm.ActiveState.Name == FLEE)
                {
                    // If this side's farthest minion waypoint on the lane is not past this one,
                    // the fleeing hero keeps retreating one waypoint, or goes to the altar from
                    // index 0.
                    if (this.aiStats.GetMaxMinonWaypoint(this.laneNumber, other.gameObject.layer) <= this.indexBlue)
                    {
                        if (this.indexBlue > 0)
                        {
                            this.behavior.FsmVariables.GetFsmGameObject(TARGET).Value.transform.position = this.blueWaypoints[this.indexBlue - 1].transform.position;
                        }
                        else
                        {
                            this.behavior.FsmVariables.GetFsmGameObject(TARGET).Value.transform.position = this.altarBlue.transform.position;
                        }
                    }
                    else if (this.attributesController.GetPercentualHP() > 60f && !this.brain.returningToAltar)
                    {
                        this.brain.SetFindMinions();
                    }
                    else
                    {
                        // Otherwise it retreats one waypoint, or goes straight to the altar when
                        // at index 0 or already returning there.
                        if (this.indexBlue > 0 && !this.brain.returningToAltar)
                        {
                            this.behavior.FsmVariables.GetFsmGameObject(TARGET).Value.transform.position = this.blueWaypoints[this.indexBlue - 1].transform.position;
                        }
                        else
                        {
                            this.behavior.FsmVariables.GetFsmGameObject(TARGET).Value.transform.position = this.altarBlue.transform.position;
                        }
                        this.brain.SetFlee();
                    }
                }
                else if (this.behavior.Fsm.ActiveState.Name == FIND_MINIONS)
                {
                    // Example: a hero at waypoint 2 with minions reported at waypoint 4 moves on
                    // to waypoint 3.
                    if (this.aiStats.GetMaxMinonWaypoint(this.laneNumber, other.gameObject.layer) > this.indexBlue)
                    {
                        this.behavior.FsmVariables.GetFsmGameObject(TARGET).Value.transform.position = this.blueWaypoints[this.indexBlue + 1].transform.position;
                    }
                    else if (this.indexBlue == 0 && !this.brain.returningToAltar)
                    {
                        this.brain.SetIdle();
                    }
                    else
                    {
                        // With no minions ahead, the hero steps back one waypoint, or to the altar
                        // from index 0, and switches to flee.
                        this.behavior.FsmVariables.GetFsmGameObject(TARGET).Value.transform.position = this.indexBlue > 0 ? this.blueWaypoints[this.indexBlue - 1].transform.position : this.altarBlue.transform.position;
                        this.brain.SetFlee();
                    }
                }
            }
            else if (this.otherLayer == this.redLayer)
            {
                // The red branch mirrors the blue one, using the red indices, waypoints and altar.
                this.attributesController.laneWayPoint = this.indexRed;
                if (this.behavior.Fsm.ActiveState == null)
                    return;
                if (this.behavior.Fsm.ActiveState.Name == FLEE)
                {
                    if (this.aiStats.GetMaxMinonWaypoint(this.laneNumber, other.gameObject.layer) <= this.indexRed)
                    {
                        if (this.indexRed > 0)
                        {
                            this.behavior.FsmVariables.GetFsmGameObject(TARGET).Value.transform.position = this.redWaypoints[this.indexRed - 1].transform.position;
                        }
                        else
                        {
                            this.behavior.FsmVariables.GetFsmGameObject(TARGET).Value.transform.position = this.altarRed.transform.position;
                        }
                    }
                    else if (this.attributesController.GetPercentualHP() > 60f && !this.brain.returningToAltar)
                    {
                        this.brain.SetFindMinions();
                    }
                    else
                    {
                        if (this.indexRed > 0 && !this.brain.returningToAltar)
                        {
                            this.behavior.FsmVariables.GetFsmGameObject(TARGET).Value.transform.position = this.redWaypoints[this.indexRed - 1].transform.position;
                        }
                        else
                        {
                            this.behavior.FsmVariables.GetFsmGameObject(TARGET).Value.transform.position = this.altarRed.transform.position;
                        }
                        this.brain.SetFlee();
                    }
                }
                else if (this.behavior.Fsm.ActiveState.Name == FIND_MINIONS)
                {
                    if (this.aiStats.GetMaxMinonWaypoint(this.laneNumber, other.gameObject.layer) > this.indexRed)
                    {
                        this.behavior.FsmVariables.GetFsmGameObject(TARGET).Value.transform.position = this.redWaypoints[this.indexRed + 1].transform.position;
                    }
                    else if (this.indexRed == 0 && !this.brain.returningToAltar)
                    {
                        this.brain.SetIdle();
                    }
                    else
                    {
                        this.behavior.FsmVariables.GetFsmGameObject(TARGET).Value.transform.position = this.indexRed > 0 ? this.redWaypoints[this.indexRed - 1].transform.position : this.altarRed.transform.position;
                        this.brain.SetFlee();
                    }
                }
            }
        }
    }
}

/*
 * Drives a unit's AI targeting and range checks through child sphere triggers, and each instance
 * covers one zone picked by range. OnTriggerStay lets minions take enemies entering the View or
 * Attack zone, with towers preferred, and reports to the parent FSM through PlayMaker events or
 * Brain calls. OnTriggerExit reports the current opponent leaving the Chase or Attack zone.
 * FixedUpdate re-measures the distance to the Opponent while attacking, and Update ends a minion's
 * chase after a timeout. All of them share the parent FSM's Opponent variable, and none acts until
 * StartMe has set behavior and the enemy layers.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class TriggerControllers : MonoBehaviour
{
    /// <summary>
    /// Sets how this trigger reacts. OnTriggerStay handles Attack and View, OnTriggerExit handles
    /// Chase and Attack, and Update's chase timeout runs only for Attack.
    /// </summary>
    public enum tipo
    {
        Attack,
        View,
        Chase
    }
    
    /// <summary>
    /// The parent unit's PlayMaker FSM, taken from its AttributesController in StartMe. While it is
    /// null, every physics callback returns early.
    /// </summary>
    private PlayMakerFSM behavior;
    /// <summary>
    /// Enemy layers, chosen from this trigger's own layer: a TriggerRed trigger targets the Blue
    /// layers and a TriggerBlue trigger targets the Red ones.
    /// </summary>
    private int unitLayer;
    private int structureLayer;
    
    /// <summary>
    /// Seconds a minion may stay in Chase before OutOfChaseRange is forced; tmpTimeToQuitChase
    /// counts up toward it.
    /// </summary>
    private float timeToQuitChase = 2.5f;
    private float tmpTimeToQuitChase;
    
    /// <summary>
    /// Set by StartMe, and gates Update so the timer never reads behavior before it is assigned.
    /// </summary>
    private bool bActivated;
    
    public tipo range;
    
    /// <summary>
    /// Extra distance allowed beyond the sphere radius in FixedUpdate, recomputed on each check.
    /// </summary>
    private float structureCompensation;
    
    /// <summary>
    /// Adds Time.deltaTime while the parent is a minion in Chase. Once the total passes 2.5 s it
    /// fires OutOfChaseRange and starts over, and any other state clears the count. At 0.02 s per
    /// frame, 125 frames reach exactly 2.5, which is not greater than the limit, so the event fires
    /// on about the 126th frame.
    /// </summary>
    void Update()
    {
        if (bActivated)
        {
            if (range == tipo.Attack)
            { 
                if (behavior.tag == "Minion" && behavior.ActiveStateName == "Chase")
                {
                    tmpTimeToQuitChase += Time.deltaTime * 1;
                    if (tmpTimeToQuitChase > timeToQuitChase)
                    {
                        behavior.Fsm.Event("OutOfChaseRange");
                        tmpTimeToQuitChase = 0.0f;
                    }
                }
                else
                    tmpTimeToQuitChase = 0.0f;
            }
        }
    }

    /// <summary>
    /// StartMe is not a Unity message. Until it runs, behavior stays null and bActivated stays
    /// false, so every callback stays idle. Both sides' structure layers are cached because
    /// FixedUpdate tests an opponent against either one.
    /// </summary>
    void StartMe()
    {
        if (gameObject.layer == LayerMask.NameToLayer("TriggerRed"))
        {
            unitLayer = LayerMask.NameToLayer("BlueSide");
            structureLayer = LayerMask.NameToLayer("BlueStructures");
        }
        else if (gameObject.layer == LayerMask.NameToLayer("TriggerBlue"))
        {
            unitLayer = LayerMask.NameToLayer("RedSide");
            structureLayer = LayerMask.NameToLayer("RedStructures");
        }

        bActivated = true;
        // The parent must carry an AttributesController, and its behavior FSM receives every event
        // sent below.
        behavior = transform.parent.GetComponent<AttributesController>().behavior;
        redStructuresLayer = LayerMask.NameToLayer("RedStructures");
        blueStructuresLayer = LayerMask.NameToLayer("BlueStructures");
    }
    
    private int redStructuresLayer;
    private int blueStructuresLayer;
    /// <summary>
    /// While the FSM is in Attack, checks whether the Opponent has left this trigger's radius plus
    /// a margin. Structures add their collider's half-depth on z plus 0.1, and anything else adds
    /// only 0.1. With radius 2 and a tower whose extents.z is 1.5, the opponent can be up to 3.6
    /// units away before the attack is dropped.
    /// </summary>
    void FixedUpdate()
    {
        if (behavior == null)
            return;
        
        // Refreshes the shared opponent field that the trigger callbacks also use.
        opponent = behavior.FsmVariables.GetFsmGameObject("Opponent");
        
        if (opponent.Value != null && behavior.ActiveStateName == "Attack")
        {
            if (opponent.Value.layer == redStructuresLayer || opponent.Value.layer == blueStructuresLayer)
                structureCompensation = opponent.Value.collider.bounds.extents.z + 0.1f;
            else
                structureCompensation = 0.1f;
            
            // Distance is measured from the parent's position to the opponent's pivot, not from
            // the trigger itself.
            if (Vector3.Distance(opponent.Value.transform.position, transform.parent.position) > GetComponent<SphereCollider>().radius + structureCompensation)
            {
                // Heroes give up outright only on minions, and clear Opponent. Against any other
                // target they keep it and switch to chasing with AIChase. Non-heroes always drop
                // the opponent.
                if (behavior.tag == "Hero")
                {
                    if (opponent.Value.tag == "Minion")
                    {
                        behavior.Fsm.Event("OutOfAttackRange");
                        opponent.Value = null;
                    }
                    else
                    {
                        behavior.Fsm.Event("AIChase");
                    }
                }
                else
                {
                    behavior.Fsm.Event("OutOfAttackRange");
                    opponent.Value = null;
                }
            }
        }
    }

    /// <summary>
    /// Scratch fields shared by FixedUpdate, OnTriggerStay and OnTriggerExit; each callback
    /// reassigns them before reading them.
    /// </summary>
    int otherLayer;
    GameObject otherGameObject;
    FsmGameObject opponent;
    FsmBool isValid;
    /// <summary>
    /// Runs every physics step for each collider inside the trigger. Unity sends trigger messages
    /// even to a disabled component, which is why enabled is checked first.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (!enabled)
            return;
        
        if (behavior == null)
            return;
        
        // No target changes happen while stunned, casting, about to cast or dead.
        if (behavior.ActiveStateName == "Stun" || behavior.ActiveStateName == "Skill" || behavior.ActiveStateName == "Skill Anticipation" || behavior.ActiveStateName == "Dead")
            return;
        
        // Only colliders whose AttributesController has an FSM count, and invisible ones are
        // skipped before any field is set.
        if (other.GetComponent<AttributesController>() != null && other.GetComponent<AttributesController>().behavior != null)
        {
            if (other.GetComponent<AttributesController>().isInvisible)
                return;
        
            otherGameObject = other.gameObject;
            otherLayer = otherGameObject.layer;

            opponent = behavior.FsmVariables.GetFsmGameObject("Opponent");
            // isValid is read from the other unit's own FSM, and a false value rules it out as a
            // target.
            isValid = other.GetComponent<AttributesController>().behavior.FsmVariables.GetFsmBool("isValid");
            
            if (range == tipo.Attack)
            {
                // Once attacking, this zone stops re-evaluating targets and FixedUpdate takes over
                // the range check.
                if (behavior.ActiveStateName == "Attack")
                    return;

                // structures
                if (otherLayer == structureLayer)
                {
                    // A minion that is not yet attacking switches to an enemy tower in range even
                    // if it already has another opponent, so towers win over units.
                    if (isValid.Value && behavior.ActiveStateName != "Attack" && opponent.Value != otherGameObject && otherGameObject.tag == "Tower" && behavior.gameObject.tag == "Minion")
                    {
                        opponent.Value = otherGameObject;
                        behavior.Fsm.Event("OnAttackRange");
                    }
                }
                    
                if (otherLayer == unitLayer ||
                    otherLayer == structureLayer)
                {
                    if (isValid.Value)
                    {
                        // A minion with no opponent takes the first valid enemy whose stay message
                        // arrives, and later colliders then fail the null test.
                        if (opponent.Value == null && behavior.gameObject.tag == "Minion")
                        {
                            opponent.Value = otherGameObject;
                        }
                        
                        // Only the current opponent starts the attack. Heroes go through
                        // Brain.SetAttack unless they lack a Brain or are returning to the altar,
                        // and every other unit fires OnAttackRange.
                        if (otherGameObject == opponent.Value)
                        {
                            if (behavior.gameObject.tag == "Hero")
                            {
                                if (behavior.GetComponent<Brain>() != null && !behavior.GetComponent<Brain>().returningToAltar)
                                    behavior.GetComponent<Brain>().SetAttack();
                            }
                            else
                                behavior.Fsm.Event("OnAttackRange");
                        }
                    }
                }
            }
            else if (range == tipo.View)
            {
                // View acquisition pauses while chasing, so the chased target is not replaced.
                if (behavior.ActiveStateName == "Chase")
                    return;
                
                // Inimigos
                
                // structures
                if (otherLayer == structureLayer)
                {
                    // Same tower priority as the Attack zone, but fires OnViewRange instead of
                    // OnAttackRange.
                    if (isValid.Value && behavior.ActiveStateName != "Attack" && opponent.Value != otherGameObject && otherGameObject.tag == "Tower" && behavior.gameObject.tag == "Minion")
                    {
                        opponent.Value = otherGameObject;
                        if (opponent.Value != null)
                            behavior.Fsm.Event("OnViewRange");
                    }
                }
                    
                if (otherLayer == unitLayer ||
                    otherLayer == structureLayer)
                {
                    // Only minions without an opponent pick one here; heroes never gain a target
                    // through the View zone.
                    if (isValid.Value && opponent != null && opponent.Value == null && behavior.gameObject.tag == "Minion")
                    {
                        opponent.Value = otherGameObject;
                        if (opponent.Value != null)
                            behavior.Fsm.Event("OnViewRange");
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Reacts only when the collider leaving is the current, still-valid Opponent; other departures
    /// are ignored.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (!enabled)
            return;
        
        if (behavior == null)
            return;
        
        if (other.GetComponent<AttributesController>() != null && other.GetComponent<AttributesController>().behavior != null)
        {
            otherGameObject = other.gameObject;
            
            otherLayer = otherGameObject.layer;
            
            opponent = behavior.FsmVariables.GetFsmGameObject("Opponent");
        
            // Leaving the Chase zone ends pursuit. Heroes go idle through Brain, other units fire
            // OutOfChaseRange, and the chase timer is cleared.
            if (range == tipo.Chase)
            {
                // trigger objetos que estão saindo
                if(otherLayer == unitLayer ||
                   otherLayer == structureLayer)
                {
                    if (other.GetComponent<AttributesController>().behavior.FsmVariables.GetFsmBool("isValid").Value && opponent.Value != null && otherGameObject == opponent.Value)
                    {
                        if (behavior.tag == "Hero")
                        {
                            behavior.GetComponent<Brain>().SetIdle();
                        }
                        else
                        {
                            behavior.Fsm.Event("OutOfChaseRange");
                        }
                        
                        tmpTimeToQuitChase = 0.0f;
                    }
                }
            }
            else if (range == TriggerControllers.tipo.Attack)
            {
                // Leaving the Attack zone turns an attack into a chase. Heroes call Brain.SetChase
                // and other units fire OutOfAttackRange, and Opponent is kept in both cases.
                if(otherLayer == unitLayer ||
                   otherLayer == structureLayer)
                {
                    if (opponent.Value != null && other.GetComponent<AttributesController>().behavior.FsmVariables.GetFsmBool("isValid").Value && otherGameObject == opponent.Value)
                    {
                        if (behavior.tag == "Hero")
                        {
                            behavior.GetComponent<Brain>().SetChase();
                        }
                        else
                        {
                            behavior.Fsm.Event("OutOfAttackRange");
                        }
                    }
                }
            }
        }
    }
}

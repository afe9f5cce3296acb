/*
 * Auto-targets for the player's character through an Attack-range sphere trigger on one of its
 * children. While the FSM is Idle with no Opponent, OnTriggerStay scans the sphere for the nearest
 * valid enemy, stores it in the FSM's Opponent variable and in InputController, and fires
 * OnPlayerAttackRange. While chasing, the opponent entering the sphere fires the same event.
 * FixedUpdate watches the current Opponent each physics step: it fires SetChase when the Opponent
 * moves out of reach, and InvalidOpponent when it turns invalid or moves to the Morto layer.
 * StartMe supplies the parent references both callbacks use.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class TriggerPlayer : MonoBehaviour
{
    public enum tipo
    {
        Attack
    }
    
    /// <summary>
    /// PlayMaker variable, state and event names used on the parent FSM; comparisons and events
    /// fail silently unless they match the FSM exactly.
    /// </summary>
    private const string OPPONENT = "Opponent";
    private const string ATTACK = "Attack";
    private const string IDLE = "Idle";
    private const string CHASE = "Chase";
    private const string IS_VALID = "isValid";
    private const string ON_PLAYER_ATTACK_RANGE = "OnPlayerAttackRange";
    private const string OUT_OF_RANGE = "OutOfAttackRange";
    
    private PlayMakerFSM behavior;
    private int unitLayer;
    private int structureLayer;
    /// <summary>
    /// Closest distance found in the current scan. 100000 is a start value that any real distance
    /// beats, and it is reset before each scan.
    /// </summary>
    private float distance = 100000;
    
    public float timeToQuitChase;
    public float tmpTimeToQuitChase;
    
    /// <summary>
    /// The trigger's own sphere, whose radius sets the reach for the scan and for FixedUpdate's
    /// out-of-range test.
    /// </summary>
    private SphereCollider _collider;
    
    private int redSideLayer;
    private int blueSideLayer;
    private int redStructuresLayer;
    private int blueStructuresLayer;
    
    private Transform opponentFeedback;
    private GameObject otherGameObject;
    private int otherLayer;
    
    private GameObject nextTarget;
    /// <summary>
    /// Buffer from Physics.OverlapSphere, replaced on each scan and cleared when the FSM is in
    /// neither Idle nor Chase.
    /// </summary>
    private Collider[] objectsAroundMe;
    private GameObject colGO;
    private float tmpDist;
    
    private AttributesController attributes;
    
    private Transform myParent;
    
    public tipo range;
    
    private float structureCompensation;
    
    /// <summary>
    /// Not a Unity message. Picks the enemy layers from this trigger's TriggerRed or TriggerBlue
    /// layer and caches the parent's AttributesController, FSM and this sphere.
    /// </summary>
    void StartMe()
    {
        redSideLayer = LayerMask.NameToLayer("RedSide");
        redStructuresLayer = LayerMask.NameToLayer("RedStructures");
        blueSideLayer = LayerMask.NameToLayer("BlueSide");
        blueStructuresLayer = LayerMask.NameToLayer("BlueStructures");

        myParent = transform.parent;
        attributes = transform.parent.GetComponent<AttributesController>();
        _collider = GetComponent<SphereCollider>();

        if (gameObject.layer == LayerMask.NameToLayer("TriggerRed"))
        {
            unitLayer = blueSideLayer;
            structureLayer = blueStructuresLayer;
        }
        else if (gameObject.layer == LayerMask.NameToLayer("TriggerBlue"))
        {
            unitLayer = redSideLayer;
            structureLayer = redStructuresLayer;
        }
        
        behavior = transform.parent.GetComponent<AttributesController>().behavior;
    }
    
    /// <summary>
    /// Skipped while returning to the altar. Three checks run in order on the same Opponent: reach
    /// while attacking, then validity, then the Morto layer. The last two give the same response.
    /// </summary>
    void FixedUpdate()
    {
        if (behavior == null)
            return;
        
        if (attributes.returningToAltar)
            return;
        
        // Fazendo a varredura de oponentes inválidos ou mortos
        if (behavior.FsmVariables.GetFsmGameObject(OPPONENT).Value != null &&
            behavior.FsmVariables.GetFsmGameObject(OPPONENT).Value.layer != LayerMask.NameToLayer("Morto") &&
            behavior.ActiveStateName == ATTACK)
        {
            // Structures are measured to their near face by subtracting their collider's
            // half-depth on z.
            if (behavior.FsmVariables.GetFsmGameObject(OPPONENT).Value.layer == redStructuresLayer || behavior.FsmVariables.GetFsmGameObject(OPPONENT).Value.layer == blueStructuresLayer)
                structureCompensation = behavior.FsmVariables.GetFsmGameObject(OPPONENT).Value.collider.bounds.extents.z;
            else
                structureCompensation = 0;

            // With radius 3, a structure 4 units away whose extents.z is 1.5 counts as 2.5 and
            // stays in reach, while a unit at the same distance does not. SetChase is sent only if
            // the opponent is still valid, and an invalid one is left to the next block.
            if (Vector3.Distance(behavior.FsmVariables.GetFsmGameObject(OPPONENT).Value.transform.position, transform.parent.position) - structureCompensation > GetComponent<SphereCollider>().radius)
                if (behavior.Fsm.GetFsmGameObject(OPPONENT).Value.GetComponent<AttributesController>().behavior.FsmVariables.GetFsmBool(IS_VALID).Value)
                    behavior.Fsm.Event("SetChase");
        }

        if (behavior.FsmVariables.GetFsmGameObject(OPPONENT).Value != null &&
            !behavior.Fsm.GetFsmGameObject(OPPONENT).Value.GetComponent<AttributesController>().behavior.FsmVariables.GetFsmBool(IS_VALID).Value)
        {
            // Drops the target by hiding the opponent marker and telling the FSM. It also moves
            // the chase target onto the character's own position and hands it to
            // Interaction_Chase.
            attributes.DisableOpponentFeedback();
            behavior.Fsm.Event("InvalidOpponent");
            attributes.target.transform.position = attributes.transform.position;
            attributes.GetComponent<Interaction_Chase>().SetChaseTarget(attributes.target);
        }
        
        if (behavior.FsmVariables.GetFsmGameObject(OPPONENT).Value != null &&
            behavior.Fsm.GetFsmGameObject(OPPONENT).Value.layer == LayerMask.NameToLayer("Morto"))
        {
            attributes.DisableOpponentFeedback();
            behavior.Fsm.Event("InvalidOpponent");
            attributes.target.transform.position = attributes.transform.position;
            attributes.GetComponent<Interaction_Chase>().SetChaseTarget(attributes.target);
        }
    }
    
    /// <summary>
    /// Acts only for the player character and only while it may attack. Invisible colliders are
    /// skipped, and returning to the altar cancels a pending restore of the last opponent.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (!enabled)
            return;
        
        if (attributes.cannotAttack)
            return;
        
        if (attributes.isPlayer)
        {
            if (other.GetComponent<AttributesController>() != null)
                if (other.GetComponent<AttributesController>().isInvisible)
                    return;

            if (behavior == null)
                return;
            
            if (attributes.returningToAltar)
            {
                attributes.mantainOpponent = false;
                return;
            }
            
            // A pending mantainOpponent restores myLastOpponent once, before any scan and
            // whichever collider raised this call, then clears the flag so it does not repeat.
            if (attributes.mantainOpponent && attributes.myLastOpponent != null && !attributes.returningToAltar)
            {
                behavior.FsmVariables.GetFsmGameObject(OPPONENT).Value = attributes.myLastOpponent;
                InputController.instance.targetOpponent = attributes.myLastOpponent;
                behavior.Fsm.Event(ON_PLAYER_ATTACK_RANGE);
                attributes.SetOpponentFeedback(attributes.myLastOpponent.transform);
                attributes.mantainOpponent = false;
                return;
            }
            
            // Targets change only from Idle or Chase; in any other state the scan buffer is
            // dropped.
            if (behavior.ActiveStateName == IDLE  || behavior.ActiveStateName == CHASE)
            {
                otherGameObject = other.gameObject;
                otherLayer = otherGameObject.layer;

                // Only an enemy unit or structure starts a scan. The scan then picks from
                // everything in the sphere, so the chosen target need not be the collider that
                // started it.
                if (otherLayer == unitLayer || otherLayer == structureLayer)
                {
                    FsmBool otherBehaviorIsValid = other.GetComponent<AttributesController>().behavior.FsmVariables.GetFsmBool(IS_VALID);
                    FsmGameObject localOpponent = behavior.FsmVariables.GetFsmGameObject(OPPONENT);

                    if (otherBehaviorIsValid.Value)
                    {
                        if (localOpponent.Value == null && behavior.ActiveStateName == IDLE)
                        {
                            // Finds the nearest valid enemy around the parent within the trigger's
                            // radius. With valid enemies at 2.0 and 3.5 units, 2.0 beats the
                            // 100000 start and 3.5 then fails the less-than test, so 2.0 wins. On
                            // equal distances the first one found is kept.
                            distance = 100000;
                            nextTarget = null;
                            objectsAroundMe = Physics.OverlapSphere(myParent.position, _collider.radius);
                            foreach (Collider col in objectsAroundMe)
                            {
                                colGO = col.gameObject;
                                if (colGO.layer == unitLayer || colGO.layer == structureLayer)
                                {
                                    // Every collider on the enemy layers is read as having an
                                    // AttributesController with an FSM.
                                    if (colGO.GetComponent<AttributesController>().behavior.FsmVariables.GetFsmBool(IS_VALID).Value)
                                    {
                                        tmpDist = Vector3.Distance(col.transform.position, myParent.position);
                                        if (tmpDist < distance)
                                        {
                                            distance = tmpDist;
                                            nextTarget = colGO;
                                        }
                                    }
                                }
                            }

                            // Before committing, the pick must still be valid and off the Morto
                            // layer, which the scan itself did not test. The character must also
                            // still be Idle and not returning to the altar.
                            if (nextTarget != null && behavior.ActiveStateName == IDLE &&
                                nextTarget.GetComponent<AttributesController>().behavior.FsmVariables.GetFsmBool(IS_VALID).Value &&
                                nextTarget.layer != LayerMask.NameToLayer("Morto") && !attributes.returningToAltar)
                            {
                                // The pick is copied into InputController so the input side and
                                // the FSM share one target, and then the opponent marker is placed
                                // on it.
                                localOpponent.Value = nextTarget;
                                InputController.instance.targetOpponent = nextTarget;
                            
                                behavior.Fsm.Event(ON_PLAYER_ATTACK_RANGE);
                                attributes.SetOpponentFeedback(localOpponent.Value.transform);
                            }
                        }
                        else if (localOpponent.Value == other.gameObject && behavior.ActiveStateName == CHASE && !attributes.returningToAltar)
                        {
                            // While chasing, the opponent entering the sphere clears the chase
                            // timer and fires OnPlayerAttackRange.
                            tmpTimeToQuitChase = 0;
                            behavior.Fsm.Event(ON_PLAYER_ATTACK_RANGE);
                        }
                    }
                    else
                    {
                        // An enemy that turns invalid inside the sphere is dropped only if it is
                        // the current Opponent, with the same reset FixedUpdate uses.
                        if (localOpponent.Value == otherGameObject)
                        {
                            attributes.DisableOpponentFeedback();
                            behavior.Fsm.Event("InvalidOpponent");
                            attributes.target.transform.position = attributes.transform.position;
                            attributes.GetComponent<Interaction_Chase>().SetChaseTarget(attributes.target);
                        }
                    }
                }
            }
            else
                objectsAroundMe = null;
        }
    }
}

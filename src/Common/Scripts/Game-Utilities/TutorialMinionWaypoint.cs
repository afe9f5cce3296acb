/*
 * While a Minion-tagged collider stays in this trigger, moves the object in that minion's FSM
 * target variable to nextPoint's position.
 */
using UnityEngine;


public class TutorialMinionWaypoint : MonoBehaviour {
    const string TAG_MINION = "Minion";
    const string TARGET = "target";
    public Transform nextPoint;
    private GameObject target;
    void OnTriggerStay(Collider col)
    {
        if (!enabled)
            return;
        if (col.gameObject.tag == TAG_MINION)
        {
            col.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmGameObject(TARGET).Value.transform.position = nextPoint.position;
        }
    }
}

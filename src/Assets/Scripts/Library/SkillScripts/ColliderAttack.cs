/*
 * While enabled, reports any object it keeps touching on the opposing side's unit or structure
 * layer to the owner's PlayMaker FSM, storing it in the Opponent variable and firing
 * OnAttackRange. StartMe must run first, since it fetches the FSM and picks the enemy layers from
 * this object's own red or blue layer.
 */
using UnityEngine;
using System.Collections;

public class ColliderAttack : MonoBehaviour
{
	private string opponent = "Opponent";	
	private string onAttackRange = "OnAttackRange"; 
	private int unitLayer;
	private int structureLayer;
	PlayMakerFSM behavior;
	HutongGames.PlayMaker.FsmGameObject fsmOpponent;
	
	void StartMe()
	{
		behavior = transform.GetComponent<AttributesController>().behavior;		
		fsmOpponent = behavior.FsmVariables.GetFsmGameObject(opponent);
		
        int redSide = LayerMask.NameToLayer("RedSide");
		int redStructures = LayerMask.NameToLayer("RedStructures");
		int blueSide = LayerMask.NameToLayer("BlueSide");
		int blueStructures = LayerMask.NameToLayer("BlueStructures");

		if (gameObject.layer == redSide)
		{
			unitLayer = blueSide;
			structureLayer = blueStructures;
		}
	    else if (gameObject.layer == blueSide)
		{
			unitLayer = redSide;
			structureLayer = redStructures;
		}
	}

    void OnCollisionStay(Collision other)
	{
		// Unity still sends collision callbacks to disabled scripts, so this check keeps a
		// disabled component silent.
		if (!enabled)
			return;
			
		var otherLayer = other.gameObject.layer;
		if (otherLayer == unitLayer || otherLayer == structureLayer)
		{
			fsmOpponent.Value = other.gameObject;
			behavior.Fsm.Event(onAttackRange);
		}

	}
}

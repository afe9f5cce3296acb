/*
 * Heals the heroes of one side standing in the altar's trigger every effectFrequency seconds and
 * sends fully healed non-player heroes back into their lane. Trigger enter and exit maintain the
 * team list, filtered by the side's layer, and FixedUpdate also drops heroes that move beyond an
 * enlarged radius. Update's timer drives the healing pass over that list.
 */
using UnityEngine;
using System.Collections.Generic;

public class AltarRegeneration : MonoBehaviour {

	public enum AltarSide {Blue,Red};
	string layer;
	
	float effectFrequencyTimer;
	public float effectFrequency;
	public int effectHP;
	
	float radius;
	
	bool doFixedUpdate;
	
	LaneWaypointController laneA;
	LaneWaypointController laneB;
	
	public AltarSide altarTeam;
	List<GameObject> team=new List<GameObject>();
	GameObject toRemove;
	
	// Use this for initialization
	void Start () {
		laneA=GameObject.Find("LaneA").GetComponent<LaneWaypointController>();
		laneB=GameObject.Find("LaneB").GetComponent<LaneWaypointController>();
		
		
		if(altarTeam==AltarSide.Blue){
			layer="BlueSide";
		}
		else{
			layer="RedSide";
		}
		
		// The radius scales the sphere collider radius by x scale and a 20% margin, e.g. 5 * 2 *
		// 1.2 = 12, so FixedUpdate drops heroes somewhat outside the trigger; Start requires a
		// SphereCollider and objects named LaneA and LaneB.
		radius = this.GetComponent<SphereCollider>().radius * this.transform.localScale.x * 1.2f;
	}
	
	public void SkillPass1(){
		foreach(GameObject g in team){
			// Members on the dead layer are skipped but stay in the list.
			if(g.layer==LayerMask.NameToLayer("Morto"))
				continue;
			AttributesController atrC = g.GetComponent<AttributesController>();
			// The heal amount is max health plus buff, divided by 50, times effectHP.
			atrC.SetCurrentHealth((atrC.hpMax+atrC.hpMaxBuff)/50*effectHP,true);
			if(atrC.hpCurrent>=atrC.hpMax+atrC.hpMaxBuff){
				// A full non-player hero gets its FSM target moved to the first waypoint of its
				// lane for its side, then goes back to finding minions; lane numbers other than 1
				// or 2 skip the move. Below full, non-players are set idle.
				if(!atrC.isPlayer)
				{
					if(atrC.LaneNumber==1){
						if(g.gameObject.layer == LayerMask.NameToLayer("BlueSide")){
							atrC.behavior.FsmVariables.GetFsmGameObject("target").Value.transform.position = laneA.blueWaypoints[0].transform.position;
						}
						else{
							atrC.behavior.FsmVariables.GetFsmGameObject("target").Value.transform.position = laneA.redWaypoints[0].transform.position;
						}
					}
					else if(atrC.LaneNumber==2){
						if(g.gameObject.layer == LayerMask.NameToLayer("BlueSide")){
							atrC.behavior.FsmVariables.GetFsmGameObject("target").Value.transform.position = laneB.blueWaypoints[0].transform.position;
						}
						else{
							atrC.behavior.FsmVariables.GetFsmGameObject("target").Value.transform.position = laneB.redWaypoints[0].transform.position;
						}
					}
					
					g.GetComponent<Brain>().SetFindMinions();
				}
			}
			else{
				if(!atrC.isPlayer)
					g.GetComponent<Brain>().SetIdle();
			}
			
		}
	}
	
	void OnTriggerEnter(Collider col){
		// Unity still delivers trigger messages to disabled components, so this check keeps a
		// disabled altar from changing the list.
		if(!this.enabled)
			return;
		if(col.gameObject.layer == LayerMask.NameToLayer(layer) && col.gameObject.tag=="Hero"){
			col.SendMessage("EnteredAltar",SendMessageOptions.DontRequireReceiver);
			// EnteredAltar is sent to any hero of the side, but only heroes whose FSM marks them
			// valid are added, once each, and get their altar effect activated.
			if(col.GetComponent<AttributesController>().behavior.FsmVariables.GetFsmBool("isValid").Value && !team.Contains(col.gameObject)){				
				col.gameObject.transform.Find("Graphics/altarEffect").SendMessage("Activate",SendMessageOptions.DontRequireReceiver);	
				team.Add(col.gameObject);
			}			
		}
		
	}
	
	void OnTriggerExit(Collider col){
		if(!this.enabled)
			return;
		if(col.gameObject.layer == LayerMask.NameToLayer(layer) && col.GetComponent<AttributesController>().behavior.FsmVariables.GetFsmBool("isValid").Value && team.Contains(col.gameObject)){			
			col.gameObject.transform.Find("Graphics/altarEffect").SendMessage("Deactivate",SendMessageOptions.DontRequireReceiver);
			team.Remove(col.gameObject);
		}		
	}
	
	// Update is called once per frame
	void Update () {
		effectFrequencyTimer += Time.deltaTime;
		if(effectFrequencyTimer >= effectFrequency) {
			effectFrequencyTimer = 0;
			SkillPass1();
		}		
	}
	
	void FixedUpdate(){
		if(doFixedUpdate && team.Count>0){
			toRemove = null;
			// At most one hero is dropped per run; the loop breaks before removing because the
			// list cannot change during foreach, and with the toggle below this check runs every
			// second physics step.
			foreach(GameObject g in team){
				if(Vector3.Distance(g.transform.position,this.transform.position)>radius){
					toRemove=g;
					break;
				}
			}
			
			if(toRemove!=null){
				toRemove.transform.Find("Graphics/altarEffect").SendMessage("Deactivate",SendMessageOptions.DontRequireReceiver);
				
				team.Remove(toRemove);
			}
		}
		doFixedUpdate=!doFixedUpdate;
	}
}

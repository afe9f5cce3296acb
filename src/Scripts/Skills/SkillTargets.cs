/*
 * Collects the red- and blue-side objects inside the skill's trigger collider and hands them to
 * the parent Skill. OnTriggerStay adds each valid object to its side's list once; OnTriggerEnter
 * and OnTriggerExit notify the Skill by message and, for Stay skills, by direct calls.
 * SetCanUseSkill, called from SkillPosition, assigns these list objects to the skill's own team
 * fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillTargets : MonoBehaviour {
	private const string IS_VALID = "isValid";
	private const string SET_TARGET_IN_AREA = "SetTarget";
	private const string UNSET_TARGET_IN_AREA = "UnsetTarget";
	
	private List<GameObject> redTeam = new List<GameObject>();
	private List<GameObject> blueTeam = new List<GameObject>();
	private GameObject hero;
	private float timeToStop;
	private bool doTimer;
	private bool canUseSkill;
	private Skill.typeSkill skillType;
	private Skill skill;
	private int blueSideLayer;
	private int redSideLayer;
	private GameObject otherGameObject;

	public void ResetScript() {
		redTeam.Clear();
		blueTeam.Clear();
		timeToStop = 0f;
		doTimer = false;
	}
	// Use this for initialization
	void Start () {
		blueSideLayer = LayerMask.NameToLayer("BlueSide");
		redSideLayer = LayerMask.NameToLayer("RedSide");
		skill = this.transform.parent.GetComponent<Skill>();
	}

	public void SetSkillType (Skill.typeSkill _skillType) {
		skillType = _skillType;
	}
	
	public void SetTargets(GameObject _target, GameObject _hero) {
		hero = _hero;
	}
	/// <summary>
	/// Skipped while the component is disabled. Stay skills are told each entering object directly,
	/// and the SetTarget message goes to the skill for every skill type.
	/// </summary>
	private void OnTriggerEnter(Collider col) {
		if(!this.enabled) {
			return;
		}
		if(skill.skillType == Skill.typeSkill.Stay) {
				skill.InsideRadius(col.gameObject);
		}
		skill.SendMessage(SET_TARGET_IN_AREA, col.transform, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Stay skills only. Membership is checked in the skill's team lists but removed from this
	/// component's lists before the skill is told.
	/// </summary>
	private void OnTriggerExit(Collider col) {
		if(!this.enabled) {
			return;
		}
		if(skill.skillType == Skill.typeSkill.Stay) {
				otherGameObject = col.gameObject;
				if (skill.redTeam.Contains(otherGameObject)) {
					redTeam.Remove(otherGameObject);
				} else if(skill.blueTeam.Contains(otherGameObject)) {
					blueTeam.Remove(otherGameObject);
				}
				skill.OutOfRadius(otherGameObject);
				skill.SendMessage(UNSET_TARGET_IN_AREA, col.transform, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	
	/// <summary>
	/// Adds an object only if it is on a side layer and its isValid FSM flag is true. The Contains
	/// check keeps each object in a list at most once.
	/// </summary>
	void OnTriggerStay (Collider col) {
		if(!this.enabled) {
				return;
		}
		if(col.gameObject.layer == blueSideLayer) {
			if(col.GetComponent<AttributesController>().behavior.FsmVariables.GetFsmBool(IS_VALID).Value) {		
				if(!blueTeam.Contains(col.gameObject)) {
					blueTeam.Add(col.gameObject);
				}
			}
		} else if(col.gameObject.layer == redSideLayer) {
			if(col.GetComponent<AttributesController>().behavior.FsmVariables.GetFsmBool(IS_VALID).Value) {		
				if(!redTeam.Contains(col.gameObject)) {
					redTeam.Add(col.gameObject);
				}
			}
		}
	}
	
	/// <summary>
	/// Requesters on BlueSide get the red list; any other layer gets the blue list.
	/// </summary>
	public List<GameObject> GetEnemyTargets(int requesterLayer) {
		if(requesterLayer == blueSideLayer) {
			return redTeam;
		}
		return blueTeam;
	}
	
	public List<GameObject> GetEnemyTargets() {
		if(skill.hero.layer == blueSideLayer) {
				return redTeam;
		}
		return blueTeam;
	}
	
	/// <summary>
	/// Requesters on RedSide get the red list; any other layer gets the blue list.
	/// </summary>
	public List<GameObject> GetAllyTargets(int requesterLayer) {
		if(requesterLayer == redSideLayer) {
			return redTeam;
		}
		return blueTeam;
	}
	
	public List<GameObject> GetAllyTargets() {
		if(skill.hero.layer == redSideLayer) {
				return redTeam;
		}
		return blueTeam;
	}
	
	public void SetCanUseSkill (bool canUse) {
		canUseSkill = canUse;
		if(redTeam == null || blueTeam == null || skill == null) {
			return;
		}
		// These assign references, so the skill shares these same list objects. For Stay skills,
		// the Clear below also empties the skill's lists.
		skill.redTeam = redTeam;
		skill.blueTeam = blueTeam;
		
		if(skillType == Skill.typeSkill.Stay) {
			redTeam.Clear();
			blueTeam.Clear();
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Only Temporary skills use this. Arming clears both lists and starts a 0.5 second timer
		// that then resets itself.
		if(skillType == Skill.typeSkill.Temporary) {
			if(canUseSkill) {
				canUseSkill = false;
				redTeam.Clear();
				blueTeam.Clear();
				timeToStop = 0f;
				doTimer = true;
			}
			if (doTimer) {
				timeToStop += Time.deltaTime;
				if (timeToStop > 0.5f) {
					doTimer = false;
					timeToStop = 0f;
				}
			}
		}
	}
}

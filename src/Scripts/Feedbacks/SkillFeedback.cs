/*
 * Shows where a skill will land and which units it would reach. StartFeedback runs only for a
 * player-controlled hero. It works out which team colors to mark from the skill's effects and the
 * hero's layer, and it gathers pooled marker transforms from sibling objects named by the two
 * constants. ActivateFeedback enables per-frame aiming in FixedUpdate, which either stretches a
 * line toward the touched point or swaps a ground texture near obstacles. While feedback is
 * enabled, the trigger callbacks move markers onto entering units and park them again on exit.
 * DeactivateFeedback parks every marker.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillFeedback : MonoBehaviour {
	public List<Transform> lstRedFeedback = new List<Transform>();
	public List<Transform> lstBlueFeedback = new List<Transform>();
	
	const string BLUE_FEEDBACK_NAME = "SelectionBlue";
	const string RED_FEEDBACK_NAME = "SelectionRed";
	
	/// <summary>
	/// Parking position for markers that are not on any unit. It is assigned in StartFeedback, so
	/// it stays at the zero vector until then.
	/// </summary>
	Vector3 disabled;
	
	int	myLayer,	
		redLayer,
		blueLayer,
		otherLayer;
	Transform	otherTransform,
				otherParent, 
				myTransform;
	
	/// <summary>
	/// Round-robin cursors into the marker pools. When more units enter than there are markers,
	/// markers are reused. For example, with two red markers, three entering units get indices 0,
	/// 1, then 0 again.
	/// </summary>
	int indexBlue = 0,
		indexRed = 0;
	
	public bool
		enableRed,
		enableBlue,
		opponentFeedback,
		localFeedback,
		lineFeedback;
	
	/// <summary>
	/// Units currently inside the trigger, per color. OnTriggerExit checks these lists to decide
	/// which markers to release.
	/// </summary>
	public List<Transform> lstRedAffected = new List<Transform>();
	public List<Transform> lstBlueAffected = new List<Transform>();
	
	public Texture2D validTargetFeedback;
	Texture2D standardTargetFeedback;
	public bool
		enableFeedback;
	
	SkillEffect[] effects;
	
	Material feedbackMaterial;
	
	public Animation myPivot;
	public Transform myChild;
	public float skillRange;
	
	/// <summary>
	/// In opponent mode, child 0 must carry an Animation whose own child 0 holds the renderer. In
	/// local mode, child 0 holds the renderer directly. The starting texture is kept so it can be
	/// restored later.
	/// </summary>
	void Awake(){
		if(opponentFeedback){
			myPivot = transform.GetChild(0).GetComponent<Animation>();
			myChild = myPivot.transform.GetChild(0);
			feedbackMaterial = myChild.renderer.material;
			standardTargetFeedback = (Texture2D)feedbackMaterial.mainTexture;
		}
		else if(localFeedback){
			myChild = transform.GetChild(0);
			feedbackMaterial = myChild.renderer.material;
			standardTargetFeedback = (Texture2D)feedbackMaterial.mainTexture;
		}
		else{
			myChild = transform.GetChild(0);
		}
	}
	
	public GameObject GetEffect(){
		return myChild.gameObject;
	}
	
	void StartFeedback(){
		// All setup is skipped unless the owning Skill has a hero flagged isPlayer. In that case
		// the layers, myTransform and the marker pools keep their defaults.
		if(transform.parent.GetComponent<Skill>().hero != null && transform.parent.GetComponent<Skill>().hero.GetComponent<AttributesController>().isPlayer){
			myLayer = transform.parent.GetComponent<Skill>().hero.layer;
			redLayer = LayerMask.NameToLayer("RedSide");
			blueLayer = LayerMask.NameToLayer("BlueSide");
			myTransform = transform;
			disabled = new Vector3(0, -10000, 0);
			effects = transform.parent.GetComponentsInChildren<SkillEffect>();
			// EnemyTeam effects mark the opposing color and AllyTeam effects mark the hero's own
			// color. For example, a blue hero with one effect of each type enables both colors. A
			// hero on neither layer enables neither.
			foreach(SkillEffect effect in effects){
				if(effect.targetType == SkillEffect.typeTarget.EnemyTeam){
					if(myLayer == blueLayer)
						enableRed = true;
					else if(myLayer == redLayer)
						enableBlue = true;
				}
				else if(effect.targetType == SkillEffect.typeTarget.AllyTeam){
					if(myLayer == blueLayer)
						enableBlue = true;
					else if(myLayer == redLayer)
						enableRed = true;
				}
			}
			skillRange = transform.parent.GetComponent<Skill>().skillRange;
			// Iterating the parent's transform visits this object and its siblings. Markers are
			// picked by exact name.
			foreach(Transform trans in myTransform.parent){
				if(trans.name == BLUE_FEEDBACK_NAME)
					lstBlueFeedback.Add(trans);
				if(trans.name == RED_FEEDBACK_NAME)
					lstRedFeedback.Add(trans);
			}
		}
	}
	
	Ray ray;
	RaycastHit	hit;
	float distance;
	public Vector3 originalPosition;
	 
	/// <summary>
	/// In line mode, the length is measured from originalPosition to the raycast hit and clamped to
	/// skillRange. For example, a hit 12 units away with a range of 8 gives a z scale of 8. If the
	/// ray misses, hit and distance keep their values from the previous frame.
	/// </summary>
	void FixedUpdate(){
	   if(enableFeedback){
			if(lineFeedback){
				ray = Camera.main.ScreenPointToRay(InputController.instance.TouchPosition());
		   
				if(Physics.Raycast(ray, out hit, 1000, InputController.instance.skillMask))
				{
					   distance = Vector3.Distance(hit.point, originalPosition);
				}
			
				myTransform.LookAt(hit.point);
			
				if(distance > skillRange){
					distance = skillRange;
				}
			
				myTransform.localScale = new Vector3(1, 1, distance);
			}

			if(localFeedback){
				ray = Camera.main.ScreenPointToRay(InputController.instance.TouchPosition());

			   if(Physics.Raycast(ray, out hit, 1000, InputController.instance.skillMask)){
				   // Any collider on the "Obstaculo" layer within 0.5 units of the hit point
				   // restores the standard texture and ends the frame early. Otherwise the valid
				   // texture is shown. Comparing textures first avoids reassigning the texture
				   // every frame.
				   Collider[] collider = Physics.OverlapSphere(hit.point, 0.5f);
				   foreach(Collider coli in collider){
						if(coli.gameObject.layer == LayerMask.NameToLayer("Obstaculo")){

						   if(feedbackMaterial.mainTexture == validTargetFeedback)
							   feedbackMaterial.mainTexture = standardTargetFeedback;
	
						   return;
					   }
					}
					
				if(feedbackMaterial.mainTexture == standardTargetFeedback)
					   feedbackMaterial.mainTexture = validTargetFeedback;
				}
			}
		}
	}

	/// <summary>
	/// Applies the same color rule as StartFeedback, but clears both flags first so that a team
	/// change drops the old color. The comparison depends on redLayer and blueLayer, which
	/// StartFeedback sets.
	/// </summary>
	void UpdateFeedback(int newLayer){
		myLayer = newLayer;
		enableBlue = false;
		enableRed = false;
		effects = transform.parent.GetComponentsInChildren<SkillEffect>();
		foreach(SkillEffect effect in effects){
			if(effect.targetType == SkillEffect.typeTarget.EnemyTeam){
				if(myLayer == blueLayer)
					enableRed = true;
				else if(myLayer == redLayer)
					enableBlue = true;
			}
			else if(effect.targetType == SkillEffect.typeTarget.AllyTeam){
				if(myLayer == blueLayer)
					enableBlue = true;
				else if(myLayer == redLayer)
					enableRed = true;
			}
		}
	}
	
	/// <summary>
	/// A unit is marked only when its layer matches an enabled color. With an empty pool, the unit
	/// is not even added to the affected list.
	/// </summary>
	void OnTriggerEnter(Collider other){
		if(!enabled)
			return;
		
		if(enableFeedback){
			otherTransform = other.transform;
			otherLayer = other.gameObject.layer;

			if(otherLayer == redLayer && enableRed){
				if(lstRedFeedback.Count == 0)
					return;

				lstRedAffected.Add(otherTransform);
				
				// The marker is parented to the unit, placed at its origin, and its scale is reset
				// relative to the new parent.
				lstRedFeedback[indexRed].parent = otherTransform;
				lstRedFeedback[indexRed].localPosition = Vector3.zero;
				lstRedFeedback[indexRed].localScale = Vector3.one;
				
				indexRed++;
				
				if(indexRed >= lstRedFeedback.Count)
					indexRed = 0;
				
				// In opponent mode, every qualifying entry switches to the valid texture and
				// replays "Grow".
				if(opponentFeedback && validTargetFeedback != null){
					feedbackMaterial.mainTexture = validTargetFeedback;
					myPivot.CrossFade("Grow");
				}
			}
			else if(otherLayer == blueLayer && enableBlue){
				if(lstBlueFeedback.Count == 0)
					return;

				lstBlueAffected.Add(otherTransform);
				
				lstBlueFeedback[indexBlue].parent = otherTransform;
				lstBlueFeedback[indexBlue].localPosition = Vector3.zero;
				lstBlueFeedback[indexBlue].localScale = Vector3.one;
				
				indexBlue++;

				if(indexBlue >= lstBlueFeedback.Count)
					indexBlue = 0;
				
				if(opponentFeedback && validTargetFeedback != null){
					feedbackMaterial.mainTexture = validTargetFeedback;
					myPivot.CrossFade("Grow");
				}
			}
		}
	}
	
	
	
	/// <summary>
	/// The exiting unit is removed from both lists, whatever its layer; Remove does nothing if the
	/// unit is absent. Then any marker whose parent is neither this object nor a still-affected
	/// unit is pulled back and parked at the disabled position.
	/// </summary>
	void OnTriggerExit(Collider other){
		if(!enabled)
			return;

		if(enableFeedback){
			otherTransform = other.transform;
			if(enableRed){
				lstRedAffected.Remove(otherTransform);
				foreach(Transform trans in lstRedFeedback){
					otherParent = trans.parent;
					if(otherParent != myTransform && !lstRedAffected.Contains(otherParent)){
						trans.parent = myTransform;
						trans.position = disabled;
						trans.localScale = Vector3.one;
						if(opponentFeedback && validTargetFeedback != null){
							feedbackMaterial.mainTexture = standardTargetFeedback;
							myPivot.CrossFade("Shrink");
						}
					}
				}
			}
			if(enableBlue){
				lstBlueAffected.Remove(otherTransform);
				foreach(Transform trans in lstBlueFeedback){
					otherParent = trans.parent;
					if(otherParent != myTransform && !lstBlueAffected.Contains(otherParent)){
						trans.parent = myTransform;
						trans.position = disabled;
						if(opponentFeedback && validTargetFeedback != null){
							feedbackMaterial.mainTexture = standardTargetFeedback;
							myPivot.CrossFade("Shrink");
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Reads myTransform, so StartFeedback must have run first. The captured position anchors the
	/// line measurement in FixedUpdate.
	/// </summary>
	void ActivateFeedback(){
		if(opponentFeedback){
			myPivot.CrossFade("Shrink");
			feedbackMaterial.mainTexture = standardTargetFeedback;
		}
		else if(localFeedback && validTargetFeedback != null){
			feedbackMaterial.mainTexture = validTargetFeedback;
		}
		enableFeedback = true;
		originalPosition = myTransform.position;
	}
	
	/// <summary>
	/// Returns every marker of both colors to this object and moves them to the parking position.
	/// </summary>
	void DeactivateFeedback(){
		enableFeedback = false;
		foreach(Transform trans in lstBlueFeedback){
			trans.parent = myTransform;
			trans.position = disabled;
		}
		foreach(Transform trans in lstRedFeedback){
			trans.parent = myTransform;
			trans.position = disabled;
		}
		
	}
}

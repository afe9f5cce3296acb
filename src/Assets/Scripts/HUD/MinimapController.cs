/*
 * Shows or hides the parent's minimap marker depending on whether an opposing unit or structure is
 * inside this trigger sphere. Start hides the marker. OnTriggerStay raises a flag on contact with
 * the enemy layers, which are chosen from this object's own layer. Every second FixedUpdate
 * applies the flag to the marker and then clears it.
 */
using UnityEngine;

public class MinimapController : MonoBehaviour {

	int unitLayer;
	int structureLayer;
	bool visibleOnMap = false;

	void Start () {
	
		if(transform.parent.tag == "Hero")
		{
			transform.parent.Find("x_minimap").renderer.enabled = false;
		}
		else
		{
			transform.parent.Find("plane_minimap").renderer.enabled = false;
		}

	}

	bool doIt = false;

	void FixedUpdate () {

		transform.GetComponent<SphereCollider>().radius = 4;


		if(gameObject.layer == LayerMask.NameToLayer("TriggerRed"))
		{
			unitLayer = LayerMask.NameToLayer("BlueSide");
			structureLayer = LayerMask.NameToLayer("BlueStructures");
		}
		else if(gameObject.layer == LayerMask.NameToLayer("TriggerBlue"))
		{
			unitLayer = LayerMask.NameToLayer("RedSide");
			structureLayer = LayerMask.NameToLayer("RedStructures");
		}

		// Alternates on each physics step, so contacts from two steps count toward one marker
		// update.
		doIt = !doIt;

		if(!doIt)
			return;

		if(transform.parent.tag == "Hero")
		{
			if(visibleOnMap)
				transform.parent.Find("x_minimap").renderer.enabled = true;
			else
				transform.parent.Find("x_minimap").renderer.enabled = false;

		}

		if(transform.parent.tag == "Minion")
		{
			if(visibleOnMap)
				transform.parent.Find("plane_minimap").renderer.enabled = true;
			else
				transform.parent.Find("plane_minimap").renderer.enabled = false;
		}
		
		visibleOnMap = false;
		
	}

	int otherLayer;
	GameObject otherGameObject;




	void OnTriggerStay (Collider other) 
	{
		// A parent on the "Morto" layer clears the flag on every contact, which hides the marker
		// at the next update.
		if(transform.parent.gameObject.layer == LayerMask.NameToLayer("Morto"))
		{
			visibleOnMap = false;
			return;
		}
		otherGameObject = other.gameObject;
		otherLayer = otherGameObject.layer;
		if(otherLayer == unitLayer || otherLayer == structureLayer)
			visibleOnMap = true;
	}
}

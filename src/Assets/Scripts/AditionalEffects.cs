/*
 * Swaps a character's skinned mesh material on Death and restores it on Respawn; Death also
 * broadcasts Activate to an optional deathSprite.
 */
using UnityEngine;

public class AditionalEffects : MonoBehaviour {

	public Material deathMaterial;
	public Transform deathSprite;
	SkinnedMeshRenderer skinnedMeshRenderer;
	Material standardMaterial;

	// Use this for initialization
	void Start () {
		// When several enabled SkinnedMeshRenderers exist in the children, the last one found is
		// swapped and its material remembered; nothing is captured if deathMaterial is unset.
		if(deathMaterial!=null){
			foreach (SkinnedMeshRenderer sMeshRenderer in transform.GetComponentsInChildren<SkinnedMeshRenderer>()) { 
				if(sMeshRenderer.enabled){
					skinnedMeshRenderer = sMeshRenderer;
					standardMaterial = sMeshRenderer.material;
				}
			}
		}
			
	}
	
	void Death () {
		if(deathMaterial!=null){
			skinnedMeshRenderer.material = deathMaterial;
		}
		if(deathSprite!=null){
			deathSprite.BroadcastMessage("Activate",SendMessageOptions.DontRequireReceiver);
		}
	}

	void Respawn () {
		if(standardMaterial!=null){
			skinnedMeshRenderer.material = standardMaterial;
		}
	}

}

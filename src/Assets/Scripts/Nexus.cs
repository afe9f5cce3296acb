/*
 * Plays a nexus's destruction and then reports it to SceneInitializer. DestroyNexus acts only
 * while the match is not over. It hides the health bar, plays the sound, and shakes the main
 * camera. It then swaps the static building for the animated break pieces and signals them with
 * Activate. After 1.5 s, Finish passes this object's layer on. Start collects the children of the
 * Pivots child into sourcePivots.
 */
using UnityEngine;
using System.Collections.Generic;

public class Nexus : MonoBehaviour
{
    public GameObject sourceStatic;
    public GameObject sourceAnim;
    
    public List<Transform> sourcePivots;
    
    public AudioSource nexusDestroyedAudio;

	/// <summary>
	/// Appends each direct child of Pivots; that child must exist and sourcePivots must already
	/// hold a list.
	/// </summary>
	void Start()
    {
        Transform _piv = transform.FindChild("Pivots");
        foreach (Transform p in _piv)
        {
            sourcePivots.Add(p);
        }
    }
    
    public void DestroyNexus()
    {
        if (!SceneInitializer.instance.matchOver)
        {
            GetComponent<HealthManager>().healthBar.GetComponent<Renderer>().enabled = false;
            
            // In survival mode a red-structure nexus stops here, after its health bar is hidden:
            // no effects play and Finish is never scheduled.
            if (MapInfoLoader.primaryObjective == MapInfoLoader.PrimaryObjective.SURVIVAL && gameObject.layer == LayerMask.NameToLayer("RedStructures"))
                return;
            
            if (nexusDestroyedAudio != null)
            {
                // The sound falls off between 3 and 22 units from the listener.
                nexusDestroyedAudio.dopplerLevel = 1.0f;
                nexusDestroyedAudio.minDistance = 3 * 1.0f;
                nexusDestroyedAudio.maxDistance = 22 * 1.0f;

                AudioManager.instance.Play(nexusDestroyedAudio);
            }
            
            iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("y", 0.5, "time", 1f));
            
            // desliga os elementos estáticos do prédio
            foreach (Transform child in sourceStatic.transform)
            {
                child.gameObject.SetActive(false);
            }
            
            // desliga os renders
            foreach (Renderer r in sourceStatic.transform.GetComponentsInChildren<Renderer>())
            {
                r.enabled = false;
            }
            
            // liga os renders da quebra
            foreach (Renderer r in sourceAnim.GetComponentsInChildren<Renderer>())
            {
                r.enabled = true;
            }

            // executa animação de destroy
            foreach (Animation a in sourceAnim.GetComponentsInChildren<Animation>())
            {
                a.Play();
            }
            sourceAnim.GetComponentInChildren<Animation>().Play();
            
            // executa script de spawn de partículas de quebra
            sourceAnim.BroadcastMessage("Activate", SendMessageOptions.DontRequireReceiver);
            
            // executa a última tela depois de um tempo - Disparando movimento de câmera
            Invoke("Finish", 1.5f);
        }
    }
    
    /// <summary>
    /// Runs through Invoke by its name, so renaming it breaks the delayed call.
    /// </summary>
    public void Finish()
    {
        SceneInitializer.instance.OnDestroyNexus(gameObject.layer);
    }
}

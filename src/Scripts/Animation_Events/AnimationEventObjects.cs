using UnityEngine;

/// <summary>
/// On an animation event, plays each Animation with the clip name at the same index.
/// </summary>
public class AnimationEventObjects : MonoBehaviour {

public Animation[] objectToActivate;
public string[] nomeDaAnimacao;

	void OnPlayAnimation () 
	{
		int i=0;
		foreach(Animation Anim in objectToActivate)
		{
			
			Anim.Play(nomeDaAnimacao[i]);
			i++;
			
		}
	}
}

/*
 * Requests an interstitial ad on start, only in the lite version.
 */
using UnityEngine;

public class MenuAd : MonoBehaviour 
{
	
	// Use this for initialization
	void Start () 
	{
		if(Constants.VERSION == Constants.VERSIONS.LITE)
			WPresage.AdToServe( "interestial", new WPresageHandler() );
	}
}

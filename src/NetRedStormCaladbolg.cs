/*
 * Declares an empty MonoBehaviour with no fields, methods or message handlers.
 */
using UnityEngine;

public class NetRedStormCaladbolg : MonoBehaviour {
	
}

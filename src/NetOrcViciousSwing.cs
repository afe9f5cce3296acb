/*
 * Empty MonoBehaviour that declares no fields or methods and adds no behaviour.
 */
using UnityEngine;

public class NetOrcViciousSwing : MonoBehaviour {
	
}

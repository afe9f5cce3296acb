/*
 * Empty component with no members; attaching it changes no behaviour.
 */
using UnityEngine;

public class NetDevourMindWrapper : MonoBehaviour {
	
}

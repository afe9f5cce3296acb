/*
 * Empty MonoBehaviour with no fields or methods, only a component type.
 */
using UnityEngine;


public class debugPopup : MonoBehaviour {

}

/*
 * Declares an empty component class with no fields or behaviour.
 */
using UnityEngine;
using System.Collections;

public class CharacterStatus : MonoBehaviour{
}

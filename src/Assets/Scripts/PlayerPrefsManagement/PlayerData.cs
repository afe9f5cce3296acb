/*
 * Declares a plain class, not a component, with no members of its own.
 */
using UnityEngine;

public class PlayerData
{
	
}

using UnityEngine;
using System.Collections.Generic;

// The fires of Ghost Emperor's Inspire, in the order GhostEmperorInspire lights them.
public class InspireComponent : MonoBehaviour
{
	/// <summary>
	/// Unity serializes this public list, so its entries can be set in the inspector.
	/// </summary>
	public List<Renderer> fireList = new List<Renderer>();
}

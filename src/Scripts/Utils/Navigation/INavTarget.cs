using UnityEngine;


namespace SimpleAI.Navigation
{
	// Used to denote an object has a target for nav requests.
	public interface INavTarget
	{
		/// <summary>
		/// Position that path requests from this object aim at.
		/// </summary>
		Vector3 GetNavTargetPosition();
	}
}

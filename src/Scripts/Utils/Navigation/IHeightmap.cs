/*
 * Declares one operation: reporting a height for a world position.
 */
#region Using Statements
using UnityEngine;
#endregion

namespace SimpleAI.Navigation
{
	public interface IHeightmap
	{
		float SampleHeight(Vector3 position);
	}
}

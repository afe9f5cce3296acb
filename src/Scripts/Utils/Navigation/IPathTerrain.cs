/*
 * Extends the planning graph with world-space mapping: positions to node indices and back, bounds
 * and floor checks, terrain height, and portal endpoints for smoothing a rough path.
 */
#region Using Statements
using UnityEngine;

using SimpleAI.Planning;
#endregion

namespace SimpleAI.Navigation
{
	public interface IPathTerrain : IPlanningWorld
	{
		int GetPathNodeIndex(Vector3 pos);
		Vector3 GetPathNodePos(int index);

		void ComputePortalsForPathSmoothing(
			Vector3[] roughPath,
			out Vector3[] aPortalLeftEndPts,
			out Vector3[] aPortalRightEndPts);

		bool IsInBounds(Vector3 position);
		Vector3 GetValidPathFloorPos(Vector3 position);
		float GetTerrainHeight(Vector3 position);
	}
}

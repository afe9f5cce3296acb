#region Using Statements
using System.Collections.Generic;
using UnityEngine;

using SimpleAI.Planning;
#endregion

namespace SimpleAI.Navigation
{
	/// <summary>
	/// Response from an worker to a specific path request 
	/// </summary>
	public interface IPathRequestQuery
	{
		LinkedList<Node> GetSolutionPath();
		/// <summary>
		/// Two overloads: planner nodes, or Vector3 points for the given terrain.
		/// </summary>
		Vector3[] GetSolutionPath(IPathTerrain world);
		Vector3 GetStartPos();
		Vector3 GetGoalPos();
		IPathAgent GetPathAgent();

		bool HasCompleted();
		bool HasSuccessfullyCompleted();
		bool HasFailed();
	}
}

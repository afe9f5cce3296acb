/*
 * Agent side of path requests: foot position plus success and failure callbacks.
 */
using UnityEngine;

namespace SimpleAI.Navigation
{
	public interface IPathAgent
	{
		Vector3 GetPathAgentFootPos();
		void OnPathAgentRequestSucceeded(IPathRequestQuery request);
		void OnPathAgentRequestFailed();
	}
}

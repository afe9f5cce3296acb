// Stand-in for SimplePath (Alex Kring's path-finding kit) with the game's additions to Interaction_Chase: the agent walks
// straight on the ground toward its goal; the chase keeps its goal on the chased object.
using UnityEngine;

public class SteeringAgentComponent : MonoBehaviour
{
	public float m_maxSpeed = 5;
	public float m_arrivalDistance = 0.5f;
	bool steering;
	Vector3 goal;

	public void SteerToTarget(Vector3 target) { goal = target; steering = true; }
	public void StopSteering() { steering = false; }

	void Update()
	{
		if (!steering) return;
		Vector3 to = goal - transform.position;
		to.y = 0;
		if (to.magnitude <= m_arrivalDistance)
		{
			steering = false;
			SendMessage("OnSteeringRequestSucceeded", SendMessageOptions.DontRequireReceiver);
			return;
		}
		Vector3 step = to.normalized * Mathf.Min(m_maxSpeed * Time.deltaTime, to.magnitude);
		transform.position += step;
		transform.rotation = Quaternion.LookRotation(to);
	}
}

public class Interaction_Chase : MonoBehaviour
{
	public GameObject m_chaseObject;
	Vector3 lastGoal;

	public void SetChaseTarget(GameObject target)
	{
		m_chaseObject = target;
		if (target != null) Steer();
	}

	public void ClearChaseTarget()
	{
		m_chaseObject = null;
		SteeringAgentComponent agent = GetComponent<SteeringAgentComponent>();
		if (agent != null) agent.StopSteering();
	}

	void Steer()
	{
		lastGoal = m_chaseObject.transform.position;
		SteeringAgentComponent agent = GetComponent<SteeringAgentComponent>();
		if (agent != null) agent.SteerToTarget(lastGoal);
	}

	// A chased object that moves is followed.
	void Update()
	{
		if (m_chaseObject != null && (m_chaseObject.transform.position - lastGoal).sqrMagnitude > 0.01f) Steer();
	}
}

public class FootprintComponent : MonoBehaviour { }

namespace SimpleAI.Planning
{
	public class Node { }
}

using UnityEngine;
using System.Collections.Generic;

// The AI hero's senses: a trigger around it that keeps Brain's friend and enemy heroes and the counts of heroes,
// minions and towers of each side in sight, and tells Brain of each unit it sees.
public class AISensor : MonoBehaviour
{
	Brain brain;
	AttributesController hero;
	readonly List<GameObject> friends = new List<GameObject>();
	readonly List<GameObject> enemies = new List<GameObject>();

	void Awake()
	{
		brain = transform.parent.GetComponent<Brain>();
		hero = transform.parent.GetComponent<AttributesController>();
		brain.friendTeam = new List<GameObject>();
		brain.enemyTeam = new List<GameObject>();
	}

	// Blue units and structures are friends of a blue hero, red ones of a red hero.
	bool IsFriend(int layer)
	{
		bool blue = hero.gameObject.layer == LayerMask.NameToLayer("BlueSide");
		return layer == LayerMask.NameToLayer(blue ? "BlueSide" : "RedSide") || layer == LayerMask.NameToLayer(blue ? "BlueStructures" : "RedStructures");
	}

	bool IsEnemy(int layer)
	{
		bool blue = hero.gameObject.layer == LayerMask.NameToLayer("BlueSide");
		return layer == LayerMask.NameToLayer(blue ? "RedSide" : "BlueSide") || layer == LayerMask.NameToLayer(blue ? "RedStructures" : "BlueStructures");
	}

	void OnTriggerStay(Collider other)
	{
		if (!enabled || other.gameObject == hero.gameObject || other.GetComponent<AttributesController>() == null) return;
		GameObject unit = other.gameObject;
		if (IsFriend(unit.layer))
		{
			if (!friends.Contains(unit)) friends.Add(unit);
			Count();
			brain.FriendInRange(unit);
		}
		else if (IsEnemy(unit.layer))
		{
			if (!enemies.Contains(unit)) enemies.Add(unit);
			Count();
			brain.EnemyInRange(unit);
		}
		else Forget(unit);
	}

	void OnTriggerExit(Collider other) { Forget(other.gameObject); }

	void Forget(GameObject unit)
	{
		if (friends.Remove(unit) | enemies.Remove(unit)) Count();
	}

	// Dead units change layer and leave the counts.
	void Count()
	{
		friends.RemoveAll(u => u == null || !IsFriend(u.layer));
		enemies.RemoveAll(u => u == null || !IsEnemy(u.layer));
		brain.totalHeroFriends = friends.FindAll(u => u.tag == "Hero").Count;
		brain.totalMinionFriends = friends.FindAll(u => u.tag == "Minion").Count;
		brain.totalTowerFriends = friends.FindAll(u => u.tag == "Tower" || u.tag == "Nexus").Count;
		brain.totalHeroOpponents = enemies.FindAll(u => u.tag == "Hero").Count;
		brain.totalMinionOpponents = enemies.FindAll(u => u.tag == "Minion").Count;
		brain.totalTowerOpponents = enemies.FindAll(u => u.tag == "Tower" || u.tag == "Nexus").Count;
		brain.friendTeam.Clear();
		brain.friendTeam.AddRange(friends.FindAll(u => u.tag == "Hero"));
		brain.enemyTeam.Clear();
		brain.enemyTeam.AddRange(enemies.FindAll(u => u.tag == "Hero"));
	}
}

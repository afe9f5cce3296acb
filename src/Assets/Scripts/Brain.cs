/*
 * Drives a hero's AI by firing events on a PlayMaker state machine taken from
 * AttributesController, moving it between idling, finding or following allies, chasing, attacking,
 * casting skills, fleeing and returning to the altar. StartMe has to run first: it caches the FSM
 * variables and state indices, picks the lane and sorts the skills into categories, then sets
 * isStarted, which FixedUpdate waits for. Each physics step ChanceCalculation scores allied heroes
 * against enemy heroes, and EnemyInRange compares that score with chanceAssassinate and chanceFlee
 * to pick fight or retreat. The Set methods fire their event only from certain active states, and
 * the flags returningToAltar, healingOnAltar, mantainOpponent and followingAlly, shared across the
 * methods, block or end those transitions.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;

public class Brain : MonoBehaviour {
	
	#region Behavior States Keys
	/// <summary>
	/// Event names passed to Fsm.Event; each Set method and ReturnToAltar sends one of these.
	/// </summary>
	private const string AI_ATTACK = "AIAttack";
	private const string AI_FOLLOW_MINIONS = "AIFollowMinions";
	private const string AI_FIND_MINIONS = "AIFindMinions";
	private const string AI_CHASE = "AIChase";
	private const string AI_IDLE = "AIIdle";
	private const string AI_FLEE = "AIFlee";
	#endregion
	#region Team Variables
	/// <summary>
	/// Counts of nearby minions, heroes and towers per side. Any opponent count above zero stops or
	/// blocks following an ally, and zero hero and minion friends lets low HP send the hero back to
	/// the altar.
	/// </summary>
	public int totalMinionOpponents;
	public int totalMinionFriends;
	
	public int totalHeroFriends;
	public int totalHeroOpponents;
	
	public int totalTowerFriends;
	public int totalTowerOpponents;
	
	/// <summary>
	/// Hero lists scored by ChanceCalculation, which adds this hero to friendTeam so its own health
	/// counts on the allied side. The tmp lists are assigned these same list references rather than
	/// copies.
	/// </summary>
	public List<GameObject> friendTeam;
	public List<GameObject> enemyTeam;
	private List<GameObject> tmpFriendTeam = new List<GameObject>();
	private List<GameObject> tmpEnemyTeam = new List<GameObject>();
	
	/// <summary>
	/// While this is false, the Enemy*Behavior methods may start an attack or chase. SetAttack sets
	/// it, and FixedUpdate clears it whenever the active state is not Attack.
	/// </summary>
	public bool isAttacking = false;
	public Vector3 targetPos;
	#endregion
	#region Behavior Variables
	/// <summary>
	/// Thresholds on chanceCalculation: above chanceAssassinate the hero fights aggressively,
	/// between the two it fights more cautiously, below chanceFlee it retreats to its lane
	/// waypoint.
	/// </summary>
	public float chanceAssassinate;
	public float chanceFlee;
	private AttributesController attributesController;
	private PlayMakerFSM behavior;
	private LaneWaypointController lane;
	/// <summary>
	/// Distance from the spawn point inside which a followed ally counts as being in base; 1 until
	/// RespawnHero recomputes it.
	/// </summary>
	private float baseRadius = 1f;
	private SkillController skillController;
	public bool isStarted = false;
	#endregion
	
	/// <summary>
	/// Allied strength minus enemy strength plus a small random term, refreshed by
	/// ChanceCalculation on every FixedUpdate.
	/// </summary>
	private float chanceCalculation;
	
	public bool returningToAltar = false;
	/// <summary>
	/// When set, EnemyInRange ignores newly seen enemies and keeps dispatching on myLastOpponent
	/// until that object dies or FixedUpdate finds it invalid.
	/// </summary>
	public bool mantainOpponent = false;
	/// <summary>
	/// Set by EnteredAltar only while returning; it blocks FriendInRange and the idle timeout until
	/// HP reaches 99 or the idle hero is more than 2.5 units from spawn.
	/// </summary>
	private bool healingOnAltar = false;
	private bool followingAlly = false;
	private Transform followedAlly;
	
	#region Behaviors Checking
	private AIStats aiStats;
	private float timeInIdle;
	#endregion
	
	public GameObject myLastOpponent;
	/// <summary>
	/// Indexes of the named states in behavior.Fsm.States, filled by StartMe so active-state checks
	/// compare cached state objects instead of names. A name that no state matches leaves its index
	/// at 0.
	/// </summary>
	private int STATE_FLEE;
	private int STATE_IDLE;
	private int STATE_FIND_MINIONS;
	private int STATE_FOLLOW_MINIONS;
	private int STATE_CHASE;
	private int STATE_ATTACK;
	private int STATE_SKILL_ANTECIPATION;
	private int STATE_SKILL;
	private int STATE_STUN;
	private int blueSideLayer;
	private int redSideLayer;
	private int mortoLayer;
	//Shortcut Variables
	private FsmGameObject friendMinion;
	/// <summary>
	/// FSM variables shared with the PlayMaker graph: opponent is the current enemy, target is an
	/// object this script moves to lane waypoints, and friendMinion is the ally being followed.
	/// </summary>
	private FsmGameObject opponent;
	private FsmGameObject target;
	/// <summary>
	/// Each list holds indices into skillController.skill for one skill flag; a skill with several
	/// flags appears in several lists.
	/// </summary>
	public List<int> FrequentSkills = new List<int>();
	public List<int> AssassinateSkills = new List<int>();
	public List<int> HealingSkills = new List<int>();
	public List<int> MovementSkills = new List<int>();
	public List<int> DefensiveSkills = new List<int>();
	/// <summary>
	/// Range of each skill, stored in skill index order, so skillRanges[AssassinateSkills[k]] is
	/// the range of the k-th assassinate skill.
	/// </summary>
	public List<float> skillRanges = new List<float>();
	
	private Transform myTransform;
	private Transform firstLaneWaypoint;
	private float tmpAllied;
	private float tmpHP;
	private float HeroComparativeLevel;
	private AttributesController tempAttController;
	private float tmpEnemy;
	/// <summary>
	/// Used two ways: a float in [-1, 1] added to chanceCalculation, and an integer roll from 1 to
	/// 4 in the Enemy*Behavior methods.
	/// </summary>
	private float error;
	/// <summary>
	/// Compared only with AttributesController.GetPercentualHP, never with this class's 0–1
	/// GetPercentualHP, which is tested against 0.6 instead.
	/// </summary>
	private float HpToFlee = 40;
	
	/// <summary>
	/// Position inside the chosen category list, not the skill index itself.
	/// </summary>
	public int skillSelector;
	
	/// <summary>
	/// Caches everything the other methods read through fields, so it must run before any Set,
	/// InRange or FixedUpdate logic does real work.
	/// </summary>
	private void StartMe(){
		blueSideLayer = LayerMask.NameToLayer("BlueSide"); 
		redSideLayer = LayerMask.NameToLayer("RedSide");
		mortoLayer = LayerMask.NameToLayer("Morto");
		aiStats = GameObject.Find("AIStats").GetComponent<AIStats>();
		skillController = GetComponent<SkillController>();
		behavior = GetComponent<AttributesController>().behavior;
		//Shortcut
		friendMinion = behavior.FsmVariables.GetFsmGameObject("friendMinion");
		opponent = behavior.FsmVariables.GetFsmGameObject("Opponent");
		target = behavior.FsmVariables.GetFsmGameObject("target");
		returningToAltar = false;
		// Scans the states once by name; a later state with a duplicate name overwrites the
		// earlier index.
		for (int i = 0 ; i < behavior.Fsm.States.Length;i++){
			if(behavior.Fsm.States[i].Name == "Flee"){STATE_FLEE = i;}
			else if(behavior.Fsm.States[i].Name == "Idle"){STATE_IDLE = i;}
			else if(behavior.Fsm.States[i].Name == "Find Minions"){STATE_FIND_MINIONS = i;}
			else if(behavior.Fsm.States[i].Name == "Follow Minions"){STATE_FOLLOW_MINIONS = i;}
			else if(behavior.Fsm.States[i].Name == "Chase"){STATE_CHASE = i;}
			else if(behavior.Fsm.States[i].Name == "Attack"){STATE_ATTACK = i;}
			else if(behavior.Fsm.States[i].Name == "Skill Anticipation"){STATE_SKILL_ANTECIPATION = i;}
			else if(behavior.Fsm.States[i].Name == "Skill"){STATE_SKILL = i;}
			else if(behavior.Fsm.States[i].Name == "Stun"){STATE_STUN = i;}

		}
		attributesController = GetComponent<AttributesController>();

		// Only lane numbers 1 and 2 assign a lane. The first waypoint then comes from the blue
		// list for BlueSide heroes and from the red list for every other layer, using the hero's
		// current laneWayPoint.
		if(attributesController.LaneNumber == 1){lane = GameObject.Find("LaneA").GetComponent<LaneWaypointController>();}
		else if(attributesController.LaneNumber == 2){lane = GameObject.Find("LaneB").GetComponent<LaneWaypointController>();}

		if(gameObject.layer == blueSideLayer){
			firstLaneWaypoint = lane.blueWaypoints[attributesController.laneWayPoint].transform;
		}
		else{
			firstLaneWaypoint = lane.redWaypoints[attributesController.laneWayPoint].transform;
		}
		// Set before the skill loop; FixedUpdate returns at once until this is true.
		isStarted = true;
		myTransform = transform;

		//assigning skills:
		{int i=0;
			// Sorts each skill into every category whose flag it has and appends its range,
			// keeping skillRanges aligned with skillController.skill.
			for(;i<skillController.skill.Length;i++){
				Skill tempSkill = skillController.skill[i].GetComponent<Skill>();
				if(tempSkill.isAssassinate){AssassinateSkills.Add(i);}
				if(tempSkill.isMovement){MovementSkills.Add(i);}
				if(tempSkill.isFrequent){FrequentSkills.Add(i);}
				if(tempSkill.isDefensive){DefensiveSkills.Add(i);}
				if(tempSkill.isHealing){HealingSkills.Add(i);}
				skillRanges.Add(tempSkill.skillRange);
			}
		}
	}
	private void RespawnHero(){

		//This is the radius that the AI will stay in their base:
		//The closer the Altar is closer the Hero can be in their base
		baseRadius = 0.6f * Vector3.Distance(attributesController.spawnPoint.position,firstLaneWaypoint.position);
	}

	
	
	
	/// <summary>
	/// Reassigns the lane only when the number changes; numbers other than 1 and 2 store the new
	/// number but leave the previous lane in place.
	/// </summary>
	public void SetLane(int newLane){
		if(newLane != attributesController.LaneNumber){
			attributesController.LaneNumber = newLane;
			if(attributesController.LaneNumber == 1){lane = GameObject.Find("LaneA").GetComponent<LaneWaypointController>();}
			else if(attributesController.LaneNumber == 2){lane = GameObject.Find("LaneB").GetComponent<LaneWaypointController>();}
		}
	}
	
	/// <summary>
	/// Allowed from Idle, Find Minions, Follow Minions and Chase, and from Flee only when HP is
	/// above HpToFlee; blocked entirely while returning to the altar or locked on an opponent. A
	/// refused call prints the name and both flags.
	/// </summary>
	public void SetAttack() {
		if(!returningToAltar && !mantainOpponent){
			if (behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_IDLE] || behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_FIND_MINIONS] || behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_FOLLOW_MINIONS] || behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_CHASE] 
					|| (behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_FLEE] && attributesController.GetPercentualHP() > HpToFlee)){
				// Attack, chase, find and flee all use an arrival distance of 0.5; following an
				// ally uses 1.
				GetComponent<SteeringAgentComponent>().m_arrivalDistance = 0.5f;
				behavior.Fsm.Event(AI_ATTACK);
				followingAlly = false;
				followedAlly = null;
				isAttacking = true;
			}
			else{print(gameObject.name + " " + returningToAltar + " " + mantainOpponent);}
		}
	}
	public void SetFollowMinions(){
		// Any counted opponent cancels following before the state checks run.
		if(totalHeroOpponents > 0 || totalMinionOpponents > 0 || totalTowerOpponents > 0){
			return;
		}
		if(!returningToAltar && !mantainOpponent){
			if (behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_IDLE] || behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_FLEE] || behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_FIND_MINIONS] || 
				behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_FOLLOW_MINIONS]) {
				if(!returningToAltar && attributesController.GetPercentualHP() > HpToFlee){
					GetComponent<SteeringAgentComponent>().m_arrivalDistance = 1;
					behavior.Fsm.Event(AI_FOLLOW_MINIONS);
					// Reads the ally FriendInRange stored in friendMinion, so that variable must
					// be set before this call.
					followedAlly = friendMinion.Value.transform;
					followingAlly = true;
					healingOnAltar = false;
					SetIsNotAttacking();
				}
			}
		}
	}
	/// <summary>
	/// Needs a current opponent. Resets timerChasing so FixedUpdate's 3.5 second chase limit counts
	/// from this transition; unlike SetAttack it may also be entered from Attack.
	/// </summary>
	public void SetChase(){
		if(!returningToAltar && opponent.Value != null && !mantainOpponent){
			if (behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_IDLE] || behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_ATTACK] || behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_FIND_MINIONS] || 
				behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_FOLLOW_MINIONS] || (behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_FLEE] && attributesController.GetPercentualHP() > HpToFlee)) {
				timerChasing = 0;
				GetComponent<SteeringAgentComponent>().m_arrivalDistance = 0.5f;
				behavior.Fsm.Event(AI_CHASE);
				followingAlly = false;
				healingOnAltar = false;
				followedAlly = null;
				SetIsNotAttacking();
			}
		}
	}
	public void SetFindMinions(){

		if(!returningToAltar && !mantainOpponent){
			if (behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_FIND_MINIONS] || behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_IDLE] || behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_FLEE]) {
				GetComponent<SteeringAgentComponent>().m_arrivalDistance = 0.5f;
				behavior.Fsm.Event(AI_FIND_MINIONS);
				followingAlly = false;
				healingOnAltar = false;
				followedAlly = null;
				SetIsNotAttacking();
			}
		}
	}
	/// <summary>
	/// Has no returningToAltar or mantainOpponent guard: it clears both flags, so a fight decision
	/// can cancel a trip home or an opponent lock.
	/// </summary>
	public void SetFlee() {
		if (behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_CHASE] || behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_FOLLOW_MINIONS] || behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_FIND_MINIONS] || behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_IDLE]) {

			if(returningToAltar){
				returningToAltar = false;
			}
			mantainOpponent = false;
			GetComponent<SteeringAgentComponent>().m_arrivalDistance = 0.5f;
			behavior.Fsm.Event(AI_FLEE);
			followingAlly = false;
			healingOnAltar = false;
			followedAlly = null;
			SetIsNotAttacking();
		}
	}
	/// <summary>
	/// Attack is not a source state here, which is why FixedUpdate fires AI_IDLE directly when an
	/// attack loses its opponent.
	/// </summary>
	public void SetIdle(){
		if (behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_FOLLOW_MINIONS] || behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_FIND_MINIONS] 
			|| behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_FLEE] || behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_CHASE]) {
			behavior.Fsm.Event(AI_IDLE);
			followingAlly = false;
			returningToAltar = false;
			followedAlly = null;
			GetComponent<SteeringAgentComponent>().m_arrivalDistance = 0.5f;
			SetIsNotAttacking();

		}
	}
	/// <summary>
	/// Skipped on the Morto layer and during Skill, Skill Anticipation and Stun. The hero reuses
	/// the Flee state, and FixedUpdate steers attributesController.target back along the waypoints
	/// while returningToAltar stays set.
	/// </summary>
	public void ReturnToAltar(bool showMessage){
		if(gameObject.layer == mortoLayer){return;}
		if(behavior.Fsm.ActiveState != behavior.Fsm.States[STATE_SKILL] && behavior.Fsm.ActiveState != behavior.Fsm.States[STATE_SKILL_ANTECIPATION] && behavior.Fsm.ActiveState != behavior.Fsm.States[STATE_STUN]){
			if(showMessage){SceneInitializer.instance.ShowMessage(attributesController.sName + " " + Strings.EVENT_FEEDBACK_RETURN_TO_ALTAR);}

			returningToAltar = true;
			followingAlly = false;
			followedAlly = null;
			behavior.Fsm.Event(AI_FLEE);
			GetComponent<SteeringAgentComponent>().m_arrivalDistance = 0.5f;
			SetIsNotAttacking();
		}
	}
	
	/// <summary>
	/// Fraction of maximum HP including the buff, e.g. hpCurrent 30 with hpMax 80 and hpMaxBuff 20
	/// gives 0.3.
	/// </summary>
	private float GetPercentualHP(){
		return ((System.Convert.ToSingle(attributesController.hpCurrent) / System.Convert.ToSingle(attributesController.hpMax + attributesController.hpMaxBuff))); 
	}
	public void SetIsNotAttacking() {
		isAttacking = false;
	}

	/// <summary>
	/// Each hero contributes hpCurrent/(hpMax+hpMaxBuff)×10 plus its level minus this hero's level,
	/// and each side adds its minion count. Example: self at full HP scores 10; an ally at 50% HP
	/// two levels higher scores 7; three friendly minions make 20. One enemy at 80% HP one level
	/// lower (7) plus two minions makes 9, so chanceCalculation is 11 ± 1.
	/// </summary>
	private void ChanceCalculation(){

		// When a team list is null, the tmp list keeps whatever it last held, starting as an empty
		// list.
		if(friendTeam != null){
			if(!friendTeam.Contains(gameObject)){
				friendTeam.Add(gameObject);
			}
			tmpFriendTeam = friendTeam;
		}
		if(enemyTeam != null){tmpEnemyTeam = enemyTeam;}
		if(tmpEnemyTeam != null && tmpFriendTeam != null){
			foreach(GameObject ally in tmpFriendTeam){
				tempAttController = ally.GetComponent<AttributesController>();
				// Converting hpCurrent to float first makes this a float division, so fractional
				// health is not truncated.
				tmpHP = (System.Convert.ToSingle(tempAttController.hpCurrent) / (tempAttController.hpMax + tempAttController.hpMaxBuff) * 10f);
				HeroComparativeLevel = tempAttController.levelCurrent - attributesController.levelCurrent;
				tmpAllied += tmpHP + HeroComparativeLevel;
			}
			tmpAllied += totalMinionFriends;
			
			foreach (GameObject enemy in tmpEnemyTeam) {
				tempAttController = enemy.GetComponent<AttributesController>();
				tmpHP = (System.Convert.ToSingle(tempAttController.hpCurrent) / (tempAttController.hpMax + tempAttController.hpMaxBuff) * 10f);
				HeroComparativeLevel = tempAttController.levelCurrent - attributesController.levelCurrent;
				tmpEnemy += tmpHP + HeroComparativeLevel;
			}
			tmpEnemy += totalMinionOpponents;
			
			error = Random.Range(-1f,1f);
			
			chanceCalculation = tmpAllied - tmpEnemy + error;
			
			// The sums live in fields, so they are zeroed after each use or the next step would
			// add onto them.
			tmpAllied = 0f;
			tmpEnemy = 0f;
		}
	}
	
	
	/// <summary>
	/// Reacts only to minions and player-controlled heroes, and only when no opponent of any kind
	/// is counted. Returns early while the hero is returning, healing on the altar, or the
	/// component is disabled.
	/// </summary>
	public void FriendInRange(GameObject friend){
		if(returningToAltar){return;}
		if(healingOnAltar){return;}
        if (!enabled)
        {
            return;
        }
		tmpHP = GetPercentualHP();
		if(friend.tag == "Minion" || (friend.tag == "Hero" && friend.GetComponent<AttributesController>().isPlayer)){
			if(totalHeroOpponents == 0 && totalMinionOpponents == 0 && totalTowerOpponents == 0){
				// Below 60% HP it tries one randomly picked healing skill instead of following; if
				// that skill can't be used nothing else happens this call.
				if(tmpHP < 0.6f){
					if(HealingSkills.Count > 0){
						skillSelector = Random.Range(0,HealingSkills.Count);
						if(attributesController.GetCanUseSkill(HealingSkills[skillSelector])){
							skillController.UseSkill(HealingSkills[skillSelector]);	
						}
					}
				}
				else if(behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_IDLE] || behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_FLEE] ||
					behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_FIND_MINIONS] || 
					(behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_FOLLOW_MINIONS] && friendMinion.Value != null && friendMinion.Value.tag == "Hero" && friendMinion.Value != friend)) {
					// A hero friend is taken only within 3 units. While a hero is already stored
					// in friendMinion, a minion must be within 1.5 units to replace it.
					if(friend.tag == "Hero" && Vector3.Distance(friend.transform.position,transform.position) > 3){
						return;
					}
					else if( friendMinion.Value != null && friend.tag == "Minion" && friendMinion.Value.tag == "Hero" && Vector3.Distance(friend.transform.position,transform.position) > 1.5f){
						return;
					}
					// The ally is stored even when the test below prevents following.
					friendMinion.Value = friend;
				    // Following starts only above HpToFlee and when the ally is outside the base
				    // radius, so allies near the spawn are ignored.
				    if (attributesController.GetPercentualHP() > HpToFlee && !returningToAltar && !healingOnAltar && Vector3.Distance(friend.transform.position, attributesController.spawnPoint.position) > baseRadius){			   
						SetFollowMinions();
				    }
				}
			
			}
		}



	}
	/// <summary>
	/// Picks which enemy to react to and hands it to the tower, minion or hero routine, each of
	/// which decides whether to fight or flee.
	/// </summary>
	public void EnemyInRange(GameObject enemy){

		if(returningToAltar){return;}
		// With a live locked opponent, the incoming enemy is ignored and the lock is dispatched
		// instead; the method returns here whether or not the state allowed a reaction.
		if(mantainOpponent){
			if(myLastOpponent != null && myLastOpponent.layer != mortoLayer){
				opponent.Value = myLastOpponent;
				if(behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_ATTACK] || behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_IDLE] || behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_FIND_MINIONS] ||behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_FOLLOW_MINIONS]){
					returningToAltar = false;
					followingAlly = false;
					followedAlly = null;
					if(opponent.Value.tag == "Nexus"){
						EnemyTowerBehavior(opponent.Value);
						return;
					}
					else if(opponent.Value.tag == "Tower"){
						EnemyTowerBehavior(opponent.Value);
						return;
					}
					else if(opponent.Value.tag == "Minion" && totalHeroOpponents == 0){
						EnemyMinionBehavior(opponent.Value);
						return;
					}
					else if(opponent.Value.tag == "Hero") {
						EnemyHeroBehavior(opponent.Value);
						return;
					}
				}
				return;
			}
			else{
				// A dead or missing locked opponent clears the lock, and the new enemy is
				// processed normally below.
				returningToAltar = false;
				followingAlly = false;
				followedAlly = null;
				myLastOpponent = null;
				mantainOpponent = false;
			}
		}


		if(enemy.GetComponent<AttributesController>() != null && enemy.GetComponent<AttributesController>().isInvisible){return;}

		// Enemies more than 4.5 units away are ignored.
		if(Vector3.Distance(enemy.transform.position,myTransform.position) > 4.5f){return;}
		if(behavior == null){ return; }
		if(behavior.Fsm.ActiveState == null){ return; }
		// While attacking, a hero other than the one last chosen here cannot pull the AI away.
		if(enemy.tag == "Hero" && enemy != tmpOpponent && behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_ATTACK]){return;}
		if (behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_SKILL_ANTECIPATION] || behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_SKILL]){return;}
		if (behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_STUN] ){		return;	}
		// A current hero, tower or Nexus opponent takes precedence over the reported enemy, so a
		// minion entering range does not replace a higher-value target.
		if(opponent.Value != null){
			if(opponent.Value.tag == "Hero" || opponent.Value.tag == "Tower" ||  opponent.Value.tag == "Nexus"){
				enemy = opponent.Value;
			}
		}
		tmpOpponent = enemy;
		if(behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_ATTACK] || behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_IDLE] || behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_FIND_MINIONS] ||behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_FOLLOW_MINIONS]){
			if(enemy.tag == "Nexus"){
				EnemyTowerBehavior(enemy);
				return;
			}
			else if(enemy.tag == "Tower"){
				EnemyTowerBehavior(enemy);
				return;
			}
			else if(enemy.tag == "Minion" && totalHeroOpponents == 0){
				EnemyMinionBehavior(enemy);
				return;
			}
			else if(enemy.tag == "Hero") {
				EnemyHeroBehavior(enemy);
				return;
			}
		}
	}
	/// <summary>
	/// Chooses between healing, skills, basic attack, chase and flee against an enemy hero, based
	/// on chanceCalculation and a random roll.
	/// </summary>
	void EnemyHeroBehavior(GameObject enemy){
		if (behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_SKILL_ANTECIPATION] || behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_SKILL]){return;}
		if (behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_STUN] ){		return;	}
		// The integer overload of Random.Range excludes the maximum, so the roll is 1 to 4: "> 3"
		// means 4 (25%), "> 2" means 3 or 4 (50%).
		error = Random.Range(1,5);
		tmpHP = GetPercentualHP();
		// Aggressive band: heal below 60% HP on a 4, then an assassinate skill on a 4, then a
		// frequent skill on 3 or 4. Each try picks one skill at random and must pass its cooldown
		// check and range; failing that, it attacks or chases.
		if(chanceCalculation > chanceAssassinate){
			
			opponent.Value = enemy;
			targetPos = enemy.transform.position;
			
			if(tmpHP < 0.6f && error > 3f && HealingSkills.Count > 0){
				skillSelector = Random.Range(0,HealingSkills.Count); 
				if(attributesController.GetCanUseSkill(HealingSkills[skillSelector])){
					skillController.UseSkill(HealingSkills[skillSelector]);
					return;
				}
			}
			if (error > 3f && AssassinateSkills.Count > 0){
				skillSelector = Random.Range(0,AssassinateSkills.Count);
				if (attributesController.GetCanUseSkill(AssassinateSkills[skillSelector]) && Vector3.Distance(myTransform.position,enemy.transform.position) < skillRanges[AssassinateSkills[skillSelector]]) {
					skillController.UseSkill(AssassinateSkills[skillSelector]);
					return;
				}
			}
			if (error > 2f && FrequentSkills.Count > 0){
				skillSelector = Random.Range(0,FrequentSkills.Count);
				if (attributesController.GetCanUseSkill(FrequentSkills[skillSelector]) && Vector3.Distance(myTransform.position,enemy.transform.position) < skillRanges[FrequentSkills[skillSelector]]) {
					skillController.UseSkill(FrequentSkills[skillSelector]);
					return;
				}
			}
			if (!isAttacking){
				if (Vector3.Distance(myTransform.position,enemy.transform.position) <= attributesController.attackRange){
					SetAttack();
				}
				else{
					SetChase();
				}
			}
		}else if(chanceCalculation > chanceFlee && chanceCalculation < chanceAssassinate){
			opponent.Value = enemy;
			if(tmpHP < 0.6f && HealingSkills.Count > 0){
				skillSelector = Random.Range(0,HealingSkills.Count); 
				if(attributesController.GetCanUseSkill(HealingSkills[skillSelector])){
					skillController.UseSkill(HealingSkills[skillSelector]);	
					return;
				}
			}
			if(error == 1 && FrequentSkills.Count > 0){//Probability of 25%
				skillSelector = Random.Range(0,FrequentSkills.Count);
				if (attributesController.GetCanUseSkill(FrequentSkills[skillSelector]) && Vector3.Distance(myTransform.position,enemy.transform.position) < skillRanges[FrequentSkills[skillSelector]]) {
					skillController.UseSkill(FrequentSkills[skillSelector]);
					return;
				}
			}
			if (!isAttacking){
				// Set before the transition; SetAttack sets it again and SetChase clears it when
				// their state guards pass.
				isAttacking = true;
				if (Vector3.Distance(myTransform.position,enemy.transform.position) <= attributesController.attackRange){
					SetAttack();
				}
				else{
					SetChase();
				}
			}
		}else if(chanceCalculation < chanceFlee){
			if(gameObject.layer == blueSideLayer){
				target.Value.transform.position = lane.blueWaypoints[attributesController.laneWayPoint].transform.position;
			}
			else{
				target.Value.transform.position = lane.redWaypoints[attributesController.laneWayPoint].transform.position;
			}			 
			SetFlee();
		}
	}
	/// <summary>
	/// Towers and the Nexus get no skills: the hero only attacks or chases, or retreats to its lane
	/// waypoint.
	/// </summary>
	void EnemyTowerBehavior(GameObject enemy){
		if (behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_SKILL_ANTECIPATION] || behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_SKILL]){return;}
		if (behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_STUN] ){		return;	}

		error = Random.Range(1,5);
		tmpHP = GetPercentualHP();

		// Tolerates a score up to 2 below the flee threshold, e.g. with chanceFlee 0 the hero
		// keeps engaging a tower while the score is above -2.
		if(chanceCalculation > chanceFlee - 2f){
			opponent.Value = enemy;
			targetPos = enemy.transform.position;

			if (!isAttacking){
				if (Vector3.Distance(myTransform.position,enemy.transform.position) <= attributesController.attackRange){
					SetAttack();
				}
				else{
					SetChase();
				}
			}
		}
		else{
			if(gameObject.layer == blueSideLayer){
				target.Value.transform.position = lane.blueWaypoints[attributesController.laneWayPoint].transform.position;
			}
			else{
				target.Value.transform.position = lane.redWaypoints[attributesController.laneWayPoint].transform.position;
			}			 
			SetFlee();
		}
	}
	/// <summary>
	/// Same three bands as the hero routine, but healing triggers on a roll of 3 or 4 in both
	/// fighting bands and no assassinate skills are used.
	/// </summary>
	void EnemyMinionBehavior(GameObject enemy){
		if (behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_SKILL_ANTECIPATION] || behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_SKILL]){return;}
		if (behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_STUN] ){		return;	}
		error = Random.Range(1,5);
		tmpHP = GetPercentualHP();
		
		if(chanceCalculation > chanceAssassinate){
			opponent.Value = enemy;
			targetPos = enemy.transform.position;

			if(tmpHP < 0.6f && error > 2f && HealingSkills.Count > 0){
				skillSelector = Random.Range(0,HealingSkills.Count); 
				if(attributesController.GetCanUseSkill(HealingSkills[skillSelector])){
					skillController.UseSkill(HealingSkills[skillSelector]);	
					return;
				}
			}
			if(error == 1 && FrequentSkills.Count > 0){//Probability of 25%
				skillSelector = Random.Range(0,FrequentSkills.Count);
				// Range here uses <=, while EnemyHeroBehavior requires strictly less than the
				// skill range.
				if (attributesController.GetCanUseSkill(FrequentSkills[skillSelector]) && Vector3.Distance(myTransform.position,enemy.transform.position) <= skillRanges[FrequentSkills[skillSelector]]) {
					skillController.UseSkill(FrequentSkills[skillSelector]);
					return;
				}
			}
			if (!isAttacking){
				if (Vector3.Distance(myTransform.position,enemy.transform.position) <= attributesController.attackRange){
					SetAttack();
				}
				else{
					SetChase();
				}
			}
		}else if(chanceCalculation > chanceFlee && chanceCalculation < chanceAssassinate){
			opponent.Value = enemy;
			if(tmpHP < 0.6f && error > 2f && HealingSkills.Count > 0){
				skillSelector = Random.Range(0,HealingSkills.Count); 
				if(attributesController.GetCanUseSkill(HealingSkills[skillSelector])){
					skillController.UseSkill(HealingSkills[skillSelector]);	
					return;
				}
			}
			// On a roll of 1 the hero only tries a frequent skill; if none is usable it neither
			// attacks nor chases this call.
			if(error == 1){//Probability of 25%
				if(FrequentSkills.Count > 0){
					skillSelector = Random.Range(0,FrequentSkills.Count);
					if (attributesController.GetCanUseSkill(FrequentSkills[skillSelector]) && Vector3.Distance(myTransform.position,enemy.transform.position) <= skillRanges[FrequentSkills[skillSelector]]) {
						skillController.UseSkill(FrequentSkills[skillSelector]);
						return;
					}
				}
			}
			else if (!isAttacking){
				isAttacking = true;
				if (Vector3.Distance(myTransform.position,enemy.transform.position) <= attributesController.attackRange){
					SetAttack();
				}
				else{
					SetChase();
				}
			}
		}else if(chanceCalculation < chanceFlee){
			if(gameObject.layer == blueSideLayer){
				target.Value.transform.position = lane.blueWaypoints[attributesController.laneWayPoint].transform.position;
			}
			else{
				target.Value.transform.position = lane.redWaypoints[attributesController.laneWayPoint].transform.position;
			}			 
			SetFlee();
		}
	}
	GameObject tmpOpponent;
	private float timerChasing;


	#region Update
	/// <summary>
	/// Runs the per-step checks in order: score update, dead follow target, chase timing, attack
	/// without opponent, idle timeout, opponent lock, altar healing, return path, follow end, and
	/// low-HP retreat. Later checks see any state changes the earlier ones made.
	/// </summary>
	void FixedUpdate () {
		if(!isStarted){return;}
		if(behavior.Fsm.ActiveState == null){ 
			return; 
		}

		// Recomputed every step so the Enemy*Behavior decisions use current health and levels.
		ChanceCalculation();
		
		if (behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_FOLLOW_MINIONS]){
			if(friendMinion.Value != null && friendMinion.Value.layer == mortoLayer){
				friendMinion.Value = null;
				SetIdle();
			}
		}


		// Switches to Attack once the opponent is within attack range, drops a dead opponent, and
		// gives up after 3.5 seconds of chasing by clearing the opponent and the lock.
		if (behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_CHASE]){

			timerChasing += Time.fixedDeltaTime;
			if(opponent.Value != null){
				if(Vector3.Distance(myTransform.position,opponent.Value.transform.position) <= attributesController.attackRange){
					SetAttack();
				}
				if(opponent.Value  != null && opponent.Value.layer == mortoLayer){
					opponent.Value = null;
					SetIdle();
				}
			}
			if(timerChasing >= 3.5f){
				timerChasing = 0;
				mantainOpponent = false;
				opponent.Value = null;
				SetIdle();
			}
		}
		
		// Fires AI_IDLE directly because SetIdle does not accept Attack as a source state.
		if (behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_ATTACK]){
			if (opponent.Value == null){
				
				behavior.Fsm.Event(AI_IDLE);
				followingAlly = false;
				returningToAltar = false;
				followedAlly = null;
				GetComponent<SteeringAgentComponent>().m_arrivalDistance = 0.5f;
				SetIsNotAttacking();
			}
		}
		else if(isAttacking){SetIsNotAttacking();}
		if (behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_IDLE]){
			// Time.deltaTime inside FixedUpdate is the fixed step. The counter is reset only after
			// a timeout, so idle time from earlier idle spells carries over.
			timeInIdle += Time.deltaTime;
			// After 2.5 seconds idle, not healing, the hero clears every target and flag and goes
			// looking for minions from its lane waypoint.
			if(timeInIdle > 2.5f && !healingOnAltar){
				if(gameObject.layer == blueSideLayer){
					target.Value.transform.position = lane.blueWaypoints[attributesController.laneWayPoint].transform.position;
				}
				else{
					target.Value.transform.position = lane.redWaypoints[attributesController.laneWayPoint].transform.position;
				}
				returningToAltar = false;
				followingAlly = false;
				followedAlly = null;
				mantainOpponent = false;
				opponent.Value = null;
				SetFindMinions();
				timeInIdle = 0;
			}
			if(healingOnAltar && Vector3.Distance(transform.position,attributesController.spawnPoint.position) > 2.5f){
				healingOnAltar = false;
			}
		}
		// Releases the lock when the opponent is gone, dead, or its own FSM reports isValid as
		// false.
		if(mantainOpponent){
			if(opponent.Value == null || opponent.Value.layer == mortoLayer || !opponent.Value.GetComponent<AttributesController>().behavior.FsmVariables.GetFsmBool("isValid").Value){
				mantainOpponent = false;
			}
		}
		// Healing on the altar ends at 99 HP as reported by AttributesController.
		if(healingOnAltar && attributesController.GetPercentualHP() >= 99){
			healingOnAltar = false;
			SetIdle();
		}
		// Re-sends ReturnToAltar if something left the hero idle, then aims at the waypoint one
		// step back toward base, or at the spawn point from waypoint 0.
		if(returningToAltar){
			if(behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_IDLE]){
				ReturnToAltar(false);	
			}
			if(attributesController.laneWayPoint > 0){
				if(attributesController.myLayer == blueSideLayer){
					attributesController.target.transform.position = lane.blueWaypoints[attributesController.laneWayPoint - 1].transform.position;
				}
				else if(attributesController.myLayer == redSideLayer){
					attributesController.target.transform.position = lane.redWaypoints[attributesController.laneWayPoint - 1].transform.position;
				}
			}
			else{
				attributesController.target.transform.position = attributesController.spawnPoint.position;
			}
		}
		// Stops following when the ally enters the base radius or any opponent is counted.
		if(followingAlly){
			
			if(Vector3.Distance(followedAlly.position,attributesController.spawnPoint.position) < baseRadius){
				followingAlly = false;
				followedAlly = null;
				SetIdle();
			}
			if(totalHeroOpponents > 0 || totalMinionOpponents > 0 || totalTowerOpponents>0){
				followingAlly = false;
				followedAlly = null;
				SetIdle();
			}
		}
		
		
		// Retreats on low HP only with no hero or minion friends counted and when not already
		// returning or healing.
		if(attributesController.GetPercentualHP() < HpToFlee 
			&& totalHeroFriends <= 0 && totalMinionFriends <= 0 && !returningToAltar && !healingOnAltar){
			ReturnToAltar(false);	
		}
	}
	#endregion
	/// <summary>
	/// Turns a return trip into healing on arrival; arriving without returningToAltar set changes
	/// nothing.
	/// </summary>
	private void EnteredAltar(){
		if(returningToAltar){
			returningToAltar = false;
			healingOnAltar = true;
		}
	}


	/// <summary>
	/// A non-player hero still searching for minions within 2 units of its first lane waypoint
	/// drops to Idle.
	/// </summary>
	private void CheckAttackedReaction(){
		if(attributesController.isPlayer == false){
			if(behavior.Fsm.ActiveState == behavior.Fsm.States[STATE_FIND_MINIONS]){
				if(Vector3.Distance(transform.position,firstLaneWaypoint.position) < 2){
					SetIdle();
				}
			}
		}
	}
}

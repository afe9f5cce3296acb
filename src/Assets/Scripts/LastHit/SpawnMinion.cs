/*
 * Runs minion waves for a red and a blue side across two lanes, reusing a fixed pool of minion
 * objects that Start collects by tag. While spawning is enabled, Update does its work only every
 * other frame. Once the timer passes 7.5, TimerToSpawn scans the pool one minion per run and
 * counts readyToSpawn minions per side; when both sides reach maxMinions it sets canSpawn. Update
 * then hands pool entries one per run to PopulaMinion, which sends the first half of each side's
 * wave to lane A and the rest to lane B and calls Spawn to reset and place each minion. Awake
 * sizes the spawn slot arrays before Start fills them.
 */
using UnityEngine;

public class SpawnMinion : MonoBehaviour {

    private const string LANE_A = "Lanes/LaneA",
                         LANE_B = "Lanes/LaneB",
                         SPAWN_POINTS_LANE_BLUE_A = "SpawnPoints/LaneBlueA",
                         SPAWN_POINTS_LANE_BLUE_B = "SpawnPoints/LaneBlueB",
                         SPAWN_POINTS_LANE_RED_A = "SpawnPoints/LaneRedA",
                         SPAWN_POINTS_LANE_RED_B = "SpawnPoints/LaneRedB",
                         TAG_MINION = "Minion";

    /// <summary>
    /// Spawn slots per side and lane, each of length ceil(maxMinions/2) as set in Awake and filled
    /// by PopulaSpawnPoints; a minion's place within its lane's share of the wave picks the slot.
    /// </summary>
    public Transform[] laneA_Red, laneA_Blue, laneB_Red, laneB_Blue;

    public int maxMinions = 10;

    private GameObject laneA, laneB;
    /// <summary>
    /// Minions already placed in the current wave per side; PopulaMinion uses this count both to
    /// choose the lane and as the slot index, and TimerToSpawn zeroes it.
    /// </summary>
    private int totalRedReady, totalBlueReady;
    public AttributesController[] totalMinions;
    /// <summary>
    /// Index of the next pool entry that Update passes to PopulaMinion during a wave.
    /// </summary>
    private int cont;

    public bool canSpawn, canTimerSpawn;
    public float timerToSpawn;
    /// <summary>
    /// contMinions is TimerToSpawn's scan index into totalMinions; redMinionsReady and
    /// blueMinionsReady count the ready minions found so far and are capped at maxMinions.
    /// </summary>
    public int contMinions, redMinionsReady, blueMinionsReady;

    private PlayMakerFSM fsm;

    /// <summary>
    /// Flipped on every Update so that the body runs only on alternate frames.
    /// </summary>
    private bool doTriggerStay;
    private bool enableSpawn = true;
    private AIStats aiStats;

    private int redSideLayer,
                blueSideLayer;

    private int totalSpawns;

    //SPAWN POINTS
    private Vector3 spawnPointRedLaneA, spawnPointRedLaneB, spawnPointBlueLaneA, spawnPointBlueLaneB;

    void Awake()
    {
        blueSideLayer = LayerMask.NameToLayer("BlueSide");
        redSideLayer  = LayerMask.NameToLayer("RedSide");

        // Half of maxMinions rounded up: 10 gives 5 slots per side and lane, and 9 also gives 5.
        var _SPAWN_REFILL = Mathf.CeilToInt(maxMinions/2f);
        laneA_Red  = new Transform[_SPAWN_REFILL];
        laneA_Blue = new Transform[_SPAWN_REFILL];
        laneB_Blue = new Transform[_SPAWN_REFILL];
        laneB_Red  = new Transform[_SPAWN_REFILL];
    }

    private void PopulaTotalMinions () {
        // The pool is fixed here, so minions created or tagged later are not part of any wave.
        GameObject[] aux_minions = GameObject.FindGameObjectsWithTag(TAG_MINION);

        totalMinions = new AttributesController[aux_minions.Length];

        for(int i = 0; i < aux_minions.Length; i++) {
            totalMinions[i] = aux_minions[i].GetComponent<AttributesController>();
        }
    }

    public void Spawn(AttributesController minion, bool blueSide, int lane, int totalReady) {
        
        // behavior is read from the minion's AttributesController and kept in fsm for the Spawn
        // event sent at the end.
        fsm = minion.GetComponent<AttributesController>().behavior;

        minion.rigidbody.isKinematic = false;
        
        minion.LaneNumber = lane;
        // Health, buffs and the waypoint index are reset here because pool minions are placed
        // again in each wave.
        minion.hpCurrent = minion.hpMax;
        minion.RefreshHpMax();
        minion.DebuffAll();
        minion.laneWayPoint = 0;
        minion.healthManager.ShowHealthBar();

        if(blueSide) {
            minion.gameObject.layer = blueSideLayer;
            
            // Lane 1 is lane A and any other lane value falls to lane B; totalReady indexes the
            // slot array, so it must stay below that array's length.
            if (lane == 1) {
                minion.transform.position = laneA_Blue[totalReady].position;

                aiStats.blueMinionsInLaneA.Add(minion);
                // The target starts at this side's first waypoint of the lane, which Start reads.
                minion.target.transform.position = spawnPointBlueLaneA;
            }
            else {
                minion.transform.position = laneB_Blue[totalReady].position;

                aiStats.blueMinionsInLaneB.Add(minion);
                minion.target.transform.position = spawnPointBlueLaneB;
            }
        }
        else {
            minion.gameObject.layer = redSideLayer;
            
            if (lane == 1) {
                minion.transform.position = laneA_Red[totalReady].position;
                minion.target.transform.position = spawnPointRedLaneA;

                aiStats.redMinionsInLaneA.Add(minion);
            }
            else {
                minion.transform.position = laneB_Red[totalReady].position;
                
                aiStats.redMinionsInLaneB.Add(minion);
                minion.target.transform.position = spawnPointRedLaneB;
            }
        }

        // The FSM Spawn event fires only after the position, layer, target and AIStats lane list
        // have been set.
        fsm.Fsm.Event("Spawn");

        // While this flag stays false, the guards in PopulaMinion and TimerToSpawn skip this
        // minion.
        minion.readyToSpawn = false;

        if(minion.shadow != null) {
            minion.shadow.enabled = true; 
        }
    }

    /// <summary>
    /// Places one minion if its side still has room in the wave and it is readyToSpawn, then
    /// returns the number placed by both sides together. minionSide 1 is red and 2 is blue, and
    /// other values place nothing. With maxMinions 10, counts 0 to 4 go to lane A slots 0 to 4 and
    /// counts 5 to 9 go to lane B slots 0 to 4.
    /// </summary>
    public int PopulaMinion(AttributesController minion) {
        totalSpawns = Mathf.CeilToInt(maxMinions/2f);

        if(minion.minionSide == 1) {
            if (totalRedReady < maxMinions && minion.readyToSpawn) {
                if (totalRedReady < maxMinions/2) {
                    Spawn(minion, false, 1, totalRedReady);
                }
                else if (totalRedReady >= totalSpawns && totalRedReady < maxMinions) {
                    Spawn(minion, false, 2, totalRedReady - totalSpawns);
                }

                // The count grows after each ready minion of this side, which moves the next
                // minion to the next slot.
                totalRedReady++;
            }
        }
        else if(minion.minionSide == 2) {
            if(totalBlueReady < maxMinions && minion.readyToSpawn) {
                if (totalBlueReady < maxMinions/2) {
                    Spawn(minion, true, 1, totalBlueReady);
                }
                else if (totalBlueReady >= totalSpawns && totalBlueReady < maxMinions) {
                    Spawn(minion, true, 2, totalBlueReady - totalSpawns);
                }

                totalBlueReady++;
            }
        }

        return totalBlueReady + totalRedReady;
    }

    /// <summary>
    /// Copies the children of each spawn point group into the matching slot array, in child order.
    /// </summary>
    public void PopulaSpawnPoints () {
        Transform[] aux;

        // GetComponentsInChildren also returns the group's own Transform first, so copying starts
        // at index 1; each group needs at least as many children as the array length.
        aux = transform.Find(SPAWN_POINTS_LANE_BLUE_A).GetComponentsInChildren<Transform>();
        
        for(int i = 1; i <= laneA_Blue.Length; i++) {
            laneA_Blue[i - 1] = aux[i];
        }

        aux = transform.Find(SPAWN_POINTS_LANE_BLUE_B).GetComponentsInChildren<Transform>();
        
        for(int i = 1; i <= laneB_Blue.Length; i++) {
            laneB_Blue[i - 1] = aux[i];
        }

        aux = transform.Find(SPAWN_POINTS_LANE_RED_A).GetComponentsInChildren<Transform>();
        
        for(int i = 1; i <= laneA_Red.Length; i++) {
            laneA_Red[i - 1] = aux[i];
        }

        aux = transform.Find(SPAWN_POINTS_LANE_RED_B).GetComponentsInChildren<Transform>();
        
        for(int i = 1; i <= laneB_Red.Length; i++) {
            laneB_Red[i - 1] = aux[i];
        }
    }

    /// <summary>
    /// Runs once per active Update and checks one pool minion per call.
    /// </summary>
    private void TimerToSpawn() {
        if(redMinionsReady < maxMinions || blueMinionsReady < maxMinions ) {
            if(totalMinions[contMinions].readyToSpawn) {
                if (totalMinions[contMinions].minionSide == 1) {
                    if (redMinionsReady < maxMinions) {
                        redMinionsReady++;
                    }
                }
                else if (totalMinions[contMinions].minionSide == 2) {
                    if (blueMinionsReady < maxMinions) {
                        blueMinionsReady++;
                    }
                }
            }
        }
        contMinions++;

        // When the scan passes the end of the pool, all counters reset and the timer stops without
        // starting a wave.
        if(contMinions >= totalMinions.Length) {
            canTimerSpawn = false;
            contMinions = 0;
            timerToSpawn = 0;

            totalRedReady = 0;
            totalBlueReady = 0;

            redMinionsReady = 0;
            blueMinionsReady = 0;
        }


        // Both sides have maxMinions ready: the counters reset and canSpawn starts the wave that
        // Update feeds to PopulaMinion.
        if(redMinionsReady > maxMinions - 1 && blueMinionsReady > maxMinions - 1) {
            canTimerSpawn = false;
            contMinions = 0;
            timerToSpawn = 0;

            totalRedReady = 0;
            totalBlueReady = 0;

            redMinionsReady = 0;
            blueMinionsReady = 0;
            canSpawn = true;
        }
    }

    // ATENÇÃO QUANTO À ARRAYS PRE-ALOCADOS E SEUS TAMANHOS
    void Update() {

        if (enableSpawn) {
            doTriggerStay = !doTriggerStay;
            if (doTriggerStay) {
                if (canSpawn) {
                    if (cont < totalMinions.Length) {
                        // Once both sides together reach maxMinions*2 placed minions, cont jumps
                        // to 100, so the next run ends the wave as long as the pool holds no more
                        // than 100 minions.
                        if (PopulaMinion(totalMinions[cont]) < maxMinions*2) {
                            cont++;
                        }
                        else {
                            cont = 100;
                        }
                    }
                    else {
                        // Pool exhausted: the wave ends and the index restarts for the next wave.
                        canSpawn = false;
                        cont = 0;
                    }
                }

                // Time.deltaTime is added only on alternate frames, so the 7.5 threshold takes
                // about 15 seconds at a steady frame rate; the timer keeps growing until
                // TimerToSpawn finishes a scan and zeroes it.
                timerToSpawn += Time.deltaTime;

                if (timerToSpawn > 7.5f) {
                    canTimerSpawn = true;
                }

                if (canTimerSpawn) {
                    TimerToSpawn();
                }
            }
        }
    }

    void Start() {
        // The LaneWaypointController of each lane supplies the first blue and the first red
        // waypoint, which become the initial target of minions spawned there.
        aiStats = GameObject.Find("AIStats").GetComponent<AIStats>();

        laneA = transform.Find(LANE_A).gameObject;
        laneB = transform.Find(LANE_B).gameObject;

        spawnPointBlueLaneA = laneA.GetComponent<LaneWaypointController>().blueWaypoints[0].transform.position;
        spawnPointBlueLaneB = laneB.GetComponent<LaneWaypointController>().blueWaypoints[0].transform.position;
        spawnPointRedLaneA = laneA.GetComponent<LaneWaypointController>().redWaypoints[0].transform.position;
        spawnPointRedLaneB = laneB.GetComponent<LaneWaypointController>().redWaypoints[0].transform.position;

        // Both lookups run here, after Awake has sized the slot arrays.
        PopulaTotalMinions();
        PopulaSpawnPoints();
    }

   public void EnableSpawn(bool bEnable)
    {
        // Enabling also arms the readiness scan at once instead of waiting for the timer, and
        // disabling stops both.
        this.enableSpawn = canTimerSpawn = bEnable;
    }
}

/*
 * Aims a skill, positions its parent object, and reports the result to the hero's PlayMaker state
 * machine. Callers first set the position type and targets, then call SetHeroPosition or arm input
 * polling with SetCanUseSkill(true). While polling is armed, Update reads touch input each frame
 * and, unless the touch hits a GUI-layer collider, runs the matching Set...Target method. Those
 * methods store the aim point in tmpLocation and any followed object in parent, write currentSkill
 * and indexSkill into the FSM, and then fire FinishAnticipation or OutOfSkillRange, or fail the
 * skill. SetPositions places the parent from that stored state; Update and FixedUpdate then move
 * it each frame and watch for an out-of-range hero coming into range.
 */
using UnityEngine;

public class SkillPosition : MonoBehaviour {

	/// <summary>
	/// Names of PlayMaker variables and events shared with the hero's and opponents' state
	/// machines.
	/// </summary>
	private const string CURRENT_SKILL = "currentSkill";
	private const string FINISH_ANTICIPATION = "FinishAnticipation";
	private const string IS_VALID = "isValid";
	
	private GameObject hero;
	private GameObject target;
	private bool canUseSkill;
	private Skill.typePosition positionType;
	private Camera cameraGUI;
	private Skill skill;
	/// <summary>
	/// Aim point written by the target methods. For AI heroes it is read as already set from
	/// outside and flattened to y = 0.
	/// </summary>
	public Vector3 tmpLocation;
	/// <summary>
	/// Transform that is actually moved. It is the parent of this object and is captured in Start.
	/// </summary>
	public Transform myParent;
	/// <summary>
	/// Object the parent follows in Update. It is released once the cached isValid flag turns
	/// false.
	/// </summary>
	public GameObject parent;
	public bool isParent;
	/// <summary>
	/// True while the hero must walk into range. FixedUpdate clears it on arrival, and a new touch
	/// in Update cancels the skill.
	/// </summary>
	private bool isOutOfRange;
	/// <summary>
	/// Running minimum during the nearest-opponent search. It is reset to 100000 before each
	/// search.
	/// </summary>
	private float distance;
	public GameObject myOpponent;
	private float tmpDist;
	private int blueSideLayer;
	private int redSideLayer;
	private int obstaculoLayer;
	private int guiLayer;
	/// <summary>
	/// Enemy side layer for the current search, chosen as the side the hero is not on.
	/// </summary>
	private int tempLayer;
	private Collider[] objectsAroundMe;
	private RaycastHit hit;
	private Ray ray;
	private Ray rayHUD;
	public bool isWaveMoving;
	public bool updatePosition;
	/// <summary>
	/// Cached FSM flag checked by Update whenever a parent is followed. For HeroStay it is the
	/// hero's own flag; for opponent types it belongs to the opponent.
	/// </summary>
	private HutongGames.PlayMaker.FsmBool isValid;
	/// <summary>
	/// Seconds a free-flying wave has travelled. It is compared against skill.waveDuration.
	/// </summary>
	private float waveTimer;
		
	/// <summary>
	/// Clears the target, the followed parent and input polling. The position type, tmpLocation,
	/// isOutOfRange and the wave state keep their values.
	/// </summary>
	public void ResetScript() {
		target = null;
		canUseSkill = false;
		parent = null;
		isParent = false;
	}
	
	public void SetPositionType(Skill.typePosition _positionType) {
		positionType = _positionType;
	}
	public void SetTargets(GameObject _target, GameObject _hero) {
		target = _target;
		hero = _hero;
	}
	// Use this for initialization
	void Start () {
		// The Skill component must sit on the parent transform; all other methods reach the hero
		// and FSM through it. cameraGUI stays unassigned if no object named GUICamera exists.
		myParent = this.transform.parent;
		skill = this.transform.parent.GetComponent<Skill>();
		if(GameObject.Find("GUICamera") != null) {
			cameraGUI = GameObject.Find("GUICamera").GetComponent<Camera>();
		}
		blueSideLayer = LayerMask.NameToLayer("BlueSide");
		redSideLayer = LayerMask.NameToLayer("RedSide");
		obstaculoLayer = LayerMask.NameToLayer("Obstaculo");
		guiLayer = LayerMask.NameToLayer("GUI");
	}
	
	/// <summary>
	/// Handles the two types that need no aim. Both tell the hero FSM which skill is active and
	/// fire FinishAnticipation at once. HeroStay also sets updatePosition so that Update keeps the
	/// parent on the hero every frame, and caches the hero's isValid flag.
	/// </summary>
	public void SetHeroPosition() {
		if(positionType == Skill.typePosition.HeroLocal) {
			if(!skill.isItem) {
				canUseSkill = false;
			}
			skill.heroAttributes.behavior.Fsm.GetFsmGameObject(CURRENT_SKILL).Value = this.transform.parent.gameObject;
			skill.heroAttributes.behavior.Fsm.GetFsmInt("indexSkill").Value = skill.indexSkill;
			skill.heroAttributes.behavior.Fsm.Event(FINISH_ANTICIPATION);
		} else if(positionType == Skill.typePosition.HeroStay) {
			updatePosition = true;
			canUseSkill = false;
			isValid = skill.heroAttributes.behavior.Fsm.GetFsmBool(IS_VALID);
			skill.heroAttributes.behavior.Fsm.GetFsmGameObject(CURRENT_SKILL).Value = this.transform.parent.gameObject;
			skill.heroAttributes.behavior.Fsm.GetFsmInt("indexSkill").Value = skill.indexSkill;
			skill.heroAttributes.behavior.Fsm.Event(FINISH_ANTICIPATION);
		}
	}
	/// <summary>
	/// Handles Local and WaveLocal aiming. For a player it acts only on the frame a touch ends: it
	/// raycasts up to 1000 units against skillMask, and if any Obstaculo-layer collider lies within
	/// 0.5 of the hit point, the skill fails. With skillRange 5, a hit 8 units from the hero fires
	/// OutOfSkillRange and sets isOutOfRange; a hit 3 units away fires FinishAnticipation.
	/// </summary>
	private void SetLocationTarget() {
		if(positionType == Skill.typePosition.Local) {
			if (hero.GetComponent<AttributesController>().isPlayer) {
				if(InputController.instance.TouchEnd()) {
					ray = Camera.main.ScreenPointToRay(InputController.instance.TouchPosition());
					if(Physics.Raycast(ray, out hit, 1000f, InputController.instance.skillMask.value)) {
						Collider[] objects = Physics.OverlapSphere(hit.point, 0.5f);
						foreach(Collider o in objects) {
							if(o.gameObject.layer == LayerMask.NameToLayer("Obstaculo")) {
								if(!skill.isItem) {
									canUseSkill = false;
								}
								skill.FailSKill();
								return;
							}
						}
						// The hero turns toward the point before the range test, so it faces the
						// aim even when it must first walk there.
						tmpLocation = hit.point;
						skill.hero.transform.LookAt(tmpLocation);
						if(Vector3.Distance(skill.hero.transform.position, hit.point) > skill.skillRange) {
							if(!skill.isItem) {
								canUseSkill = false;
							}
							skill.heroAttributes.behavior.Fsm.GetFsmGameObject(CURRENT_SKILL).Value = this.transform.parent.gameObject;
							skill.heroAttributes.behavior.Fsm.GetFsmInt("indexSkill").Value = skill.indexSkill;
							// FixedUpdate measures range against this FSM target object, which is
							// copied here before the out-of-range event.
							target = skill.heroAttributes.behavior.FsmVariables.GetFsmGameObject("target").Value;			
							isOutOfRange = true;
							skill.heroAttributes.behavior.Fsm.Event("OutOfSkillRange");
							skill.SetDidFinishAnticipation(true);
						} else {
							if(!skill.isItem) {
								canUseSkill = false;
							}
							skill.heroAttributes.behavior.Fsm.GetFsmGameObject(CURRENT_SKILL).Value = this.transform.parent.gameObject;
							skill.heroAttributes.behavior.Fsm.GetFsmInt("indexSkill").Value = skill.indexSkill;
							skill.heroAttributes.behavior.Fsm.Event(FINISH_ANTICIPATION);
							skill.SetDidFinishAnticipation(true);
							skill.HideFeedback();
						}
					}
				}
			} else if (!hero.GetComponent<AttributesController>().isPlayer) {
				if(!skill.isItem) {
					canUseSkill = false;
				}
				tmpLocation = new Vector3(tmpLocation.x, 0f, tmpLocation.z);
				skill.hero.transform.LookAt(tmpLocation);
				skill.heroAttributes.behavior.Fsm.GetFsmGameObject(CURRENT_SKILL).Value = this.transform.parent.gameObject;
				skill.heroAttributes.behavior.Fsm.GetFsmInt("indexSkill").Value = skill.indexSkill;
				skill.heroAttributes.behavior.Fsm.Event(FINISH_ANTICIPATION);
				skill.SetDidFinishAnticipation(true);
			}
		} else if(positionType == Skill.typePosition.WaveLocal) {
			if (hero.GetComponent<AttributesController>().isPlayer) {
				if(InputController.instance.TouchEnd()) {
					ray = Camera.main.ScreenPointToRay(InputController.instance.TouchPosition());
					if(Physics.Raycast(ray, out hit, 1000f, InputController.instance.skillMask.value)) {
						Collider[] objects = Physics.OverlapSphere(hit.point, 0.5f);
						foreach(Collider o in objects) {
							if(o.gameObject.layer == LayerMask.NameToLayer("Obstaculo")) {
								if(!skill.isItem) {
									canUseSkill = false;
								}
								skill.FailSKill();
								return;
							}
						}
						tmpLocation = hit.point;
						skill.hero.transform.LookAt(tmpLocation);
						
						if(Vector3.Distance(skill.hero.transform.position, hit.point) > skill.skillRange) {
							if(!skill.isItem) {
								canUseSkill = false;
							}
							skill.heroAttributes.behavior.Fsm.GetFsmGameObject(CURRENT_SKILL).Value = this.transform.parent.gameObject;
							skill.heroAttributes.behavior.Fsm.GetFsmInt("indexSkill").Value = skill.indexSkill;
							target = skill.heroAttributes.behavior.FsmVariables.GetFsmGameObject("target").Value;			
							isOutOfRange = true;
							skill.heroAttributes.behavior.Fsm.Event("OutOfSkillRange");
							skill.SetDidFinishAnticipation(true);
						} else {
							if(!skill.isItem) {
								canUseSkill = false;
							}
							skill.heroAttributes.behavior.Fsm.GetFsmGameObject(CURRENT_SKILL).Value = this.transform.parent.gameObject;
							skill.heroAttributes.behavior.Fsm.GetFsmInt("indexSkill").Value = skill.indexSkill;
							skill.heroAttributes.behavior.Fsm.Event(FINISH_ANTICIPATION);
							skill.SetDidFinishAnticipation(true);
							skill.HideFeedback();
						}
					}
				}
			} else if (!hero.GetComponent<AttributesController>().isPlayer) {
				if(!skill.isItem) {
					canUseSkill = false;
				}
				tmpLocation = new Vector3(tmpLocation.x, 0f, tmpLocation.z);
				skill.hero.transform.LookAt(tmpLocation);
				skill.heroAttributes.behavior.Fsm.GetFsmGameObject(CURRENT_SKILL).Value = this.transform.parent.gameObject;
				skill.heroAttributes.behavior.Fsm.GetFsmInt("indexSkill").Value = skill.indexSkill;
				skill.heroAttributes.behavior.Fsm.Event(FINISH_ANTICIPATION);
				skill.SetDidFinishAnticipation(true);
			}
		}
	}
	
	/// <summary>
	/// Handles Opponent and WaveOpponent. For a player it takes the touch-end hit point, checks
	/// colliders within 0.5 of it on the enemy layer whose isValid FSM flag is true, and keeps the
	/// one nearest the hit point. With candidates 0.2 and 0.4 away, the 0.2 one wins.
	/// </summary>
	private void SetOpponentTarget() {
		if(positionType == Skill.typePosition.Opponent || positionType == Skill.typePosition.WaveOpponent) {
			if (hero.GetComponent<AttributesController>().isPlayer) {
				if(InputController.instance.TouchEnd()) {
					distance = 100000f;
					myOpponent = null;
					ray = Camera.main.ScreenPointToRay(InputController.instance.TouchPosition());
					
					if(hero.layer == redSideLayer) {
						tempLayer = blueSideLayer;
					} else {
						tempLayer = redSideLayer;
					}
					
					if(Physics.Raycast(ray, out hit, 1000f, InputController.instance.skillMask.value)) {
						objectsAroundMe = Physics.OverlapSphere(hit.point, 0.5f);
						foreach(Collider o in objectsAroundMe) {
							// Every collider on the enemy layer is expected to carry an
							// AttributesController with a behavior FSM.
							if(o.gameObject.layer == tempLayer && o.GetComponent<AttributesController>().behavior.FsmVariables.GetFsmBool(IS_VALID).Value) {
								tmpDist = Vector3.Distance(hit.point, o.transform.position);
								if(tmpDist < distance) {
									distance = tmpDist;
									myOpponent = o.gameObject;
								}
							}
						}
						// A dead (Morto layer), invisible or invincible pick is dropped, which
						// then fails the skill below.
						if(myOpponent != null) {
							if(myOpponent.layer == LayerMask.NameToLayer("Morto") || myOpponent.GetComponent<AttributesController>().isInvisible || myOpponent.GetComponent<AttributesController>().isInvincible) {
								myOpponent = null;
							}
						}
						// For non-item skills, polling stops here whether or not an opponent was
						// found.
						if(!skill.isItem) {
							canUseSkill = false;
						}
						if(myOpponent == null) {
							skill.FailSKill();
							isOutOfRange = false;
							return;
						}
						skill.opponent = myOpponent;
						// Out of range: FinishAnticipation is not fired. FixedUpdate instead moves
						// the FSM target onto the opponent each physics step until the hero is
						// close enough.
						if(Vector3.Distance(myOpponent.transform.position, skill.hero.transform.position) > skill.skillRange) {
							skill.heroAttributes.behavior.Fsm.GetFsmGameObject(CURRENT_SKILL).Value = this.transform.parent.gameObject;
							skill.heroAttributes.behavior.Fsm.GetFsmInt("indexSkill").Value = skill.indexSkill;			
							skill.SetDidFinishAnticipation(true);
							
							tmpLocation = myOpponent.transform.position;
							parent = myOpponent;
							// The opponent becomes the followed parent, and its isValid flag
							// releases it in Update.
							isValid = parent.GetComponent<AttributesController>().behavior.Fsm.GetFsmBool(IS_VALID);	
							skill.hero.transform.LookAt(myOpponent.transform.position);
							target = skill.heroAttributes.behavior.FsmVariables.GetFsmGameObject("target").Value;
							isOutOfRange = true;
							skill.heroAttributes.behavior.Fsm.Event("OutOfSkillRange");
						} else {
							if(!skill.isItem) {
								canUseSkill = false;
							}
							skill.heroAttributes.behavior.Fsm.GetFsmGameObject(CURRENT_SKILL).Value = this.transform.parent.gameObject;
							skill.heroAttributes.behavior.Fsm.GetFsmInt("indexSkill").Value = skill.indexSkill;
							skill.heroAttributes.behavior.Fsm.Event(FINISH_ANTICIPATION);
							skill.SetDidFinishAnticipation(true);
							
							tmpLocation = myOpponent.transform.position;
							parent = myOpponent;
							isValid = parent.GetComponent<AttributesController>().behavior.Fsm.GetFsmBool(IS_VALID);	
							skill.hero.transform.LookAt(myOpponent.transform.position);
							skill.HideFeedback();
						}
					}
				}
			} else if (!hero.GetComponent<AttributesController>().isPlayer) {
				myOpponent = skill.heroAttributes.behavior.FsmVariables.GetFsmGameObject("Opponent").Value;
				if(myOpponent != null) {
					if(myOpponent.layer == LayerMask.NameToLayer("RedSide") || myOpponent.layer == LayerMask.NameToLayer("BlueSide")) {
						if(myOpponent.GetComponent<AttributesController>().behavior.Fsm.GetFsmBool(IS_VALID).Value) { 
							if(!skill.isItem) {
								canUseSkill = false;
							}
							tmpLocation = myOpponent.transform.position;
							skill.hero.transform.LookAt(tmpLocation);
							parent = myOpponent;
							isValid = parent.GetComponent<AttributesController>().behavior.Fsm.GetFsmBool(IS_VALID);	
							skill.heroAttributes.behavior.Fsm.GetFsmGameObject(CURRENT_SKILL).Value = this.transform.parent.gameObject;
							skill.heroAttributes.behavior.Fsm.GetFsmInt("indexSkill").Value = skill.indexSkill;
							skill.heroAttributes.behavior.Fsm.Event(FINISH_ANTICIPATION);
						} else {
							skill.FailSKill();
						}
					} else {
						skill.FailSKill();
					}
				} else {
					skill.FailSKill();
				}
			} else {
				Debug.Log ("ERROR ON AI SKILL");
			}
		}
	}
	/// <summary>
	/// Places the parent once aiming is done. Opponent and Local go to tmpLocation; the Hero types
	/// and every wave type start at the hero. Rotation and wave types face tmpLocation, and the
	/// wave types reset waveTimer. Opponent, HeroStay and WaveOpponent set isParent so that Update
	/// follows parent.
	/// </summary>
	public void SetPositions() {
		if(positionType == Skill.typePosition.HeroRotation) {
			// hero is only assigned through SetTargets; without it, these types leave the parent
			// unmoved.
			if(hero == null) {
				return;
			}
			myParent.position = skill.hero.transform.position;
			myParent.LookAt(tmpLocation);
		} else if(positionType == Skill.typePosition.HeroLocal) {
			myParent.position = skill.hero.transform.position;
		} else if(positionType == Skill.typePosition.HeroStay) {
			if(hero == null) {
				return;
			}
			myParent.position = skill.hero.transform.position;
			isParent = true;
		} else if(positionType == Skill.typePosition.Opponent) {
			myParent.position = tmpLocation;
			isParent = true;
		} else if(positionType == Skill.typePosition.Local) {
			myParent.position = tmpLocation;
		} else if(positionType == Skill.typePosition.WaveOpponent) {
			myParent.position = skill.hero.transform.position;
			isParent = true;
		} else if(positionType == Skill.typePosition.WaveRotation) {
			myParent.position = skill.hero.transform.position;
			myParent.LookAt(tmpLocation);
			waveTimer = 0f;
		} else if(positionType == Skill.typePosition.WaveLocal) {
			myParent.position = skill.hero.transform.position;
			myParent.LookAt(tmpLocation);
			waveTimer = 0f;
		}
	}
	/// <summary>
	/// Handles HeroRotation and WaveRotation. The hit point is flattened to y = 0 for facing. With
	/// limitedWaveRange, the distance to the unflattened hit point is tested against skillRange.
	/// When out of range, the FSM target object is moved to the aim so that FixedUpdate can measure
	/// the walk. When in range, the sibling SkillTargets is told to hand its collected teams to the
	/// skill.
	/// </summary>
	private void SetRotationTarget() {
		if(positionType == Skill.typePosition.HeroRotation || positionType == Skill.typePosition.WaveRotation) {
			if (hero.GetComponent<AttributesController>().isPlayer) {
				if(InputController.instance.TouchEnd()) {	
					ray = Camera.main.ScreenPointToRay(InputController.instance.TouchPosition());
					if(Physics.Raycast(ray, out hit, 1000f, InputController.instance.skillMask.value)) {
						tmpLocation = hit.point;
						tmpLocation = new Vector3(tmpLocation.x, 0f, tmpLocation.z);
						skill.hero.transform.LookAt(tmpLocation);
						if(skill.limitedWaveRange) {
							if(Vector3.Distance(skill.hero.transform.position, hit.point) > skill.skillRange) {
								if(!skill.isItem) {
									canUseSkill = false;
								}
								skill.heroAttributes.behavior.Fsm.GetFsmGameObject(CURRENT_SKILL).Value = this.transform.parent.gameObject;
								skill.heroAttributes.behavior.Fsm.GetFsmInt("indexSkill").Value = skill.indexSkill;
								target = skill.heroAttributes.behavior.FsmVariables.GetFsmGameObject("target").Value;			
								target.transform.position = tmpLocation;
								isOutOfRange = true;
								skill.heroAttributes.behavior.Fsm.Event("OutOfSkillRange");
								skill.SetDidFinishAnticipation(true);
							} else {
								if(!skill.isItem) {
									canUseSkill = false;
								}
								skill.SetDidFinishAnticipation(true);
								// Requires a SkillTargets component on this same object; its
								// SetCanUseSkill copies the current team lists into the skill.
								this.GetComponent<SkillTargets>().SetCanUseSkill(true);
								skill.heroAttributes.behavior.Fsm.GetFsmGameObject(CURRENT_SKILL).Value = this.transform.parent.gameObject;
								skill.heroAttributes.behavior.Fsm.GetFsmInt("indexSkill").Value = skill.indexSkill;
								skill.heroAttributes.behavior.Fsm.Event(FINISH_ANTICIPATION);
								skill.HideFeedback();
							}
						} else {
							if(!skill.isItem) {
								canUseSkill = false;
							}
							skill.SetDidFinishAnticipation(true);
							this.GetComponent<SkillTargets>().SetCanUseSkill(true);
							skill.heroAttributes.behavior.Fsm.GetFsmGameObject(CURRENT_SKILL).Value = this.transform.parent.gameObject;
							skill.heroAttributes.behavior.Fsm.GetFsmInt("indexSkill").Value = skill.indexSkill;
							skill.heroAttributes.behavior.Fsm.Event(FINISH_ANTICIPATION);
							skill.HideFeedback();
						}
					}
				}
			} else if (!hero.GetComponent<AttributesController>().isPlayer) {
				if(!skill.isItem) {
					canUseSkill = false;
				}
				tmpLocation = new Vector3(tmpLocation.x, 0f, tmpLocation.z);
				skill.SetDidFinishAnticipation(true);
				skill.hero.transform.LookAt(tmpLocation);
				this.GetComponent<SkillTargets>().SetCanUseSkill(true);
				skill.heroAttributes.behavior.Fsm.GetFsmGameObject(CURRENT_SKILL).Value = this.transform.parent.gameObject;
				skill.heroAttributes.behavior.Fsm.GetFsmInt("indexSkill").Value = skill.indexSkill;
				skill.heroAttributes.behavior.Fsm.Event(FINISH_ANTICIPATION);
			}
		}
	}
	
	public void SetCanUseSkill (bool canUse) {
		canUseSkill = canUse;
	}
	
	// Update is called once per frame
	void Update () {
		if(updatePosition) {
			myParent.transform.position = skill.hero.transform.position;
		}
		// WaveOpponent homes in on the parent at waveSpeed × smoothDeltaTime per frame (speed 10
		// at 0.02 s is 0.2 units) and snaps onto it once within waveMinDistance. Other types snap
		// to the parent every frame.
		if(isParent && parent != null) {
			if(positionType == Skill.typePosition.WaveOpponent) {
				if(isWaveMoving) {
					if(Vector3.Distance(myParent.position, parent.transform.position) <= skill.waveMinDistance) {
						myParent.position = parent.transform.position;
						isWaveMoving = false;
					} else {
						myParent.LookAt(parent.transform);
						myParent.Translate(myParent.forward * (skill.waveSpeed * Time.smoothDeltaTime), Space.World);
					}
				}
			} else {
				myParent.position = parent.transform.position;
			}
			// Once the cached validity flag goes false, the parent is released and the object
			// stays where it is.
			if(!isValid.Value) {
				parent = null;
			}
		} else if(isParent && parent == null) {
			isWaveMoving = false;
		}
		// Free waves travel along their facing until the summed deltaTime exceeds waveDuration,
		// then stop and reset the timer.
		if(isWaveMoving) {
			if(positionType == Skill.typePosition.WaveRotation) {
				myParent.Translate(myParent.forward * (skill.waveSpeed * Time.smoothDeltaTime), Space.World);
				waveTimer += Time.deltaTime;
				if(waveTimer > skill.waveDuration) {
					isWaveMoving = false;
					waveTimer = 0f;
				}
			} else if(positionType == Skill.typePosition.WaveLocal) {
				myParent.Translate(myParent.forward * (skill.waveSpeed * Time.smoothDeltaTime), Space.World);
				waveTimer += Time.deltaTime;
				if(waveTimer > skill.waveDuration) {
					isWaveMoving = false;
					waveTimer = 0f;
				}
			} else if(!isParent) {
				isWaveMoving = false;
			}
		}
		// Before each aim attempt, a ray of up to 10 units from the GUI camera tests whether the
		// touch is over a GUI-layer collider. If so, the frame is skipped so that HUD taps are not
		// read as aims.
		if(canUseSkill) {
			if(positionType == Skill.typePosition.Local) {
				rayHUD = cameraGUI.ScreenPointToRay(InputController.instance.TouchPosition());
				if(Physics.Raycast(rayHUD, out hit, 10f, InputController.instance.skillMask.value)) {
					if(hit.transform.gameObject.layer == guiLayer) {
						return;
					}
				}
				SetLocationTarget();
			} else if(positionType == Skill.typePosition.HeroRotation || positionType == Skill.typePosition.WaveRotation) {
				rayHUD = cameraGUI.ScreenPointToRay(InputController.instance.TouchPosition());
				if(Physics.Raycast(rayHUD, out hit, 10f, InputController.instance.skillMask.value)) {
					if(hit.transform.gameObject.layer == guiLayer){
						return;
					}
				}
				SetRotationTarget();
			} else if(positionType == Skill.typePosition.Opponent || positionType == Skill.typePosition.WaveOpponent) {
				rayHUD = cameraGUI.ScreenPointToRay(InputController.instance.TouchPosition());
				if(Physics.Raycast(rayHUD, out hit, 10f, InputController.instance.skillMask.value)) {
					if(hit.transform.gameObject.layer == guiLayer) {
						return;
					}
				}
				SetOpponentTarget();
			} else if(positionType == Skill.typePosition.WaveLocal) {
				rayHUD = cameraGUI.ScreenPointToRay(InputController.instance.TouchPosition());
				if(Physics.Raycast(rayHUD, out hit, 10f, InputController.instance.skillMask.value)) {
				   if(hit.transform.gameObject.layer == guiLayer) {
						return;
					}
				}
				SetLocationTarget();
			}
		}
		// While waiting to walk into range, starting a new touch fails the skill and ends the
		// wait.
		if(isOutOfRange) {
			if(InputController.instance.TouchStart()) {
				skill.FailSKill();
				isOutOfRange = false;
			}
		}
	}
	/// <summary>
	/// Finishes an out-of-range skill. Once the hero is within skillRange of the FSM target, it
	/// fires OnSkillRange and hides the feedback. Nothing happens while target is null.
	/// </summary>
	void FixedUpdate () {
		if(isOutOfRange) {
			// Opponents can move, so the FSM target is kept on the opponent's current position
			// before the distance is measured.
			if(positionType == Skill.typePosition.Opponent || positionType == Skill.typePosition.WaveOpponent) {
				if(myOpponent != null) {
					tmpLocation = myOpponent.transform.position;
					target.transform.position = tmpLocation;
				}
			}
			if(target != null) {
				tmpDist = Vector3.Distance(skill.hero.transform.position, target.transform.position);
			} else {
				return;
			}
			if(tmpDist <= skill.skillRange) {
				skill.heroAttributes.behavior.Fsm.Event("OnSkillRange");
				isOutOfRange = false;
				skill.HideFeedback();
			}
		}
	}
	/// <summary>
	/// Starts parent movement; Update decides how it moves from the position type.
	/// </summary>
	public void StartWave() {
		isWaveMoving = true;
	}
	/// <summary>
	/// Also resets waveTimer, so the next timed wave runs its full duration.
	/// </summary>
	public void StopWave() {
		isWaveMoving = false;
		waveTimer = 0f;
	}
}

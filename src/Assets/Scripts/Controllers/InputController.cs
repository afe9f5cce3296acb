/*
 * Turns the player's taps, clicks, pinches and keys into orders for whichever of three heroes is
 * under player control, and also drives camera zoom, hero switching and the HUD's low-health and
 * level-up indicators. Update notes when a press starts and ends. On release, CheckOpponentTap
 * either chases the nearest valid enemy or walks to the ground point. FixedUpdate checks the first
 * tick of a press for an enemy, then re-issues move orders about every 0.1 s while the press is
 * held. ChangeHero hands a hero between its player and AI PlayMaker FSMs by copying shared FSM
 * variables across, and NearDeath and FeedbackLevelUp keep re-scheduling each other through
 * Invoke.
 */
using UnityEngine;
using System;

public class InputController : MonoBehaviour
{
	
	//constantes basicas
	private const string IS_VALID = "isValid";
	private const string OPPONENT = "Opponent";
	private const string SET_CHASE = "SetChase";
	private const string TARGET = "target"; 
	private const string PLAYER_HERO = "PlayerHero"; 
	private const string SKILL = "Skill"; 
	private const string MOVE_TO_TARGET = "Move To Target";
	private const string TARGET_SET = "Target Set"; 
	private const string USE_SKILL = "UseSkill";
	private const string LEVELUP_SKILL = "IncreaseSkillLevel";
	private const int ZERO = 0;
	
	/// <summary>
	/// Singleton reference set in Awake; a second InputController destroys its own GameObject
	/// instead of replacing this.
	/// </summary>
	public static InputController instance;
	//Layers
	public LayerMask all;
	public LayerMask skillMask;
	public LayerMask movementMask;

	//Variaveis que controlam o clique na tela
	private bool didTaped;
	private bool didFirstTap;
	/// <summary>
	/// On touch platforms this keeps the last single-touch position, so TouchPosition still has a
	/// value on frames with zero or two touches.
	/// </summary>
	private Vector2 tapPos = Vector2.zero;
	//um personagem qualquer
	public GameObject hero;
	public Interaction_Chase interaction_Chase;
	//Timers que controlam as acoes do hero
	private float timeToFixedUpdate = 0.1f;
	private float timer;
	private bool doFixedUpdate;
	//FSM do personagem
	private PlayMakerFSM playMakerFSM;
	//configuracoes da camera
	public float minDistance;
	public float maxDistance;
	public float minHeight;
	public float maxHeight;
	public float currentZoom;
	public bool bStartedZoom;
	/// <summary>
	/// Distance between the two fingers on the previous pinch frame; it is the baseline for the
	/// next frame's ratio.
	/// </summary>
	public float fTouchDistance;
	public float ZoomSpeed = 0.05f;
	public bool DebugZoom;

	/// <summary>
	/// Layer indices resolved by name in Awake; LayerMask.NameToLayer returns -1 when a name is not
	/// defined.
	/// </summary>
	private int blueSideLayer;
	private int blueStructuresLayer;
	private int redSideLayer;
	private int redStructuresLayer;
	/// <summary>
	/// Enemy unit and structure layers, derived from the controlled hero's side; the drag branch of
	/// FixedUpdate reuses whatever values the last first-tap check or CheckOpponentTap left here.
	/// </summary>
	private int unitLayer;
	private int structureLayer;
	public GameObject targetOpponent;
	public SmoothFollow cam;
	public Camera cameraGUI;
	private Vector2 touch1;
	private Vector2 touch2;
	private float currentDistance;
	private float dist;
	private float height;
	private float scrollheight;
	private float scrolldistance;
	private float distance;
	private GameObject nextTarget;
	private GameObject myOpponent;
	private RaycastHit hit;
	private Ray ray;
	private Ray rayHUD;
	private float tmpDist;
	private Collider[] objectsAroundMe;
	private GameObject target;
	private int colLayer;
	private int obstacleLayer;
	
	//variaveis que controlam a GUI dos skills
	private UIProgressBar[] skillCooldown;
	
	/// <summary>
	/// Index into myHeroes of the hero the player currently controls.
	/// </summary>
	public int curIndexHero = 0;
	//variaveis que controlam a troca de herois
	private bool heroStarted = false;
	private bool changingHero = false;
	private bool selectedHero = false;
	/// <summary>
	/// selectedHeroTimer counts up in FixedUpdate after Switch; a release before 1.1 s swaps
	/// heroes, while a hold past 1.1 s sends the selected hero back to the altar instead.
	/// </summary>
	private float selectedHeroTimer = 0f;
	private float selectedHeroTimeToFlee = 1.1f;
	private int heroIndex = 0;
	/// <summary>
	/// These flags are captured inside ChangeHero and read 0.15 s later by UpdateReturningToAltar;
	/// lastSelected is the index that was controlled before the latest swap.
	/// </summary>
	private bool currentIsReturningToAltar = false;
	private bool selectedIsReturningToAltar = false;
	private int lastSelected = 0;
	
	//lista de herois
	public AttributesController[] myHeroes = new AttributesController[3];
	
	//variaveis de GUI

	private Transform heroesPanel;
	private Vector3 originalHeroesPanelPosition;
	private Renderer heroesPanelArrowUp;
	private Renderer heroesPanelArrowDown;

	//variaveis de feedback de morte e near death
	private Renderer feedbackDeath;
	private Renderer feedbackNearDeathScreen;
	private Color feedBackNearDeathScreenColor;
	public Color feedbackNearDeathColor;
	public Color feedbackLevelUpColor;
	public Color feedbackDeathColor;
	/// <summary>
	/// Per-slot indicator renderers, indexed like myHeroes; currentFeedbackColor keeps each slot's
	/// colour so AnimateFeedbacks can change only its alpha.
	/// </summary>
	private Renderer[] feedbackNearDeath = new Renderer[3];
	private Color[] currentFeedbackColor = new Color[3];
	/// <summary>
	/// True while any near-death or level-up indicator is shown; AnimateFeedbacks only pulses
	/// alphas while it is set.
	/// </summary>
	private bool isFeedbackActive = false;
	
	/// <summary>
	/// When false, Update and the public input handlers return at once; FixedUpdate still runs the
	/// feedback animation and zoom.
	/// </summary>
	public bool EnableInputs = true;
	
	//Lista de no maximo 3 setas do heroi selecionado
	public GameObject setas;
	private Transform audioListener;
	private GameObject temporaryHero;
	public AttributesController heroInfo;
	private int guiLayer;
	private int buttonIndex;
	private bool heroesPanelShowing;

	/// <summary>
	/// The singleton is released only when this object is the instance, so a duplicate destroyed in
	/// Awake does not clear the live one.
	/// </summary>
	private void OnDestroy () 
	{
		for (int i=0; skillCooldown != null && i < 4; ++i) 
		{
			skillCooldown[i] = null;
		}
		if (instance == this)
			instance = null;
	}
	
	//inicializacoes basicas
	void Awake()
	{
		// First instance wins; any later one goes straight to Destroy.
		if( InputController.instance == null)
		{
			instance = this;
			if (cameraGUI == null)
			{
				// These lookups require scene objects named GUICamera and AudioListener, and a
				// main camera carrying SmoothFollow.
				cameraGUI = GameObject.Find("GUICamera").GetComponent<Camera>();
			}			
			if (cam == null)
			{
				cam = Camera.main.GetComponent<SmoothFollow>();
			}
			
			audioListener = GameObject.Find ("AudioListener").transform;
			
			blueSideLayer = LayerMask.NameToLayer("BlueSide");
		    blueStructuresLayer = LayerMask.NameToLayer("BlueStructures");
			redSideLayer = LayerMask.NameToLayer("RedSide");
		    redStructuresLayer = LayerMask.NameToLayer("RedStructures");
			guiLayer = LayerMask.NameToLayer("GUI");
			
			// The death overlay colour is forced to black here; NearDeath sets its alpha to 0 when
			// the overlay appears, and AnimateFeedbacks fades it in.
			feedbackDeathColor = Color.black;
			
			curIndexHero = 0;
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
	
	// inicializacoes dos filhos
	void Start () 
	{
		// Finds Skill01Slot to Skill04Slot (i = 0 gives "Skill0" + 1 + "Slot"), takes each one's
		// Cooldown child bar and sets it to full.
		skillCooldown = new UIProgressBar[4];
		
		for (int i=0; i < skillCooldown.Length; ++i) 
		{
			skillCooldown[i] = GameObject.Find ("Skill0" + (i+1) + "Slot").transform.FindChild("Cooldown").GetComponent<UIProgressBar>();
			skillCooldown[i].Value = 1.0f;
		}
			
			
			heroesPanel = GameObject.Find ("HUDPanel/HeroSlots").transform;
			heroesPanelArrowUp = GameObject.Find ("HUDPanel/HeroSlots/HeroButtonPanel/Up").renderer;
			heroesPanelArrowDown = GameObject.Find ("HUDPanel/HeroSlots/HeroButtonPanel/Down").renderer;
			heroesPanelArrowUp.enabled = false;
			// Zero works as an "unknown" marker; ShowHeroesPanel records the panel's real position
			// the first time it runs.
			originalHeroesPanelPosition = Vector3.zero;
			

			feedbackDeath = GameObject.Find("FeedbackDeath_Player").renderer;
			feedbackDeath.enabled = false;
			feedbackNearDeathScreen= GameObject.Find ("FeedbackNearDeath_Player").renderer;
			feedbackNearDeathScreen.enabled = false;
			
			feedbackNearDeath[0] = GameObject.Find ("_PlayerSlot1/FeedbackNearDeath").renderer;
			feedbackNearDeath[0].enabled = false;
			
			feedbackNearDeath[1] = GameObject.Find ("_PlayerSlot2/FeedbackNearDeath").renderer;
			feedbackNearDeath[1].enabled = false;
			
			feedbackNearDeath[2] = GameObject.Find ("_PlayerSlot3/FeedbackNearDeath").renderer;
			feedbackNearDeath[2].enabled = false;
			
			obstacleLayer = LayerMask.NameToLayer("Obstaculo");
	}
	
	//testador de inputs
	public Vector2 TouchPosition()
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.BlackBerryPlayer)
		{
			if (Input.touchCount == 1)
				tapPos = Input.GetTouch(0).position;
			return tapPos;
		}		
		else
			return Input.mousePosition;
	}
	
	/// <summary>
	/// Counts only a single finger's Began phase, so putting two fingers down for a pinch never
	/// starts a tap.
	/// </summary>
	public bool TouchStart()
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.BlackBerryPlayer)
		{
			if (Input.touchCount == 1)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Began)
				{
					return true;
				}
				else
					return false;	
			}
			else
				return false;
		}
		else	
			return Input.GetMouseButtonDown(0);
	}
	
	/// <summary>
	/// With two fingers down touchCount is 2, so lifting one of them is not treated as a tap end.
	/// </summary>
	public bool TouchEnd()
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.BlackBerryPlayer)
		{
			if (Input.touchCount == 1)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Ended)
				{
					return true;
				}
				else
					return false;	
			}
			else
				return false;
		}
		else	
			return Input.GetMouseButtonUp(0);
	}
	
	/// <summary>
	/// Runs the deferred hero start, the pending swap, the 0.1 s tick flag and release handling, in
	/// that order.
	/// </summary>
	void Update () 
	{
		
		if (EnableInputs == false)
			return;
			
		if (heroStarted == true)
			StartHero();
		if(changingHero == true)
		{
			// The swap is tried only when the selected hero differs from the current one and is
			// not in the Dead state; otherwise the request is dropped.
			if (heroIndex != curIndexHero && myHeroes[heroIndex].behavior.ActiveStateName != "Dead")
				ChangeHero(heroIndex);
			else	
				changingHero = false;
		}
		
		//controlar o tempo para o FixedUpdate
		timer += Time.deltaTime;
		// Example: frame deltas of 0.033 s reach 0.1 s on the fourth frame, which raises
		// doFixedUpdate for that frame only.
		if (timer >= timeToFixedUpdate)
		{
			doFixedUpdate = true;
			timer = 0;
		}
		else
		{
			doFixedUpdate = false;
		}
		
		//verifica os toques
		if (TouchStart() == true && didTaped == false)
		{
					
			didTaped = true;
		}
		// A release ends the press: it clears both tap flags and then may turn a pending selection
		// into a swap.
		if (TouchEnd() == true)
		{
			
			didTaped = false;
			didFirstTap = false;
		
			// A quick release after Switch becomes a swap; a longer hold has already made
			// FixedUpdate clear selectedHero and call ReturnToAltar.
			if (selectedHero == true && selectedHeroTimer < selectedHeroTimeToFlee)
			{
				selectedHero = false;
				changingHero = true;
			}
			
			//evitar movimentacoes ao clicar no botao do mapa
			if (cameraGUI != null)
			{
				// If the GUI camera ray hits a GUI-layer collider, the release belongs to the HUD
				// and gives no move or target order.
				rayHUD = cameraGUI.ScreenPointToRay(TouchPosition());
				if (Physics.Raycast(rayHUD, out hit, 1000f, movementMask))
				{
					if (hit.transform.gameObject.layer == guiLayer)
						return;
				}
			}
				
			//pega o opponent mais proximo no native update para conseguir mostrar uma feedback imediatamente, se eh que tem algum perto
			CheckOpponentTap();
		}

	}
	
	/// <summary>
	/// Called every FixedUpdate. Touch platforms zoom by pinching; every other platform uses the
	/// Minus and Equals keys plus the scroll wheel.
	/// </summary>
	void ZoomController()
	{
		if (cam != null)
		{
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.BlackBerryPlayer)
			{
				if (Input.touchCount == 2)
				{
					touch1 = Input.GetTouch(0).position;
					touch2 = Input.GetTouch(1).position;
					
					currentDistance = Vector2.Distance(touch1, touch2); 
					if (!bStartedZoom)
					{
						bStartedZoom = true;
						fTouchDistance = currentDistance;
					}						
					// The ratio is previous / current pinch distance, so spreading the fingers
					// gives a value below 1 and lowers currentZoom. Raised to the fourth power,
					// 200 px to 220 px gives about 0.909, and 0.909^4 is about 0.683, so
					// currentZoom 0.5 becomes about 0.34.
					dist = fTouchDistance / currentDistance;
					
					currentZoom *= dist * dist * dist * dist;																				
					currentZoom = Mathf.Clamp(currentZoom, 0.01f, 1f);
					
					
					height = (maxHeight - minHeight) * currentZoom;
					distance = (maxDistance - minDistance) * currentZoom;			
					
					if (Camera.main.enabled == false)
						Camera.main.enabled = true;
					
					// The NaN checks skip the camera update when a 0/0 pinch ratio has made the
					// zoom NaN.
					if (!float.IsNaN(height) && !float.IsNaN(distance))
					{
						float tHeight = minHeight + height;
						float tDis = minDistance + distance;
						// Writes height and distance only if they stay inside the configured
						// ranges; with currentZoom clamped to 0.01..1 this holds whenever each max
						// is at least its min.
						if (tHeight >= minHeight && tHeight <= maxHeight && tDis >= minDistance && tDis <= maxDistance)
						{
							cam.height = minHeight + height;
							cam.distance = minDistance + distance;
						}
					}
					
					// Storing this frame's distance makes each frame's change relative to the last
					// frame, not to the start of the pinch.
					fTouchDistance = currentDistance;
				}
				else if (bStartedZoom)
				{
					bStartedZoom = false;
					// Ending the pinch resets the baseline, and the next two-finger frame captures
					// a new one.
					fTouchDistance = 1.0f;
				}
			}
			else
			{
				// Minus raises currentZoom (farther camera) and Equals lowers it. This first apply
				// uses the value before clamping, so a result outside the ranges is simply not
				// written.
				if (Input.GetKey(KeyCode.Minus))
				{
					currentZoom += ZoomSpeed;
				}
					
				if (Input.GetKey(KeyCode.Equals)) 
				{
					currentZoom -= ZoomSpeed;
				}
				
				height = (maxHeight - minHeight) * currentZoom;
				distance = (maxDistance - minDistance) * currentZoom;
				
				if (Camera.main.enabled == false)
					Camera.main.enabled = true;
				if (!float.IsNaN(height) && !float.IsNaN(distance))
				{
					float tHeight = minHeight + height;
					float tDis = minDistance + distance;
					if (tHeight >= minHeight && tHeight <= maxHeight && tDis >= minDistance && tDis <= maxDistance)
					{
						cam.height = minHeight + height;
						cam.distance = minDistance + distance;						
					}
				}		

				// The scroll wheel then moves the value (a wheel delta of 0.1 lowers it by 0.025)
				// and clamps it to 0.01..1; this clamped result is applied without the range
				// check.
				currentZoom -= Input.GetAxis("Mouse ScrollWheel") * 0.25f;
				currentZoom = Mathf.Clamp(currentZoom, 0.01f, 1f);
				
				scrollheight = (maxHeight - minHeight) * currentZoom;
				scrolldistance = (maxDistance - minDistance) * currentZoom;
				
				if (!float.IsNaN(scrollheight) && !float.IsNaN(scrolldistance))
				{
					cam.height = minHeight + scrollheight;
					cam.distance = minDistance + scrolldistance;
				}
			}
		}
		
	}
	
	/// <summary>
	/// Gives player control of myHeroes[curIndexHero]. It copies state from the hero's current
	/// behaviour FSM into its player FSM, points behavior at the player FSM, turns off the AI
	/// components and attaches the camera, audio listener and marker to the hero.
	/// </summary>
	void StartHero()
	{
		hero  = myHeroes[curIndexHero].gameObject;
		heroInfo = myHeroes[curIndexHero];
		playMakerFSM = myHeroes[curIndexHero].behavior;
		interaction_Chase = hero.GetComponent<Interaction_Chase>();
		if (cam != null)
			cam.target = myHeroes[curIndexHero].cameraTarget;
		
			
		myHeroes[curIndexHero].behaviorPlayer.enabled = true;
		
		// These copies must run before behavior is reassigned below, because until then behavior
		// still refers to the FSM that holds the hero's live state.
		myHeroes[curIndexHero].behaviorPlayer.Fsm.GetFsmGameObject(TARGET).Value = myHeroes[curIndexHero].behavior.Fsm.GetFsmGameObject(TARGET).Value;			
		myHeroes[curIndexHero].behaviorPlayer.Fsm.GetFsmGameObject("characterModel").Value = myHeroes[curIndexHero].characterModel;
		myHeroes[curIndexHero].behaviorPlayer.Fsm.GetFsmGameObject("statistics").Value = GameObject.Find("AIStats");
		
		myHeroes[curIndexHero].behaviorPlayer.Fsm.GetFsmInt("myLayer").Value = myHeroes[curIndexHero].myLayer;
		myHeroes[curIndexHero].behaviorPlayer.Fsm.GetFsmFloat("timeToRespawn").Value = myHeroes[curIndexHero].behavior.Fsm.GetFsmFloat("timeToRespawn").Value ;					
		myHeroes[curIndexHero].behaviorPlayer.Fsm.GetFsmGameObject("SpawnPoint").Value = myHeroes[curIndexHero].behavior.Fsm.GetFsmGameObject("SpawnPoint").Value;	
		
		myHeroes[curIndexHero].behaviorPlayer.Fsm.GetFsmBool("started").Value = myHeroes[curIndexHero].behavior.Fsm.GetFsmBool("started").Value;	
		myHeroes[curIndexHero].behaviorPlayer.Fsm.GetFsmBool("isDead").Value = myHeroes[curIndexHero].behavior.Fsm.GetFsmBool("isDead").Value;	
		
		myHeroes[curIndexHero].behavior = myHeroes[curIndexHero].behaviorPlayer;
		myHeroes[curIndexHero].behaviorAI.enabled = false;			
		
		
		// The AI-side parts (Brain, TriggerControllers, AISensor) are switched off and the
		// player-side TriggerPlayer is switched on, so only one side drives the hero.
		myHeroes[curIndexHero].GetComponent<Brain>().isStarted = false;
		myHeroes[curIndexHero].GetComponent<Brain>().enabled = false;
		myHeroes[curIndexHero].transform.Find("AttackRange").GetComponent<TriggerPlayer>().enabled = true;
		myHeroes[curIndexHero].transform.Find("AttackRange").GetComponent<TriggerControllers>().enabled = false;
		myHeroes[curIndexHero].transform.Find("ViewRange").GetComponent<TriggerControllers>().enabled = false;
		myHeroes[curIndexHero].transform.Find("AISensor").GetComponent<AISensor>().enabled = false;				
		myHeroes[curIndexHero].isPlayer = true;
		// The audio listener is parented 1 unit above the hero's camera target, so sound is heard
		// from the controlled hero.
		audioListener.parent = myHeroes[curIndexHero].cameraTarget;
		audioListener.transform.localPosition = new Vector3(0.0f, 1.0f, 0.0f);
		audioListener.transform.localEulerAngles = Vector3.zero;
		
		// The marker is parented to the hero's target object at 0.1 scale and stays hidden until a
		// ground tap shows it.
		setas.transform.parent = myHeroes[curIndexHero].target.transform;
		setas.transform.localPosition = Vector3.zero;
		setas.transform.localEulerAngles = Vector3.zero;
		setas.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		
		ItemManager.instance.playerHero = myHeroes[curIndexHero];
		
		foreach(Renderer r in setas.GetComponentsInChildren<Renderer>())
		{
			r.enabled = false;
		}
		myHeroes[curIndexHero].GetComponent<SkillController>().UpdateSkillController();
		// Minimap marker scale: 15 here, 20 for a hero that ChangeHero hands to the player, and 10
		// for one it returns to AI.
		myHeroes[curIndexHero].GetComponent<AttributesController>().healthManager.mapX.localScale = new Vector3(15.0f, 15.0f, 15.0f);
			
		myHeroes[curIndexHero].BroadcastMessage("StartMe", SendMessageOptions.DontRequireReceiver);	
		
		foreach(AttributesController aC in myHeroes)
		{
			aC.ChangeUI();
		}
		
		// Cleared at the end, so Update runs this only once per startHero call.
		heroStarted = false;
	}
	
	/// <summary>
	/// Hands player control from curIndexHero to newIndex and gives the old hero to its AI FSM. If
	/// either hero is stunned or in the Skill state it returns without clearing changingHero, so
	/// Update retries on following frames.
	/// </summary>
	void ChangeHero(int newIndex)
	{
		
		if (EnableInputs == false)
			return;
		
		if (myHeroes[newIndex].behavior.ActiveStateName == "Stun" || 
		     myHeroes[curIndexHero].behavior.ActiveStateName == "Stun"|| 
		     myHeroes[newIndex].behavior.ActiveStateName == SKILL || 
		     myHeroes[curIndexHero].behavior.ActiveStateName == SKILL)
			return;
		
		// Both states are captured before any FSM is touched, so the action each hero was doing
		// can be resumed at the end.
		string oldState = myHeroes[curIndexHero].behavior.Fsm.ActiveState.Name;
		string newState = myHeroes[newIndex].behavior.Fsm.ActiveState.Name;
		bool hasOpponent = false;
		
		//trocando para o personagem selecionado
		myHeroes[newIndex].behaviorPlayer.enabled = true;		
		
		// A new hero whose player FSM sits in Dead gets EndDead on all three FSM references before
		// its variables are copied.
		if (myHeroes[newIndex].behaviorPlayer.ActiveStateName == "Dead")
		{
			myHeroes[newIndex].behavior.Fsm.Event("EndDead");
			myHeroes[newIndex].behaviorAI.Fsm.Event("EndDead");
			myHeroes[newIndex].behaviorPlayer.Fsm.Event("EndDead");
		}
		
		//pegar as variaveis da FSM do player		
		myHeroes[newIndex].behaviorPlayer.Fsm.GetFsmGameObject("characterModel").Value = myHeroes[newIndex].characterModel;
		myHeroes[newIndex].behaviorPlayer.Fsm.GetFsmInt("damage").Value = myHeroes[newIndex].behavior.Fsm.GetFsmInt("damage").Value;
		myHeroes[newIndex].behaviorPlayer.Fsm.GetFsmBool("isDead").Value = myHeroes[newIndex].behavior.Fsm.GetFsmBool("isDead").Value;
		
		myHeroes[newIndex].behaviorPlayer.Fsm.GetFsmBool(IS_VALID).Value = myHeroes[newIndex].behavior.Fsm.GetFsmBool(IS_VALID).Value;
		myHeroes[newIndex].behaviorPlayer.Fsm.GetFsmGameObject("myGameObject").Value = myHeroes[newIndex].behavior.Fsm.GetFsmGameObject("myGameObject").Value;			
		myHeroes[newIndex].behaviorPlayer.Fsm.GetFsmInt("myLayer").Value = myHeroes[newIndex].myLayer;			
		myHeroes[newIndex].behaviorPlayer.Fsm.GetFsmGameObject(OPPONENT).Value = myHeroes[newIndex].behavior.Fsm.GetFsmGameObject(OPPONENT).Value;
		
		// A live opponent is kept, with mantainOpponent set, so the new player hero does not drop
		// its fight.
		if (myHeroes[newIndex].behaviorPlayer.Fsm.GetFsmGameObject(OPPONENT).Value != null)
		{
			myHeroes[newIndex].mantainOpponent = true;
			myHeroes[newIndex].myLastOpponent = myHeroes[newIndex].behaviorPlayer.Fsm.GetFsmGameObject(OPPONENT).Value;
		}
		
		myHeroes[newIndex].behaviorPlayer.Fsm.GetFsmGameObject("SpawnPoint").Value = myHeroes[newIndex].behavior.Fsm.GetFsmGameObject("SpawnPoint").Value;	
		myHeroes[newIndex].behaviorPlayer.Fsm.GetFsmBool("started").Value = myHeroes[newIndex].behavior.Fsm.GetFsmBool("started").Value;
		myHeroes[newIndex].behaviorPlayer.Fsm.GetFsmGameObject("statistics").Value = GameObject.Find("AIStats");
		
		myHeroes[newIndex].behaviorPlayer.Fsm.GetFsmGameObject(TARGET).Value = myHeroes[newIndex].target;						
		
		myHeroes[newIndex].behaviorPlayer.Fsm.GetFsmFloat("timeToRespawn").Value = myHeroes[newIndex].behavior.Fsm.GetFsmFloat("timeToRespawn").Value;
		myHeroes[newIndex].behaviorPlayer.Fsm.GetFsmBool("isPlayer").Value = true;
		
		// Every skill in Anticipation on any of the three heroes (four skills each) receives
		// ResetScript, so no half-started skill crosses the swap.
		for (int i=0; i < 4; ++i) 
		{
			for (int j=0; j < 3; ++j) 
			{
				if (myHeroes[j].GetComponent<SkillController>().skillState[i] == SkillController.state.Anticipation)
				{
					myHeroes[j].GetComponent<SkillController>().skill[i].SendMessage("ResetScript");
				}
			}
		}
		//porque eu estou eh um player normal
		
		
		myHeroes[newIndex].behavior = myHeroes[newIndex].behaviorPlayer;
		myHeroes[newIndex].behaviorAI.Fsm.Event("AIIdle");
		myHeroes[newIndex].behaviorAI.enabled = false;			
		
		
		
		//ativando os scriptinhos
		myHeroes[newIndex].GetComponent<Brain>().isStarted = false;
		// Brain's returningToAltar is read before Brain is disabled, so UpdateReturningToAltar can
		// restart the return later.
		selectedIsReturningToAltar = myHeroes[newIndex].GetComponent<Brain>().returningToAltar;
		myHeroes[newIndex].GetComponent<Brain>().enabled = false;
		myHeroes[newIndex].transform.Find("AttackRange").GetComponent<TriggerPlayer>().enabled = true;
		myHeroes[newIndex].transform.Find("AttackRange").GetComponent<TriggerControllers>().enabled = false;
		myHeroes[newIndex].transform.Find("ViewRange").GetComponent<TriggerControllers>().enabled = false;
		myHeroes[newIndex].transform.Find("AISensor").GetComponent<AISensor>().enabled = false;	
		myHeroes[newIndex].isPlayer = true;
		audioListener.parent = myHeroes[newIndex].cameraTarget;
		audioListener.transform.localPosition = new Vector3(0.0f, 1.0f, 0.0f);
		audioListener.transform.localEulerAngles = Vector3.zero;
		
		myHeroes[newIndex].cameraTarget.transform.position = myHeroes[newIndex].transform.position;
		setas.transform.parent = myHeroes[newIndex].target.transform;
		setas.transform.localPosition = Vector3.zero;
		setas.transform.localEulerAngles = Vector3.zero;
		setas.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		
		foreach(Renderer r in setas.GetComponentsInChildren<Renderer>())
		{
			r.enabled = false;
		}	
		


		// For the outgoing hero the flag comes from the AttributesController field, not from
		// Brain.
		currentIsReturningToAltar = myHeroes[curIndexHero].returningToAltar;
		//desligar os boleanos
		myHeroes[curIndexHero].isPlayer = false;
		

		myHeroes[newIndex].GetComponent<SkillController>().UpdateSkillController();
		myHeroes[newIndex].GetComponent<AttributesController>().healthManager.mapX.localScale = new Vector3(20.0f, 20.0f, 20.0f);
		
		myHeroes[newIndex].BroadcastMessage("StartMe", SendMessageOptions.DontRequireReceiver);
		//desativando o player antigo e ativando o AI
		myHeroes[curIndexHero].behaviorAI.enabled = true;	
		myHeroes[curIndexHero].behaviorAI.Fsm.GetFsmGameObject("characterModel").Value = myHeroes[curIndexHero].characterModel;
		myHeroes[curIndexHero].behaviorAI.Fsm.GetFsmInt("damage").Value = myHeroes[curIndexHero].behavior.Fsm.GetFsmInt("damage").Value;
		myHeroes[curIndexHero].behaviorAI.Fsm.GetFsmBool("isDead").Value = myHeroes[curIndexHero].behavior.Fsm.GetFsmBool("isDead").Value;
		
		myHeroes[curIndexHero].behaviorAI.Fsm.GetFsmBool(IS_VALID).Value = myHeroes[curIndexHero].behavior.Fsm.GetFsmBool(IS_VALID).Value;
		myHeroes[curIndexHero].behaviorAI.Fsm.GetFsmGameObject("myGameObject").Value = myHeroes[curIndexHero].behavior.Fsm.GetFsmGameObject("myGameObject").Value;			
		myHeroes[curIndexHero].behaviorAI.Fsm.GetFsmInt("myLayer").Value = myHeroes[curIndexHero].myLayer;			
		myHeroes[curIndexHero].behaviorAI.Fsm.GetFsmGameObject(OPPONENT).Value = myHeroes[curIndexHero].behavior.Fsm.GetFsmGameObject(OPPONENT).Value;
		
		
		if (myHeroes[curIndexHero].behaviorAI.Fsm.GetFsmGameObject(OPPONENT).Value != null)
		{
			hasOpponent = true;
			myHeroes[curIndexHero].GetComponent<Brain>().myLastOpponent = myHeroes[curIndexHero].behaviorAI.Fsm.GetFsmGameObject(OPPONENT).Value;
		}
		
		myHeroes[curIndexHero].behaviorAI.Fsm.GetFsmGameObject("SpawnPoint").Value = myHeroes[curIndexHero].behavior.Fsm.GetFsmGameObject("SpawnPoint").Value;	
		myHeroes[curIndexHero].behaviorAI.Fsm.GetFsmBool("started").Value = myHeroes[curIndexHero].behavior.Fsm.GetFsmBool("started").Value;
		
		myHeroes[curIndexHero].behaviorAI.Fsm.GetFsmGameObject("statistics").Value = GameObject.Find("AIStats");
		
		myHeroes[curIndexHero].behaviorAI.Fsm.GetFsmGameObject(TARGET).Value = myHeroes[curIndexHero].target ;
		
		myHeroes[curIndexHero].behaviorAI.Fsm.GetFsmFloat("timeToRespawn").Value = myHeroes[curIndexHero].behavior.Fsm.GetFsmFloat("timeToRespawn").Value;
		myHeroes[curIndexHero].behaviorAI.Fsm.GetFsmBool("isPlayer").Value = false;
		
		myHeroes[curIndexHero].behavior = myHeroes[curIndexHero].behaviorAI;
		myHeroes[curIndexHero].behaviorPlayer.enabled = false;
		
		
		//ativando os scriptinhos
		
		myHeroes[curIndexHero].transform.Find("AttackRange").GetComponent<TriggerPlayer>().enabled = false;
		myHeroes[curIndexHero].transform.Find("AttackRange").GetComponent<TriggerControllers>().enabled = true;
		myHeroes[curIndexHero].transform.Find("ViewRange").GetComponent<TriggerControllers>().enabled = true;	
		myHeroes[curIndexHero].transform.Find("AISensor").GetComponent<AISensor>().enabled = true;
		myHeroes[curIndexHero].isPlayer = false;
		myHeroes[curIndexHero].GetComponent<Brain>().enabled = true;
		
		myHeroes[curIndexHero].GetComponent<AttributesController>().healthManager.mapX.localScale = new Vector3(10.0f, 10.0f, 10.0f);
		myHeroes[curIndexHero].BroadcastMessage("StartMe", SendMessageOptions.DontRequireReceiver);	
		

		// All controller-side references now point at the new hero; FixedUpdate and
		// CheckOpponentTap act through them.
		hero = myHeroes[newIndex].gameObject;		
		heroInfo = myHeroes[newIndex];
		playMakerFSM = myHeroes[newIndex].behavior;
		interaction_Chase = hero.GetComponent<Interaction_Chase>();
		if (cam != null)
			cam.target = myHeroes[newIndex].cameraTarget;
		
		foreach(AttributesController aC in myHeroes)
		{
			aC.ChangeUI();
		}
		
		//verifica se o novo heroi tem que atacar alguem ao ser selecionado
		if (newState == "Attack")
		{
			myHeroes[newIndex].behavior.Fsm.Event("OnPlayerAttackRange");
		}
		else if (newState == "Chase")
		{
			myHeroes[newIndex].behavior.Fsm.Event(SET_CHASE);
		}
		else
		{
			myHeroes[newIndex].target.transform.position = myHeroes[newIndex].transform.position;
			myHeroes[newIndex].GetComponent<Interaction_Chase>().SetChaseTarget(myHeroes[newIndex].target);
			heroInfo.DisableOpponentFeedback();
		}
		
		//verifica o eh necessario mudar o comportamento do personagem antigo
		if (oldState == "Attack")
		{
			myHeroes[curIndexHero].behavior.Fsm.Event("AIAttack");
			if (hasOpponent == true)
				myHeroes[curIndexHero].GetComponent<Brain>().mantainOpponent = true;
		}
		else if (oldState == "Chase")
		{
			myHeroes[curIndexHero].behavior.Fsm.Event("AIChase");
			if (hasOpponent == true)
				myHeroes[curIndexHero].GetComponent<Brain>().mantainOpponent = true;
		}
		else
		{
			myHeroes[curIndexHero].target.transform.position = myHeroes[curIndexHero].transform.position;
			myHeroes[curIndexHero].GetComponent<Interaction_Chase>().SetChaseTarget(myHeroes[curIndexHero].target);
		}
		
		//mostrando a mensagem de level up
		if (myHeroes[newIndex].skillPoints > 0)
			SceneInitializer.instance.ShowMessage(myHeroes[newIndex].skillPoints.ToString() + Strings.EVENT_FEEDBACK_INCREASE_SKILL_LEVEL);
		
		//verificar se tem que ativar as particulas de retorno ao altar, depois que personagens ja foram trocados
		Invoke ("UpdateReturningToAltar", 0.15f);
		
		//desativanco a marquinha do eh meu opponent e eh opponent meu na troca de personagem
		myHeroes[curIndexHero].DisableOpponentFeedback();
		
		// curIndexHero changes only here, so every earlier use of it in this method refers to the
		// outgoing hero.
		lastSelected = curIndexHero;
		curIndexHero = newIndex;
		changingHero = false;
		ItemManager.instance.playerHero = myHeroes[curIndexHero];
		// Re-evaluated because the screen overlay and the slot indicators depend on which hero is
		// controlled.
		NearDeath();
		
	}
	
	/// <summary>
	/// heroIndex is the hero just selected (now current) and lastSelected the one it replaced; each
	/// gets ReturnToAltar(false) if it was returning before the swap.
	/// </summary>
	void UpdateReturningToAltar()
	{
		if (selectedIsReturningToAltar == true)
		{
			myHeroes[heroIndex].SendMessage("ReturnToAltar", false);
		}
			
		if (currentIsReturningToAltar == true)
		{
			myHeroes[lastSelected].SendMessage("ReturnToAltar", false);
		}
	}

	/// <summary>
	/// Feedback animation and zoom run before any guard, so they keep working even when input is
	/// disabled or no hero is valid.
	/// </summary>
	void FixedUpdate () 
	{
		AnimateFeedbacks();
		
		ZoomController();
		
		// No tap handling happens until a hero FSM is assigned and its isValid flag is true.
		if (playMakerFSM == null || playMakerFSM.Fsm.GetFsmBool(IS_VALID).Value == false)
			return;
		
		if (EnableInputs == false)
			return;
		
		// While a Switch selection is held past 1.1 s, the selection is cancelled and the selected
		// hero goes back to the altar.
		if (selectedHero == true)
		{
			if (selectedHeroTimer < selectedHeroTimeToFlee)
			{
				selectedHeroTimer += Time.deltaTime;
			}
			else
			{
				selectedHero = false;
				selectedHeroTimer = 0f;
				ReturnToAltar();
			}
		}
		
		//lodo depois do primeiro tap verifica se ocorreu um tap em um personagem ou a position do mapa
		if (didTaped == true)
		{
			if (didFirstTap == false)
			{
				if (cameraGUI != null)
				{
					distance = 100000;
					nextTarget = null;
					myOpponent = null;
					//verifica se eu cliquei em um oponente
					ray = Camera.main.ScreenPointToRay(TouchPosition());
					rayHUD = cameraGUI.ScreenPointToRay(TouchPosition());
					// Returning on a GUI hit leaves didFirstTap false, so the same check repeats
					// on each tick while the press lasts.
					if (Physics.Raycast(rayHUD, out hit, 1000f, all))
					{
						if (hit.transform.gameObject.layer == guiLayer)
							return;
					}
					
					if (Physics.Raycast(ray, out hit, 1000f, all))
					{
						// Picks the enemy-side collider with a valid FSM that is closest to the
						// hit point within 0.25 units; with enemies 0.1 and 0.2 away, the first
						// one wins.
						objectsAroundMe = Physics.OverlapSphere(hit.point, 0.25f);
						
						
						foreach (Collider c in objectsAroundMe)
						{
							unitLayer = 0;
							structureLayer = 0;
							// The enemy layers are the opposite side of the controlled hero's own
							// layer.
							if (hero.layer == blueSideLayer)
						    {
						        unitLayer = redSideLayer;
						        structureLayer = redStructuresLayer;
						    }
						    else if(hero.layer == redSideLayer)
						    {
						        unitLayer = blueSideLayer;
						        structureLayer = blueStructuresLayer;
						    }
						    if (c.gameObject != null)
						    {
	                            colLayer = c.gameObject.layer;
	                            PlayMakerFSM fsm = c.GetComponent<PlayMakerFSM>();
						        // A new FsmBool defaults to false, so colliders without a
						        // PlayMakerFSM never qualify.
						        HutongGames.PlayMaker.FsmBool isValidFSM = new HutongGames.PlayMaker.FsmBool();
						        if (fsm != null)
						            isValidFSM = fsm.Fsm.GetFsmBool(IS_VALID); 
	                            if (colLayer == unitLayer || colLayer == structureLayer)
	                            {
	                                if (isValidFSM.Value == true)
	                                {
	                                    tmpDist = Vector3.Distance(hit.point, c.transform.position);
	                                    if (tmpDist < distance)
	                                    {
	                                        distance = tmpDist;
	                                        nextTarget = c.gameObject;
	                                        myOpponent = nextTarget;
	                                    }
	                                }                          
	                            }
                            }
						}
						
						// Pressing the current opponent again changes nothing.
						if (myOpponent != null && playMakerFSM.Fsm.GetFsmGameObject(OPPONENT).Value == myOpponent)
							return;
						
						// A new opponent is stored in the FSM, marked in the HUD and chased.
						// Returning before didFirstTap is set means a press held on an enemy never
						// turns into a drag move.
						if (myOpponent != null)
						{
							playMakerFSM.Fsm.GetFsmGameObject(OPPONENT).Value = myOpponent;
							targetOpponent = myOpponent;
							heroInfo.SetOpponentFeedback(myOpponent.transform);
							
							playMakerFSM.Fsm.Event(SET_CHASE);
							return;
						}
						
						
					}
					// No enemy, or nothing hit: later ticks of this press now treat it as a drag
					// move.
					didFirstTap = true;
				}
			}
		}
		// Drag handling runs only on 0.1 s ticks.
		if (doFixedUpdate == true)
		{
			if (playMakerFSM.Fsm.ActiveState == null)
				return;
			
			doFixedUpdate = false;
			
			if (didTaped == true && didFirstTap == true)
			{
					if (cameraGUI != null)
					{
						
						//jogador cancelando skill de chase aqui
						if (heroInfo.behavior.ActiveStateName == "ChaseSkill")
						{
							heroInfo.behavior.Fsm.Event("OnSkillCancel");
						}
						
						//nao pode clicar enquanto usa uma skill ou morto ou stunado
								
						if (heroInfo.behavior.ActiveStateName == SKILL || 
						     heroInfo.behavior.ActiveStateName == "Stun" || 
						      heroInfo.behavior.ActiveStateName == "Dead" ||
						       heroInfo.behavior.ActiveStateName == "Zero HP")
						{
							return;
						}
						
						distance = 100000;
						nextTarget = null;
						myOpponent = null;
						//verifica se eu cliquei em um oponente
						ray = Camera.main.ScreenPointToRay(TouchPosition());
						if (Physics.Raycast(ray, out hit, 1000f, all))
						{
							// Uses a tighter 0.1 radius and the enemy layers left over from the
							// last first-tap or release check.
							objectsAroundMe = Physics.OverlapSphere(hit.point, 0.1f);
							
							
							foreach (Collider c in objectsAroundMe)
							{
								
								 if (c.gameObject.layer == unitLayer || c.gameObject.layer == structureLayer)
	                             {
	                                  if (c.GetComponent<PlayMakerFSM>() != null && c.GetComponent<PlayMakerFSM>().Fsm.GetFsmBool(IS_VALID).Value == true)
	                                  {
	                                      tmpDist = Vector3.Distance(hit.point, c.transform.position);
	                                      if (tmpDist < distance)
	                                      {
	                                          distance = tmpDist;
	                                          nextTarget = c.gameObject;
	                                          myOpponent = nextTarget;
	                                      }
	                                  }                          
	                              }
							}
							// Dragging over the current opponent does not turn into a move order.
							if (myOpponent != null && playMakerFSM.Fsm.GetFsmGameObject(OPPONENT).Value == myOpponent)
								return;
							
						}

						
						ray = Camera.main.ScreenPointToRay(TouchPosition());
						rayHUD = cameraGUI.ScreenPointToRay(TouchPosition());
						if (Physics.Raycast(rayHUD, out hit, 1000f, all))
						{
							if (hit.transform.gameObject.layer == guiLayer)
								return;
						}
						// Ground hit: move the hero's target object to the point and let the chase
						// interaction follow it.
						if (Physics.Raycast(ray, out hit, 1000f, movementMask))
						{
							playMakerFSM.Fsm.GetFsmGameObject(TARGET).Value = heroInfo.target;
							
							target = playMakerFSM.Fsm.GetFsmGameObject(TARGET).Value;
							// A manual move cancels any return to the altar and the kept opponent.
							heroInfo.returningToAltar = false;
							heroInfo.mantainOpponent = false;
							if (target != null)
							{
								target.transform.position = hit.point;
								interaction_Chase.SetChaseTarget(target);
								// TARGET_SET is sent only when the hero is not already moving or
								// in a skill; otherwise moving the target is enough.
								if ((playMakerFSM.ActiveStateName != MOVE_TO_TARGET) && (playMakerFSM.Fsm.ActiveState.Name != SKILL))
								{
									playMakerFSM.Fsm.Event(TARGET_SET);
									heroInfo.DisableOpponentFeedback();
								
									//verifica se ele esta em um marsh e pede para desabilitar o footprint
									objectsAroundMe = Physics.OverlapSphere(hero.transform.position, 0.3f);
									foreach (Collider c in objectsAroundMe)
									{										
										if (c.gameObject.layer == redSideLayer || c.gameObject.layer == blueSideLayer)
										{
											c.SendMessage("DisableFootprint", SendMessageOptions.DontRequireReceiver);
										}
									}
								}
								
							}
						}
					}
								
			}
		}

	}
	
	/// <summary>
	/// IndexSkill is 1-based (1..4) and becomes a 0-based slot; a value outside that range fails
	/// the array index.
	/// </summary>
	public void UseSkill(int IndexSkill)
	{
		bool anyAnticipation = false;
		
		if (EnableInputs == false)
			return;
			
		if (heroInfo.disableSkills == true)
			return;
		
		// Stunned heroes, or heroes already in the Skill state, ignore skill buttons.
		if (heroInfo.GetComponent<AttributesController>().behavior.ActiveStateName == "Stun" || heroInfo.GetComponent<AttributesController>().behavior.ActiveStateName == SKILL)
		{
			return;
		}
		
		//jogador cancelando skill de chase
		if (heroInfo.GetComponent<AttributesController>().behavior.ActiveStateName == "ChaseSkill")
		{
			heroInfo.behavior.Fsm.Event("OnSkillCancel");
			return;
		}
	
		//verifica apenas sua skill nao for em cooldown
		if (heroInfo.GetComponent<SkillController>().skillState[IndexSkill-1] != SkillController.state.Using && heroInfo.GetComponent<SkillController>().skillState[IndexSkill-1] != SkillController.state.InCooldown)
		{
			//desligar o returningToAltar
			if (heroInfo.returningToAltar == true)
			{
				heroInfo.returningToAltar = false;
			}
			
			//verificar se alguem possui uma skill ativa, se sim alguma fica com anticipation e ela tem que resetar
			//para liberacao de gestos, caso ela esteja com anticipation
			for (int i = 0; i < 4; i++)
			{
				if (heroInfo.GetComponent<SkillController>().skillState[i] == SkillController.state.Anticipation)
				{
					heroInfo.GetComponent<SkillController>().skill[i].GetComponent<Skill>().FailSKill();
					anyAnticipation = true;
				}
			}

			
			if (anyAnticipation == true)
			{
				//nao pode usar outra skill em anticipation
				return;
			}
			// Even after the checks above, only a Ready skill is triggered.
			if (heroInfo.GetComponent<SkillController>().skillState[IndexSkill-1] == SkillController.state.Ready)
			{
				heroInfo.GetComponent<SkillController>().UseSkill(IndexSkill - 1);
			}
		}
		
	}
	
	/// <summary>
	/// IndexSkill is 1-based; the 0-based index is sent as an IncreaseSkillLevel message to the
	/// hero. Ignored unless the hero in heroInfo is player-controlled.
	/// </summary>
	public void IncreaseSkillLevel(int IndexSkill)
	{
		if (EnableInputs == false)
			return;
		if (!heroInfo.isPlayer)
			return;
			hero.SendMessage(LEVELUP_SKILL, IndexSkill-1, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// itemIndex is 1-based. returningToAltar is cleared before the Stun or Skill check, so even a
	/// blocked item press cancels a return to the altar.
	/// </summary>
	public void UseItem (int itemIndex)
	{
		if (EnableInputs == false)
			return;

		//desligar o returningToAltar
		if (heroInfo.returningToAltar == true)
		{
			heroInfo.returningToAltar = false;
		}		
		
		if (heroInfo.behavior.ActiveStateName == "Stun" ||
		     heroInfo.behavior.ActiveStateName == SKILL)
		{
			return;
		}
		
		ItemManager.instance.UseItem(itemIndex-1, heroInfo.gameObject);
	}
	
	//funcao que possibilita o comeco do heroi, caso contrario o start automaticamente iria
	//acessar os scripts dos map object ainda nao avaliados, caso tudo esteja ok, da para tirar isso
	public void startHero()
	{
		heroStarted = true;
	}
	
	//inicializa os herois referentes aos botoes
	public void AwakeButtons()
	{
		myHeroes[curIndexHero] = SceneInitializer.instance.Heroes01[0].GetComponent<AttributesController>();
		myHeroes[1] = SceneInitializer.instance.Heroes01[1].GetComponent<AttributesController>();
		myHeroes[2]	= SceneInitializer.instance.Heroes01[2].GetComponent<AttributesController>();
	}

	//mudo o personagem que o player controla
	public void Switch(int newIndex)
	{
		
		if (EnableInputs == false)
			return;
			
		if (myHeroes[newIndex].behavior.FsmVariables.GetFsmBool("isDead").Value == false)
		{
			heroIndex = newIndex;
			selectedHero = true;
			selectedHeroTimer = 0f;
		}
	}
	
	/// <summary>
	/// Player-controlled heroes return through AttributesController, and AI-controlled ones through
	/// their Brain after an AIIdle event.
	/// </summary>
	void ReturnToAltar()
	{
		if (myHeroes[heroIndex].isPlayer)
		{
			myHeroes[heroIndex].behavior.Fsm.Event("InvalidOpponent");
			myHeroes[heroIndex].ReturnToAltar(true);
			
		}
		else
		{
			myHeroes[heroIndex].behavior.Fsm.Event("AIIdle");
			myHeroes[heroIndex].GetComponent<Brain>().ReturnToAltar(true);
		}
	}
	
	/// <summary>
	/// A hero is near death at 30% health or less while still above 0; with hpMax 200, hpCurrent
	/// from 1 to 60 counts. The controlled hero uses the full-screen overlays and the other heroes
	/// use their slot indicators.
	/// </summary>
	public void NearDeath()
	{
		isFeedbackActive = false;
		
		if (myHeroes[curIndexHero].hpCurrent <= myHeroes[curIndexHero].hpMax * 0.3f && myHeroes[curIndexHero].hpCurrent > 0)
		{
			feedbackDeath.enabled = false;
			
			//mostrar o feedback de near death na tela
			if (feedbackNearDeathScreen.enabled == false)
			{
				feedbackNearDeathScreen.enabled = true;
				feedbackNearDeathScreen.material.color = feedbackNearDeathColor;
				feedBackNearDeathScreenColor = feedbackNearDeathColor;
			}
			isFeedbackActive = true;
		}
		else
		{
			feedbackNearDeathScreen.enabled = false;
			
			// At 0 health or less the death overlay is shown with alpha 0; AnimateFeedbacks then
			// eases it toward 0.5.
			if (myHeroes[curIndexHero].hpCurrent <= 0)
			{
				if (feedbackDeath.enabled == false)
				{
					//jogador morto
					feedbackDeath.enabled = true;
					feedbackDeathColor.a = 0;
				}
			}
			else
			{
				feedbackDeath.enabled = false;
			}
		}
		
		for (int i=0; i<myHeroes.Length; ++i)
		{
			if (myHeroes[i].isPlayer == false)
			{
				if (myHeroes[i].hpCurrent <= myHeroes[i].hpMax * 0.3f && myHeroes[i].hpCurrent > 0)
				{
					if (feedbackNearDeath[i].enabled == false)
					{
						feedbackNearDeath[i].enabled = true;
						feedbackNearDeath[i].material.color = feedbackNearDeathColor;
						currentFeedbackColor[i] = feedbackNearDeathColor;
					}
					isFeedbackActive = true;
				}
				else if (myHeroes[i].skillPoints <= 0)
				{
					feedbackNearDeath[i].enabled = false;
				}
			}
		}
		
		//o Invoke chama as funcoes que ficam pingando em intervalo de 1s
		if (isFeedbackActive == false)
		{
			CancelInvoke("NearDeath");
			FeedbackLevelUp();
		}
	}
	
	/// <summary>
	/// Every slot with skill points shows the level-up colour, the controlled hero's slot included,
	/// and every other slot is hidden; NearDeath runs again 1 s later, which keeps the loop going.
	/// </summary>
	public void FeedbackLevelUp()
	{
		
		for (int i=0; i<myHeroes.Length; ++i)
		{
			if (myHeroes[i].skillPoints > 0)
			{
				if (feedbackNearDeath[i].enabled == false)
				{
					feedbackNearDeath[i].enabled = true;
					feedbackNearDeath[i].material.color = feedbackLevelUpColor;
					currentFeedbackColor[i] = feedbackLevelUpColor;
				}
				isFeedbackActive = true;
			}
			else
			{
				feedbackNearDeath[i].enabled = false;
			}
		}
		
		Invoke("NearDeath",1.0f);
	}
	
	//animacao dos feedbacks de morte e prestes a morrer
	void AnimateFeedbacks()
	{
		if (isFeedbackActive)
		{
			for (int i=0; i<feedbackNearDeath.Length; ++i)
			{
				if (feedbackNearDeath[i] != null && feedbackNearDeath[i].enabled == true)
				{
					currentFeedbackColor[i].a = (0.3f + Mathf.PingPong(Time.time, 0.7f));
					feedbackNearDeath[i].material.color = currentFeedbackColor[i];
				}
			}
			
			if (feedbackNearDeathScreen != null && feedbackNearDeathScreen.enabled == true)
			{
				feedBackNearDeathScreenColor.a = (0.3f + Mathf.PingPong(Time.time, 0.7f));
				feedbackNearDeathScreen.material.color = feedBackNearDeathScreenColor;
			}
		}
		
		if (feedbackDeath.enabled == true)
		{
			// Each call moves the death overlay's alpha part of the way toward 0.5, so it fades in
			// smoothly and settles at half opacity.
			feedbackDeathColor.a = Mathf.Lerp(feedbackDeathColor.a, 0.5f, Time.smoothDeltaTime);
			feedbackDeath.material.color = feedbackDeathColor;
		}
		
	}
		
	//mostra ou esconde a lista de herois
	void ShowHeroesPanel()
	{		
		if (originalHeroesPanelPosition == Vector3.zero)
		{
			originalHeroesPanelPosition = heroesPanel.position;
		}
			
		if (heroesPanelShowing == true)
		{
			heroesPanelArrowUp.enabled = true;
			heroesPanelArrowDown.enabled = false;
			iTween.MoveTo(heroesPanel.gameObject, new Vector3(originalHeroesPanelPosition.x,originalHeroesPanelPosition.y-17, originalHeroesPanelPosition.z), 1.0f);
			heroesPanelShowing = false;
		}
		else
		{
			heroesPanelArrowUp.enabled = false;
			heroesPanelArrowDown.enabled = true;
			iTween.MoveTo(heroesPanel.gameObject, new Vector3(originalHeroesPanelPosition.x, originalHeroesPanelPosition.y, originalHeroesPanelPosition.z), 1.0f);
			heroesPanelShowing = true;
		}
	}

	/// <summary>
	/// Handles a tap release: chase the nearest valid enemy near the tapped point, or walk to that
	/// point and show the marker.
	/// </summary>
	void CheckOpponentTap()
	{
		//evitar clique sobre a minha fase de morto
		if (EnableInputs == false)
			return;
		
		// No orders are given while the controlled hero is on the Morto layer.
		if (myHeroes[curIndexHero].gameObject.layer == LayerMask.NameToLayer ("Morto"))
			return;
			
		distance = 100000;
		nextTarget = null;
		myOpponent = null;
		//verifica se eu cliquei em um oponente
		ray = Camera.main.ScreenPointToRay(TouchPosition());
		if (Physics.Raycast(ray, out hit, 1000f, movementMask))
		{
			objectsAroundMe = Physics.OverlapSphere(hit.point, 0.25f);							
			
			foreach (Collider c in objectsAroundMe)
			{
				unitLayer = 0;
				structureLayer = 0;
				if (hero.layer == blueSideLayer)
			    {
			        unitLayer = redSideLayer;
			        structureLayer = redStructuresLayer;
			    }
			    else if(hero.layer == redSideLayer)
			    {
			        unitLayer = blueSideLayer;
			        structureLayer = blueStructuresLayer;
			    }
			    if (c.gameObject != null)
			    {
                    colLayer = c.gameObject.layer;
                    PlayMakerFSM fsm = c.GetComponent<PlayMakerFSM>();
			        HutongGames.PlayMaker.FsmBool isValidFSM = new HutongGames.PlayMaker.FsmBool();
			        if (fsm != null)
			            isValidFSM = fsm.Fsm.GetFsmBool(IS_VALID); 
                    if (colLayer == unitLayer || colLayer == structureLayer)
                    {
                        if (isValidFSM.Value == true)
                        {
                            tmpDist = Vector3.Distance(hit.point, c.transform.position);
                            if (tmpDist < distance)
                            {
                                distance = tmpDist;
                                nextTarget = c.gameObject;
                                myOpponent = nextTarget;
                            }
                        }                          
                    }
	            }
			}
			
			// On a ray hit the Opponent variable is always overwritten, so a ground tap with no
			// enemy nearby clears the opponent.
			HutongGames.PlayMaker.FsmGameObject fsmGO = playMakerFSM.Fsm.GetFsmGameObject(OPPONENT);
			fsmGO.Value = myOpponent;
			targetOpponent = myOpponent;
		}
		
		// An enemy becomes the chase target: the target object moves onto it and SetChase fires.
		if (myOpponent != null)
		{
			heroInfo.target.transform.position = myOpponent.transform.position;
			playMakerFSM.Fsm.Event(SET_CHASE);
			heroInfo.SetOpponentFeedback(myOpponent.transform);
			
		}
		else
		{						
			
			//habilita as setas
			foreach (Renderer r in setas.GetComponentsInChildren<Renderer>()) 
				r.enabled = true;
			
			foreach (Animation a in setas.GetComponentsInChildren<Animation>()) 
				a.Play();
			
			heroInfo.target.transform.position = hit.point;
			playMakerFSM.Fsm.GetFsmGameObject(TARGET).Value = heroInfo.target;
			interaction_Chase.SetChaseTarget(heroInfo.target);
			heroInfo.returningToAltar = false;
			
			if (playMakerFSM.Fsm.ActiveState != null)
			{
				// Same rule as the drag branch: TARGET_SET only when the hero is not already
				// moving or in a skill.
				if ((playMakerFSM.ActiveStateName != MOVE_TO_TARGET) && (playMakerFSM.Fsm.ActiveState.Name != SKILL))
				{
			    	playMakerFSM.Fsm.Event(TARGET_SET);
					heroInfo.DisableOpponentFeedback();
				}
			}
			
		}
	}
}

using UnityEngine;

/// <summary>
/// Stuns the opponent and drags it toward skillTarget on the hero. The effect pivot stays on the
/// victim until the reset.
/// </summary>
public class SQSummoning : MonoBehaviour {
	enum SkillPass {Activated, SkillPass2, Final}
	
	GameObject 				hero; 								// ref do heroi
	float 					timeToSkill;						// variavel de tempo
	bool 					isUsed; 							// verifica se a skill foi ativada
	Skill					skill;
	SkillPosition			skillPosition;
	SkillTargets			skillTargets;
	
	GameObject 				explosion;							// explosion
	
	public float[]			cooldown; 							// recolhe a informacao de cooldown das skilss
	
	Vector3					targetPosition; 					// posicao do target
	AttributesController 	heroAttributesController; 			// ref ao attributescontroller do heroi
	Animation				heroAnimation;						// animacao para skill do heroi
	GameObject				myOpponent;							// armazena referencia ao target
	Transform				skillTarget;						// destino para onde a vitima e arremessada
	
	private bool 			bStarted;
	
	public GameObject		enemyEffectPivot;					// efeito delta interno que acompanha a vitima, na real esse eh o pivot
	public GameObject		enemyEffect;						// efeito delta interno que acompanha a vitima, na real esse eh a parte grafica, um pcurve para direcionar a vitima
	public TrailRenderer	trails; 							// trails que aparece no heroi

	private float 			fSkillPassDuration;					// duracao do passo atual da skill
	private float			fCastingDuration;					// tempo total da skill
	
	SkillPass				currentPass;						// passo atual da skill
	bool					bStartedTrails;						// ativa os trails
	bool					bFinishedTrails;					// desativa os trails
	bool 					bFinished;							// finaliza a skill
	
	int						skillIndex = -1;					// ref de qual skill esta usando
	
	float 					timeSkillPass2 = .75f;				// tempo do passo 2 da skill
	float 					timeFinal = 1;						// tempo do passo 3 da skill
	float					timeStartTrail = 1.1f;				// tempo do passo 4 da skill
	float 					timeFinishTrail = 1.8f;				// tempo do passo 5 da skill
	float 					timeToFinish = 1.9f;				// tempo do passo 6 (final) da skill
	
	void StartMe () {
		if(!bStarted) {
			skillTargets				= GetComponentInChildren<SkillTargets>();
			skillPosition				= GetComponentInChildren<SkillPosition>();
			skillPosition.audio.dopplerLevel 	= 1;
			skillPosition.audio.minDistance 	= 3;
			skillPosition.audio.maxDistance 	= 22;
			skill 						= GetComponent<Skill>();
			hero 						= skill.hero;
			heroAttributesController 	= hero.GetComponent<AttributesController>();
			heroAnimation 				= hero.transform.FindChild("Graphics").GetComponent<Animation>();
			// Replaces the inspector value with the first TrailRenderer under the hero.
			trails						= hero.GetComponentInChildren<TrailRenderer>();
			explosion 					= hero.transform.FindChild("Graphics/summoning").gameObject;
			
			skillTarget 				= hero.transform.FindChild("skillTarget");
			
			bStarted = true;
		}
	}
	
	public void StartTrail () {
		bStartedTrails				= true;
		trails.enabled				= true;
	}
	
	public void FinishTrail () {
		bFinishedTrails				= true;
		trails.enabled 				= false;
		skill.ApplyEffectCurrent();
	}
	
	// metodo para ativar a skill no skill controller do heroi
	// eh por skill para nao pegar referencia
	// cada skill contem o seu proprio e indica qual skill iniciou atraves desse metodo
	public void ActivateSkill(int indexSkill) {
		if(isUsed) return;
		if(indexSkill != skill.indexSkill) return;
		hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
		isUsed = true;
		skillPosition.SetPositions();
		skillTargets.SetCanUseSkill(true);
		heroAnimation.gameObject.animation["summoning"].speed = 1.1f;
		heroAnimation.CrossFade("summoning");
		targetPosition		= skillPosition.tmpLocation;
		targetPosition		= new Vector3(targetPosition.x, 0, targetPosition.z);
		
		hero.rigidbody.isKinematic = true;
		// ActivateSkill expects skillPosition.myOpponent to be set here.
		myOpponent				= skillPosition.myOpponent;
		
		// Uses PivotRip when the opponent has one, otherwise its root transform.
		if(myOpponent.GetComponent<AttributesController>().PivotRip == null) {
			enemyEffectPivot.transform.parent		= myOpponent.transform;
		} else {
			enemyEffectPivot.transform.parent		= myOpponent.GetComponent<AttributesController>().PivotRip;
		}
		
		enemyEffectPivot.transform.localPosition 	= Vector3.zero;
		fSkillPassDuration 							= 0;
		currentPass 								= SkillPass.Activated;
	}
	
	private void UpdateAlpha(float newAlpha) {
		Color newColorAlpha = new Color(.5f, .5f, .5f, newAlpha);
		foreach(Renderer myRenderers in explosion.GetComponentsInChildren<Renderer>()) {
			myRenderers.material.SetColor("_TintColor", newColorAlpha);
		}
		enemyEffect.renderer.material.SetColor("_TintColor", newColorAlpha);
	}
	
	public void SkillPass2 () {
		fSkillPassDuration	= 0;
		currentPass 		= SkillPass.SkillPass2;
		
		if(skill.sounds[0]!=null)
			AudioManager.instance.Play(skillPosition.audio, skill.sounds[0]);
		explosion.BroadcastMessage("Activate", SendMessageOptions.DontRequireReceiver);
		enemyEffect.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
		// The stun is requested before the drag starts.
		StunEffect(myOpponent.GetComponent<AttributesController>());
		
		iTween.ValueTo(gameObject, iTween.Hash("from", 0,
									"to", .5f,
									"time", .5f,
									"onupdate", "UpdateAlpha",
									"easetype", iTween.EaseType.linear));
		
		// arremessa o inimigo contra a parede
		iTween.ValueTo(gameObject, iTween.Hash("from", myOpponent.transform.position,
									"to", skillTarget.position,
									"time", 1f,
									"onupdate", "UpdatePosition",
									"easetype", iTween.EaseType.linear));
		
		skill.ApplyEffectCurrent();
	}
	
	private void Final () {
		AudioManager.instance.Play(heroAttributesController.attackSound1);
		currentPass 			= SkillPass.Final;
		fSkillPassDuration 		= 0;
		
		iTween.ValueTo(gameObject, iTween.Hash("from", .5f,
							"to", 0f,
							"time", .5f,
							"onupdate", "UpdateAlpha",
							"easetype", iTween.EaseType.linear));
		enemyEffect.SendMessage("Deactivate");
	}
	
	// atualiza a posicao no ontupdate
	private void UpdatePosition(Vector3 newPosition) {
		// Invincible opponents are not dragged. Nothing moves after the reset clears isUsed.
		if(isUsed && !myOpponent.GetComponent<AttributesController>().isInvincible) {
			myOpponent.transform.position = newPosition;
		}
	}
	
	// aplica stun na vitima
	private void StunEffect(AttributesController agent) {
		// In these states the victim gets no stun.
		if(	agent.behavior.ActiveStateName == "Waiting Respawn" || 
			agent.behavior.ActiveStateName == "Dead" || 
			agent.behavior.ActiveStateName == "Zero HP" ||
			agent.behavior.ActiveStateName == "Spawn" ||
			agent.behavior.ActiveStateName == "Check Idle" ||
			agent.behavior.ActiveStateName == "start") {
			return;
		}
		
		if(agent.isInvisible) return;
		
		// Agents on the Morto layer and invincible agents are skipped.
		if(agent.gameObject.layer != LayerMask.NameToLayer("Morto") && !agent.isInvincible) {
			if(agent.behavior.ActiveStateName == "Skill")
				agent.GetComponent<SkillController>().skill[agent.behavior.Fsm.GetFsmInt("indexSkill").Value].SendMessage("ResetScript");
			// The stun lasts 2.6 s.
			agent.behavior.Fsm.GetFsmFloat("stunTime").Value = 2.6f;
			agent.behavior.Fsm.Event("ToStun");
		}
	}
	
	/// <summary>
	/// Ends the cast and resets in the same frame.
	/// </summary>
	private void ToFinish () {
		bFinished = true;
		skill.exitSkillState = true;
		ResetScript();
	}
	
	/// <summary>
	/// The timers advance after the checks, so the first frame tests against 0. Timeline:
	/// SkillPass2 at .75 s, Final 1 s later (1.75 s), trails from 1.1 s to 1.8 s, and the end at
	/// 1.9 s.
	/// </summary>
	void Update () {
		if(!isUsed) return;
		
		if(myOpponent != null && hero != null)
			hero.transform.LookAt(myOpponent.transform);
		
		if(currentPass == SkillPass.Activated && fSkillPassDuration >= timeSkillPass2) {
			SkillPass2();
		}
		
		if(currentPass == SkillPass.SkillPass2 && fSkillPassDuration >= timeFinal) {
			Final();
		}
		
		if(fCastingDuration >= timeStartTrail && !bStartedTrails) {
			StartTrail();
		}
		
		if(fCastingDuration >= timeFinishTrail && !bFinishedTrails) {
			FinishTrail();
		}
		
		if(fCastingDuration >= timeToFinish && !bFinished) {
			ToFinish();
		}
		
		fSkillPassDuration 	+= Time.deltaTime;
		fCastingDuration 	+= Time.deltaTime;
	}
	
	private void ResetScript () {
		if(isUsed) {
			explosion.BroadcastMessage("Deactivate");
			enemyEffect.SendMessage("Deactivate");
			fSkillPassDuration 									= 0;
			fCastingDuration 									= 0;
			bStartedTrails										= false;
			bFinished 											= false;
			bFinishedTrails 									= false;
			trails.enabled 										= false;
			// Takes the pivot back from the victim so the next cast can reattach it.
			enemyEffectPivot.transform.parent 					= transform;
			enemyEffectPivot.transform.localPosition 			= Vector3.zero;
			transform.position 									= new Vector3(5000, 0, 0);
			isUsed 												= false;
			trails.enabled 										= false;
			heroAttributesController.SetCooldown(skill.indexSkill, cooldown[skill.indexLevel]); // pega o cooldown da skill daquele nivel especifico e joga para o atributos.
			skill.ResetScriptz();
			return;
		}
		skill.FailSKill();
	}
}

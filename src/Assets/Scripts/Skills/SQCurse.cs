using UnityEngine;

/// <summary>
/// Runs the curse as a timed chain of passes. The passes are driven by three clocks:
/// fSkillPassDuration (zeroed by most passes), fCastingDuration (zeroed only on activation and in
/// SkillPass2) and timeToSkill (compared with the inspector times).
/// </summary>
public class SQCurse : MonoBehaviour {
    enum SkillPass {Activated, SkillPass1, SkillPass2, SkillPass3, SkillPass4, SkillPass5, SkillPass6}
	
	GameObject 				hero; 								// ref do heroi
	float 					timeToSkill;						// variavel de tempo
	bool 					isUsed; 							// verifica se a skill foi ativada
	Skill					skill;
	SkillPosition			skillPosition;
	SkillTargets			skillTargets;
	    
	bool 					didEffect1;
	bool 					didEffect2;
	bool 					didEffect3;
	
	GameObject 				explosion;							// explosion
	GameObject 				explosion2;							// explosion 2

	public float[]			timeToFinish; 						// tempo para finalizar
	public float			timeToEffect1; 						// tempo antes de dar o dano
	public float			timeToEffect2; 						// tempo antes de dar o dano
	public float[]			cooldown; 							// recolhe a informacao de cooldown das skilss
	
	Vector3					targetPosition; 					// posicao do target
	bool 					finishLookAt;
	AttributesController 	heroAttributesController; 			// ref ao attributescontroller do heroi
	Transform 				myTransform; 						// transform da explosao
	Animation				heroAnimation;						// animacao para skill do heroi
	TrailRenderer[]			trailRenderer;						// trail da nick
	
	public Transform		FXTargets;							// pivot do raio
	Transform				target;								// inimigo (target)
	Transform				cilindro;							// raio
	Transform				esfera;								// esfera
	Transform				plane_cursedown1;					// plano magico 1
	Transform				plane_cursedown2;					// plano magico 2
	
	GameObject				sphere_curse;						// ref a textura da esfera
	GameObject				cilindro_cursefinish1;				// ref a textura do cilindro 1
	GameObject				cilindro_cursefinish2;				// ref a texura do cilindro 2
	
	bool 					doDamage;							// ativa o efeito do dano
	float					timeToDamage;						// tempo para dar o dano
	
	int						skillIndex = -1;					// ref de qual skill esta usando
	
	float					timeActivated = .3f; 				// temo de ativacao da skill
	float					timeSkillPass1 = .5f;				// tempo do passo 1 da skill
	float 					timeSkillPass2 = 1.25f;				// tempo do passo 2 da skill
	float					timeSkillPass6 = .45f;				// tempo do passo 6 da skill
	
	float 					fSkillPassDuration;					// duracao do passo atual da skill
	float					fCastingDuration;					// duracao do passo atual da skill
	
	SkillPass				currentPass;						// passo atual da skill
	bool					completedCurse;						// verifica se finalizou a skill
	bool 					bStarted;
	
	/// <summary>
	/// Safe to call more than once. It must run before ActivateSkill, because it fills skill,
	/// skillPosition and the effect references. Every FindChild path must exist, or .gameObject
	/// throws.
	/// </summary>
	void StartMe () {
		if (bStarted)
			return;
		
		bStarted = true;
		
		// aqui ele recolhe as referencias das partes da skill que sera usada
		cilindro 					= FXTargets.FindChild("cilindro");
		esfera						= FXTargets.FindChild("esfera");
		plane_cursedown1			= FXTargets.FindChild("esfera/plane_cursedown1");
		plane_cursedown2			= FXTargets.FindChild("esfera/plane_cursedown2");		
		sphere_curse				= FXTargets.FindChild("esfera/sphere_curse").gameObject;
		cilindro_cursefinish1		= FXTargets.FindChild("cilindro/cilindro_cursefinish1").gameObject;
		cilindro_cursefinish2		= FXTargets.FindChild("cilindro/cilindro_cursefinish2").gameObject;
		
		skillTargets				= GetComponentInChildren<SkillTargets>();
		skillPosition				= GetComponentInChildren<SkillPosition>();
		skillPosition.audio.dopplerLevel 	= 1;
		skillPosition.audio.minDistance 	= 3;
		skillPosition.audio.maxDistance 	= 22;
		skill 						= GetComponent<Skill>();
		hero 						= skill.hero;
		heroAttributesController 	= hero.GetComponent<AttributesController>();
		heroAnimation 				= hero.transform.FindChild("Graphics").GetComponent<Animation>();
		explosion 					= hero.transform.FindChild("Graphics/magic1").gameObject;
		explosion2 					= hero.transform.FindChild("Graphics/magic2").gameObject;
		
		myTransform					= transform;
	}
	
	// metodo para ativar a skill no skill controller do heroi
	// eh por skill para nao pegar referencia
	// cada skill contem o seu proprio e indica qual skill iniciou atraves desse metodo
	public void ActivateSkill(int indexSkill) {
		// Ignores a second activation while casting, and calls meant for another skill on the same
		// controller.
		if(isUsed) return;
		if(indexSkill != skill.indexSkill) return;
		// Without an opponent the cast fails before the hero state or isUsed is touched.
		if(skillPosition.myOpponent == null) {
			skill.FailSKill();
			return;
		}
		hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
		isUsed = true;
		
		fSkillPassDuration 						= 0;
		currentPass 							= SkillPass.Activated;
		fCastingDuration 						= 0;
		
		// se nao tem heroi return
		if(hero == null)
			return;
		
		// dados iniciis da skill
		targetPosition 		= skillPosition.tmpLocation;
		// Keeps only the ground plane, with Y forced to 0.
		targetPosition 		= new Vector3(targetPosition.x, 0, targetPosition.z);
		skillPosition.SetPositions();
		skillTargets.SetCanUseSkill(true);
		target 				= skillPosition.myOpponent.transform;
		
		// animacao da skill do heroi
		heroAnimation.gameObject.animation["curse"].speed = 2;
		heroAnimation.CrossFade("curse");
		
		didEffect1 					= false; 
		didEffect2 					= false;
		didEffect3 					= false;
		// Kinematic while casting. SkillPass2 and ResetScript release it.
		hero.rigidbody.isKinematic 	= true;
		
		hero.transform.LookAt(target);
		finishLookAt 				= false;
		completedCurse 				= false;
		timeToSkill 				= 0;
		timeToDamage 				= 0;
		completedCurse				= false;
		
		didEffect1 					= false;
		didEffect2 					= false;
		didEffect3 					= false;
		finishLookAt 				= false;
		doDamage 					= false;
	}
	
	public void SkillPass1 () {
		fSkillPassDuration 	= 0;
		currentPass 		= SkillPass.SkillPass1;
		if(skill.sounds[0]!=null)
			AudioManager.instance.Play(skillPosition.audio, skill.sounds[0]);
		
		// um pequeno antecipio de como sera o fim da skill
		hero.transform.LookAt(target);
		explosion.renderer.enabled = true;
		explosion.SendMessage("Activate");
		
		explosion2.renderer.enabled = true;
		explosion2.SendMessage("Activate");
	}
	
	public void SkillPass2 () {
		fCastingDuration 			= 0;
		currentPass 				= SkillPass.SkillPass2;
		// Stops Update from turning the hero, and keeps SkillPass2 from firing again.
		finishLookAt 				= true;
		hero.rigidbody.isKinematic 	= false;
		
		// Lets the hero leave the skill state while the curse keeps playing on the target.
		skill.exitSkillState = true;
		skill.dontResetOnNextExit = true;
	}
	
	private void SkillPass3 () {
		fSkillPassDuration 	= 0;
		currentPass 		= SkillPass.SkillPass3;
		
		// dados para aplicar a maldicao na vitima
		FXTargets.parent 				= target;
		FXTargets.localPosition 		= Vector3.zero;
		FXTargets.localEulerAngles 		= Vector3.zero;
		
		iTween.ValueTo(gameObject, iTween.Hash("from", 0,
										"to", .5f,
										"time", .5f,
										"onupdate", "UpdateAlphaSphere",
										"easetype", iTween.EaseType.linear));
		
		esfera.BroadcastMessage("Activate", SendMessageOptions.DontRequireReceiver);
		plane_cursedown1.renderer.enabled = true;
		plane_cursedown2.renderer.enabled = true;
		
		// Marks this pass done, so the timeToEffect1 check in Update fires only once.
		didEffect1 = true;
		
		// FXTargets is no longer a child here, so moving this object to x 5000 leaves the effect
		// on the target.
		myTransform.position = new Vector3(5000, 0, 0);
	}
	
	// altera a visibilidade dos planos do fim da skill
	private void UpdateAlphaSphere (float newAlpha) {
		// The tweens pass an alpha of 0 to .5 on a fixed .5 grey tint.
		Color newColorAlpha = new Color(.5f, .5f, .5f, newAlpha);
		sphere_curse.renderer.material.SetColor("_TintColor", newColorAlpha);
		plane_cursedown1.renderer.material.SetColor("_TintColor", newColorAlpha);
		plane_cursedown2.renderer.material.SetColor("_TintColor", newColorAlpha);
	}
	
	private void UpdateAlphaCilindro (float newAlpha) {
		Color newColorAlpha = new Color(.5f, .5f, .5f, newAlpha);
		cilindro_cursefinish1.renderer.material.SetColor("_TintColor", newColorAlpha);
		cilindro_cursefinish2.renderer.material.SetColor("_TintColor", newColorAlpha);
	}
	
	private void SkillPass4 () {
		fSkillPassDuration 	= 0;
		currentPass 		= SkillPass.SkillPass4;
		
		didEffect2 			= true;
		
		// The sphere fades out while the cylinder fades in, both over .5 s.
		iTween.ValueTo(gameObject, iTween.Hash("from", .5f,
								"to", 0f,
								"time", .5f,
								"onupdate", "UpdateAlphaSphere",
								"easetype", iTween.EaseType.linear));
		
		// ativa o cilindro
		cilindro.BroadcastMessage("Activate", SendMessageOptions.DontRequireReceiver);
		iTween.ValueTo(gameObject, iTween.Hash("from", 0,
								"to", .5f,
								"time", .5f,
								"onupdate", "UpdateAlphaCilindro",
								"easetype", iTween.EaseType.linear));
	
		// aplica o efeito de dano no inimigo
		doDamage = true;
		
		// The buff and the health over time are applied once per cast, here.
		skill.ApplyEffectBuff();
		skill.ApplyHealthOverTime();
	}
	
	private void SkillPass5 () {
		fSkillPassDuration 	= 0;
		currentPass 		= SkillPass.SkillPass5;
		
		didEffect3 = true;
		
		iTween.ValueTo(gameObject, iTween.Hash("from", .5f,
								"to", 0,
								"time", .5f,
								"onupdate", "UpdateAlphaCilindro",
								"easetype", iTween.EaseType.linear));
	}
	
	private void SkillPass6 () {
		fSkillPassDuration 	= 0;
		currentPass 		= SkillPass.SkillPass6;
		
		timeToSkill		= 0;
		ResetScript();
		completedCurse = true;
	}
	
	/// <summary>
	/// The timeline comes from two sources. SkillPass1 and SkillPass2 run on fixed times, and
	/// SkillPass3, 4 and 5 run on the inspector times. SkillPass6 comes .45 s after SkillPass5;
	/// with a timeToFinish of 2 s the reset lands at about 2.45 s.
	/// </summary>
	void Update () {
		if(isUsed) {
			fSkillPassDuration 	+= Time.deltaTime;
			fCastingDuration 	+= Time.deltaTime;
			if(currentPass == SkillPass.Activated && fSkillPassDuration >= timeSkillPass1) {
				SkillPass1();
			}
			
			// SkillPass2 zeroes fCastingDuration, but finishLookAt keeps this from running again.
			if(fCastingDuration >= timeSkillPass2 && !finishLookAt) {
				SkillPass2();
			}
			
			// didEffect3 is set only in SkillPass5, so the SkillPass3 and SkillPass4 resets of
			// fSkillPassDuration cannot trigger the end early.
			if(didEffect3 && fSkillPassDuration >= timeSkillPass6 && !completedCurse) {
				SkillPass6();
			}
			
			if(!finishLookAt && hero != null && target != null)
				hero.transform.LookAt(target);
			
			timeToSkill += Time.deltaTime;
			
			if(timeToSkill > timeToEffect1 && !didEffect1) {
				SkillPass3();
			}
			
			if(timeToSkill > timeToEffect2 && !didEffect2) {
				SkillPass4();
			}
			
			// timeToFinish and cooldown are indexed by skill.indexLevel, so both arrays need an
			// entry for every level.
			if(timeToSkill > timeToFinish[skill.indexLevel] && !didEffect3) {
				SkillPass5();
			}
		}
	}
	
	/// <summary>
	/// Other skills can interrupt a cast by sending ResetScript, as the stun in SQSummoning does.
	/// When nothing is running, it reports a failure instead.
	/// </summary>
	private void ResetScript () {
		if(isUsed) {
			isUsed = false;
			esfera.BroadcastMessage("Deactivate", SendMessageOptions.DontRequireReceiver);
			cilindro.BroadcastMessage("Deactivate", SendMessageOptions.DontRequireReceiver);
			FXTargets.parent = myTransform;
			FXTargets.localPosition = Vector3.zero;
			FXTargets.localEulerAngles = Vector3.zero;
			myTransform.position = new Vector3(5000, 0, 0);
			fCastingDuration 				= 0;
			fSkillPassDuration 				= 0;
			// The cooldown starts only when the cast ends or is interrupted.
			heroAttributesController.SetCooldown(skill.indexSkill, cooldown[skill.indexLevel]); // pega o cooldown da skill daquele nivel especifico e joga para o atributos.
			explosion.renderer.enabled = false;
			explosion2.renderer.enabled = false;
			hero.rigidbody.isKinematic = false;
			skill.ResetScriptz();
			return;
		}
		skill.FailSKill();
	}
}

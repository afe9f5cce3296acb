using UnityEngine;

/// <summary>
/// A cloud grows at the hero and travels to the chosen point. The hero is healed once when the
/// cloud starts, then every second while standing inside it.
/// </summary>
public class SQStorm : MonoBehaviour {
	enum SkillPass {Activated, SkillPass2, SkillPass3, SkillPass4, SkillPass5}
	
	GameObject 				hero; 								// ref do heroi
	float 					timeToSkill;						// variavel de tempo
	bool 					isUsed; 							// verifica se a skill foi ativada
	Skill					skill;
	SkillPosition			skillPosition;
	SkillTargets			skillTargets;
	
	bool 					didEffect;
	bool 					didEffect2;
	bool 					didEffect3;
	
	GameObject 				explosion;							// explosion

	public float[]			timeToFinish; 						// tempo para finalizar
	public float[]			cooldown; 							// recolhe a informacao de cooldown das skilss
	
	Vector3					targetPosition; 					// posicao do target
	AttributesController 	heroAttributesController; 			// ref ao attributescontroller do heroi
	Transform 				myTransform; 						// transform da explosao
	Animation				heroAnimation;						// animacao para skill do heroi
	
	public Transform		stormEffect;						// efeito da nuvem seguindo a heroina
	float					timeToHealth;						// variavel de tempo para dar o heal de hp
	bool					heroInStorm;						// mede a area da nuvem, para verificar se o heroi esta em cima dela
	
	private float 			fSkillPassDuration;					// duracao do passo atual da skill
	
	SkillPass				currentPass;						// passo atual da skill
	private bool 			bStarted;
	
	int						skillIndex = -1;					// ref de qual skill esta usando
	
	float					timeActivated = .1f; 				// temo de ativacao da skill
	float 					timeSkillPass2 = .4f;				// tempo do passo 2 da skill
	float 					timeSkillPass5 = .2f;				// tempo do passo 5 da skill
	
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
			// This bone path must exist on the hero model, or .gameObject throws.
			explosion 					= hero.transform.FindChild("Graphics/root/spine1/spine2/chest/neck/head/head0/plane_sands").gameObject;
			
			myTransform					= transform;
			bStarted = true;
		}
	}
	
	// metodo para ativar a skill no skill controller do heroi
	// eh por skill para nao pegar referencia
	// cada skill contem o seu proprio e indica qual skill iniciou atraves desse metodo
	public void ActivateSkill(int indexSkill) {
		// Ignores a second activation while casting, and calls meant for another skill.
		if(isUsed) return;
		if(indexSkill != skill.indexSkill) return;
		hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
		isUsed = true;
		// dados iniciais da skill
		targetPosition = skillPosition.tmpLocation;
		// Keeps only the ground plane, with Y forced to 0.
		targetPosition = new Vector3(targetPosition.x, 0, targetPosition.z);
		
		// animacao da skill do heroi
		heroAnimation.gameObject.animation["bots"].speed = 1.7f;
		heroAnimation.CrossFade("bots");
		
		didEffect = false;
		didEffect2 = false;
		didEffect3 = false;
		// Starts from zero scale so the ScaleTo in SkillPass3 grows the cloud from nothing.
		stormEffect.transform.localScale = Vector3.zero;
		currentPass = SkillPass.Activated;
		fSkillPassDuration = 0;
		
		hero.rigidbody.isKinematic = true;
	}
	
	public void SkillPass2 () {
		currentPass = SkillPass.SkillPass2;
		fSkillPassDuration 	= 0;
		
		if(skill.sounds[0]!=null)
			AudioManager.instance.Play(heroAttributesController.soundEffect, skill.sounds[0]);
		
		// um pequeno antecipio do efeito da fumaca
		explosion.BroadcastMessage("Activate");	
		skillPosition.SetPositions();
		skillTargets.SetCanUseSkill(true);
	}
	
	/// <summary>
	/// A tween callback. After the reset, late frames no longer move the cloud.
	/// </summary>
	private void UpdatePosition(Vector3 newPosition) {
		if(isUsed) {
			stormEffect.transform.position = newPosition;
		}
	}
	
	// a partir daqui ele controla o tempo da skill
	// o tempo que o teleport segue o inimigo
	// o tempo que ele esta dando o heal
	// o seu deactivate
	private void SkillPass3 () {
		fSkillPassDuration 	= 0;
		currentPass 		= SkillPass.SkillPass3;
		
		if(skill.sounds[1]!=null)
			AudioManager.instance.Play(skillPosition.audio, skill.sounds[1], true);
		
		stormEffect.BroadcastMessage("Activate");
		
		// The cloud moves to targetPosition over 1.5 s while it grows to full size over 2 s, after
		// a .1 s delay.
		iTween.ValueTo(gameObject, iTween.Hash("from", hero.transform.position ,
									"to", targetPosition,
									"time", 1.5f,
									"onupdate", "UpdatePosition" ,
									"easeType", iTween.EaseType.easeInOutQuad));
		
		iTween.ScaleTo(stormEffect.gameObject, iTween.Hash("scale", new Vector3(1,1,1),
									"delay", .1f,
									"time", 2,
									"easeType", iTween.EaseType.easeOutQuad));
		
		// ativa o heal da nuvem enquanto estiver seguindo o inimigo
		didEffect = true;
		// The first heal is immediate. Update repeats it while heroInStorm is set.
		skill.ApplyEffectCurrent();
	}
	
	private void ToFinish () {
		didEffect2 = true;
		skill.exitSkillState = true;
	}
	
	private void SkillPass4 () {
		fSkillPassDuration 	= 0;
		currentPass 		= SkillPass.SkillPass4;
		
		AudioManager.instance.FadeOutSource(skillPosition.audio);
		
		didEffect3 = true;
		
		iTween.ScaleTo(stormEffect.gameObject, iTween.Hash("scale", Vector3.zero,
				"time", .5f,
				"easeType", iTween.EaseType.easeInOutQuint));
	}
	
	private void SkillPass5 () {
		currentPass 			= SkillPass.SkillPass5;
		fSkillPassDuration 		= 0;
		timeToSkill				= 0;
		
		ResetScript();
	}
	
	/// <summary>
	/// Timeline: SkillPass2 at .4 s, SkillPass3 at .6 s, ToFinish at 1.4 s, SkillPass4 at
	/// timeToFinish for the level, and SkillPass5 (the reset) .2 s later.
	/// </summary>
	void Update () {
		if(isUsed) {
			fSkillPassDuration 	+= Time.deltaTime;
			if(currentPass == SkillPass.Activated && fSkillPassDuration >= timeSkillPass2) {
				SkillPass2();
			}
			
			if(currentPass == SkillPass.SkillPass4 && fSkillPassDuration >= timeSkillPass5) {
				SkillPass5();
			}
			
			// quando o heroi estiver na area da nuvem, ele invoca o applyeffectcurrent a cada segundo
			if(heroInStorm) {
				timeToHealth+= Time.deltaTime;
				if(timeToHealth >= 1) {
					// The remainder is dropped, so heals come at least one second apart.
					timeToHealth = 0;
					skill.ApplyEffectCurrent();
				}
			}
			
			if(!didEffect2 && hero != null)
				hero.transform.LookAt(targetPosition);
			
			timeToSkill += Time.deltaTime;
			
			if(timeToSkill > .6f && !didEffect) {
				SkillPass3();
			}
			
			// After 1.4 s the hero stops facing the point and may leave the skill state while the
			// cloud lives on.
			if(timeToSkill > 1.4f && !didEffect2)
				ToFinish();
			
			if(timeToSkill > timeToFinish[skill.indexLevel] && !didEffect3) {
				AudioManager.instance.FadeOutSource(skillPosition.audio);
				SkillPass4();
			}
		}
	}
	
	private void ResetScript () {
		if(isUsed) {
			isUsed = false;
			if(skill.sounds[1]!=null)
				AudioManager.instance.Stop(skillPosition.audio, true);
			// Halts the move and scale tweens so they do not keep running after the reset.
			iTween.Stop(gameObject);
			myTransform.position = new Vector3(5000, 0, 0);
			heroAttributesController.SetCooldown(skill.indexSkill, cooldown[skill.indexLevel]); // pega o cooldown da skill daquele nivel especifico e joga para o atributos.
			explosion.renderer.enabled = false;
			timeToSkill = 0;
			timeToHealth = 0;
			explosion.BroadcastMessage("Deactivate");
			didEffect = false;
			didEffect2 = false;
			didEffect3 = false;
			heroInStorm = false;
			skill.ResetScriptz();
			return;
		}
		skill.FailSKill();
	}
	
	/// <summary>
	/// Only the hero's own transform toggles heroInStorm; other agents are ignored. Both calls are
	/// no-ops before StartMe sets hero.
	/// </summary>
	public void SetTarget(Transform agent) {
		if(hero == null) return;
		if(agent == hero.transform) {
			heroInStorm = true;
		}
	}
	
	public void UnsetTarget(Transform agent) {
		if(hero == null) return;
		if(agent == hero.transform) {
			heroInStorm = false;
		}
	}
}

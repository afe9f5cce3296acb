/*
 * Runs a timed burrow skill for the hero: it hides the hero underground, shows a moving dirt pile
 * with an armor buff for a level-based duration, then brings the hero back out and puts the skill
 * on cooldown. ActivateSkill starts a clock that Update reads to fire the early steps once each.
 * The later steps are chained with Invoke delays and iTween callbacks. The isUsed flag spans one
 * whole use, from ActivateSkill to ResetScript. StartMe must run before ActivateSkill, because
 * every cached reference is filled there.
 */
using UnityEngine;

public class PillbugBurrow : MonoBehaviour
{
	//Declarations
	 
	private int skillIndex = -1;
	private const string ACTIVATE = "Activate";
	private const string DEACTIVATE = "Deactivate";
	private GameObject hero;
	private Animation heroAnimation;
	private Transform heroTransform;
	private AttributesController heroAttributesController;
	private Skill skill;
	private SkillPosition skillPosition;
	private SkillTargets skillTargets;
	public float[] cooldown;
	private Transform myTransform;
	private Vector3 disposePosition;
	private Rigidbody heroRigidy;
	public float[] duration;
	private Transform pileParent;
	private Animation pile;
	private Animation pileMoving;
	private Renderer stones;
	private Renderer avalanche;
	private Transform explosion;
	private Animation hole;
	private Renderer holeRenderer;
	private Transform holeParent;
	private Interaction_Chase heroChase;
	private bool isUnder = false;
	private bool bStarted = false;
	private bool isUsed = false;
	private float timeToSkill = 0;
	private float timeToPass1 = 0.01f;
	private float timeToPass2 = 0.9f;
	private float timeToPass3 = 1.2f;
	private float timeToPass4 = 0.7f;
	private bool didPass1 = false;
	private bool didPass2 = false;
	private bool didPass3 = false;
	private bool didPass4 = false;
	private bool didBurrow = false;
	private Color newColor;

	/// <summary>
	/// Caches the skill, hero and effect objects found by child path, and hides the pile; bStarted
	/// turns any later call into a no-op.
	/// </summary>
	void StartMe ()
	{
		if (bStarted == true) {
			return;
		}
		bStarted = true;
		disposePosition = new Vector3 (0, -5000, 0);
		skillTargets = this.GetComponentInChildren <SkillTargets> ();
		skillPosition = this.GetComponentInChildren <SkillPosition> ();
		skillPosition.audio.dopplerLevel = 1;
		skillPosition.audio.minDistance = 3;
		skillPosition.audio.maxDistance = 22;
		skill = this.GetComponent <Skill> ();
		hero = skill.hero;
		heroAnimation = hero.transform.FindChild ("Graphics").GetComponent <Animation> ();
		heroTransform = hero.transform;
		heroAttributesController = hero.GetComponent <AttributesController> ();
		myTransform = transform;
		heroChase = hero.GetComponent <Interaction_Chase> ();
		heroRigidy = hero.GetComponent <Rigidbody> ();

		pileParent = heroTransform.FindChild ("Graphics/burrow_pile_pivot");
		pile = pileParent.FindChild ("burrow_pile").animation;
		pileMoving = pileParent.FindChild ("burrow_pile/monte3").animation;

		explosion = heroTransform.FindChild ("Graphics/burrow_explosion");

		hole = heroTransform.FindChild ("Graphics/burrow_hole").animation;
		holeParent = hole.transform.parent;
		hole ["burrow_in"].speed = 2;
		holeRenderer = hole.renderer;

		avalanche = heroTransform.FindChild ("Graphics/burrow_pile_pivot/burrow_pile/avalanche").renderer;
		stones = heroTransform.FindChild ("Graphics/burrow_pile_pivot/burrow_pile/pedras").renderer;

		pileParent.gameObject.SetActive (false);
	}

	/// <summary>
	/// Ignored while a use is running or when the index is not this skill's own. It clears every
	/// pass flag and the clock, so Update replays the sequence from the start.
	/// </summary>
	public void ActivateSkill (int indexSkill)
	{
		if (isUsed == true) {
			return;
		}
		if (indexSkill != skill.indexSkill) {
			return;
		}
		hero.GetComponent <SkillController> ().skillState [indexSkill] = SkillController.state.Using;
	
		isUsed = true;
		timeToSkill = 0;
		didPass1 = false;
		didPass2 = false;
		didPass3 = false;
		didPass4 = false;
		didBurrow = false;

		pileParent.gameObject.SetActive (true);
		skillIndex = indexSkill;
		skillTargets.SetCanUseSkill (true);
		skillPosition.SetPositions ();
		heroAnimation.gameObject.animation ["burrowin"].speed = 1.5f;
		heroAnimation.CrossFade ("burrowin");
		heroAttributesController.disableSkills = true;
		heroAttributesController.isInvincible = true;
	}



	void SkillPass1 ()
	{
		explosion.SendMessage (ACTIVATE, SendMessageOptions.DontRequireReceiver);
		heroAttributesController.isInvisible = true;
		heroAttributesController.cannotAttack = true;
		holeRenderer.enabled = true;
		hole.Play ("burrow_in");

	}

	/// <summary>
	/// Plays the first skill sound, which Update fires 0.9 s into the skill.
	/// </summary>
	void PlaySound ()
	{
		if (skill.sounds [0] != null) {
			AudioManager.instance.Play (skillPosition.audio, skill.sounds [0], false);
		}
	}

	/// <summary>
	/// The hole is detached from the hero so it stays where the hero went under. Its tint alpha
	/// fades from 0.5 to 0 over 2 s through UpdateAlpha, and AttachHole then puts it back.
	/// </summary>
	void SkillPass2 ()
	{
		hole.transform.parent = null;
		iTween.ValueTo (gameObject, iTween.Hash ("from", 0.5f, "to", 0, "time", 2f, "onupdate", "UpdateAlpha", "oncomplete", "AttachHole", "easeType", iTween.EaseType.easeInExpo));
		heroAttributesController.ActiveHeroRenderer (false);
		Invoke ("BringArmor", 0.1f);
		explosion.SendMessage (DEACTIVATE, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// isUnder lets Update drive the pile from the hero's chase state. The buff comes 0.2 s later,
	/// in StartArmorAnimation.
	/// </summary>
	void BringArmor ()
	{
		isUnder = true;
		pile.Play ("armorOut");
		Invoke ("StartArmorAnimation", 0.2f);
		if (skill.sounds [1] != null) {
			AudioManager.instance.Play (heroAttributesController.soundEffect, skill.sounds [1], true);

		}
	}
	/// <summary>
	/// Timeline from activation: step 1 at 0.01 s, sound at 0.9 s, going under at 1.2 s, pile at
	/// 1.3 s and buff at 1.5 s. Each didPass flag makes its step fire only once, even though the
	/// clock keeps running.
	/// </summary>
	void Update ()
	{
		if (isUsed == true) {
			timeToSkill += Time.deltaTime;
		
			if ((timeToSkill >= timeToPass1) && (didPass1 == false)) {
				didPass1 = true;
				SkillPass1 ();
			}
			if ((timeToSkill >= timeToPass2) && (didPass2 == false)) {
				didPass2 = true;
				PlaySound ();
			}
			if ((timeToSkill >= timeToPass3) && (didPass3 == false)) {
				didPass3 = true;
				SkillPass2 ();
			}
			// While underground, the pile animation, effects and looping sound run only while the
			// hero has a chase target. They start again the moment a new target appears.
			if (isUnder == true) {

				if (heroChase.m_chaseObject != null) {
					if (pileMoving.isPlaying == false) {
						avalanche.SendMessage (ACTIVATE, SendMessageOptions.DontRequireReceiver);
						stones.SendMessage (ACTIVATE, SendMessageOptions.DontRequireReceiver);
						pileMoving.CrossFade ("pile_moving");
						if (skill.sounds [1] != null) {
							AudioManager.instance.Play (heroAttributesController.soundEffect, skill.sounds [1], true);
						}

					}
				} else {
					if (pileMoving.isPlaying == true) {
						avalanche.SendMessage (DEACTIVATE, SendMessageOptions.DontRequireReceiver);
						avalanche.enabled = true;
						stones.SendMessage (DEACTIVATE, SendMessageOptions.DontRequireReceiver);
						pileMoving.Stop ();
						if (skill.sounds [1] != null) {
							AudioManager.instance.Stop (heroAttributesController.soundEffect, false);
						}
					}
				}
			}
			// ArmorDown sets the clock back to 0, so this fires 0.7 s after the armor drops. Steps
			// 1 to 3 do not repeat, because their flags stay set.
			if ((didBurrow == true) && (timeToSkill >= timeToPass4) && (didPass4 == false)) {
				didPass4 = true;
				BringPillbugBack ();
			}

		}
	}

	/// <summary>
	/// With duration[level] = 5, ArmorDown runs at about 1.5 + 5 = 6.5 s after activation.
	/// </summary>
	void StartArmorAnimation ()
	{
		skill.ApplyEffectBuff ();
		Invoke ("ArmorDown", duration [skill.indexLevel]);

		skill.exitSkillState = true;
	}

	/// <summary>
	/// This starts the surfacing sequence. The hole opens 0.3 s later, the hero reappears once
	/// Update sees 0.7 s on the reset clock, and Finished runs 2 s after ArmorDown. The hero body
	/// is made kinematic until Finished.
	/// </summary>
	void ArmorDown ()
	{
		if (skill.sounds [1] != null) {
			AudioManager.instance.Stop (heroAttributesController.soundEffect, true);
		}
		isUnder = false;
		didBurrow = true;
		heroRigidy.isKinematic = true;
		hero.SendMessage ("ClearChaseTarget", SendMessageOptions.DontRequireReceiver);

		pile.Play ("armorIn");
		Invoke ("OpenHoleOut", 0.3f);
		timeToSkill = 0;
		Invoke ("Finished", 2);
	}

	void OpenHoleOut ()
	{
		explosion.SendMessage (ACTIVATE, SendMessageOptions.DontRequireReceiver);
		holeRenderer.enabled = true;
		hole.Play ("burrow_out");
	}

	/// <summary>
	/// Shows the hero again and plays the exit animation at 1.7x speed. The hole is then detached
	/// and faded exactly as when going under.
	/// </summary>
	void BringPillbugBack ()
	{
		if (skill.sounds [2] != null) {
			AudioManager.instance.Play (skillPosition.audio, skill.sounds [2], false);
		}
		
		
		heroAttributesController.ActiveHeroRenderer (true);
		heroAnimation.gameObject.animation ["burrowout"].speed = 1.7f;
		heroAnimation.Play ("burrowout");
		hole.transform.parent = null;
		iTween.ValueTo (gameObject, iTween.Hash ("from", 0.5f, "to", 0, "time", 2f, "onupdate", "UpdateAlpha", "oncomplete", "AttachHole", "easeType", iTween.EaseType.easeInExpo));

	}

	/// <summary>
	/// Undoes the detach done for the fade: the hole is re-parented with zero scale, full tint
	/// alpha and its renderer off, ready for the next use.
	/// </summary>
	void AttachHole ()
	{
		hole.transform.localScale = Vector3.zero;
		hole.transform.parent = holeParent;
		hole.transform.localPosition = new Vector3 (0, 0.01f, 0);
		holeRenderer.material.SetColor ("_TintColor", new Color (0.5f, 0.5f, 0.5f, 1f));
		holeRenderer.enabled = false;
	}

	/// <summary>
	/// iTween callback. The RGB stays at 0.5 grey and only the alpha follows the tween value.
	/// </summary>
	void UpdateAlpha (float newAlpha)
	{
		newColor = new Color (0.5f, 0.5f, 0.5f, newAlpha);
		holeRenderer.material.SetColor ("_TintColor", newColor);
	}


	/// <summary>
	/// Gives the hero its physics back and returns control. A player gets the idle animation, and
	/// other heroes get the "AIIdle" state machine event.
	/// </summary>
	void Finished ()
	{
		heroRigidy.isKinematic = false;
		skill.heroAttributes.behavior.Fsm.Event ("OnNavigationRequestFailed");
		hero.SendMessage ("ClearChaseTarget", SendMessageOptions.DontRequireReceiver);
		if (heroAttributesController.isPlayer) {
			heroAnimation.CrossFade ("idle");
		} else {
			skill.heroAttributes.behavior.Fsm.Event ("AIIdle");
		}
		ResetScript ();
	

	}


	/// <summary>
	/// Restores the hero's flags, hides the pile, moves this object to the far-off dispose position
	/// and sets the cooldown for the current level. If no use is running, it reports failure to the
	/// skill instead.
	/// </summary>
	void ResetScript ()
	{
		if (isUsed == true) {
			didPass1 = false;
			didPass2 = false;
			timeToSkill = 0;	
			hole.transform.localScale = Vector3.zero;
			hole.transform.parent = holeParent;
			hole.transform.localPosition = new Vector3 (0, 0.01f, 0);
			holeRenderer.material.SetColor ("_TintColor", new Color (0.5f, 0.5f, 0.5f, 1f));

			pileParent.gameObject.SetActive (false);

		
			heroAttributesController.disableSkills = false;
			heroAttributesController.isInvincible = false;
			heroAttributesController.isInvisible = false;
			heroAttributesController.cannotAttack = false;
			explosion.SendMessage (DEACTIVATE, SendMessageOptions.DontRequireReceiver);
			myTransform.position = disposePosition;
			heroAttributesController.SetCooldown (skillIndex, cooldown [skill.indexLevel]);
			isUsed = false;
			skill.ResetScriptz ();
	
		} else {
			skill.FailSKill ();
		}
	}

}

/*
 * Throws a chakram that bounces between enemies and applies the skill effect on each hit.
 * ActivateSkill starts a clock. Update uses it to show the held chakram at 0.25 s, throw it at 1 s
 * and hand control back to the hero at 1.5 s. After the throw, Update also moves the chakram each
 * frame toward currTarget. A hit calls NextTarget, which takes the next entry from the targets
 * list that SetTarget and UnsetTarget maintain. The flight ends after numberOfTargets hits, when
 * the list runs out, or after 3 s, and ResetScript then returns everything to this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class PillbugChakram : MonoBehaviour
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
	private Renderer holdingChakram;
	private Transform chakram;
	private Renderer chakramRenderer;
	private Transform trail;
	public float speed;
	private Transform currTarget;
	public int targetNumbers;
	private int targetsCounter;
	/// <summary>
	/// Four hit effects, used in turn through hitIndex so that recent hits can still be showing.
	/// </summary>
	private Transform[] chakramHit = new Transform[4];
	private int hitIndex;
	private List<Transform> targets = new List<Transform> ();
	public int numberOfTargets = 3;
	private bool chakramMoving;
	private bool bStarted = false;
	private bool isUsed = false;
	private float timeToSkill = 0;
	private float timeToPass1 = 0.25f;
	private float timeToPass2 = 1f;
	private float timeToFinish = 1.5f;
	private float crakramTimeout = 3f;
	private float chakramTimerTimeout = 0;
	private bool didPass1 = false;
	private bool didPass2 = false;
	private bool didFinish = false;


	/// <summary>
	/// Caches references and hides the thrown chakram at the dispose position. bStarted turns any
	/// later call into a no-op.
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
		heroAnimation = hero.GetComponentInChildren <Animation> ();
		heroTransform = hero.transform;
		heroAttributesController = hero.GetComponent <AttributesController> ();
		myTransform = transform;
		
		holdingChakram = heroTransform.FindChild ("Graphics/PillbugPelvis/PillbugSpine1/PillbugSpine2/PillbugSpine3/PillbugRibcage/PillbugRCollarbone/PillbugRUpperarm/PillbugRForearm/PillbugRPalm/pill_rang").renderer;
		chakram = myTransform.FindChild ("pill_rang_pivot");
		trail = myTransform.FindChild ("pill_rang_pivot/trail");
		chakramHit [0] = myTransform.FindChild ("pill_rang_pivot/chakram_hit1");
		chakramHit [1] = myTransform.FindChild ("pill_rang_pivot/chakram_hit2");
		chakramHit [2] = myTransform.FindChild ("pill_rang_pivot/chakram_hit3");
		chakramHit [3] = myTransform.FindChild ("pill_rang_pivot/chakram_hit4");
		chakramMoving = false;
		trail.gameObject.SetActive (false);
		chakramRenderer = myTransform.FindChild ("pill_rang_pivot/pill_rangAnimation/pill_Rang").renderer;
		chakramRenderer.enabled = false;
		chakram.position = disposePosition;
		targets.Clear ();
		hitIndex = 0;
	}
	
	/// <summary>
	/// Ignored while a use is running, including while the chakram is still flying. The hit effects
	/// are unparented so each can stay at its hit point while the chakram moves on.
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
		didPass1 = false;
		didPass2 = false;
		didFinish = false;
		timeToSkill = 0;
		chakramTimerTimeout = 0;
		chakramMoving = false;
		hero.rigidbody.isKinematic = true;
		skillIndex = indexSkill;
		skillTargets.SetCanUseSkill (true);
		skillPosition.SetPositions ();
		
		heroAnimation.Play ("chakram");
		for (int i = 0; i < chakramHit.Length; i++) {
			chakramHit [i].parent = null;
		}
		
	}

	/// <summary>
	/// Adds a candidate only if it is not on the hero's layer and not on the "Morto" layer, and
	/// only once.
	/// </summary>
	public void SetTarget (Transform targ)
	{
		if (targ.gameObject.layer != hero.layer && targ.gameObject.layer != LayerMask.NameToLayer ("Morto")) {
			if (targets.Contains (targ) == false) {
			targets.Add (targ);			
			}
		}
	}

	public void UnsetTarget (Transform targ)
	{
		if (targ.gameObject.layer != hero.layer) {
			if (targets.Contains (targ) == true) {
				targets.Remove (targ);
			}
		}
	}
	public void SkillPass1 ()
	{

		didPass1 = true;
		
		holdingChakram.enabled = true;
	}

	/// <summary>
	/// Throws from the hero's position. Removing the opponent and then inserting it at index 0
	/// makes it the first target without a duplicate entry. The opponent is then taken off the
	/// list, so the list holds only the bounce targets.
	/// </summary>
	void SkillPass2 ()
	{
		
		didPass2 = true;
		
		if (skill.sounds [0] != null) {
			AudioManager.instance.Play (heroAttributesController.soundEffect, skill.sounds [0], false);
		}
		if (skill.sounds [1] != null) {
			AudioManager.instance.Play (skillPosition.audio, skill.sounds [1], true);
		}
		holdingChakram.enabled = false;
		chakram.parent = null;
		chakram.position = heroTransform.position;
		targets.Remove (skillPosition.myOpponent.transform);
		targets.Insert (0, skillPosition.myOpponent.transform);
		currTarget = targets [0];
		targets.RemoveAt (0);
		chakram.LookAt (currTarget);
		chakramMoving = true;
		chakramRenderer.enabled = true;
		trail.gameObject.SetActive (true);
	}

	void Finished ()
	{
		didFinish = true;

		hero.rigidbody.isKinematic = false;
		skill.exitSkillState = true;
	}

	public void Update ()
	{
		if (isUsed == true) {
			timeToSkill += Time.deltaTime;
		
			if ((timeToSkill > timeToPass1) && (didPass1 == false)) {
				SkillPass1 ();
			}
			if ((timeToSkill > timeToPass2) && (didPass2 == false)) {
				SkillPass2 ();
			}
			if ((timeToSkill > timeToFinish) && (didFinish == false)) {
				Finished ();
			}
		}
		
		// Flight runs only while the game is not paused. A hit counts when the chakram is within
		// two frame steps of the target. For example, speed 20 and smoothDeltaTime 0.02 give a 0.4
		// step and a 0.8 hit radius, so a single step cannot jump past the target.
		if (Time.timeScale > 0 && chakramMoving == true) {
			chakramTimerTimeout += Time.deltaTime;
			if (chakramTimerTimeout >= crakramTimeout) {
				chakramMoving = false;
				
				ResetScript ();
			} else if (Vector3.Distance (chakram.position, currTarget.position) <= (speed * Time.smoothDeltaTime * 2)) {
				if (skill.sounds [2] != null) {
					AudioManager.instance.Play (currTarget.GetComponent <AttributesController> ().soundEffect, skill.sounds [2], false);
				}
				
				skill.ApplyEffectCurrentAgent (currTarget.gameObject);
				chakramHit [hitIndex].position = new Vector3 (chakram.position.x, 0.3f, chakram.position.z);
				chakramHit [hitIndex].SendMessage (ACTIVATE, SendMessageOptions.DontRequireReceiver);
				NextTarget ();
			} else {
				chakram.LookAt (currTarget.position);
				chakram.Translate (chakram.forward * speed * Time.smoothDeltaTime, Space.World);
			}
		}
	}
	/// <summary>
	/// targetsCounter counts hits. With numberOfTargets = 3, the hits leave it at 1, 2 and then 3,
	/// and the third hit ends the flight. A target that is dead or on "Morto" is skipped by undoing
	/// its count and recursing, so it does not use up a hit.
	/// </summary>
	void NextTarget ()
	{
		
		targetsCounter += 1;
		hitIndex += 1;
		if (hitIndex >= chakramHit.Length) {
			hitIndex = 0;
		}
		
		if ((targets.Count > 0) && (targetsCounter < numberOfTargets)) {
			currTarget = targets [0];
			targets.RemoveAt (0);
			if (currTarget.gameObject.GetComponent <AttributesController> () != null) {
				if ((currTarget.gameObject.GetComponent <AttributesController> ().hpCurrent <= 0) || (currTarget.gameObject.layer == LayerMask.NameToLayer ("Morto"))) {
					targetsCounter -= 1;
					NextTarget ();
				} else {
					// Only a live target with an AttributesController becomes the new
					// skillPosition parent.
					skillPosition.parent = currTarget.gameObject;
				}
			}
		} else {			
			chakramMoving = false;
			FinishedSkill ();
		}
	}
	/// <summary>
	/// Ends the flight early. It reattaches the effects and clears the list, then waits 0.7 s
	/// before ResetScript while the looping sound fades out.
	/// </summary>
	void FinishedSkill ()
	{
		for (int i = 0; i < chakramHit.Length; i++) {
			chakramHit [i].parent = myTransform;
		}
		hitIndex = 0;
		targetsCounter = 0;
		Invoke ("ResetScript", 0.7f);
		chakramRenderer.enabled = false;
		targets.Clear ();
		if (skill.sounds [1] != null) {
			AudioManager.instance.FadeOutSource (skillPosition.audio);			
		}
	}

	/// <summary>
	/// Also reached directly on the 3 s timeout. It returns the chakram under this object at the
	/// local origin, disposes this object, sets the cooldown and frees the skill for the next use.
	/// If no use is running, it reports failure instead.
	/// </summary>
	void ResetScript ()
	{
		if (isUsed == true) {
			for (int i = 0; i < chakramHit.Length; i++) {
				chakramHit [i].parent = myTransform;
			}
			hitIndex = 0;
			targetsCounter = 0;
			targets.Clear ();
			chakramMoving = false;
			chakramTimerTimeout = 0;
			chakramRenderer.enabled = false;
			trail.gameObject.SetActive (false);
			holdingChakram.enabled = false;
			chakram.parent = myTransform;
			chakram.localPosition = Vector3.zero;
			myTransform.position = disposePosition;
			if (skill.sounds [1] != null) {
				AudioManager.instance.Stop (skillPosition.audio, true);
			}
			heroAttributesController.SetCooldown (skillIndex, cooldown [skill.indexLevel]);
			skill.ResetScriptz ();
			isUsed = false;
		} else {
			skill.FailSKill ();
		}
	}
}

/*
 * Plays attackSound1 through the shared AudioManager instance when HitSound or Attack is invoked,
 * and skips playback when no source is assigned.
 */
using UnityEngine;

public class AnimationSkillEvent : MonoBehaviour {

	public string[] functionToActivate, 
					functionToDeactivate,
					fxEvent1,
					fxEvent2,
					fxEvent3,
					soundFX;
	public AudioSource attackSound1, attackSound2;

	void HitSound() {
		if(attackSound1 != null)
			AudioManager.instance.Play(attackSound1);
	}

	void Attack() {
		if(attackSound1 != null)
			AudioManager.instance.Play(attackSound1);
	}

	void Attack2() {

	}

	void RangedAttack() {
	}
	
	void RangedAttack2() {
	}
}

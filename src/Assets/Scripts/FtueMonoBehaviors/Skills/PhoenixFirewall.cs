using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Phoenix firewall.
/// </summary>
public class PhoenixFirewall : MonoBehaviour
{
	#region Constants
	/// <summary>
	/// Message names broadcast to this object's children. DontRequireReceiver lets children without
	/// a matching method ignore them.
	/// </summary>
	private const string ACTIVATE = "Activate";
	private const string DEACTIVATE = "Deactivate";
	#endregion
	#region Private members.
	/// <summary>
	/// The hero game object.
	/// </summary>
	private GameObject hero;
	private Animation heroAnimation;
	private Transform heroTransform;
	private AttributesController heroAttributesController;
	private Skill skill; // Skill.
	private SkillPosition skillPosition;
	private SkillTargets skillTargets;
	/// <summary>
	/// The cooldown.
	/// The duration.
	/// </summary>
	public float[] cooldown, duration;
	private int skillIndex = -1;
	/// <summary>
	/// This transform.
	/// </summary>
	private Transform myTransform;
	
	/// <summary>
	/// The dispose position.
	/// </summary>
	private Vector3 disposePosition;
	/// <summary>
	/// Is using the skill
	/// </summary>
	private bool didIt;
	private bool dismissWall; // check when remove wall
	private bool burning; // is on fire
	private int shotIndex;
	
	/// <summary>
	/// The speed of the shot, and the distance at which it lands.
	/// </summary>
	public float speed, minDistance;
	
	private float effectFrequency;
	private float effectFrequencyTimer;
	#endregion
	#region Public members.
	/// <summary>
	/// Bes the started.
	/// </summary>
	public bool bStarted;
	/// <summary>
	/// The list of target.
	/// </summary>
	public List<Transform> targets = new List<Transform>();
	/// <summary>
	/// The list of trails.
	/// </summary>
	private List<Transform> trails = new List<Transform>();
	/// <summary>
	/// The list of shots.
	/// </summary>
	public List<Transform> shots = new List<Transform>();
	/// <summary>
	/// The list of fireplaces.
	/// </summary>
	public List<Transform> fireplace = new List<Transform>();
	/// <summary>
	/// The list of burn floors.
	/// </summary>
	public List<Transform> burnFloor = new List<Transform>();
	#endregion
	
	#region Time schedules
	/// <summary>
	/// The parameters of the skill.
	/// </summary>
	private float timeToPass1 = 0.5f, timeToFinish = 1.3f;
	
	/// <summary>
	/// pass1 already done?
	/// </summary>
	private bool didPass1, didFinish;
	/// <summary>
	/// Calculates the time from the begining of the method.
	/// </summary>
	private float timeToSkill;
	#endregion
	/// <summary>
	/// Is already using
	/// </summary>
	private bool isUsed;
	/// <summary>
	/// The current target position.
	/// </summary>
	private Vector3 target;
	/// <summary>
	/// The this shot
	/// </summary>
	private Transform shot;
	/// <summary>
	/// One flag per shot slot. StartMe and ActivateSkill assume at least five entries in shots,
	/// fireplace, burnFloor and targets.
	/// </summary>
	private bool[] didShots = new bool[5];
	
	#region Unity methods.
	/// <summary>
	/// Runs only once because of bStarted, so trails gets one entry per shot and no duplicates.
	/// </summary>
	private void StartMe()
	{
		if(bStarted)
		{
			return;
		}
		
		bStarted = true;
		// Objects are parked far below the scene instead of being disabled.
		disposePosition = new Vector3(
			0,
			-5000,
			0);
		skillTargets = GetComponentInChildren<SkillTargets>();
		skillPosition = GetComponentInChildren<SkillPosition>();
		skill = GetComponent<Skill>();
		
		hero = skill.hero;
		heroAnimation = hero.transform.FindChild("Graphics").GetComponent<Animation>();
		heroTransform = hero.transform;
		heroAttributesController = hero.GetComponent<AttributesController>();
		
		myTransform = transform;
		didIt = false;
		
		for(int i = 0; i < didShots.Length; i++)
		{
			didShots[i] = false;
			// trails[i] belongs to shots[i]. RemoveWall depends on that index matching
			// fireplace[i].
			trails.Add(shots[i].FindChild("ShotPivot/phoenix_shot/trail"));
		}
		effectFrequency = 1;
		effectFrequencyTimer = effectFrequency;
	}
	
	/// <summary>
	/// Activates the skill.
	/// Also treats this skill, since the cool down until the skill can be activated.
	/// </summary>
	/// <param name="indexSkill">Index skill.</param>
	public void ActivateSkill(int indexSkill)
	{
		// Ignores a new activation while a cast is running, and any activation for another skill
		// index.
		if(isUsed) return;
		if(indexSkill!=skill.indexSkill) return;
		hero.GetComponent<SkillController>().skillState[indexSkill] = SkillController.state.Using;
		
		isUsed = true;
		didPass1 = false; didFinish = false;
		timeToSkill = 0f;
		// The hero stays kinematic from here until Finished, about 1.3 s later.
		hero.rigidbody.isKinematic = true;
		
		if(skill.sounds[0]!=null) 
			AudioManager.instance.Play(skillTargets.audio, skill.sounds[0], false);
		effectFrequencyTimer = effectFrequency;
		skillIndex = indexSkill;
		
		skillPosition.SetPositions();
		skillTargets.SetCanUseSkill(true);
		skillPosition.transform.rotation = heroTransform.rotation;
		heroAnimation.Play("firewall");
		// Resetting to 0 makes the five DoShot calls in SkillPass1 fill slots 0 to 4 in order.
		shotIndex = 0;
		dismissWall = false;
		burning = false;
		
		gameObject.BroadcastMessage(ACTIVATE, SendMessageOptions.DontRequireReceiver);
		
		// Hides the objects left by the previous cast before it starts again.
		for(int i = 0; i < 5; i++)
		{
			fireplace[i].position = disposePosition;
			burnFloor[i].position = disposePosition;
			shots[i].position = disposePosition;
		}
	}
	
	public void DoShot()
	{
		if(!isUsed) return;

		// The flag hands this slot to Update, which steers it toward targets[shotIndex].
		didShots[shotIndex] = true;
		
		shots[shotIndex].parent = skillPosition.transform; 
		shots[shotIndex].position = new Vector3(heroTransform.position.x, 0.7f, heroTransform.position.z);
		shots[shotIndex].LookAt(targets[shotIndex]);
		// Starts the shot at a height of 0.7 and 0.3 units in front of the hero, not inside the
		// hero.
		shots[shotIndex].Translate(shots[shotIndex].forward * 0.3f, Space.World);
		
		trails[shotIndex].gameObject.SetActive(true);
		
		// Wraps at shots.Count. With five shots, the five calls use each slot exactly once.
		shotIndex++;
		if(shotIndex >= shots.Count) 
			shotIndex = 0;
	}
	
	/// <summary>
	/// Calls on pass1.
	/// </summary>
	public void SkillPass1()
	{
		if(skill.sounds[1]!=null) 
			AudioManager.instance.Play(skillTargets.audio, skill.sounds[1], false);
		
		// Five shots, 0.1 s apart, spread over 0.4 s.
		Invoke("DoShot", 0f);
		Invoke("DoShot", 0.1f);
		Invoke("DoShot", 0.2f);
		Invoke("DoShot", 0.3f);
		Invoke("DoShot", 0.4f);
		
		didIt = true;
		didPass1 = true;
	}
	
	public void DeactiveShot(int index)
	{
		if(skill.sounds[2]!=null) 
			AudioManager.instance.Play(skillTargets.audio, skill.sounds[2], true);
		
		// The wall appears where this shot's target is, not where the shot is. The burn floor
		// fades in over 2 s.
		fireplace[index].position = targets[index].position;
		burnFloor[index].position = targets[index].position;
		iTween.FadeTo(burnFloor[index].gameObject, iTween.Hash("alpha", 1, "time", 2f));
		
		// Plays the clip forward from its start. RemoveWall plays the same clip backward from its
		// end.
		fireplace[index].animation["firewall_fireplace"].speed = 1;
		fireplace[index].animation["firewall_fireplace"].time = 0;
		fireplace[index].animation.Play();
		
		// Clearing the flag stops Update from moving this shot, so each landing runs this method
		// only once.
		didShots[index] = false;
		trails[index].position = shots[index].position;
		shots[index].position = disposePosition;
		shots[index].parent = myTransform;
		shots[index].localScale = Vector3.one;
		
		// Restarting the timer means the wall is removed duration[indexLevel] seconds after the
		// last shot lands. For example, with a duration of 4 and the last landing at 0.9 s,
		// removal happens at about 4.9 s.
		CancelInvoke("RemoveWall");
		Invoke("RemoveWall", duration[skill.indexLevel]);
	}
	
	public void DismissFireplace()
	{
		if(skill.sounds[3]!=null) 
			AudioManager.instance.Play(skillTargets.audio, skill.sounds[3], false);
		
		burning = false;
		// The teardown runs only after RemoveWall has set dismissWall. Floors fade out over 2 s
		// after a 1 s delay. Only burnFloor[0] calls FinishSkill, so FinishSkill runs once, about
		// 3 s later.
		if(dismissWall)
		{	
			if(skillTargets.audio.clip!=null) 
				AudioManager.instance.FadeOutSource(skillTargets.audio);
			
			foreach(Transform trans in fireplace)
			{
				trans.position = disposePosition;
			}
			iTween.FadeTo(burnFloor[0].gameObject, iTween.Hash("alpha", 0, "time", 2f, "delay", 1f, "oncomplete", "FinishSkill", "oncompletetarget", gameObject));
			iTween.FadeTo(burnFloor[1].gameObject, iTween.Hash("alpha", 0, "time", 2f, "delay", 1f));
			iTween.FadeTo(burnFloor[2].gameObject, iTween.Hash("alpha", 0, "time", 2f, "delay", 1f));
			iTween.FadeTo(burnFloor[3].gameObject, iTween.Hash("alpha", 0, "time", 2f, "delay", 1f));
			iTween.FadeTo(burnFloor[4].gameObject, iTween.Hash("alpha", 0, "time", 2f, "delay", 1f));
		}
	}
	
	public void FinishSkill()
	{
		if(!isUsed) return;
		foreach(Transform trans in burnFloor)
		{
			trans.position = disposePosition;
		}
		
		ResetScript();
	}
	
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	public void Update()
	{
		// SkillPass1 runs after 0.5 s and Finished after 1.3 s, each once per cast because of
		// their flags.
		if(isUsed)
		{
			timeToSkill += Time.deltaTime;
			if(timeToSkill>timeToPass1 && !didPass1)
				SkillPass1();
			
			if(timeToSkill>timeToFinish && !didFinish)
				Finished();
		}
		
		if(didIt)
		{
			// While paused, shots hold their position.
			if(Time.timeScale <= 0)
				return;
			for(int i = 0; i < didShots.Length; i++)
			{
				if(didShots[i])
				{
					target = targets[i].position;
					shot = shots[i];
					shot.LookAt(target);
					// Re-aims every frame, so the shot follows a moving target. For example, with
					// a speed of 10 and a 0.02 s frame, the shot moves 0.2 units.
					shot.Translate(shot.forward * (speed * Time.smoothDeltaTime), Space.World);
					
					if(Vector3.Distance(
						shots[i].position,
						target) <= minDistance)
					{
						DeactiveShot(i);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Removes the wall.
	/// </summary>
	public void RemoveWall()
	{
		if(!isUsed) return;
		foreach(Transform tr in trails)
		{
			tr.gameObject.SetActive(false);
			tr.position = disposePosition;
			
			// IndexOf gives the slot number, so each trail pairs with its own fireplace. Playing
			// at speed -1 from the clip's length runs the opening clip in reverse.
			fireplace[trails.IndexOf(tr)].animation["firewall_fireplace"].speed = -1;
			fireplace[trails.IndexOf(tr)].animation["firewall_fireplace"].time = fireplace[trails.IndexOf(tr)].animation["firewall_fireplace"].length;
			fireplace[trails.IndexOf(tr)].animation.Play();

			// Tells the next DismissFireplace call to do the final teardown.
			dismissWall = true;
		}
	}
	
	/// <summary>
	/// Finish the use of skill
	/// </summary>
	public void Finished()
	{
		// Frees the hero and leaves the skill state. isUsed stays true, so the wall and shots keep
		// running until ResetScript.
		hero.rigidbody.isKinematic = false;
		skill.exitSkillState = true;
		didFinish = true;
	}
	
	/// <summary>
	/// Reset the specified skill.
	/// This method can be call by the skill method or even for the skill controller if the player
	/// already have skill points (<seealso cref="ResetScriptz"/>.
	/// </summary>
	private void ResetScript()
	{
		// The cooldown is set from the current level only when a cast was running. Otherwise the
		// skill is reported as failed.
		if(isUsed)
		{
			if(skill.sounds[2]!=null) 
				AudioManager.instance.Stop(skillTargets.audio, true);
			
			gameObject.BroadcastMessage(DEACTIVATE, SendMessageOptions.DontRequireReceiver);
			myTransform.position = disposePosition;
			
			dismissWall = false;
			
			heroAttributesController.SetCooldown(skillIndex, 
				cooldown[skill.indexLevel]);
			isUsed = false;
			skill.ResetScriptz();
		}
		else
		{
			skill.FailSKill();
		}
	}
	#endregion
}

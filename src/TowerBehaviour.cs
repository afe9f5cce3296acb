using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tower that queues enemies entering its trigger, fires pooled ammunition at one target per
/// shootingInterval and, when destroyed, swaps its static model for an animated one.
/// </summary>
public class TowerBehaviour : MonoBehaviour
{
	private bool bActive = true;
	private Transform heroAttackerTarget;
	// This Tower target objective
	public Transform mainTarget;
	public List<Transform> minionsTargets = new List<Transform>();
	public List<Transform> heroesTargets = new List<Transform>();
	public int myLayer;
	public List<Ammunition> lstAmmunition = new List<Ammunition>();
	public Transform Shooter;
	public int totalAmmunition = 10;
	public float targetCheckoutInterval = 0.5f;
	public float shootingInterval = 0.5f;
	public float damage;
	
	private float checkoutTimer;
	private float shootTimer;
	private int shootIndex;
	
	private float maxRange;
	
	private int enemyLayer;
	private int otherLayer;
	private int mortoLayer;
	
	public GameObject radial;
	public GameObject towerStatic;
	public GameObject towerAnim;
	public GameObject healthBar;
	
	private AudioSource attackSound;
	private AudioSource destroyTower;
	
	public bool isUndestructible;
	
	private bool hasShot;
	
	#region monobehaviour volta
	/// <summary>
	/// Unity does not call this method itself; it must run before FixedUpdate relies on enemyLayer,
	/// maxRange and the ammunition pool.
	/// </summary>
	private void AwakeCharacter()
	{
	  myLayer = gameObject.layer;
	  
	    // A tower on TriggerBlue fires at RedSide; any other layer fires at BlueSide.
	    if (LayerMask.LayerToName(myLayer) == "TriggerBlue")
		{
			enemyLayer = LayerMask.NameToLayer("RedSide");
		}else
		{
			enemyLayer = LayerMask.NameToLayer("BlueSide");
		}
	
		mortoLayer = LayerMask.NameToLayer("Morto");
		
		shootTimer = shootingInterval;
		
		// The negated value of the parent's damage is stored and passed to Shoot unchanged.
		damage = -transform.parent.GetComponent<AttributesController>().damage;
		
		if (lstAmmunition.Count > 0)
		{
			// Starts at 1 because slot 0 holds the template: totalAmmunition 10 adds 9 clones,
			// giving 10 entries.
			for (int a = 1; a < totalAmmunition; a++)
			{
				GameObject clone;
				clone = Instantiate(lstAmmunition[0].gameObject, new Vector3(5000, 5000, 5000), Quaternion.identity) as GameObject;
				clone.SetActive(false);
				lstAmmunition.Add(clone.GetComponent<Ammunition>());
			}
			
			GameObject firstShot;
			// Slot 0 is then replaced by one more clone, so every entry is an instance and the
			// template itself is never fired.
			firstShot = Instantiate(lstAmmunition[0].gameObject, new Vector3(5000, 5000, 5000), Quaternion.identity) as GameObject;
			firstShot.SetActive(false);
			lstAmmunition[0] = firstShot.GetComponent<Ammunition>();
		}
		
		// Range is the trigger sphere's radius; a main target beyond it is dropped at the next
		// checkout.
		maxRange = GetComponent<SphereCollider>().radius;
		
		attackSound = GetComponent<AudioSource>();
		if (attackSound != null)
		{
			attackSound.dopplerLevel = 1f;
			attackSound.minDistance = 3f;
			attackSound.maxDistance = 22f;
		}		
	
		if(towerAnim != null)
		{
			destroyTower = towerAnim.audio;
		}
		
		if(destroyTower != null)
		{
			destroyTower.dopplerLevel = 1f;
			destroyTower.minDistance = 3f;
			destroyTower.maxDistance = 22f;
		}
	}

	void FixedUpdate ()
	{
		if(bActive)
		{
			if(checkoutTimer > targetCheckoutInterval)
			{
				checkoutTimer = 0f;
				
				// Retargets every targetCheckoutInterval when the target is gone, on the Morto
				// layer or out of range; minions come before heroes, each queue first in first
				// out.
				if(mainTarget == null ||
				   mainTarget.gameObject.layer == mortoLayer ||
				    (mainTarget != null && Vector3.Distance(mainTarget.position, transform.position) > maxRange)
				    )
				{
					if(minionsTargets.Count > 0)
					{
						mainTarget = minionsTargets[0];
						minionsTargets.RemoveAt(0);
					}else if(heroesTargets.Count > 0)
					{
						mainTarget = heroesTargets[0];
						heroesTargets.RemoveAt(0);
					}else
					{
						mainTarget = null;
					}
				}
			}
			if (heroAttackerTarget == null)
			{
				if(mainTarget != null && shootTimer >= shootingInterval && mainTarget)
				{
					// An invisible target goes back to the end of its queue, and no shot is fired
					// this step.
					if(mainTarget.GetComponent<AttributesController>().isInvisible)
					{
						if(mainTarget.tag == "Hero")
						{
							heroesTargets.Add(mainTarget);
						}else{
							minionsTargets.Add(mainTarget);
						}
						
						mainTarget = null;
						return;
					}
					
					// The slot is activated before Shoot and deactivated again if Shoot reports no
					// shot.
					lstAmmunition[shootIndex].gameObject.SetActive(true);
					
					if(Shooter != null)
					{
						hasShot = lstAmmunition[shootIndex].Shoot(Shooter.position, mainTarget, damage);
					}else{
						hasShot = lstAmmunition[shootIndex].Shoot(transform.position, mainTarget, damage);
					}
					
					if(hasShot)
					{
						if(attackSound != null)
						{
							AudioManager.instance.Play(attackSound);
						}
						
						shootTimer = 0f;
						radial.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
						radial.animation.Play();
						shootIndex ++;
						
						if(shootIndex >= lstAmmunition.Count)
						{
							shootIndex = 0;
						}
					}else
					{
						lstAmmunition[shootIndex].gameObject.SetActive(false);
					}
				}
			}else
			{
				// A set heroAttackerTarget takes precedence over the queued main target.
				if(shootTimer >= shootingInterval)
				{
					if(heroAttackerTarget.GetComponent<AttributesController>().isInvisible)
					{
						heroAttackerTarget = null;
						return;
					}
					
					lstAmmunition[shootIndex].gameObject.SetActive(true);
					
					if(Shooter != null)
					{
						hasShot = lstAmmunition[shootIndex].Shoot(Shooter.position, heroAttackerTarget, damage);
					}else{
						hasShot = lstAmmunition[shootIndex].Shoot(transform.position, heroAttackerTarget, damage);
					}
					
					if(hasShot)
					{
						if(attackSound != null)
						{
							AudioManager.instance.Play(attackSound);
						}
						
						shootTimer = 0f;
						radial.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
						radial.animation.Play();
						shootIndex ++;
						
						if(shootIndex >= lstAmmunition.Count)
						{
							shootIndex = 0;
						}
					}else
					{
						lstAmmunition[shootIndex].gameObject.SetActive(false);
					}
				}
			}
	
			// The shot timer stops growing at the interval, so an idle tower can fire as soon as a
			// target appears.
			if(shootTimer < shootingInterval)
			{
				shootTimer += Time.fixedDeltaTime;
			}
			checkoutTimer += Time.fixedDeltaTime;
		}
	}

	void OnTriggerEnter(Collider col)
	{
		// Unity still sends trigger events to a disabled component, so the check is made
		// explicitly.
		if(!this.enabled) return;
		
		otherLayer = col.gameObject.layer;
		
		if(bActive)
		{
			if(otherLayer == enemyLayer)
			{
				// Only objects with an AttributesController are queued, because FixedUpdate reads
				// it from the target before firing.
				if(col.GetComponent<AttributesController>() != null)
				{
					if(col.gameObject.tag == "Hero")
					{
						heroesTargets.Add(col.transform);
					}else{
						minionsTargets.Add(col.transform);
					}
				}
			}
		}
	}

	void OnTriggerExit(Collider col)
	{
		if(!this.enabled) return;
			
		if(bActive)
		{
			if(mainTarget == col.transform)
			{
				mainTarget = null;
			}
	
			if(heroesTargets.Contains(col.transform))
			{
				heroesTargets.Remove(col.transform);
			}
	
			if(minionsTargets.Contains(col.transform))
			{
				minionsTargets.Remove(col.transform);
			}
		
			if(heroAttackerTarget == col.transform)
			{
				heroAttackerTarget = null;
			}
		}
	}
	#endregion
	
	#region methods
	private void DestroyTower()
	{
		// An undestructible tower skips the destruction effects but still reports to the tutorial.
		if(!isUndestructible)
		{
			if(destroyTower != null)
			{
				AudioManager.instance.Play(destroyTower);
			}
			
			bActive = false;
			
			iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("y", .5, "time", .5f)); 
			
			healthBar = transform.parent.GetComponent<HealthManager>().healthBar.gameObject;
			
			foreach (Transform child in healthBar.transform.GetComponentsInChildren<Transform>())
			{
				child.gameObject.SetActive(false);
			}
			
			foreach (Renderer childRenderer in towerStatic.transform.GetComponentsInChildren<Renderer>()) { 
				childRenderer.enabled = false;
			}
			
			foreach (Renderer childRenderer in towerAnim.GetComponentsInChildren<Renderer>()) { 
				childRenderer.enabled = true; 
			}
			
			foreach (Animation childAnimation in towerAnim.GetComponentsInChildren<Animation>()) { 
				childAnimation.Play();
			}
			
			towerAnim.BroadcastMessage("Activate", SendMessageOptions.DontRequireReceiver);
			
			// The parent moves to the Morto layer, which towers treat as a dead target and drop.
			transform.parent.gameObject.layer = mortoLayer;
			
			foreach (FootprintComponent childFootprint in transform.parent.GetComponentsInChildren<FootprintComponent>()) { 
				childFootprint.enabled = false;
			}
		}
		
		if(MapInfoLoader.primaryObjective == MapInfoLoader.PrimaryObjective.TUTORIAL && myLayer==LayerMask.NameToLayer("TriggerRed"))
		{
			TutorialManager.instance.TowerDestroyed();
		}
	}
	
	private void Finish()
	{
		foreach (Renderer childRenderer in towerAnim.GetComponentsInChildren<Renderer>()) { 
			childRenderer.enabled = false; 
		}
	}
	#endregion
}

/*
 * A homing projectile. Shoot places it at an origin and arms it toward a target, unless that
 * target's AttributesController reports it invisible. Update then turns and moves it each frame
 * until it is within two frames' travel of the target. HitEvent then applies the rounded damage
 * and moves the hit effect onto the target. FinishShot runs one second later to re-parent the hit
 * effect under the projectile and deactivate the object.
 */
using UnityEngine;


public class Ammunition : MonoBehaviour 
{	

	public bool activated;
	public Transform target;
	public float speed;
    private int damage;
	public GameObject hit;
	public GameObject shot;
	Transform myTransform;

    public bool BeginShotForward;
    public float NumberOfMovesForward;

	void Awake () {
		myTransform = transform;		
	}	
	
	public bool Shoot ( Vector3 origin, Transform newTarget, float hitDamage )
	{  
		if(newTarget.GetComponent<AttributesController>().isInvisible)
			return false;
		
		if(shot != null)
			shot.SetActive(true);

		myTransform.position = origin;
		target = newTarget;
		activated = true;

        if (BeginShotForward)
        {            
            myTransform.LookAt(target);
            // Pushes the start point ahead along the facing toward the target by
            // NumberOfMovesForward / 10 units, so a value of 5 starts the shot 0.5 units forward.
            myTransform.Translate((transform.forward) * NumberOfMovesForward / 10, Space.World);
        }

        damage =  Mathf.RoundToInt(hitDamage);        
		
		return true;        
	}		
	
	public void HitEvent ()
	{   
		if(target != null && target.GetComponent<AttributesController>() != null)
        {
            target.GetComponent<AttributesController>().SetCurrentHealth(damage,false);
            
            if(hit != null)
                hit.transform.parent = target.transform;

            if(shot != null)
				shot.SetActive(false);
        }   
		
		activated = false;
		// The projectile stays disabled for flight but alive for one second, so the hit effect,
		// parented to the target, can run before FinishShot re-parents it.
		Invoke("FinishShot", 1);

        if (hit != null)
        {
            hit.transform.position = target.collider.bounds.center;
            hit.BroadcastMessage("Activate",SendMessageOptions.DontRequireReceiver);
        }
	}
	
	
	void FinishShot () {
		if(hit != null)
		{
			hit.transform.parent = transform;
			hit.transform.position = new Vector3(0,1,0);
		}
		
		gameObject.SetActive(false);
	}	
	
	
	void Update () {	
		if(Time.timeScale <= 0)
			return;			
			
		// If the target is destroyed mid-flight, the shot ends at once and no damage is dealt.
		if(activated && target == null)
		{
			activated = false;
			FinishShot();
		}
		
		if(activated)
		{
			myTransform.LookAt(target);	
			myTransform.Translate((transform.forward) * speed * Time.smoothDeltaTime, Space.World);
			
			// Hit radius is two frames of travel: with speed 10 and a 0.02 s frame the shot hits
			// within 0.4 units.
			if(Vector3.Distance (myTransform.position, target.position) <= speed * Time.smoothDeltaTime * 2)
			{
				HitEvent();
			}
		}
	}	
}

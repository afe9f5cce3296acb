/*
 * Shows an object's health on a progress bar. Awake replaces the prefab reference with a fresh
 * clone. StartHealth must run before the other methods: it sets max and current health and, when
 * no bar is assigned, takes the bar, its renderers and an optional level label from that clone.
 * Every health change rewrites the bar as the fraction current/max.
 */
using UnityEngine;
public class HealthManager : MonoBehaviour {

	public UIProgressBar healthBar;
    public UIButton levelLabel;
    public float MaxHealth;
	
	float CurrentHealth;

    public Transform mapX;	
	float barValue;
	
	public GameObject healthBarPrefab;
	public Renderer[] barRenderer;
	
	void Awake () {
		if(healthBarPrefab != null)
		{
			healthBarPrefab = Instantiate(healthBarPrefab) as GameObject;
		}
	}
	
	public void StartHealth(float hpMax)
	{
		MaxHealth = hpMax;
		CurrentHealth = hpMax;

        if (healthBar == null && healthBarPrefab != null)
        {
            //Componente de rotacao - adicionar map/X
            keepRotation myKeepRotation = GetComponentInChildren<keepRotation>();
            if (myKeepRotation != null)
            {
                mapX = myKeepRotation.transform;

                // Hero-tagged objects get the rotation child scaled to 15 on every axis.
                if (gameObject.tag == "Hero")
                    mapX.localScale = new Vector3(15, 15, 15);
            }

            healthBar = healthBarPrefab.GetComponent<UIProgressBar>();
            barRenderer = healthBar.transform.GetComponentsInChildren<Renderer>();

            if (healthBar.transform.Find("LevelBG") != null)
            {
                levelLabel = healthBar.transform.Find("LevelBG").GetComponent<UIButton>();
            }
        }
		
		// Links the bar back to this object and lets it initialise before the first value is
		// written.
		healthBar.GetComponent<HealthBar>().MyParent = transform;
		healthBar.SendMessage("AwakeHealth",SendMessageOptions.DontRequireReceiver);
		UpdateHealthBar();
	}

    public void UpdateLevel(int level)
    {
        if (levelLabel != null)
        {
            levelLabel.Text = level.ToString();
        }
    }
	
	public void SetDamage ( float damage )
	{	
		// Health is not clamped here, so it can fall below zero and push the bar value negative.
		CurrentHealth -= damage;
		UpdateHealthBar();
	}
	
	
	public void SetHp ( float hp )
	{
		CurrentHealth = hp;
		UpdateHealthBar();
	}
	
	void UpdateHealthBar ()
	{		
		// For example, 30 current of 120 max gives a bar value of 0.25.
		barValue = CurrentHealth/MaxHealth;
		healthBar.Value = barValue;
	}
	
	public void HideHealthBar() 
	{
		healthBar.GetComponent<HealthBar>().dead = true;		
		if(barRenderer[0].enabled)
		{
			foreach(Renderer barr in barRenderer)
				barr.enabled = false;
		}		
	}
	
	public void ShowHealthBar ()
	{
		healthBar.GetComponent<HealthBar>().dead = false;
		if(!barRenderer[0].enabled)
		{
			foreach(Renderer barr in barRenderer)
				barr.enabled = true;
		}
	}
}

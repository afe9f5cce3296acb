/*
 * Animates a number label so it counts from an old value to a new one by a fixed step on each
 * physics tick, once SetValues starts it.
 */
using UnityEngine;

public class GradualTextUpdate : MonoBehaviour {
	private SpriteText st;
	public bool bUpdateValues = false;
	private int showingValue, finalValue;
	private int updateScale = 3; // Vai ser incrementado esse valor a cada update
	
	// Use this for initialization
	void Start () {
		st = GetComponent<SpriteText>();
	}
	
	/// <summary>
	/// Both floats are truncated to int. Counting only goes upward, so 10 to 17 shows 13, 16, then
	/// 17. A new value below the old one is shown at once on the next tick.
	/// </summary>
	public void SetValues(float oldValue, float newValue) {
		showingValue = (int)oldValue;
		finalValue= (int)newValue;
		bUpdateValues = true;
	}
	
	void FixedUpdate () {
		if (bUpdateValues) {
			showingValue+=updateScale;
			if (showingValue >= finalValue) {
				showingValue = finalValue;
				bUpdateValues = false;
			}
			
			st.Text = showingValue.ToString();
		}
		
	}
}

using UnityEngine;

public class AjustTextScale : MonoBehaviour {
	public Vector3 size = Vector3.one;
	

	// Use this for initialization
	void Start () {
		Invoke("SetS", .15f);
	}
	
	// Update is called once per frame
	void Update () {
		SetS();
	}
	
	/// <summary>
	/// Disables only after changing the scale. If the scale already equals size, it stays enabled
	/// and checks every frame.
	/// </summary>
	void SetS(){
		if(transform.localScale!=size){
			transform.localScale = size;
			enabled=false;
		}
	}
}

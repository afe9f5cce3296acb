/*
 * On start, points the attached UIButton at the Android method name and destroys every object in
 * the iPhone sprite list.
 */
using UnityEngine;
using System.Collections;

public class ChangeButton : MonoBehaviour
{
    public GameObject[] IphoneButtonSprites;
    public string MethodToInvokeIphone;
    public GameObject[] AndroidButtonSprites;
    public string MethodToInvokeAndroid;

	// Use this for initialization
	void Start () 
    {
        gameObject.GetComponent<UIButton>().methodToInvoke = MethodToInvokeAndroid;
        foreach (var item in IphoneButtonSprites)
        {
            Destroy(item);
        }
	}	
}

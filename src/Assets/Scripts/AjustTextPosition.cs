/*
 * On its first Update, sets local y to 0.75, or 1 for Russian, on screens at least 900 tall, then
 * disables itself either way.
 */
using UnityEngine;

public class AjustTextPosition : MonoBehaviour {
       void Update() {
        if (Screen.height < 900) {
            enabled = false;
            return;
        }
        float value =.75f; 
        if(Constants.LANGUAGE==Constants.LANGUAGES.RU){
		  value =1;
        }
		if(transform.localPosition.y!=value){
            transform.localPosition = new Vector3(transform.localPosition.x, value, transform.localPosition.z);
           
        }
		enabled=false;
    }
}

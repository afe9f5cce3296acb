/*
 * Relays a Hero-tagged collider entering or leaving this trigger to TutorialManager as the message
 * named by EnterMethod or ExitMethod, each gated by its flag; nothing is sent while the component
 * is disabled.
 */
using UnityEngine;


public class TutorialTriggerHeroEvents : MonoBehaviour {

    const string HERO = "Hero";
    //Public!
    public bool enterEvent;
    public bool exitEvent;
    public string EnterMethod;
    public string ExitMethod;

    void OnTriggerEnter(Collider col)
    {
        if (!enabled)
            return;
        if (enterEvent && col.gameObject.tag == HERO)
        {
            TutorialManager.instance.SendMessage(EnterMethod, SendMessageOptions.DontRequireReceiver);
        }
    }
    void OnTriggerExit(Collider col)
    {
        if (!enabled)
            return;
        if (exitEvent && col.gameObject.tag == HERO)
        {
            TutorialManager.instance.SendMessage(ExitMethod, SendMessageOptions.DontRequireReceiver);
        }
    }
}

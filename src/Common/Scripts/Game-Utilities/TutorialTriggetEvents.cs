/*
 * Sends a configurable message to TutorialManager when any collider enters or exits this trigger.
 * Enter and exit each have their own switch, event name and with-parameter flag, while
 * parameterType chooses one parameter field for both directions. Separate counters cap how often
 * each direction fires, and nothing is sent while the component is disabled.
 */
using UnityEngine;


public class TutorialTriggetEvents : MonoBehaviour {

    //Public Fields
    public bool onEnter;
    public bool onExit;
	public bool onEnterParameter;
	public bool onExitParameter;
	/// <summary>
	/// Cap shared by enter and exit but counted separately; with 3, a fourth entry sends nothing
	/// while exits still get three of their own.
	/// </summary>
	public int timesToActivate;//0=infinite
	public string onEnterEvent;
	public string onExitEvent;
	/// <summary>
	/// Read only when the with-parameter flag is set; NoParameter then sends the message with no
	/// argument.
	/// </summary>
	public ParameterType parameterType;
	public int intParameter;
	public float floatParameter;
	public string stringParameter;
	public Transform transformParameter;
	public GameObject gameObjectParameter;

	private int enteredTimes;
	private int exitedTimes;

	/// <summary>
	/// Picks which single parameter field accompanies the message.
	/// </summary>
	public enum ParameterType{
		NoParameter,
		IntParameter,
		FloatParameter,
		StringParameter,
		TransformParameter,
		GameObjectParameter
	}

    /// <summary>
    /// Reacts to any collider; there is no tag check.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        if (!enabled)
            return;
        if (onEnter)
        {
			// enteredTimes rises on every send, even when timesToActivate is 0 and the counter is
			// never compared.
			if(timesToActivate==0 || enteredTimes<timesToActivate){
				if(onEnterParameter){
					switch(parameterType){
					case ParameterType.NoParameter:
						TutorialManager.instance.SendMessage(onEnterEvent ,SendMessageOptions.DontRequireReceiver);
						break;
					case ParameterType.IntParameter:
						TutorialManager.instance.SendMessage(onEnterEvent , intParameter ,SendMessageOptions.DontRequireReceiver);
						break;
					case ParameterType.FloatParameter:
						TutorialManager.instance.SendMessage(onEnterEvent , floatParameter ,SendMessageOptions.DontRequireReceiver);
						break;
					case ParameterType.StringParameter:
						TutorialManager.instance.SendMessage(onEnterEvent , stringParameter ,SendMessageOptions.DontRequireReceiver);
						break;
					case ParameterType.TransformParameter:
						TutorialManager.instance.SendMessage(onEnterEvent , transformParameter ,SendMessageOptions.DontRequireReceiver);
						break;
					case ParameterType.GameObjectParameter:
						TutorialManager.instance.SendMessage(onEnterEvent , gameObjectParameter ,SendMessageOptions.DontRequireReceiver);
						break;
                    default:
                        break;
					}
				}else{
					TutorialManager.instance.SendMessage(onEnterEvent,SendMessageOptions.DontRequireReceiver);
				}
				enteredTimes++;
			}
        }
    }
    /// <summary>
    /// Same flow as OnTriggerEnter, using the exit flags, event name and exitedTimes.
    /// </summary>
    void OnTriggerExit(Collider col)
    {
        if (!enabled)
            return;
        if (onExit)
        {
			if(timesToActivate==0 || exitedTimes<timesToActivate){
				if(onExitParameter){
					switch(parameterType){
					case ParameterType.NoParameter:
						TutorialManager.instance.SendMessage(onExitEvent ,SendMessageOptions.DontRequireReceiver);
						break;
					case ParameterType.IntParameter:
						TutorialManager.instance.SendMessage(onExitEvent , intParameter ,SendMessageOptions.DontRequireReceiver);
						break;
					case ParameterType.FloatParameter:
						TutorialManager.instance.SendMessage(onExitEvent , floatParameter ,SendMessageOptions.DontRequireReceiver);
						break;
					case ParameterType.StringParameter:
						TutorialManager.instance.SendMessage(onExitEvent , stringParameter ,SendMessageOptions.DontRequireReceiver);
						break;
					case ParameterType.TransformParameter:
						TutorialManager.instance.SendMessage(onExitEvent , transformParameter ,SendMessageOptions.DontRequireReceiver);
						break;
					case ParameterType.GameObjectParameter:
						TutorialManager.instance.SendMessage(onExitEvent , gameObjectParameter ,SendMessageOptions.DontRequireReceiver);
						break;
                    default:
                        break;
					}
				}else{
					TutorialManager.instance.SendMessage(onExitEvent,SendMessageOptions.DontRequireReceiver);
				}
				exitedTimes++;
			}
        }
    }
}

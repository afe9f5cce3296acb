/*
 * Holds what a confirmation needs: the object and the name of the method to call on it, an
 * optional parameter object, and the popup's title and text. The four-argument constructor leaves
 * parameters null.
 */
using UnityEngine;

public class ConfirmationAction
{
	public GameObject gameObject;
	public string method;
	public string title;
	public string text;
	public System.Object parameters;

	public ConfirmationAction(GameObject gameObjectToCall, string methodToInvoke, string title, string text)
	{
		this.gameObject = gameObjectToCall;
		this.method = methodToInvoke;
		this.title = title;
		this.text = text;
		this.parameters = null;
	}

	public ConfirmationAction(GameObject gameObjectToCall, string methodToInvoke, System.Object parametersToSend, string title, string text)
	{
		this.gameObject = gameObjectToCall;
		this.method = methodToInvoke;
		this.title = title;
		this.text = text;
		this.parameters = parametersToSend;
	}
}

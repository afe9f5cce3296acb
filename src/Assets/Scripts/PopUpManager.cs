/*
 * Keeps one scene-wide instance that owns the waiting, message, confirmation,
 * purchase-confirmation and not-enough-cash popups, found by GameObject name in Awake. Callers
 * pass text and an optional ConfirmationAction, and the manager fills a frame with
 * CreatePopUpButtons and brings it in. A waiting popup can carry a timeout coroutine that replaces
 * it with an error message unless it is dismissed first. Any ShowMessage call dismisses the
 * waiting popup and cancels that timeout.
 */
using UnityEngine;
using System.Collections;

public class PopUpManager : MonoBehaviour 
{
	public AudioClip	audioClick;
	public AudioClip	audioBack;
	
	public Camera GUICamera;
	
	private PopUpFrame 	waitingPopUp;
	private PopUpFrame 	confirmationPopUp;
	private PopUpFrame 	messagePopUp;
	private PopUpFrame 	notEnoughCash;
	private PopUpFrame 	confirmationPurchasePopUp;
	
	public static PopUpManager instance = null;	
	private bool bInstance = false;
	public ConfirmationAction confirmationAction;
	private bool waitTimeOut = false;
	private float deltaTime;
	private float timer;
	
	public void PlayClickSound()
	{
		AudioManager.instance.Play(audioClick);
	}
	
	public void PlayBackSound()
	{
		AudioManager.instance.Play(audioBack);
	}
	
	void Awake()
	{
		// The first instance registers itself. Any later one removes only this component and skips
		// the popup lookup.
		if(instance == null)
		{
			instance = this;
			bInstance = true;
			
			if(GUICamera != null)
			{
				this.gameObject.BroadcastMessage("SetCamera", GUICamera);
			}
		}
		else
		{
			Destroy(this);
			return;
		}
		
		// GetComponent is called straight on Find's result, so all four of these objects must
		// exist in the scene. ConfirmationPurchasePopUp alone is optional.
		this.waitingPopUp = GameObject.Find("WaitingPopUp").GetComponent<PopUpFrame>();
		this.confirmationPopUp = GameObject.Find("ConfirmationPopUp").GetComponent<PopUpFrame>();
		this.messagePopUp = GameObject.Find("MessagePopUp").GetComponent<PopUpFrame>();
		this.notEnoughCash = GameObject.Find("NotEnoughCash").GetComponent<PopUpFrame>();
		if(GameObject.Find("ConfirmationPurchasePopUp") != null)
		{
			this.confirmationPurchasePopUp = GameObject.Find("ConfirmationPurchasePopUp").GetComponent<PopUpFrame>();
		}		
	}

	void Start () 
	{
		if(GUICamera != null)
		{
			this.gameObject.BroadcastMessage("SetCamera", GUICamera);
		}
		// The frame time is captured once here and reused on every step of the timeout loop.
		deltaTime = Time.deltaTime;
	}
	
	public void BringIn(PopUpFrame popUp)
	{
		popUp.OnSelect();
	}
	
	public void Dismiss(PopUpFrame popUp)
	{
		waitTimeOut = false;
		popUp.OnDismiss();
	}
	
	#region WAITING
	public void WaitingPopUpIAP(string message)
	{
		// Defaults to Strings.IAP_FAIL after a timeout count of 20.
		WaitingPopUpIAP(message, Strings.IAP_FAIL, 20);
	}
	
	public void WaitingPopUpIAP(string message, string errorMessage, float time)
    {
		this.waitingPopUp.CreatePopUpButtons(" ", message, 200, 0);
		this.BringIn(waitingPopUp);
		timer = 0;
		waitTimeOut = true;
		StartCoroutine(DismissWaitingCoroutine(time, errorMessage));
    }
	
	private IEnumerator DismissWaitingCoroutine(float time, string error)
	{
		// Runs until timer reaches time or waitTimeOut is cleared by Dismiss, DismissWaiting or
		// ShowMessage. Timer grows by the fixed deltaTime each frame, so with 0.02 and 20 it lasts
		// 1000 frames.
		while(timer < time && waitTimeOut)
		{
			timer += deltaTime;
			yield return null;
		}
		
		timer = 0;
		// The error is shown only when nothing cancelled the wait.
		if(waitTimeOut)
		{
			WaitingPopUpIAPDismiss(error);
		}
		waitTimeOut = false;
		yield break;
	}
	
	public void WaitingPopUpIAPDismiss(string error)
	{
		ShowMessage(error);
	}
	
	#endregion
	
	public void MovePopup(PopUpFrame popUp, Vector3 newPosition)
	{
		popUp.MovePopUp(newPosition);
	}
	
	public void WaitingPopUp(string message)
    {
		this.waitingPopUp.CreatePopUpButtons(" ", message, 200, 0);
		this.BringIn(waitingPopUp);
    }
	
	public void WaitingPopUp(string message, float width, float textOffset)
	{
		this.waitingPopUp.CreatePopUpButtons(" ", message, width, textOffset);
		this.BringIn(waitingPopUp);
	}
	
    public void ShowMessage(string message)
    {
		Dismiss(waitingPopUp);
		
		this.messagePopUp.CreatePopUpButtons(" ", message, 200, 0);
		this.BringIn(messagePopUp);
    }
	
	public void ShowMessage(string[] message)
	{
		Dismiss(waitingPopUp);
		
		// The first element is the title and the second the body, so the array needs at least two
		// entries.
		this.messagePopUp.CreatePopUpButtons(message[0], message[1], 200, 0);
		this.BringIn(messagePopUp);
	}
	
	public void ShowMessage(string message, int width, float textOffset)
    {
		Dismiss(waitingPopUp);
		
		this.messagePopUp.CreatePopUpButtons(" ", message, width, textOffset);
		this.BringIn(messagePopUp);
    }
	
	public void ShowMessageWithAction(string message, ConfirmationAction action)
    {
		Dismiss(waitingPopUp);
		
		this.messagePopUp.CreatePopUpButtons(" ", message, 200, 0, action);
		this.BringIn(messagePopUp);
    }
	
	public void DismissWaiting()
	{		
		waitTimeOut = false;
		this.waitingPopUp.OnDismiss();
	}
	
	public void ShowConfirmation(ConfirmationAction action)
    {
		// Stores the action in the public confirmationAction field and resets confirmed, so a
		// previous answer does not carry into this popup.
		confirmationAction = action;
		confirmationPopUp.confirmed = false;
		this.confirmationPopUp.CreatePopUpButtons(confirmationAction.title, confirmationAction.text, 200, 0);
		this.BringIn(confirmationPopUp);
    }
	
	public void ShowConfirmationPurchasePopUp(int price, bool isGold, ConfirmationAction action)
    {
		// Scenes without a ConfirmationPurchasePopUp object ignore the request.
		if(confirmationPurchasePopUp == null)
		{
			return;	
		}
		confirmationAction = action;
		confirmationPurchasePopUp.confirmed = false;
		confirmationPurchasePopUp.CreatePopUpButtons(confirmationAction.title, confirmationAction.text, 200, 0);
		// # marks a gold price and @ a crystal price.
		if(isGold)
		{
			confirmationPurchasePopUp.buyText.Text = Strings.POPUP_BUY + " " + price + "#";
		}
		else
		{
			confirmationPurchasePopUp.buyText.Text = Strings.POPUP_BUY + " " + price + "@";	
		}
		this.BringIn(confirmationPurchasePopUp);
    }
	
	
	public void NotEnoughGoldPopUp()
	{	
		this.notEnoughCash.CreatePopUpButtons(" ", Strings.GOLD_NOTENOUGH + Strings.BUY_MORE, 100, 0);
		this.notEnoughCash.OnSelect();
	}
	
	public void NotEnoughCrystalsPopUp()
	{	
		this.notEnoughCash.CreatePopUpButtons(" ", Strings.CRYSTALS_NOTENOUGH + Strings.BUY_MORE, 100, 0);
		this.notEnoughCash.OnSelect();
	}
	
	void OnDestroy()
	{
		// Only the registered instance clears the static field, so destroying a duplicate leaves
		// the live instance in place.
		if(bInstance)
		{
			instance = null;
		}
	}
}

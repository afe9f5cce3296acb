/*
 * Opens a pop-up panel through its panel manager on select, but only when the name label has text;
 * dismissing closes both the manager and the panel.
 */
using UnityEngine;

public class GUIPopUpButton : MonoBehaviour {
	
	public UIPanelManager PanelManager;
	public UIPanel PopUpPanel;
	public SpriteText popUpName;
	
	void Start () {
	}
	
	
	void OnSelect () {		
		if (popUpName.Text != string.Empty) {
			PanelManager.BringIn(PopUpPanel);			
		}
	}
	
	void OnDismiss () {
		PanelManager.Dismiss();
		PopUpPanel.Dismiss();
	}
}

/*
 * Builds a resizable pop-up dialog out of child sprites and drives its dismissal. Awake removes
 * objects meant for other builds, caches the children whose names start with Pivot, and records
 * the edge sprites' original pixel sizes in static fields that every instance shares. CreatePopUp
 * (title, text and one close button) or CreatePopUpButtons (text and a row of buttons) measures
 * the text in world units and works out a height. It then calls CreateFrame to size the background
 * and edges, and places the text and buttons for the chosen anchor. The dismiss handlers hand
 * control back to the panel manager and can send a stored ConfirmationAction message.
 */
using UnityEngine;
using System;

public class PopUpFrame : MonoBehaviour {
	/// <summary>
	/// CENTER centres the frame edges on the local origin. UPPER_CENTER puts the top edge at y 0,
	/// so the frame hangs downward.
	/// </summary>
	public enum PopUpAnchor {
		CENTER,
		UPPER_CENTER
	}
	/// <summary>
	/// Prefix for the child names Buttons, Name, Text, SelectButton and Card looked up in Awake.
	/// </summary>
	public String Pivot = string.Empty;
	public UIPanelManager PanelManager;
	public PopUpManager popUpManager;
	public UIPanel PopUpPanel;
	/// <summary>
	/// Margin of 40 screen pixels. Each Create call multiplies it into world units at the start and
	/// divides it back at the end, so no path may return between those two steps without undoing
	/// it.
	/// </summary>
	private float SPACE = 40;
	public bool AutoScale;
	/// <summary>
	/// World distance covered by one screen pixel at the pop-up's depth, recomputed by each Create
	/// call.
	/// </summary>
	private float localUnitsPerPixel = 1;
	
	/// <summary>
	/// Extra vertical shift added to the text position in CreatePopUpButtons.
	/// </summary>
	private float TEXT_OFFSET;
	private SimpleSprite background;
	private UIButton blackScreen;
	private UIButton upperLeft;
	private UIButton upperRight;
	private UIButton bottomLeft;
	private UIButton bottomRight;
	private SimpleSprite upper;
	private SimpleSprite bottom;
	private SimpleSprite left;
	private SimpleSprite right;
	private UIButton closeBtn;
	private GameObject buttonsParent;
	private UIButton[] buttons;
	private SpriteText popUpName; 
	private SpriteText text;
	private Transform myTransform;
	private Transform card;
	private int charactersPerLine;
	private char[] textArray;
	private int lines;
	private float height; 
	public bool created;
	private Transform[] textTranforms;
	private float scaling;
	private Vector3 vectorScaling;
	private int ScreenWidth;
	private int ScreenHeight;
	/// <summary>
	/// Objects destroyed in Awake when Constants select the premium, China or Samsung build.
	/// </summary>
	public GameObject[] notInPremium;
	public GameObject[] notInChina;
	public GameObject[] notInSamsung;
	/// <summary>
	/// Set by Confirm and not cleared anywhere here.
	/// </summary>
	public bool confirmed;
	
	/// <summary>
	/// When true, clicks on the SelectButton child are routed to OnDismissClickSound.
	/// </summary>
	public bool forceButton = true;
	public bool useBlackScreen = true;
	public PopUpAnchor anchor = PopUpAnchor.CENTER;
	public float Ipad2XOffset = 0;
	public float Ipad2YOffset = 0;
	
	public SpriteText okText;
	public SpriteText cancelText;
	public SpriteText freeText;
	public SpriteText buyText;
	
	/// <summary>
	/// Makes RemoveColliders act once per instance.
	/// </summary>
	private bool removedColliders;
	
	/// <summary>
	/// Last width computed for the button row in CreatePopUpButtons.
	/// </summary>
	public float tempWidth;
	
	/// <summary>
	/// Set only by the five-argument CreatePopUpButtons. OnDismiss fires the stored action once and
	/// then clears this flag.
	/// </summary>
	private bool withAction;
	private ConfirmationAction confirmationAction;
	
	
	// Use this for initialization
	void Awake ()
	{	
		
		// DestroyImmediate removes these objects at once, not at the end of the frame.
		if(Constants.VERSION == Constants.VERSIONS.PREMIUM) {
			foreach(GameObject obj in notInPremium) {
				DestroyImmediate(obj);
			}
		}			
		
		if(Constants.IAP_VERSION == Constants.IAP_VERSIONS.CHINA) {
			foreach(GameObject obj in notInChina) {
				DestroyImmediate(obj);
			}				
		}	

		if(Constants.IAP_VERSION == Constants.IAP_VERSIONS.S3003 || Constants.IAP_VERSION == Constants.IAP_VERSIONS.S2004) {
			foreach(GameObject obj in notInSamsung) {
				DestroyImmediate(obj);
			}				
		}			
				
		// Screen size is sampled once. All later layout uses these cached values.
		ScreenWidth = Screen.width;
		ScreenHeight = Screen.height;
		
		myTransform = transform;
		// The Buttons child is optional. Without it, buttonsParent stays null and
		// CreatePopUpButtons returns before laying anything out.
		if(myTransform.FindChild(Pivot + "Buttons") != null) {
			buttonsParent = myTransform.FindChild(Pivot + "Buttons").gameObject;
			buttons = buttonsParent.GetComponentsInChildren<UIButton>();
		}
		// Name, Text, Card and the Background, BlackScreen and edge children are required.
		// FindChild returns null for a missing one, and the GetComponent call on it throws.
		popUpName = myTransform.FindChild(Pivot + "Name").GetComponent<SpriteText>();
		text = myTransform.FindChild(Pivot + "Text").GetComponent<SpriteText>();
		// SelectButton is optional here, but CreatePopUp reads closeBtn.height, so that path needs
		// it.
		if(myTransform.FindChild(Pivot + "SelectButton") != null) {
			closeBtn = myTransform.FindChild(Pivot + "SelectButton").GetComponent<UIButton>();
			if(forceButton) {
				closeBtn.scriptWithMethodToInvoke = gameObject.GetComponent<PopUpFrame>();
				closeBtn.methodToInvoke = "OnDismissClickSound";
			}
		}
		card = myTransform.FindChild(Pivot + "Card");
		background = card.FindChild("Background").GetComponent<SimpleSprite>();
		blackScreen = background.transform.FindChild("BlackScreen").GetComponent<UIButton>();
		if(useBlackScreen) {
			blackScreen.enabled = true;
			blackScreen.renderer.enabled = true;	
		}else {
			blackScreen.enabled = false;
			blackScreen.renderer.enabled = false;
		}
		upperLeft = card.FindChild("UpperLeft").GetComponent<UIButton>();
		upperRight = card.FindChild("UpperRight").GetComponent<UIButton>();
		bottomLeft = card.FindChild("BottomLeft").GetComponent<UIButton>();
		bottomRight = card.FindChild("BottomRight").GetComponent<UIButton>();
		upper = card.FindChild("Upper").GetComponent<SimpleSprite>();
		// These statics are filled only while they are still zero, that is, by the first instance
		// to wake. Later instances reuse those original pixel sizes even after CreateFrame has
		// resized the sprites.
		if(upperPixel == Vector2.zero) {
			upperPixel = new Vector2(upper.pixelDimensions.x, upper.pixelDimensions.y);
			upperDimensions = new Vector2(upper.width, upper.height);
		}
		bottom = card.FindChild("Bottom").GetComponent<SimpleSprite>();
		if(bottomPixel == Vector2.zero) {
			bottomPixel = new Vector2(bottom.pixelDimensions.x, bottom.pixelDimensions.y);
			bottomDimensions = new Vector2(bottom.width, bottom.height);
		}
		left = card.FindChild("Left").GetComponent<SimpleSprite>();
		if(leftPixel == Vector2.zero) {
			leftPixel = new Vector2(left.pixelDimensions.x, left.pixelDimensions.y);
		}
		right = card.FindChild("Right").GetComponent<SimpleSprite>();
		if(rightPixel == Vector2.zero) {
			rightPixel = new Vector2(right.pixelDimensions.x, right.pixelDimensions.y);
			rightDimensions = new Vector2(right.width, right.height);
		}
		
		// On screens under 640 px tall the whole pop-up shrinks in proportion, e.g. a 480 px
		// screen gives a scale of 0.75.
		if(AutoScale) {
			if(ScreenHeight < 640f) {
				gameObject.transform.localScale = new Vector3(ScreenHeight / 640f, ScreenHeight / 640f, 1);
			}
		}
		
		// The black screen is detached and reset to a unit-sized, pixel-perfect sprite.
		// SetBlackScreen, invoked one second later, stretches it and attaches it again.
		blackScreen.transform.parent = null;
		blackScreen.transform.localScale = new Vector3 (1, 1, 1);
		blackScreen.pixelPerfect = true;
		blackScreen.SetSize(1, 1);
		
		// PanelManager must already be assigned, or this line throws.
		popUpManager = PanelManager.GetComponent<PopUpManager>();
		Invoke("SetBlackScreen", 1);
	}
		
	/// <summary>
	/// The four corner pieces are UIButtons. Their colliders are turned off once, checked through
	/// upperLeft only, before the first frame is built.
	/// </summary>
	void RemoveColliders() {
		if(!removedColliders && upperLeft.collider != null) {
			upperLeft.collider.enabled = false;
			upperRight.collider.enabled = false;
			bottomLeft.collider.enabled = false;
			bottomRight.collider.enabled = false;
			removedColliders = true;
		}
	}
	
	/// <summary>
	/// Multiplies the cached screen size by the ratio of the sprite's current size to its texture
	/// size. It then parents the sprite under the background so it moves with the pop-up.
	/// </summary>
	void SetBlackScreen() {
		blackScreen.pixelPerfect = false;
		blackScreen.SetSize(ScreenWidth * blackScreen.width / blackScreen.renderer.material.mainTexture.width, 
							ScreenHeight * blackScreen.height / blackScreen.renderer.material.mainTexture.height);
		blackScreen.transform.parent = background.transform;
	}
	
	/// <summary>
	/// Shared by all instances. CreateFrame uses the y of upper and bottom and the x of left and
	/// right as the thickness of each edge.
	/// </summary>
	public static Vector2 upperPixel = Vector2.zero;
	public static Vector2 upperDimensions = Vector2.zero;
	public static Vector2 bottomPixel = Vector2.zero;
	public static Vector2 bottomDimensions = Vector2.zero;
	private static Vector2 leftPixel = Vector2.zero;
	public static Vector2 rightPixel = Vector2.zero;
	public static Vector2 rightDimensions = Vector2.zero;
	
	public void CreatePopUp(String title, String description, float width) {
		if(okText != null) {
			okText.Text = Strings.POPUP_OK;
		}
		if(cancelText != null) {
			cancelText.Text = Strings.POPUP_CANCEL;
		}
		if(freeText != null) {
			freeText.Text = Strings.POPUP_FREE_CRYSTAL;
		}
		if(buyText != null) {
			buyText.Text = Strings.POPUP_BUY;
		}
		
		// Widths below 600 are raised to 600, e.g. 450 becomes 600.
		if(width < 600)
			width = 600;
			
		// A plane through the camera, facing along its forward axis, gives the pop-up's depth. Two
		// screen points one pixel apart, projected at that depth, give world units per pixel.
		Plane thisPlane = new Plane(background.renderCamera.transform.forward, background.renderCamera.transform.position);
		float dist = thisPlane.GetDistanceToPoint(transform.position);
	
		
		localUnitsPerPixel = Vector3.Distance(background.renderCamera.ScreenToWorldPoint(new Vector3(0, 1, dist)), background.renderCamera.ScreenToWorldPoint(new Vector3(0, 0, dist)));
		SPACE *= localUnitsPerPixel;
		
			
		height = 0;
		// Text wraps at the frame width in world units less one margin.
		text.maxWidth = width * myTransform.localScale.x * localUnitsPerPixel - SPACE;
		popUpName.Text = title;
		text.Text = description;
		// SPACE is already in world units here and is scaled by localUnitsPerPixel again for the
		// six margins. The close button height and one more margin are then added.
		height = popUpName.TextHeight + text.TextHeight + localUnitsPerPixel * 6 * SPACE;
		height += closeBtn.height * localUnitsPerPixel + SPACE;
		// With AutoScale, screens taller than 550 px multiply the height by 2.5. Otherwise,
		// screens taller than 400 px multiply it by 1.35, e.g. a 500 px screen falls through to
		// the 1.35 branch.
		if(AutoScale) {
			if(ScreenHeight > 550)
				height *= 2.5f;
			else if(ScreenHeight > 550)
				height *= 2f;
			else if(ScreenHeight > 400)
				height *= 1.35f;
		}
		// Applied even without AutoScale. For example, a height of 300 on a 1536 px AutoScale
		// screen becomes 750, then 1500.
		if(ScreenHeight > 1200) {
			height *= 2f;
			print (" --------======  xxga");
		}else if(ScreenHeight > 900) {
			height *= 1.6f;
		}
		CreateFrame(width, height);
		
		// The title sits one margin below the top edge. With CENTER, the close button sits half
		// its height plus a margin above the bottom edge, and the text sits at the world-unit
		// margin halved after truncation to a whole number.
		switch(anchor) {
		case PopUpAnchor.CENTER:
			popUpName.transform.localPosition = new Vector3(0, upper.transform.localPosition.y - SPACE, -1);
			closeBtn.transform.localPosition = new Vector3(0, bottom.transform.localPosition.y + closeBtn.height * localUnitsPerPixel / 2 + SPACE, 0);
			text.transform.localPosition = new Vector3(0, (int)SPACE / 2, -2);
			break;
		case PopUpAnchor.UPPER_CENTER:
			popUpName.transform.localPosition = new Vector3(0, upper.transform.localPosition.y - SPACE, -1);
			closeBtn.transform.localPosition = new Vector3(0, bottom.transform.localPosition.y + SPACE, 0);
			text.transform.localPosition = new Vector3(0, 0, -2);
			break;
		}
		SPACE /= localUnitsPerPixel;
		created = true;
	}
	
	
	/// <summary>
	/// frameHeight is doubled first, so callers pass half the frame height. The edges are built
	/// with unit size and pixel dimensions that span the frame along one axis and keep their
	/// original thickness across it.
	/// </summary>
	public void CreateFrame(float frameWidth, float frameHeight) {		
		RemoveColliders();
		frameHeight *= 2;
		background.pixelPerfect = true;
		background.Setup(frameWidth, frameHeight, background.lowerLeftPixel, new Vector2(frameWidth, frameHeight));
		upper.Setup(1, 1, Vector2.zero, new Vector2(frameWidth, upperPixel.y));
		bottom.Setup(1, 1, Vector2.zero, new Vector2(frameWidth, bottomPixel.y));
		right.Setup(1, 1, Vector2.zero, new Vector2(rightPixel.x, frameHeight));
		left.Setup(1, 1, Vector2.zero, new Vector2(leftPixel.x, frameHeight));
		// The size is read back from the background, so the positions match what the sprite
		// actually became.
		frameWidth = background.width;
		frameHeight = background.height;
		switch(anchor) {
		case PopUpAnchor.CENTER: 
			upper.transform.localPosition = new Vector3(0, frameHeight /2, 0);
			bottom.transform.localPosition = new Vector3(0, -frameHeight /2, 0);
			right.transform.localPosition = new Vector3(frameWidth /2, 0, 0);
			left.transform.localPosition = new Vector3(-frameWidth /2, 0, 0);
			upperLeft.transform.localPosition = new Vector3(-frameWidth /2, frameHeight / 2, 0);
			upperRight.transform.localPosition = new Vector3(frameWidth /2, frameHeight / 2, 0);
			bottomLeft.transform.localPosition = new Vector3(-frameWidth /2, -frameHeight / 2, 0);
			bottomRight.transform.localPosition = new Vector3(frameWidth /2, -frameHeight / 2, 0);
			break;
		case PopUpAnchor.UPPER_CENTER:
			upperLeft.transform.localPosition = new Vector3(-frameWidth /2, 0, 0);
			upperRight.transform.localPosition = new Vector3(frameWidth /2, 0, 0);
			bottomLeft.transform.localPosition = new Vector3(-frameWidth /2, -frameHeight, 0);
			bottomRight.transform.localPosition = new Vector3(frameWidth /2, -frameHeight, 0);
			upper.transform.localPosition = new Vector3(0, 0, 0);
			bottom.transform.localPosition = new Vector3(0, -frameHeight, 0);
			right.transform.localPosition = new Vector3(frameWidth /2, -frameHeight /2, 0);
			left.transform.localPosition = new Vector3(-frameWidth /2, -frameHeight /2, 0);
			break;
		}
	}

	
	/// <summary>
	/// Stores the action that OnDismiss sends when this pop-up closes.
	/// </summary>
	public void CreatePopUpButtons(String title, String description, float width, float textOffset, ConfirmationAction action) {
		withAction = true;
		confirmationAction = action;
		CreatePopUpButtons(title, description, width, textOffset);
	}
	
	
	public void CreatePopUpButtons(String title, String description, float width, float textOffset) {
		if(okText != null) {
			okText.Text = Strings.POPUP_OK;
		}
		if(cancelText != null) {
			cancelText.Text = Strings.POPUP_CANCEL;
		}
		if(freeText != null) {
			freeText.Text = Strings.POPUP_FREE_CRYSTAL;
		}
		if(buyText != null) {
			buyText.Text = Strings.POPUP_BUY;
		}
		
		TEXT_OFFSET = textOffset;
		Plane thisPlane = new Plane(background.renderCamera.transform.forward, background.renderCamera.transform.position);
		float dist = thisPlane.GetDistanceToPoint(transform.position) ;
		localUnitsPerPixel = Vector3.Distance(background.renderCamera.ScreenToWorldPoint(new Vector3(0, 1, dist)), background.renderCamera.ScreenToWorldPoint(new Vector3(0, 0, dist)));
		SPACE *= localUnitsPerPixel;
		
		// Without a Buttons child, SPACE is restored and nothing is laid out; created keeps its
		// previous value.
		if(buttonsParent == null) {
			SPACE /= localUnitsPerPixel;
			return;
		}
		height = 0;
		if(width < 600)
			width = 600;
		// The button row width is the sum of the button widths, plus one margin each on AutoScale
		// screens taller than 900 px, times 4 and then scaled by screen size. For example, two
		// 100-wide buttons without AutoScale give 800, which replaces a width of 600.
		if(buttons.Length != 0) {
			
			tempWidth = 0;
			for(int i = 0; i < buttons.Length; i++) {
				tempWidth += buttons[i].width + (AutoScale && ScreenHeight > 900 ? SPACE : 0);
			}
			tempWidth *= 4;
			
			if(AutoScale) {
				if(ScreenHeight < 400) {
					tempWidth /= 2;
				}else if(ScreenHeight < 550) {
					tempWidth /= 1.5f;
				}else if(ScreenHeight > 900) {
					tempWidth *= 1.5f;
				}
			}
			
			if(tempWidth > width) {
				width = tempWidth;
			}
		}
		
		// This variant clears the title and shows only the description.
		popUpName.Text = string.Empty;
		text.maxWidth = width * myTransform.localScale.x * localUnitsPerPixel - SPACE;
		text.Text = description;
		
		// Height starts from the text only with AutoScale. Without it, height stays 0 and only the
		// button row adds to it.
		if(AutoScale) {
			if(ScreenHeight < 550) {
				height = text.TextHeight * localUnitsPerPixel + 2 * SPACE;
			}else if(ScreenHeight < 900) {
				height = text.TextHeight * localUnitsPerPixel + 3 * SPACE;
			}else {
				height = text.TextHeight * localUnitsPerPixel + 4 * SPACE;
			}
		}
		
		// The first branch applies only with AutoScale on screens under 400 px. Otherwise, screens
		// under 550 px add four margins and taller ones add six.
		if(buttons.Length != 0) {
			if(AutoScale && ScreenHeight < 400) {
				height += buttons[0].height * localUnitsPerPixel + SPACE;	
			}else if(ScreenHeight < 550) {
				height += (buttons[0].height * localUnitsPerPixel) + 4 * SPACE;
			}else {
				height += (buttons[0].height * localUnitsPerPixel) + 6 * SPACE;
			}
		}
		
		// Extra padding that grows with screen height, from half a margin up to ten margins.
		if(AutoScale) {
			if(ScreenHeight < 400) {
				height += SPACE / 2;
			}else if(ScreenHeight < 700) {
				height += SPACE * 1.4f;
			}else if(ScreenHeight < 900) {
				height += SPACE * 3;
			}else if(ScreenHeight < 1200) {
				height += SPACE * 7.5f;
			}else {
				height += SPACE * 10;
			}
		}
		CreateFrame(width, height);
		
		switch(anchor) {
		case PopUpAnchor.CENTER:
			if(AutoScale && ScreenHeight > 400) {
				if(buttons.Length == 1) {
					buttons[0].transform.localPosition = new Vector3(0, bottom.transform.localPosition.y + buttons[0].height * localUnitsPerPixel + SPACE, 0);
				}else if(buttons.Length > 1) {
					for(int k = 0; k < buttons.Length; k++) {
					// Button k sits at k times (width + SPACE/2), e.g. 0, 120, 240 for 100-wide
					// buttons with a margin of 40. The parent then moves left by half of the last
					// x, which centres the row.
					buttons[k].transform.localPosition = new Vector3((k + k) * ((buttons[k].width + SPACE / 2) / 2) , bottom.transform.localPosition.y + 
												 buttons[0].height * localUnitsPerPixel + SPACE, 0); 
					}	
					buttonsParent.transform.localPosition = new Vector3(-buttons[buttons.Length - 1].transform.localPosition.x / 2, 0, 4.5f);
				}
						
				if(buttons.Length != 0) {
					// The two CENTER branches place buttons the same way and differ only in the
					// text height: a half margin here, a third of the height below.
					text.transform.localPosition = new Vector3(0, SPACE / 2 + TEXT_OFFSET, 0);
				}
			}else {
				if(buttons.Length == 1) {
					buttons[0].transform.localPosition = new Vector3(0, bottom.transform.localPosition.y + buttons[0].height * localUnitsPerPixel + SPACE, 0);
				}else if(buttons.Length > 1) {
					for(int j = 0; j < buttons.Length; j++) {
						buttons[j].transform.localPosition = new Vector3((j + j) * ((buttons[j].width + SPACE / 2) / 2) , bottom.transform.localPosition.y + 
													buttons[0].height * localUnitsPerPixel + SPACE, 0); 
					}		
					buttonsParent.transform.localPosition = new Vector3(-buttons[buttons.Length - 1].transform.localPosition.x / 2, 0, 4.5f);
				}
				if(buttons.Length != 0) {
					text.transform.localPosition = new Vector3(0, height / 3 + TEXT_OFFSET, 0);
				}
			}
			break;
		case PopUpAnchor.UPPER_CENTER:
			// The background is anchored at its upper centre, so the button rows are measured down
			// from the top.
			background.SetAnchor(SimpleSprite.ANCHOR_METHOD.UPPER_CENTER);
			if(AutoScale && ScreenHeight > 400) {
				if(buttons.Length == 1) {
					buttons[0].transform.localPosition = new Vector3(0, -height + SPACE / 2, 0);
				}else if(buttons.Length > 1) {
					for(int k = 0; k < buttons.Length; k++) {
					buttons[k].transform.localPosition = new Vector3((k + k) * ((buttons[k].width + SPACE / 2) / 2) , -height + SPACE / 2, 0); 
					}	
					buttonsParent.transform.localPosition = new Vector3(-buttons[buttons.Length - 1].transform.localPosition.x / 2, 0, 4.5f);
				}
						
				if(buttons.Length != 0) {
					text.transform.localPosition = new Vector3(0, -height / 2 + SPACE / 2 + TEXT_OFFSET, 0);
				}else {
					// With no buttons, the text moves down a quarter of the height. It moves a
					// further quarter margin unless this is an AutoScale screen taller than 900
					// px.
					text.transform.localPosition = new Vector3(0, ((-height / 4) - (AutoScale && ScreenHeight > 900 ? 0 : SPACE / 4)) + TEXT_OFFSET, 0);
				}
			}else {
				if(buttons.Length == 1) {
					// -(height * 2) is the bottom edge, because CreateFrame doubled the height.
					buttons[0].transform.localPosition = new Vector3(0, -(height * 2) + SPACE, 0);
				}else if(buttons.Length > 1) {
					for(int k = 0; k < buttons.Length; k++) {
					buttons[k].transform.localPosition = new Vector3((k + k) * ((buttons[k].width + SPACE / 2) / 2) , -(height * 2) + SPACE, 0); 
					}	
					buttonsParent.transform.localPosition = new Vector3(-buttons[buttons.Length - 1].transform.localPosition.x / 2, 0, 4.5f);
				}
						
				if(buttons.Length != 0) {
					text.transform.localPosition = new Vector3(0, -height + height / 3 + TEXT_OFFSET, 0);
				}else {
					text.transform.localPosition = new Vector3(0, -height / 2 - SPACE / 4 + TEXT_OFFSET, 0);
				}
			}
			break;
		}
		// OnSelect shows the panel only after this flag is set.
		created = true;		
		
		SPACE /= localUnitsPerPixel;
	}
	
	public void OnSelectSoundClick() {
		popUpManager.PlayClickSound();
		OnSelect();
	}
	
	/// <summary>
	/// Brings in the panel only once a Create call has finished.
	/// </summary>
	public void OnSelect() {
		if(!created)
			return;
		PanelManager.BringIn(PopUpPanel);
	}
	
	/// <summary>
	/// Invoked by name through the confirmation from PlayVideo. If an ad is ready, it plays and the
	/// callback adds 2 crystals; otherwise a not-ready message is shown.
	/// </summary>
	void VungleVideo() {
		if(VunglePlugin.instance.isAdAvailable) {			
			VunglePlugin.instance.DisplayAd(false, string.Empty, () => {
				Profile.instance.AddCrystals(2); 			
			});
		}else {
			PopUpManager.instance.ShowMessage(Strings.ADCOLONY_NOTREADY);
		}
	}
	
	public void OnDismissBackSound() {
		popUpManager.PlayBackSound();
		OnDismiss();
	}
	
	public void OnDismissClickSound() {
		popUpManager.PlayClickSound();
		OnDismiss();
	}
	
	/// <summary>
	/// Closes both panels first, then sends the stored action with its parameters when they are
	/// non-null.
	/// </summary>
	public void OnDismiss() {
		PanelManager.Dismiss();
		PopUpPanel.Dismiss();
		if(withAction) {
			if(confirmationAction.parameters == null) {
				confirmationAction.gameObject.SendMessage(confirmationAction.method);
			}else {
				confirmationAction.gameObject.SendMessage(confirmationAction.method, confirmationAction.parameters);
			}
			withAction = false;
		}	
	}
	
	/// <summary>
	/// After dismissing, opens the store through OptionsAnchor if it exists, else asks
	/// InGameStoreManager for confirmation. If neither exists, nothing more happens.
	/// </summary>
	public void GoToStore() {
		popUpManager.PlayClickSound();
		OnDismiss();
		if(GameObject.Find("OptionsAnchor") != null) {
			GameObject.Find("OptionsAnchor").GetComponent<Options>().ShowStore();	
		}else if(GameObject.Find("InGameStoreManager") != null) {
			GameObject.Find("InGameStoreManager").GetComponent<InGameStoreManager>().AskConfirmation();
		}
	}
	
	public void PlayVideo() {
		popUpManager.PlayClickSound();
		OnDismiss();
		// Asks for confirmation first, with an action that calls VungleVideo on this object.
		PopUpManager.instance.SendMessage("ShowConfirmation", new ConfirmationAction(gameObject, "VungleVideo", " ", Strings.ADCOLONY_CONFIRMATION));
	}
	
	/// <summary>
	/// OnDismiss runs this frame's own stored action, if any, before the manager's shared
	/// confirmationAction is sent.
	/// </summary>
	public void Confirm() {
		popUpManager.PlayClickSound();
		confirmed = true;
		OnDismiss();
		if(popUpManager.confirmationAction.parameters == null) {
			popUpManager.confirmationAction.gameObject.SendMessage(popUpManager.confirmationAction.method);
		}else {
			popUpManager.confirmationAction.gameObject.SendMessage(popUpManager.confirmationAction.method, popUpManager.confirmationAction.parameters);
		}
	}
	
	public void MovePopUp(Vector3 newPosition) {
	}
}

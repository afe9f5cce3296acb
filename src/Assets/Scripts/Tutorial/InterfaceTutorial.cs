/*
 * Shows tutorial pop-ups over the interface and highlights the element each step refers to with a
 * mask that fades in. Each Show method sets currPass, opens a pop-up and places the mask. NextPass
 * only flags a step and bumps currPass; FixedUpdate then either shows the second map step or
 * dismisses the pop-up and hides the mask. One instance is kept in the static instance field, and
 * SetMaskSize must run before any highlight, because its sizes and material are used there.
 */
using UnityEngine;

public class InterfaceTutorial : MonoBehaviour {

    // Audios
    public AudioClip audioClick, audioBack;

    public Transform interfaceHighLights;
    public PopUpFrame tutorialPopUp;
    public UIScrollList mapScrollList;
    /// <summary>
    /// First item of mapScrollList, read in Start; its image and its secondaryObjectives are the
    /// targets of the two map steps.
    /// </summary>
    private MapSelectionTemplate map1;
    public SimpleSprite heroesHud;
    public UIButton skillHud, itemHud;

    /// <summary>
    /// When a pass reaches 1, the second map step is shown; any other value on a pass ends the
    /// tutorial.
    /// </summary>
    private const int TUTORIAL_MAP_PASS = 1;
    private const int TUTORIAL_HEROES_PASS = 3;

    public static InterfaceTutorial instance;

    private bool doNextPass;
    private int currPass;

    /// <summary>
    /// Off-screen spot where hidden highlights are parked.
    /// </summary>
    private Vector3 disposePosition;

    // Highlight related properties
    private Material maskMaterial;
    private Color  maskColor;
    private float maskWidth, maskHeight, maskAlpha;
    private bool maskActive = false, showingTutorial = false;
    private Vector2 maskSize = new Vector2();

    public void PlayClickSound() {
		AudioManager.instance.Play(audioClick);
    }

    public void PlayBackSound() {
		AudioManager.instance.Play(audioBack);
	}

    void OnDestroy() {
		if (instance == this)
			instance = null;
    }

    void Start () {
        // A second copy destroys its own object and stops before any setup.
        if(instance == null) {
            instance = this;
        }
        else {
            Destroy(gameObject);
            return;
        }

        currPass = 0;
        doNextPass = false;

        map1 = mapScrollList.GetItem(0).gameObject.GetComponent<MapSelectionTemplate>();
        interfaceHighLights.gameObject.SetActive(false);
        // A y of -20000 puts the parked highlight well outside the view.
        disposePosition = new Vector3(0, -20000, 0);

        // SetMaskSize runs 0.13 s later; until then maskWidth and maskHeight are zero and
        // maskMaterial is unset.
        Invoke("SetMaskSize", .13f);
    }

    /// <summary>
    /// itemHud's size is the reference for mask scale: a target 200 wide with itemHud 100 wide
    /// gives an x scale of 2.
    /// </summary>
    public void SetMaskSize() {
        maskWidth    = itemHud.width;
        maskHeight   = itemHud.height;
        maskMaterial = interfaceHighLights.GetChild(0).renderer.material;
        maskColor    = Color.white;
    }

    public void ShowMapTutorial() {
        currPass = 0;
        PopUp(Strings.TUTO_INTERFACE_MAP1);
        tutorialPopUp.OnSelect();
        HighlightInterfaceObject(map1.image);
        showingTutorial = true;
    }

    public void ShowHeroesTutorial() {
        // Set to 2, so the next pass makes it 3, which FixedUpdate treats as the end.
        currPass = TUTORIAL_HEROES_PASS - 1;
        PopUp(Strings.TUTO_INTERFACE_HEROES1);
        tutorialPopUp.OnSelect();
        HighlightInterfaceObject(heroesHud, false);
        showingTutorial = true;
    }

    public void ShowSkillsTutorial() {
        HideHighlights();
        PopUp(Strings.TUTO_INTERFACE_HEROES2);
        tutorialPopUp.OnSelect();
        HighlightInterfaceObject(skillHud);
        showingTutorial = true;
    }

    public void ShowItemTutorial() {
        // The next pass makes it 4, which also dismisses the tutorial.
        currPass = TUTORIAL_HEROES_PASS;
        PopUp(Strings.TUTO_INTERFACE_ITEM1);
        tutorialPopUp.OnSelect();
        HighlightInterfaceObject(itemHud);
        showingTutorial = true;
    }

    /// <summary>
    /// Only records the step; the pop-up and mask change in the next FixedUpdate.
    /// </summary>
    void NextPass() {
		if (showingTutorial) {
			PlayClickSound ();
			doNextPass = true;
			currPass++;
		}
    }

    public void PopUp(string text) {
        // Pop-up width is 85% of the screen width, doubled on screens under 360 pixels tall: a
        // 640x320 screen gives 1088.
        var width =  (Screen.height < 360 ? 2 : 1) * Screen.width * 0.85f;
        var offset = 0.5f;

        // The offset grows with screen height: 0.5 up to 900, 2.5 above 900 and 7.5 above 1200.
        if (Screen.height > 1200) {
            offset = 7.5f;
        }
        else if (Screen.height > 900) {
            offset = 2.5f;
        }
        
        tutorialPopUp.CreatePopUpButtons(string.Empty, text, width, offset);
    }

    public void FixedUpdate() {

        if (doNextPass) {
            switch (currPass) {
                case TUTORIAL_MAP_PASS: {
                        HideHighlights();
                        PopUp(Strings.TUTO_INTERFACE_MAP2);
                        HighlightInterfaceObject(map1.secondaryObjectives);
                        break;
                    }

                default: {
                        tutorialPopUp.OnDismiss();
                        HideHighlights();
                        break;
                    }
            }

            doNextPass = false;
        }

        if (maskActive) {
            // Each step, Lerp moves alpha a fraction 2*smoothDeltaTime of the way to 0.8, so it
            // rises fast, then slows and stays below 0.8; at 0.02, the first step from 0 gives
            // 0.032.
            maskAlpha = Mathf.Lerp(maskAlpha, 0.8f, 2f * Time.smoothDeltaTime);
            maskColor.a = maskAlpha;
            maskMaterial.color = maskColor;
        }
    }

    public void HighlightInterfaceObject(UIButton target) {
        interfaceHighLights.gameObject.SetActive(true);
        
        // On screens under 600 pixels tall the mask scale is halved.
        if (Screen.height < 600) {
            maskSize.x = target.width / (maskWidth * 2);
            maskSize.y = target.height / (maskHeight * 2);
        }
        else {
            maskSize.x = target.width / maskWidth;
            maskSize.y = target.height / maskHeight;
        }
        
        interfaceHighLights.position = new Vector3(target.transform.position.x, target.transform.position.y, -170);
        interfaceHighLights.localScale = maskSize;
        // Parenting after setting position and scale keeps that world placement, and the mask then
        // follows the target.
        interfaceHighLights.parent = target.transform;

        // Alpha restarts at 0 so that each highlight fades in again.
        maskAlpha = 0;
        maskColor.a = maskAlpha;
        maskMaterial.color = maskColor;

        maskActive = true;
    }

    public void HighlightInterfaceObject(SimpleSprite target) {
        interfaceHighLights.gameObject.SetActive(true);

        if (Screen.height < 600) {
            maskSize.x = target.width / (maskWidth * 2);
            maskSize.y = target.height / (maskHeight * 2);
        }
        else {
            maskSize.x = target.width / maskWidth;
            maskSize.y = target.height / maskHeight;
        }

        interfaceHighLights.position = new Vector3(target.transform.position.x, target.transform.position.y, -170);
        interfaceHighLights.localScale = maskSize;
        interfaceHighLights.parent = target.transform;

        maskAlpha = 0;
        maskColor.a = maskAlpha;
        maskMaterial.color = maskColor;

        maskActive = true;
    }

    public void HighlightInterfaceObject(SimpleSprite target, bool rescale) {
        interfaceHighLights.gameObject.SetActive(true);

        // With rescale false the mask keeps full scale even on short screens; ShowHeroesTutorial
        // calls it this way.
        if (rescale && Screen.height < 600) {
            maskSize.x = target.width / (maskWidth*2);
            maskSize.y = target.height / (maskHeight*2);
        }
        else {
            maskSize.x = target.width / maskWidth;
            maskSize.y = target.height / maskHeight;
        }
        
        interfaceHighLights.position = new Vector3(target.transform.position.x, target.transform.position.y, -170);
        interfaceHighLights.localScale = maskSize;
        interfaceHighLights.parent = target.transform;

        maskAlpha = 0;
        maskColor.a = maskAlpha;
        maskMaterial.color = maskColor;

        maskActive = true;
    }

    public void HighlightInterfaceObject(UIButton target, int offsetX, int offsetY) {}

    /// <summary>
    /// The mask is detached, moved to disposePosition and reset to unit scale rather than
    /// deactivated, and the fade stops.
    /// </summary>
    public void HideHighlights() {
        interfaceHighLights.parent = null;
        interfaceHighLights.position = disposePosition;
        interfaceHighLights.localScale = Vector3.one;

        maskActive = false;
    }
}

/*
 * Picks the English or the Portuguese material for this object's renderer from Constants.LANGUAGE
 * and resizes the SimpleSprite to that material's pixel dimensions; Start runs this once, and
 * StartMe can be called again.
 */
using UnityEngine;

public class SimpleSpriteLanguage : MonoBehaviour {

    private SimpleSprite mySimpleSprite;
    public Material english;
    public Vector2 englishPixelDimensions;
    public Material portuguese;
    public Vector2 portuguesePixelDimensions;

    private Renderer myRenderer;

    void Start() {
        StartMe();
    }

    public  void StartMe() {
        mySimpleSprite = this.GetComponent<SimpleSprite>();
        myRenderer = this.renderer;

        // Needs both materials assigned. English is skipped when already in place, and other
        // languages change nothing.
        if (english != null && portuguese != null) {
            if (myRenderer.material != english && Constants.LANGUAGE == Constants.LANGUAGES.ENGLISH) {
                myRenderer.material = english;
                mySimpleSprite.Setup(0, 0, Vector2.zero, englishPixelDimensions);
            }
            else if (Constants.LANGUAGE == Constants.LANGUAGES.PORTUGUESE) {
                myRenderer.material = portuguese;
                mySimpleSprite.Setup(0, 0, Vector2.zero, portuguesePixelDimensions);
            }
        }
    }
}

/*
 * Runs once at start: screens wider than 1000 pixels get the iPad texture and others the iPhone
 * one, which becomes the renderer's main texture. The SimpleSprite is then set up pixel-perfect at
 * that texture's size, and the component destroys itself.
 */
using UnityEngine;
using System.Collections;

public class ChangeTexture : MonoBehaviour
{
    public Texture iPhoneTexture;
    public Texture iPadTexture;

    private Texture actualTexture;
    private Renderer myRenderer;
    private SimpleSprite sprite;

	// Use this for initialization
	void Start ()
    {
	    sprite = gameObject.GetComponent<SimpleSprite>();

        myRenderer = renderer;

        //if iPad
        if(Screen.width > 1000)
        {
            actualTexture = iPadTexture;
        }
        else
        {
            actualTexture = iPhoneTexture;
        }

        myRenderer.material.SetTexture("_MainTex", actualTexture);

        sprite.pixelPerfect = true;
        sprite.Setup(1.0f, 1.0f, Vector2.zero, new Vector2(actualTexture.width, actualTexture.height));

        Destroy(this);
	}	
}

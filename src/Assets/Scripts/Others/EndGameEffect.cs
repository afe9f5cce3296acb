/*
 * Shows the end-of-match victory or defeat panel. Start sets the next-button label and hides the
 * panels and button by pushing them to z -2000. SetAlpha, run as a coroutine, brings the chosen
 * panel to z 0 and fades its background and text in, then starts BringButton, which waits about
 * half a second before moving the button to z 0. Dismiss hides all three again.
 */
using UnityEngine;
using System.Collections;

public class EndGameEffect : MonoBehaviour
{
    public Transform victoryTransform;
    public Transform defeatTransform;
    public Renderer defeatBackground;
    public Renderer defeatText;
    public Renderer victoryBackground;
    public Renderer victoryText;
    public SpriteText nextText;
    public Transform buttonTransform;
    /// <summary>
    /// Fade length in seconds; alpha rises linearly, so 1 second into a 2 second fade gives 0.5.
    /// </summary>
    private float alphaTimer = 2.0f;
    private float alphaTimerCount;
    private bool colorSet;
    private Material backgroundMaterial;
    private Material backgroundTextMaterial;
    private Color newColor;

	void Start () 
    {
        nextText.Text = Strings.MULTIPLAYER_POST_MATCH_NEXT;
        Dismiss();
	}
	

    public IEnumerator SetAlpha(bool victory, float deltaTime)
    {
        if(!colorSet)
        {
            if (victory)
            {
                victoryTransform.localPosition = new Vector3(victoryTransform.localPosition.x, victoryTransform.localPosition.y,0);
                backgroundMaterial = victoryBackground.material;
                backgroundTextMaterial = victoryText.material;
            }
            else
            {
                defeatTransform.localPosition = new Vector3(defeatTransform.localPosition.x, defeatTransform.localPosition.y, 0);
                backgroundMaterial = defeatBackground.material;
                backgroundTextMaterial = defeatText.material;
            }
            newColor = backgroundMaterial.color;
            colorSet = true;
        }

        while (alphaTimerCount < alphaTimer)
        {
            newColor.a = alphaTimerCount / alphaTimer;
            backgroundMaterial.SetColor("_Color", newColor);
            backgroundTextMaterial.SetColor("_Color", newColor);
            alphaTimerCount += Time.deltaTime;

            yield return null;
        }

        // The counter is reused, so it restarts here for BringButton's half-second wait, and
        // clearing colorSet makes the next call pick its materials again.
        alphaTimerCount = 0;
        colorSet = false;

        newColor.a = 1f;
        backgroundMaterial.SetColor("_Color", newColor);
        backgroundTextMaterial.SetColor("_Color", newColor);

        StartCoroutine(BringButton(deltaTime));
    }

    private IEnumerator BringButton(float deltaTime)
    {
        while(alphaTimerCount<0.5f)
        {
            alphaTimerCount += Time.deltaTime;

            yield return null;
        }

        buttonTransform.localPosition = new Vector3(buttonTransform.localPosition.x, buttonTransform.localPosition.y, 0);
    }

    public void Dismiss()
    {
        buttonTransform.localPosition = new Vector3(buttonTransform.localPosition.x, buttonTransform.localPosition.y, -2000);
        victoryTransform.localPosition = new Vector3(victoryTransform.localPosition.x, victoryTransform.localPosition.y, -2000);
        defeatTransform.localPosition = new Vector3(defeatTransform.localPosition.x, defeatTransform.localPosition.y, -2000);
    }
}

/*
 * Shows an averaged frame rate in the attached GUIText and refreshes it every updateInterval
 * seconds. The text is red under 10, yellow under 30 and green otherwise.
 */
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
    public float updateInterval = 0.5f;
    float accum;
    int frames;
    float timeleft;
    float fps;
    string format;

    void Start()
    {
        // Without a GUIText the component disables itself, so Update never runs.
        if (!guiText)
        {
            enabled = false;
            return;
        }
        timeleft = updateInterval;
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // Each frame adds its instant rate, scaled by timeScale. For example, 30 frames of 1/60 s
        // with timeScale 1 average to 60, while timeScale 0 reads as 0.
        accum += Time.timeScale/Time.deltaTime;
        ++frames;

        if (timeleft <= 0.0)
        {
            fps = accum / frames;
            format = string.Format("{0:F2} FPS", fps);
            guiText.text = format;

            if (fps < 10)
                guiText.material.color = Color.red;
            else if (fps < 30)
                guiText.material.color = Color.yellow;
            else
                guiText.material.color = Color.green;

            // Resetting the window here makes each reading average only the frames since the
            // previous reading.
            timeleft = updateInterval;
            accum = 0;
            frames = 0;
        }
    }
}

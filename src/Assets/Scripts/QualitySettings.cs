/*
 * Sets up the map scene at start: it shows the day or night detail object according to
 * MapInfoLoader.illumination and enables scenario layers for the quality. It then loads a lightmap
 * texture from Resources, named from the illumination prefix plus the quality suffix.
 * ChangeScenario toggles the mid layer afterwards.
 */
using UnityEngine;

public class QualitySettings : MonoBehaviour
{
	enum MapQuality
	{
		HIGH=0,
		MID,
		LOW,
	}
	
	public GameObject HighScenario;
	public GameObject MidScenario;
	public GameObject LowScenario;
	
	//details Components
	public GameObject dayDetails; //Dawn times details (SkyBox)
	public GameObject nightDetails; //Night times details (Grid)
	
	private string qualityStr;
	public string lightmapsFolder;
    private MapQuality mapQuality;

    void Start()
    {
        // Because mapQuality is set to MID here, Start always takes the MID branch and builds a
        // name such as "dawn_mid".
        mapQuality = QualitySettings.MapQuality.MID;

        if (MapInfoLoader.illumination == MapInfoLoader.IluminationKind.DAWN)
        {
            if (dayDetails != null)
                dayDetails.SetActive(true);
            if (nightDetails != null)
                nightDetails.SetActive(false);
            qualityStr = "dawn_";
        }else
        {
            if (dayDetails != null)
                dayDetails.SetActive(false);
            if (nightDetails != null)
                nightDetails.SetActive(true);
            qualityStr = "night_";
        }

        // Layers stack: HIGH enables all three scenario objects, MID the mid and low ones, LOW
        // only the low one.
        switch (mapQuality)
        {
            case MapQuality.HIGH:
                qualityStr += "high";
                HighScenario.SetActive(true);
                MidScenario.SetActive(true);
                LowScenario.SetActive(true);
                break;
            case MapQuality.MID:
                qualityStr += "mid";
                HighScenario.SetActive(false);
                MidScenario.SetActive(true);
                LowScenario.SetActive(true);
                break;
            case MapQuality.LOW:
                qualityStr += "low";
                HighScenario.SetActive(false);
                MidScenario.SetActive(false);
                LowScenario.SetActive(true);
                break;
            default:
                break;
        }
        SetLightMap(lightmapsFolder, qualityStr);
	}

    /// <summary>
    /// Puts the texture at Resources path map+quality into the first lightmap's far slot, e.g.
    /// "Maps/" and "night_mid" load "Maps/night_mid", then assigns the array back.
    /// </summary>
    void SetLightMap(string map, string quality)
    {
		LightmapData[] lightmap=LightmapSettings.lightmaps;
		
        lightmap[0].lightmapFar = Resources.Load(map+quality, typeof(Texture2D)) as Texture2D;			

		LightmapSettings.lightmaps=lightmap;
	}

    /// <summary>
    /// activeInHierarchy is also false under an inactive parent, so this then activates it.
    /// </summary>
    public void ChangeScenario()
    {
        if (MidScenario.activeInHierarchy)
            MidScenario.SetActive(false);
        else
            MidScenario.SetActive(true);
    }	
}

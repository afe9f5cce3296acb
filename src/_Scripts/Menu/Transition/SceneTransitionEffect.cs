/*
 * Persistent singleton that fades a full-screen material between black and transparent across
 * scene loads. Update lerps the material color toward the target of whichever flag is set and
 * clears the flag once the color matches. A caller can pass a requester that is messaged when the
 * fade to black passes 95 percent opacity. Requested fades switch input blocking on, and fading
 * back switches it off.
 */
using UnityEngine;

public class SceneTransitionEffect : MonoBehaviour 
{
	public static SceneTransitionEffect instance;
	bool bInstance = false;
	public Material 	fadeMaterial;
	public bool			fadeToBlack = false;
	public Color		fullBlack = Color.black;
	public Color		transparent = new Color(0.0f,0.0f,0.0f,0.0f);
	public bool			fadeToTransparent = true;
	public string		sceneToFade = string.Empty;
	GameObject			detroyObject;
	GameObject			transitionInvoker = null;
	public GameObject	blockInput = null;
	string 				methodToInvoke = string.Empty;
	float 				transitionSpeed = 5.0f;

	void Awake()
	{
		// Only the first instance claims the static slot and survives loads; later copies destroy
		// themselves.
		if(instance == null)
		{
			instance = this;
			bInstance = true;
			fadeMaterial = GetComponentInChildren<Renderer>().sharedMaterial;
			fadeMaterial.color = fullBlack;
			DontDestroyOnLoad(gameObject);
		}
		else 
		{
			Destroy(gameObject);
		}
	}

	void Update()
	{
		if(fadeToBlack && fadeMaterial.color != fullBlack)
		{
			// At 60 frames per second the step factor is about 0.08, so each frame closes roughly
			// that fraction of the remaining gap.
			fadeMaterial.color = Color.Lerp(fadeMaterial.color, fullBlack, Time.deltaTime*transitionSpeed);

			if(transitionInvoker != null)
			{
				if(fadeMaterial.color.a > 0.95f)
				{
					if(methodToInvoke == string.Empty)
					{
						transitionInvoker.SendMessage("FadedToBlack");
					}
					else
					{
						transitionInvoker.SendMessage(methodToInvoke);
					}

					// Cleared so that the requester is messaged only once per fade.
					transitionInvoker = null;
				}
			}
		}
		else if(fadeToBlack)
		{
			fadeToBlack = false;
		}

		if(fadeToTransparent && fadeMaterial.color != transparent)
		{
			fadeMaterial.color = Color.Lerp(fadeMaterial.color, transparent, Time.deltaTime*transitionSpeed);
		}
		else if(fadeToTransparent)
		{
			fadeToTransparent = false;
		}
	}

	public void FadeToBlack()
	{
		fadeMaterial.color = transparent;
		fadeToBlack = true;
		fadeToTransparent = false;
	}

	public void FadeToBlack(GameObject requester, string methodToInvoke)
	{
		blockInput.SetActive(true);
		fadeMaterial.color = transparent;
		fadeToBlack = true;
		fadeToTransparent = false;
		transitionInvoker = requester;
		this.methodToInvoke = methodToInvoke;
	}

	public void FadeToTransparent()
	{
		blockInput.SetActive(false);
		fadeMaterial.color = fullBlack;
		fadeToTransparent = true;
		fadeToBlack = false;
	}

	public void SetFullBlack()
	{
		fadeMaterial.color = fullBlack;
	}

	public void SetTextureAndScene(Texture2D tex, string scene)
	{
		sceneToFade = scene;
		Invoke("LoadScene",0.1f);
	}

	void LoadScene()
	{
		Application.LoadLevel(sceneToFade);
	}

	void OnDestroy()
	{
		// Only the owning instance clears the static, so a duplicate destroyed in Awake leaves it
		// intact.
		if(bInstance)
		{
			instance = null;
		}
	}
}

/*
 * Drives the first scene of the game. It survives the next scene load, requests in-app product
 * data, zeroes several session flags in the saved profile, and either shows a language picker or
 * loads the saved language. The language handlers and the saved-language path both end in
 * StartGame. StartGame marks the language as chosen, calls GameCenter authentication and schedules
 * LoadLevel; on the first run it also seeds currency and fills MapInfoLoader with a tutorial
 * match. LoadLevel loads the target scene and asks SceneTransitionEffect to fade, and the object
 * destroys itself when the fade calls back.
 */
using UnityEngine;
using System.Collections.Generic;

public class SplashScreen : MonoBehaviour {
    public GameObject multilanguageGroup;
    public GameObject blackScreenMultiLanguage;
    public SpriteText loadingText;
    public FontSelector loadingTextFontSelector;
    public GameObject gameCenterPopUp;
    
    /// <summary>
    /// Scene that LoadLevel opens; StartGame switches it to the initial scene on the first run.
    /// </summary>
    private string SceneToLoad = Constants.LEVEL_MENU;

    void Start()
    {
        // Kept alive across Application.LoadLevel so the fade callback can still reach it;
        // FadedToBlack destroys it.
        DontDestroyOnLoad(this.gameObject);
        
        //Load iap list 
        IAPManager.instance.RequestProduct(IAPManager.products, delegate(Dictionary<string, IAPProduct> dic)
        {
            // A null result keeps whatever list Constants.iapList already held.
            if (dic != null)
            {
                Constants.iapList = dic;
            }
        });

        //initialize some data
        Profile.instance.Save(SaveKey.GAMEFLOW_FROM_CAMPAIGN, 0, true);
        Profile.instance.Save(SaveKey.GAMEFLOW_FROM_QUICKMATCH, 0, true);
        Profile.instance.Save(SaveKey.CONFIG_GET_CRYSTAL_CURRENCY, 0, true);
        Profile.instance.Save(SaveKey.UNLOCKED_HEROES_DATA_RECEIVED, 0, true);
        Profile.instance.Save(SaveKey.UNLOCKED_SINGLE_HERO_DATA_RECEIVED, 0, true);
        Profile.instance.Save(SaveKey.ITEMSPACK_DATA_RECEIVED, 0, true);
        Profile.instance.Save(SaveKey.ITEMSPACK_DATA_RECEIVED_ATTACKER, 0, true);
        Profile.instance.Save(SaveKey.ITEMSPACK_DATA_RECEIVED_HEALER, 0, true);
        Profile.instance.Save(SaveKey.ITEMSPACK_DATA_RECEIVED_REGALIA, 0, true);

		//Initialzing presage		
		WPresage.Initialize();
        // A stored 0 means no language was ever chosen, so the picker is shown. StartGame stores
        // 1, so later launches take the else branch.
        if (Profile.instance.RestoreInt(SaveKey.CONFIG_CHOSEN_LANGUAGE) == 0)
        {
            //bypass transition touch detector
            if (SceneTransitionEffect.instance != null && SceneTransitionEffect.instance.blockInput != null)
            {
                // Turns off the transition's input blocker so that touches reach the picker.
                SceneTransitionEffect.instance.blockInput.SetActive(false);
            }

            multilanguageGroup.SetActive(true);
            blackScreenMultiLanguage.SetActive(true);
        }
        else
        {
            LoadLanguage();
            // On later launches the picker stays hidden and the game starts after a two-second
            // delay.
            Invoke("StartGame", 2f);
            multilanguageGroup.SetActive(false);
            blackScreenMultiLanguage.SetActive(false);
        }	



    }
    /// <summary>
    /// Each of these handlers sets the language, saves its own flag as 1, loads the string table
    /// and starts the game at once; none of them clears the other languages' flags.
    /// </summary>
    void LoadPortuguese()
    {
        Constants.LANGUAGE = Constants.LANGUAGES.PORTUGUESE;
        Profile.instance.Save(SaveKey.CONFIG_LANGUAGE_PORTUGUESE, 1, true);
        LoadLanguage();
        StartGame();
    }
    void LoadEnglish()
    {
        Constants.LANGUAGE = Constants.LANGUAGES.ENGLISH;
        Profile.instance.Save(SaveKey.CONFIG_LANGUAGE_ENGLISH, 1, true);
        LoadLanguage();
        StartGame();
    }
    void LoadRussian()
    {
        Constants.LANGUAGE = Constants.LANGUAGES.RUSSIAN;
        Profile.instance.Save(SaveKey.CONFIG_LANGUAGE_RUSSIAN, 1, true);
        LoadLanguage();
        StartGame();
    }
    void LoadChinese()
    {
        Constants.LANGUAGE = Constants.LANGUAGES.CHINESE;
        Profile.instance.Save(SaveKey.CONFIG_LANGUAGE_CHINESE, 1, true);
        LoadLanguage();
        StartGame();
    }
    void LoadJapanese()
    {
        Constants.LANGUAGE = Constants.LANGUAGES.JAPANESE;
        Profile.instance.Save(SaveKey.CONFIG_LANGUAGE_JAPANESE, 1, true);
        LoadLanguage();
        StartGame();
    }
    void LoadFrench()
    {
        Constants.LANGUAGE = Constants.LANGUAGES.FRENCH;
        Profile.instance.Save(SaveKey.CONFIG_LANGUAGE_FRENCH, 1, true);
        LoadLanguage();
        StartGame();
    }
    void LoadSpanish()
    {
        Constants.LANGUAGE = Constants.LANGUAGES.SPANISH;
        Profile.instance.Save(SaveKey.CONFIG_LANGUAGE_SPANISH, 1, true);
        LoadLanguage();
        StartGame();
    }
    void LoadGerman()
    {
        Constants.LANGUAGE = Constants.LANGUAGES.GERMAN;
        Profile.instance.Save(SaveKey.CONFIG_LANGUAGE_GERMAN, 1, true);
        LoadLanguage();
        StartGame();
    }
    void LoadKorean()
    {
        Constants.LANGUAGE = Constants.LANGUAGES.KOREAN;
        Profile.instance.Save(SaveKey.CONFIG_LANGUAGE_KOREAN, 1, true);
        LoadLanguage();
        StartGame();
    }

    /// <summary>
    /// Resolves the language from the saved flags, then loads that language's string table. Flags
    /// are checked in a fixed order with English first, so if English and French are both 1,
    /// English wins. If no flag is 1, Constants.LANGUAGE keeps the value it already had.
    /// </summary>
    void LoadLanguage()
    {
        if(Profile.instance.RestoreInt(SaveKey.CONFIG_LANGUAGE_ENGLISH) == 1)
        {
            Constants.LANGUAGE = Constants.LANGUAGES.ENGLISH;
        }
        else if(Profile.instance.RestoreInt(SaveKey.CONFIG_LANGUAGE_PORTUGUESE) == 1)
        {
            Constants.LANGUAGE = Constants.LANGUAGES.PORTUGUESE;
        }
        else if(Profile.instance.RestoreInt(SaveKey.CONFIG_LANGUAGE_RUSSIAN) == 1)
        {
            Constants.LANGUAGE = Constants.LANGUAGES.RUSSIAN;
        }
        else if(Profile.instance.RestoreInt(SaveKey.CONFIG_LANGUAGE_CHINESE) == 1)
        {
            Constants.LANGUAGE = Constants.LANGUAGES.CHINESE;
        }
        else if(Profile.instance.RestoreInt(SaveKey.CONFIG_LANGUAGE_JAPANESE) == 1)
        {
            Constants.LANGUAGE = Constants.LANGUAGES.JAPANESE;
        }
        else if(Profile.instance.RestoreInt(SaveKey.CONFIG_LANGUAGE_FRENCH) == 1)
        {
            Constants.LANGUAGE = Constants.LANGUAGES.FRENCH;
        }
        else if(Profile.instance.RestoreInt(SaveKey.CONFIG_LANGUAGE_SPANISH) == 1)
        {
            Constants.LANGUAGE = Constants.LANGUAGES.SPANISH;
        }
        else if(Profile.instance.RestoreInt(SaveKey.CONFIG_LANGUAGE_GERMAN) == 1)
        {
            Constants.LANGUAGE = Constants.LANGUAGES.GERMAN;
        }
        else if(Profile.instance.RestoreInt(SaveKey.CONFIG_LANGUAGE_KOREAN) == 1)
        {
            Constants.LANGUAGE = Constants.LANGUAGES.KOREAN;
        }

        if (Constants.LANGUAGE == Constants.LANGUAGES.ENGLISH)
        {
            StringsEN.LoadLanguage();
        }
        else if (Constants.LANGUAGE == Constants.LANGUAGES.PORTUGUESE)
        {
            StringsPT.LoadLanguage();
        }
        else if (Constants.LANGUAGE == Constants.LANGUAGES.RUSSIAN)
        {
            StringsRU.LoadLanguage();
        }
        else if (Constants.LANGUAGE == Constants.LANGUAGES.CHINESE)
        {
            StringsCN.LoadLanguage();
        }
        else if (Constants.LANGUAGE == Constants.LANGUAGES.JAPANESE)
        {
            StringsJP.LoadLanguage();
        }
        else if (Constants.LANGUAGE == Constants.LANGUAGES.FRENCH)
        {
            StringsFR.LoadLanguage();
        }
        else if (Constants.LANGUAGE == Constants.LANGUAGES.SPANISH)
        {
            StringsES.LoadLanguage();
        }
        else if (Constants.LANGUAGE == Constants.LANGUAGES.GERMAN)
        {
            StringsDE.LoadLanguage();
        }
        else if (Constants.LANGUAGE == Constants.LANGUAGES.KOREAN)
        {
            StringsKR.LoadLanguage();
        }

        //Setting Loading text.
        if (loadingText != null)
        {
            // The font selector is enabled, and the text is set 0.05 seconds later by
            // SetLoadingText, after the string table has been loaded above.
            loadingTextFontSelector.enabled = true;
            Invoke("SetLoadingText", 0.05f);
        }
    }

    void SetLoadingText()
    {
        loadingText.Text = Strings.LOADING;
    }



    void StartGame()
    {
        if (gameCenterPopUp != null)
        {
            gameCenterPopUp.SetActive(true);
        }

        GameCenter.instance.AuthenticateUser();
        // Marks the language as chosen so that the next Start skips the picker.
        Profile.instance.Save(SaveKey.CONFIG_CHOSEN_LANGUAGE, 1, true);
        multilanguageGroup.SetActive(false);
        blackScreenMultiLanguage.SetActive(false);

        //check if this is the first gameplay
        int isNotFirtGametime = Profile.instance.RestoreInt(SaveKey.GAMEFLOW_FIRST_GAMEPLAY);
        // A stored value below 1 means this is the first run; it is then set to 1, so this branch
        // runs only once.
        if (isNotFirtGametime < 1)
        {
            Profile.instance.Save(SaveKey.GAMEFLOW_FIRST_GAMEPLAY, 1, true);
            Profile.instance.Save(SaveKey.GOLD, 25252525, true);
            Profile.instance.Save(SaveKey.CRYSTALS, 25252525, true);

            // LoadTutorial fills MapInfoLoader and LoadLevel opens the initial scene, both
            // scheduled 0.1 seconds after this call.
            Invoke("LoadTutorial", 0.1f);
            this.SceneToLoad = Constants.LEVEL_INITIAL_SCENE;
        }
			
        // On later runs only LoadLevel is scheduled, and it opens the menu scene.
        Invoke("LoadLevel", 0.1f);
    }
    void LoadLevel()
    {
        Application.LoadLevel(SceneToLoad);
        // FadeToBlack is told to call FadedToBlack on this object, which then destroys it.
        SceneTransitionEffect.instance.FadeToBlack(gameObject, "FadedToBlack");
    }

    void FadedToBlack()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Sets the static MapInfoLoader fields that describe the tutorial match, then asks
    /// LoadingManager to load the initial scene.
    /// </summary>
    void LoadTutorial()
    {
        Debug.Log("load Tutorial");
        MapInfoLoader.hint = Strings.PAUSE_TUTORIAL_HINT;
        MapInfoLoader.victoryBonus = 10;
        MapInfoLoader.isQuickMatch = false;
        MapInfoLoader.stageName = "tutorial";
        MapInfoLoader.unityMap = "Map2";
        MapInfoLoader.matchTime = 360;
        MapInfoLoader.id = -1;
        MapInfoLoader.illumination = MapInfoLoader.IluminationKind.DAY;        

        MapInfoLoader.primaryObjective = MapInfoLoader.PrimaryObjective.TUTORIAL;
        MapInfoLoader.secondaryObjectiveOne = MapInfoLoader.SecondaryObjective.INVENCIBILITY;
        MapInfoLoader.secondaryObjectiveTwo = MapInfoLoader.SecondaryObjective.DOMINANCE;

        MapInfoLoader.enemyHeroNameObjective = "enemyHeroNameObjective";
        // A single enemy hero config is listed for the tutorial.
        MapInfoLoader.enemyHeroes = new List<HeroConfig>();
        int[] heroItems = new int[] { 0, 1, 0, 0 };
        MapInfoLoader.enemyHeroes.Add(new HeroConfig("02Paladin", 1, 1, new HeroConfig.HERO_ATTRIBUTES(0f, 0f, 0f, 0f, 0f, 0f), null));
        MapInfoLoader.killsHeroQuantityObjective = 4;
        MapInfoLoader.killsSpreeQuantityObjective = 10;
        MapInfoLoader.dominanceObjective = 4;

        MapInfoLoader.secondaryDescription1 = string.Empty;
        MapInfoLoader.secondaryDescription2 = string.Empty;
        MapInfoLoader.secondaryBigDescription1 = string.Empty;
        MapInfoLoader.secondaryBigDescription2 = string.Empty;

        // min heroId check        
        MapInfoLoader.minionMeleeId = "MinionBlue";
        MapInfoLoader.minionRangedId = string.Empty;
        MapInfoLoader.enemyMinionMeleeId = "MinionRed";
        MapInfoLoader.enemyMinionRangedId = string.Empty;

        //Level of towers and minions
        MapInfoLoader.sourceLevel = 5;
        MapInfoLoader.towerLevel = 4;
        MapInfoLoader.minionLevel = 3;

        //Enemy Level of towers and minions
        MapInfoLoader.enemySourceLevel = 1;
        MapInfoLoader.enemyTowerLevel = 1;
        MapInfoLoader.enemyMinionLevel = 1;
        
        //Level up Time of sources,towers,minions and heroes
        MapInfoLoader.enemyLevelUpTimeSource = 0;
        MapInfoLoader.enemyLevelUpTimeTower = 0;
        MapInfoLoader.enemyLevelUpTimeMinion = 0;
        MapInfoLoader.enemyLevelUpTimeHeroes = 0;

        LoadingManager.instance.SetLoadingLevel(Constants.LEVEL_INITIAL_SCENE, false);
    }
    
}

/*
 * Drives both the main-menu options screen and the in-game pause screen; isPause chooses which one
 * Start sets up. Start writes localised text into every assigned label and syncs each On/Off
 * sprite pair with AudioManager and the saved notification flag. It then either queues the About
 * text into its scroll list (menu use) or caches the stats, HUD and minimap objects and moves
 * itself out of view (pause use). Panels and pop-ups are shown and hidden by moving their
 * transforms between a visible spot and a far-off position. Pause switches between freezing the
 * match with the HUD hidden and restoring both, while Update polls the on-screen keyboard for the
 * multiplayer nickname.
 */
using UnityEngine;
using System.Linq;
using System;

public class Options : MonoBehaviour
{

    /// <summary>
    /// Static, so it can be read without an instance; HideHUD sets it true, and Start, ShowHUD and
    /// ShowHUD_Network set it false.
    /// </summary>
    public static bool HideInterface;
    //Audio
    public AudioClip audioClick;
    public AudioClip audioBack;
    /// <summary>
    /// Each On/Off renderer pair works as one toggle: one of the two is enabled and the other
    /// disabled, set in Start and swapped in SetSoundFx, SetMusic and ChangeNotification.
    /// </summary>
    public Renderer spriteSoundFXOn;
    public Renderer spriteSoundFXOff;
    public Renderer spriteMusicOn;
    public Renderer spriteMusicOff;
    public Renderer notificationOn;
    public Renderer notificationOff;
    public SpriteText aboutText;
    public UIScrollList aboutList;
    /// <summary>
    /// Start destroys this button whenever it is assigned, so it never stays on screen.
    /// </summary>
    public GameObject resetDataButton;

    public GameObject btnBackFrame;
    /// <summary>
    /// In menu use Start points this button's panel at "MainMenu" and destroys btnBackFrame.
    /// </summary>
    public UIBtnChangePanel backButton;

    /// <summary>
    /// isPause is fixed per instance and picks the Start branch; paused is the live state that
    /// Pause flips; isMultiplayer stops Pause from setting Time.timeScale to 0.
    /// </summary>
    public bool isPause;
    public bool isMultiplayer;
    /// <summary>
    /// Set only in the pause branch of Start, so Dismiss, ShowGameStats and Pause need an instance
    /// whose isPause is true.
    /// </summary>
    private Transform myTransform;

    //Activated only during Pause
    private GameObject HUDPanel;
    public GameObject switchQualityBtn;
    public SpriteText btnStatsText;
    public SpriteText btnCharacterText;
    public SpriteText minionsKilled;
    public SpriteText towersDestroyed;
    public SpriteText heroesKilled;
    public SpriteText objective0;
    public SpriteText objective1;
    public SpriteText yourMissionTitle;
    public SpriteText subMissionsTitle;
    public SpriteText statsTitle;
    public SpriteText hintTitle;
    public SpriteText hint;
    /// <summary>
    /// aiStats, HUDPanel and miniMapCam are looked up by name only in the pause branch of Start.
    /// </summary>
    private AIStats aiStats;
    public bool paused;
    private GameObject miniMapCam;
    private ItemManager itemManager;
    private Etcetera etcetera;
    private FacebookPlugin facebookPlugin;
    private TwitterPlugin twitterPlugin;

    [SerializeField]
    private GameObject disableAds, restoreButton;

    public GameObject moreGames;

    public GameObject languageButton;

    public SpriteText campaignText;
    public SpriteText quickMatchText;
    public SpriteText tutorialText;
    public SpriteText optionsText;
    public SpriteText websiteQuitText;
    public SpriteText multiplayerText;
    public SpriteText aboutSpriteText;
    public SpriteText languageText;
    public SpriteText musicText;
    public SpriteText soundText;
    public SpriteText notificationText;
    public SpriteText optionsBackText;
    public SpriteText[] backText;

    public SpriteText aboutThisGameText;
    public SpriteText noAdsText;
    public SpriteText moreGamesWebsiteText;
    public SpriteText restoreText;
    public SpriteText resumeText;
    public SpriteText mainMenuText;

    public Transform languagePopUp;
    public UIScrollList languagePopUpScrollList;

    /// <summary>
    /// Stays null when no "PauseCharacter" object exists, and ShowCharacterStats then does nothing.
    /// </summary>
    PauseCharacterStats characterStats;

    public SpriteText level;
    public SpriteText gold;
    public SpriteText crystals;

    /// <summary>
    /// Found lazily by UpdateGold; ShowStore moves its transform.
    /// </summary>
    private SetUpMatch setupMatch;

    /// <summary>
    /// Nickname buffer: ShowLogin fills it from the saved account ID, and Update keeps it at 10
    /// characters or fewer.
    /// </summary>
    private string inputName = string.Empty;
    /// <summary>
    /// Seven entries, matching the seven number keys that Update checks.
    /// </summary>
    string[] accountIDs = { "PlayerOne", "PlayerTwo", "PlayerThree", "PlayerFour", "PlayerFive", "PlayerSix", "PlayerSeven" };
    int accountIndex;
    string current_full_account_ID = string.Empty;

    /// <summary>
    /// Null until EnterNickname opens the keyboard; Update reads it every frame after that.
    /// </summary>
    iPhoneKeyboard keyboard;
    public Transform loginPopUp;
    public SpriteText nicknameTitleText, nicknameFieldText, nicknameInfoText, loginConnectBtnText, loginCancelBtnText;

    private UIPanelManager menuPanelManager;
    /// <summary>
    /// Name of the panel that was showing when ShowStore ran, so BackFromStore can return to it.
    /// </summary>
    private string previousPanel;

    public void PlayClickSound()
    {
        AudioManager.instance.Play(audioClick);
    }

    public void PlayBackSound()
    {
        AudioManager.instance.Play(audioBack);
    }

    public void Awake()
    {
        // Keeps the player loop running while the application is not focused.
        Application.runInBackground = true;
    }

    public void Start()
    {
        // Static fields keep their value across scene loads, so the flag is cleared again here.
        HideInterface = false;

        if (GameObject.Find("PauseCharacter") != null)
        {
            characterStats = GameObject.Find("PauseCharacter").GetComponent<PauseCharacterStats>();
        }

        // The disable-ads object is hidden at start whenever it is assigned.
        if (disableAds != null)
        {
            disableAds.SetActive(false);
        }

        if (campaignText != null)
        {
            campaignText.Text = Strings.MENU_CAMPAIGN;
        }

        if (quickMatchText != null)
        {
            quickMatchText.Text = Strings.MENU_QUICKMATCH;
        }

        if (tutorialText != null)
        {
            tutorialText.Text = Strings.LOADING_MISSION_TUTORIAL;
        }

        if (optionsText != null)
        {
            optionsText.Text = Strings.MENU_OPTIONS;
        }

        if (websiteQuitText != null)
        {
            websiteQuitText.Text = Strings.MENU_QUIT;
        }

        if (aboutSpriteText != null)
        {
            aboutSpriteText.Text = Strings.MENU_ABOUT;
        }

        if (languageText != null)
        {
            languageText.Text = Strings.MENU_LANGUAGE;
        }

        if (musicText != null)
        {
            musicText.Text = Strings.MENU_MUSIC;
        }

        if (soundText != null)
        {
            soundText.Text = Strings.MENU_SOUND;
        }

        if (notificationText != null)
        {
            // This label is set to an empty string, not to a localised one.
            notificationText.Text = string.Empty;
        }

        if (optionsBackText != null)
        {
            optionsBackText.Text = Strings.MENU_BACK;
        }

        if (backText != null)
        {
            foreach (SpriteText text in backText)
            {
                if (text != null)
                {
                    text.Text = Strings.MENU_BACK;
                }
            }
        }

        if (aboutThisGameText != null)
        {
            aboutThisGameText.Text = Strings.MENU_ABOUT_THIS_GAME;
        }

        if (noAdsText != null)
        {
            noAdsText.Text = Strings.IAP_RESTORE;
        }

        if (moreGamesWebsiteText != null)
        {
            moreGamesWebsiteText.Text = Strings.MENU_MORE_GAMES.ToUpper();
        }

        // The restore label depends on restoreButton being assigned, so restoreText must be
        // assigned whenever restoreButton is.
        if (restoreButton != null)
            restoreText.Text = Strings.IAP_RESTORE;

        if (resumeText != null)
        {
            resumeText.Text = Strings.MENU_RESUME;
        }

        if (mainMenuText != null)
        {
            mainMenuText.Text = Strings.MENU_MENU;
        }

        if (multiplayerText != null)
        {
            // In the CHINA IAP build this button's label reads "more games", and ShowLogin opens a
            // web page instead of the login pop-up.
            if (Constants.IAP_VERSION == Constants.IAP_VERSIONS.CHINA)
            {
                multiplayerText.Text = Strings.MENU_MORE_GAMES;
            }
            else
            {
                multiplayerText.Text = Strings.MENU_MULTIPLAYER;
            }
        }
        
        if (GameObject.Find("FacebookManager") != null)
        {
            facebookPlugin = GameObject.Find("FacebookManager").GetComponent<FacebookPlugin>();
        }

        if (GameObject.Find("TwitterManager") != null)
        {
            twitterPlugin = GameObject.Find("TwitterManager").GetComponent<TwitterPlugin>();
        }

        // The FREE version removes the restore button and the more-games object; BannerDisabled
        // has an empty body.
        if (Constants.VERSION == Constants.VERSIONS.FREE)
        {
            BannerDisabled();
            DisableRestore();
            Destroy(moreGames);
        }

        // The restore button is also removed once a restore has been saved as done (flag 1), or
        // when no Android purchased items are recorded (count 0 or less).
        if (Profile.instance.RestoreInt(SaveKey.IAP_RESTORED) == 1)
        {
            DisableRestore();
        }

        if (IAP.androidPurchasedItems.Count <= 0)
        {
            DisableRestore();
        }

        // Three object names are tried in order, and the first one found supplies Etcetera.
        // ChangeNotification and Email use etcetera without a null check, so one of these objects
        // must exist before they run.
        if (GameObject.Find("Etcetera") != null)
        {
            etcetera = GameObject.Find("Etcetera").GetComponent<Etcetera>();
        }
        else if (GameObject.Find("EtceteraManager") != null)
        {
            etcetera = GameObject.Find("EtceteraManager").GetComponent<Etcetera>();
        }
        else if (GameObject.Find("EtceteraAndroidManager") != null)
        {
            etcetera = GameObject.Find("EtceteraAndroidManager").GetComponent<Etcetera>();
        }

        if (!isPause)
        {
            Destroy(btnBackFrame);
            backButton.panel = "MainMenu";
        }

        if (resetDataButton != null)
        {
            Destroy(resetDataButton);
            resetDataButton = null;
        }

        // First-run default: FIRSTCHECK is saved as 1 right away, so notifications are set to on
        // only the first time this runs.
        if (!isPause)
        {
            // Se for a primeira vez do jogo verificando se a opção esta ok.
            if (Profile.instance.RestoreInt(SaveKey.CONFIG_NOTIFICATION_FIRSTCHECK) != 1)
            {
                Profile.instance.Save(SaveKey.CONFIG_NOTIFICATION_FIRSTCHECK, 1);
                Profile.instance.Save(SaveKey.CONFIG_NOTIFICATION_ON, 1);
            }

            // Notification sprites are synced only in menu use, so notificationOn and
            // notificationOff must be assigned there.
            if (Profile.instance.RestoreInt(SaveKey.CONFIG_NOTIFICATION_ON) == 1)
            {
                notificationOn.enabled = true;
                notificationOff.enabled = false;
            }
            else
            {
                notificationOn.enabled = false;
                notificationOff.enabled = true;
            }
        }
        // Sound and music sprites are synced in both uses, so all four renderers must be assigned
        // in either case.
        if (AudioManager.instance.isSoundFX)
        {
            spriteSoundFXOn.enabled = true;
            spriteSoundFXOff.enabled = false;
        }
        else
        {
            spriteSoundFXOn.enabled = false;
            spriteSoundFXOff.enabled = true;
        }
        if (AudioManager.instance.isMusic)
        {
            spriteMusicOn.enabled = true;
            spriteMusicOff.enabled = false;
        }
        else
        {
            spriteMusicOn.enabled = false;
            spriteMusicOff.enabled = true;
        }

        if (!isPause)
        {

            // Halves the current maxWidth, for example 800 becomes 400. AddToList runs 0.5 s later
            // to put the About text into the scroll list.
            aboutText.maxWidth = aboutText.maxWidth / 2;
            aboutText.Text = Strings.ABOUT;
            Invoke("AddToList", 0.5f);
        }
        else
        {
            // The stats button label is wrapped in square brackets, for example "[" + PAUSE_STATS
            // + "]".
            btnStatsText.Text = "[" + Strings.PAUSE_STATS + "]";
            btnCharacterText.Text = Strings.PAUSE_CHARACTERS;
            yourMissionTitle.Text = Strings.PAUSE_YOUR_MISSION;
            subMissionsTitle.Text = Strings.MENU_SUBMISSIONS;
            statsTitle.Text = Strings.PAUSE_STATS;
            hintTitle.Text = Strings.PAUSE_HINT;

            myTransform = transform;
            // myTransform must be set before Dismiss runs 0.1 s later and moves the pause screen
            // out of view.
            Invoke("Dismiss", 0.1f);

            // GetComponent is called on the Find result directly, so an "AIStats" object must
            // exist in pause use.
            aiStats = GameObject.Find("AIStats").GetComponent<AIStats>();
            HUDPanel = GameObject.Find("HUDPanel");
            miniMapCam = GameObject.Find("MinimapCamera");

            // The quality-switch button is removed in pause use.
            Destroy(switchQualityBtn);

            paused = false;
        }
    }

    private void AddToList()
    {
        // Adds the parent container of aboutText, not aboutText itself, so aboutText must sit
        // under a UIListItemContainer.
        aboutList.AddItem(aboutText.transform.parent.GetComponent<UIListItemContainer>());
    }

    private void Dismiss()
    {
        // Hides the screen by pushing its local z to -20000; ShowGameStats puts it back at the
        // local origin.
        myTransform.localPosition = new Vector3(0f, 0f, -20000f);
    }

    public void SetSoundFx()
    {
        // The toggle reads AudioManager's current state, so the sprites show the opposite of what
        // was read, which is the new state.
        if (AudioManager.instance.isSoundFX)
        {
            spriteSoundFXOn.enabled = false;
            spriteSoundFXOff.enabled = true;
            AudioManager.instance.TurnOffSoundFX();
        }
        else
        {
            spriteSoundFXOn.enabled = true;
            spriteSoundFXOff.enabled = false;
            AudioManager.instance.TurnOnSoundFX();
        }
        PlayClickSound();
    }

    public void SetMusic()
    {
        if (AudioManager.instance.isMusic)
        {
            spriteMusicOn.enabled = false;
            spriteMusicOff.enabled = true;
            AudioManager.instance.TurnOffMusic();
        }
        else
        {
            spriteMusicOn.enabled = true;
            spriteMusicOff.enabled = false;
            AudioManager.instance.TurnOnMusic();
        }
        PlayClickSound();
    }

    public void ShowGameStats()
    {
        myTransform.localPosition = new Vector3(0f, 0f, 0f);
        // Each line is the match count of dead red units followed by a localised suffix, for
        // example 12 followed by PM_MINIONS_KILLED.
        minionsKilled.Text = aiStats.GetMatchDeadRedMinion() + Strings.PM_MINIONS_KILLED;
        towersDestroyed.Text = aiStats.GetMatchDeadRedTower() + Strings.PM_TOWERS_DESTROYED;
        heroesKilled.Text = aiStats.GetMatchDeadRedHero() + Strings.PM_HEROES_KILLED;
        // There is no default case, so any other objective leaves objective0 with its previous
        // text.
        switch (MapInfoLoader.primaryObjective)
        {
            case MapInfoLoader.PrimaryObjective.SOURCE:
                objective0.Text = "- " + Strings.LOADING_MISSION_SOURCE;
                break;
            case MapInfoLoader.PrimaryObjective.SURVIVAL:
                objective0.Text = "- " + Strings.LOADING_MISSION_SURVIVAL;
                break;
            case MapInfoLoader.PrimaryObjective.TIME_ATTACK:
                objective0.Text = "- " + Strings.LOADING_MISSION_TIMEATTACK;
                break;
            case MapInfoLoader.PrimaryObjective.TUTORIAL:
                objective0.Text = "- " + Strings.LOADING_MISSION_TUTORIAL;
                break;
        }
        // The two secondary descriptions are joined on separate lines.
        objective1.Text = MapInfoLoader.secondaryBigDescription1 + "\n" + MapInfoLoader.secondaryBigDescription2;
        hint.Text = "- " + MapInfoLoader.hint;
    }

    public void ShowCharacterStats()
    {
        if (characterStats != null)
        {
            characterStats.ShowCharacterStats();
            // After the character stats are shown, the pause screen is moved out of view.
            Dismiss();
        }
    }

    //Main function. Pauses depending on context.
    public void Pause()
    {
        // Without this guard, a menu instance would reach myTransform, which is only set in pause
        // use.
        if (!isPause)
        {
            return;
        }

        PlayClickSound();

        // The first call freezes the match and the next call resumes it; paused records which of
        // the two happens.
        if (!paused)
        {
            SceneInitializer.instance.HideMessage(true);
            AudioManager.instance.LoopSounds(false);
            paused = true;

            // Sets the world position here, while Dismiss moves the local position.
            myTransform.position = Vector3.zero;

            // A multiplayer match keeps running while the pause screen is shown.
            if (!isMultiplayer)
            {
                Time.timeScale = 0f;
            }

            HideHUD();

            ShowGameStats();
        }
        else
        {
            // Resume sets timeScale to 1 in every case, including multiplayer, where it was never
            // changed.
            AudioManager.instance.LoopSounds(true);
            Resume();
            ShowHUD();
        }
    }

    //Hides controller
    public void Resume()
    {
        paused = false;
        Time.timeScale = 1f;
        Dismiss();
    }

    //Disables HUD
    public void HideHUD()
    {
        // Static flag on HealthBar; ShowHUD and ShowHUD_Network clear it.
        HealthBar.deactiveBar = true;

        // GameObject.Find does not return inactive objects, so the reference cached here is what
        // ShowHUD uses to turn the minimap back on.
        if (miniMapCam == null)
        {
            miniMapCam = GameObject.Find("MinimapCamera");
        }
        miniMapCam.SetActive(false);

        HUDPanel.SetActive(false);
        HideInterface = true;
    }

    public void ShowHUD()
    {
        HealthBar.deactiveBar = false;
        miniMapCam.SetActive(true);
        HUDPanel.SetActive(true);

        // ItemManager may be absent, so the slot refresh is skipped in that case.
        if (ItemManager.instance != null)
        {
            ItemManager.instance.UpdateShowItemSlots();
        }

        HideInterface = false;
        // Refreshes the UI of the hero at curIndexHero in InputController's myHeroes list, and
        // forces that hero's skill cancel control hidden.
        InputController.instance.myHeroes[InputController.instance.curIndexHero].ChangeUI();
        InputController.instance.myHeroes[InputController.instance.curIndexHero].skillController.ForceHideCancel();
    }

    public void ShowHUD_Network()
    {
        // Network variant: it restores the same three objects but skips the item slots and the
        // hero UI refresh.
        HealthBar.deactiveBar = false;
        miniMapCam.SetActive(true);
        HUDPanel.SetActive(true);
        HideInterface = false;
    }

    public void AskToMainMenu()
    {
        if (!isPause)
        {
            return;
        }

        PlayClickSound();

        // Asks PopUpManager, by message name, for a confirmation whose action names CallMainMenu
        // on this object.
        PopUpManager.instance.SendMessage("ShowConfirmation", new ConfirmationAction(this.gameObject, "CallMainMenu", " ", Strings.BACK_TO_MENU));
    }

    public void CallMainMenu()
    {
        // Both game-flow origin flags are cleared before leaving the match.
        Profile.instance.Save(SaveKey.GAMEFLOW_FROM_CAMPAIGN, 0);
        Profile.instance.Save(SaveKey.GAMEFLOW_FROM_QUICKMATCH, 0);

        // A paused single-player match left timeScale at 0, so it is reset before loading.
        Time.timeScale = 1f;
        // Achievements are checked for every objective except the tutorial.
        if (MapInfoLoader.primaryObjective != MapInfoLoader.PrimaryObjective.TUTORIAL)
        {
            SceneInitializer.instance.postMatch.CheckAchievements();
        }

        // Global audio volume is set to 0 here before the menu level starts loading.
        AudioListener.volume = 0f;
        LoadingManager.instance.SetLoadingLevel(Constants.LEVEL_MENU, false, true, true);
    }

    public void DeleteSave()
    {
        Profile.instance.DeleteSave();
    }

    public void Quit()
    {
        // In the CHINA IAP build Quit returns without closing the application.
        if (Constants.IAP_VERSION == Constants.IAP_VERSIONS.CHINA)
        {
            return;
        }
        Application.Quit();
    }

    public void PocketChangeShop()
    {
        // Only writes a log line.
        Debug.Log("PocketChangeShop");
    }

    private void ShowNotification()
    {
        if (Constants.IAP_VERSION != Constants.IAP_VERSIONS.BEI_PAI_NET_CANAL &&
            Constants.IAP_VERSION != Constants.IAP_VERSIONS.DOUBLE_WIN)
        {
        }
    }

    public void MoreGames()
    {
    }

    public void Website()
    {
        PlayHavenPlugin.instance.MoreGames();
    }

    public void ScrollBackAbout()
    {
        PlayClickSound();
        // Scrolls the About list back to its start position 0.
        aboutList.ScrollListTo(0f);
    }

    public void ReactivateAbout()
    {
        PlayClickSound();
        // Deactivating and reactivating the list object runs its OnDisable and OnEnable handlers
        // in one call.
        aboutList.gameObject.SetActive(false);
        aboutList.gameObject.SetActive(true);
    }

    public void RestorePurchases()
    {
        // Only runs while no restore has been saved; after a restore the button is destroyed by
        // the callback below.
        if (Profile.instance.RestoreInt(SaveKey.IAP_RESTORED) == 0)
        {
            PopUpManager.instance.SendMessage("WaitingPopUpIAP", Strings.IAP_WAITING);
            // The being-restored flag is reset to 0 before the restore request starts.
            Profile.instance.Save(SaveKey.IAP_BEING_RESTORED, 0);
            PlayClickSound();

            // On completion the restored flag is saved as 1, a message is shown and the restore
            // button is destroyed; nothing here handles other outcomes.
            IAPManager.instance.RestoreAllTransactions(() =>
            {
                Profile.instance.Save(SaveKey.IAP_RESTORED, 1);
                PopUpManager.instance.ShowMessage(Strings.IAP_RESTORED);
                DisableRestore();
            });
        }
    }

    public void AskChangeLanguage()
    {
        PlayClickSound();
        // Shows the language pop-up at z -190; BackFromLanguage hides it by moving it to z -2000.
        languagePopUp.position = new Vector3(0f, 0f, -190f);
    }

    private void ChangeLanguage()
    {
        // If no other language was picked, the pop-up just closes and no setting changes.
        if (!LanguageOption.changedLanguage)
        {
            BackFromLanguage();
            return;
        }

        // All nine flags are cleared first, so after the switch only the chosen language's flag is
        // 1. An index outside 0 to 8 leaves all nine at 0 and still reloads.
        Profile.instance.Save(SaveKey.CONFIG_LANGUAGE_ENGLISH, 0);
        Profile.instance.Save(SaveKey.CONFIG_LANGUAGE_PORTUGUESE, 0);
        Profile.instance.Save(SaveKey.CONFIG_LANGUAGE_RUSSIAN, 0);
        Profile.instance.Save(SaveKey.CONFIG_LANGUAGE_CHINESE, 0);
        Profile.instance.Save(SaveKey.CONFIG_LANGUAGE_SPANISH, 0);
        Profile.instance.Save(SaveKey.CONFIG_LANGUAGE_FRENCH, 0);
        Profile.instance.Save(SaveKey.CONFIG_LANGUAGE_GERMAN, 0);
        Profile.instance.Save(SaveKey.CONFIG_LANGUAGE_KOREAN, 0);
        Profile.instance.Save(SaveKey.CONFIG_LANGUAGE_JAPANESE, 0);

        // Index order differs from the save order above: 6 is Japanese, 7 German and 8 Korean. For
        // example, index 7 loads StringsDE and saves CONFIG_LANGUAGE_GERMAN as 1.
        switch (LanguageOption.indexOfActiveLanguage)
        {
            case 0:
                StringsEN.LoadLanguage();
                Constants.LANGUAGE = Constants.LANGUAGES.ENUGLISH;
                Profile.instance.Save(SaveKey.CONFIG_LANGUAGE_ENGLISH, 1);
                break;
            case 1:
                StringsPT.LoadLanguage();
                Constants.LANGUAGE = Constants.LANGUAGES.PORTUGUESE;
                Profile.instance.Save(SaveKey.CONFIG_LANGUAGE_PORTUGUESE, 1);
                break;
            case 2:
                StringsRU.LoadLanguage();
                Constants.LANGUAGE = Constants.LANGUAGES.RUSSIAN;
                Profile.instance.Save(SaveKey.CONFIG_LANGUAGE_RUSSIAN, 1);
                break;
            case 3:
                StringsCN.LoadLanguage();
                Constants.LANGUAGE = Constants.LANGUAGES.CHINESE;
                Profile.instance.Save(SaveKey.CONFIG_LANGUAGE_CHINESE, 1);
                break;
            case 4:
                StringsES.LoadLanguage();
                Constants.LANGUAGE = Constants.LANGUAGES.SPANISH;
                Profile.instance.Save(SaveKey.CONFIG_LANGUAGE_SPANISH, 1);
                break;
            case 5:
                StringsFR.LoadLanguage();
                Constants.LANGUAGE = Constants.LANGUAGES.FRENCH;
                Profile.instance.Save(SaveKey.CONFIG_LANGUAGE_FRENCH, 1);
                break;
            case 6:
                StringsJP.LoadLanguage();
                Constants.LANGUAGE = Constants.LANGUAGES.JAPANESE;
                Profile.instance.Save(SaveKey.CONFIG_LANGUAGE_JAPANESE, 1);
                break;
            case 7:
                StringsDE.LoadLanguage();
                Constants.LANGUAGE = Constants.LANGUAGES.GERMAN;
                Profile.instance.Save(SaveKey.CONFIG_LANGUAGE_GERMAN, 1);
                break;
            case 8:
                StringsKR.LoadLanguage();
                Constants.LANGUAGE = Constants.LANGUAGES.KOREAN;
                Profile.instance.Save(SaveKey.CONFIG_LANGUAGE_KOREAN, 1);
                break;
        }

        // Reloads the menu level after the strings and flags are set, so the menu's Start runs
        // again with the new strings loaded.
        LoadingManager.instance.SetLoadingLevel(Constants.LEVEL_MENU, false, false, true);
    }

    public void BackFromLanguage()
    {
        languagePopUp.position = new Vector3(0f, 0f, -2000f);
    }

    private void ChangeNotification()
    {
        // The saved flag, not the sprites, decides the direction: 1 becomes 0 with an unregister
        // call, and anything else becomes 1 with a register call.
        if (Profile.instance.RestoreInt(SaveKey.CONFIG_NOTIFICATION_ON) == 1)
        {
            Profile.instance.Save(SaveKey.CONFIG_NOTIFICATION_ON, 0); // JÀ ESTÀ ON
            notificationOn.enabled = false;///JÁ TA ON
            notificationOff.enabled = true;

            etcetera.UnregisterForNotifications();
        }
        else
        {
            Profile.instance.Save(SaveKey.CONFIG_NOTIFICATION_ON, 1); // Já está OFF
            notificationOn.enabled = true;// Mudando para ON
            notificationOff.enabled = false;

            etcetera.RegisterForNotifications();
        }
    }

    private void ChangeQuality()
    {
    }

    private void GetLeaderBoards()
    {
        GameCenter.instance.GetLeaderBoards();
    }

    private void GetAchievements()
    {
        GameCenter.instance.GetAchievements();
    }

    private void DisableBanner()
    {
        PopUpManager.instance.SendMessage("WaitingPopUpIAP", Strings.IAP_WAITING);
        // Starts a consumable purchase for the no-ads product id after showing the waiting pop-up.
        IAPManager.instance.BuyConsumableProduct("lh_no_ads");
    }

    private void BannerDisabled()
    {
    }

    private void DisableRestore()//nova funçao para destruir o botao restore
    {
        // Called several times from Start; each call destroys restoreButton.
        Destroy(restoreButton);
    }

    private void Twitter()
    {
        Application.OpenURL("http://twitter.com/legendary_game");
    }

    private void Facebook()
    {
        Application.OpenURL("http://www.facebook.com/LegendaryHeroes");
    }

    private void Email()
    {
        // If EmailComposer returns false, a message is shown instead.
        if (!etcetera.EmailComposer())
        {
            PopUpManager.instance.ShowMessage(Strings.MAIL_NOT_REGISTERED);
        }
    }

    void Update()
    {
        // Number keys 1 to 7 set accountIndex to 0 to 6 and print the matching entry of
        // accountIDs.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            accountIndex = 0;
            print(accountIDs[accountIndex]);
        }

        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            accountIndex = 1;
            print(accountIDs[accountIndex]);
        }

        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            accountIndex = 2;
            print(accountIDs[accountIndex]);
        }

        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            accountIndex = 3;
            print(accountIDs[accountIndex]);
        }

        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            accountIndex = 4;
            print(accountIDs[accountIndex]);
        }

        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            accountIndex = 5;
            print(accountIDs[accountIndex]);
        }

        if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            accountIndex = 6;
            print(accountIDs[accountIndex]);
        }

        // The keyboard is only read while it exists and is active.
        if (keyboard != null && keyboard.active)
        {
            inputName = keyboard.text;

            // Truncates to 10 characters, for example a 12-character "ABCDEFGHIJKL" becomes
            // "ABCDEFGHIJ".
            if (inputName.Length > 10)
            {
                inputName = inputName.Substring(0, 10);
            }

            // When the keyboard is done, the untruncated text is checked, so an entry over 10
            // characters shows the invalid-name message even though the field shows the truncated
            // name.
            if (keyboard.done)
            {
                if (keyboard.text.Length > 10)
                {
                    PopUpManager.instance.ShowMessage(Strings.MULTIPLAYER_NICKNAME_INVALID);
                }
            }

            nicknameFieldText.Text = inputName;
        }
    }

    private void StartClientMultiplayer()
    {
        PlayClickSound();

        // With an empty nickname, the keyboard opens again instead of continuing.
        if (inputName.Length < 1)
        {
            EnterNickname();
            return;
        }

        // The seed is the sum of the current UTC day, hour, minute, second and millisecond, so it
        // lies between 1 and 1171. For example 5 + 14 + 30 + 20 + 500 gives 569.
        long num = DateTime.UtcNow.Day + DateTime.UtcNow.Hour + DateTime.UtcNow.Minute + DateTime.UtcNow.Second + DateTime.UtcNow.Millisecond;
        System.Random ran = new System.Random((int)num);

        string full_account_ID = string.Empty;

        current_full_account_ID = Profile.instance.RestoreString(SaveKey.MULTIPLAYER_CURRENT_ACCOUNT_ID);

        // A stored ID that contains the prefix marker keeps the part before the first separator
        // and gets the new nickname. For example, "_|#|#|#|#|_12.5987_||||||_Bob" with inputName
        // "Eve" becomes "_|#|#|#|#|_12.5987_||||||_Eve".
        if (current_full_account_ID.Contains("_|#|#|#|#|_"))
        {
            current_full_account_ID = current_full_account_ID.Split(new string[] { "_||||||_" }, StringSplitOptions.None)[0] + "_||||||_" + inputName;
            full_account_ID = current_full_account_ID;
        }
        else
        {
            // A new ID is the prefix marker, then realtimeSinceStartup, then a random int, then
            // the separator and the nickname. For example, 12.5 and 987 give
            // "_|#|#|#|#|_12.5987_||||||_Eve".
            full_account_ID = "_|#|#|#|#|_" + Time.realtimeSinceStartup + ran.Next() + "_||||||_" + inputName;
        }

        DismissLogin();
    }

    public void ShowLogin()
    {
        // The CHINA IAP build opens a web page instead of the login pop-up.
        if (Constants.IAP_VERSION == Constants.IAP_VERSIONS.CHINA)
        {
            Application.OpenURL("http://game.10086.cn/a");
        }
        else
        {
            current_full_account_ID = Profile.instance.RestoreString(SaveKey.MULTIPLAYER_CURRENT_ACCOUNT_ID);

            if (current_full_account_ID.Contains("_||||||_"))
            {
                // The nickname is the piece after the first separator, index 1 of the split.
                inputName = current_full_account_ID.Split(new string[] { "_||||||_" }, StringSplitOptions.None)[1];
            }

            nicknameFieldText.Text = inputName;

            // Shows the login pop-up at z -180; DismissLogin moves it to -3000 on every axis.
            loginPopUp.position = new Vector3(0f, 0f, -180f);
        }
    }

    public void DismissLogin()
    {
        loginPopUp.position = new Vector3(-3000f, -3000f, -3000f);
    }

    public void EnterNickname()
    {
        // Opens the native keyboard filled with the current nickname and using the nickname prompt
        // as placeholder; Update picks up what is typed.
        keyboard = iPhoneKeyboard.Open(inputName, iPhoneKeyboardType.Default, false, false, false, false, Strings.MULTIPLAYER_NICKNAME);
    }

    public void ShowStore()
    {
        UpdateGold();
        PlayClickSound();
        if (menuPanelManager == null)
        {
            // The panel manager of the "Menu" object is found on first use and then cached.
            menuPanelManager = GameObject.Find("Menu").GetComponent<UIPanelManager>();
        }
        // Stored so BackFromStore can bring the same panel back.
        previousPanel = menuPanelManager.CurrentPanel.name;
        menuPanelManager.BringInImmediate("StorePanel");
        // setupMatch is assigned inside UpdateGold, so UpdateGold must run first, as it does
        // above. Its object is moved 5000 units down, and BackFromStore does not move it back.
        setupMatch.transform.position = new Vector3(0f, -5000f, 0f);
    }

    public void BackFromStore()
    {
        PlayClickSound();
        // Depends on ShowStore having set menuPanelManager and previousPanel.
        menuPanelManager.BringInImmediate(previousPanel);
    }
    public void UpdateGold()
    {
        // Looked up only once, and only if the manager object exists; the lines below read
        // setupMatch without a null check.
        if (setupMatch == null &&
            GameObject.Find("SetUpMatchManager") != null)
        {
            setupMatch = GameObject.Find("SetUpMatchManager").GetComponent<SetUpMatch>();
        }

        // The level label is MENU_LEVEL followed by accountLevel, for example prefix + "7".
        level.Text = Strings.MENU_LEVEL + setupMatch.accountLevel.ToString();
        gold.Text = Profile.instance.RestoreInt(SaveKey.GOLD).ToString();
        // The crystals label is optional; gold and level must be assigned.
        if (crystals != null)
        {
            crystals.Text = Profile.instance.RestoreInt(SaveKey.CRYSTALS).ToString();
        }
    }

    public void CheckAutoDateTime()
    {
        // One-shot: showMessage is cleared after the dialog is shown, so later calls do nothing
        // until it is set again.
        if (DateTimeBinding.instance.showMessage)
        {
            DateTimeBinding.instance.SetMessage(Strings.ANDROID_DATE_TIME_WARN_TITLE, Strings.ANDROID_DATE_TIME_WARN_MESSAGE,
                Strings.ANDROID_DATE_TIME_WARN_YES, Strings.ANDROID_DATE_TIME_WARN_NO);
            DateTimeBinding.instance.ShowMessage();
            DateTimeBinding.instance.showMessage = false;
        }
    }

    public void OnApplicationPause(bool applicationPaused)
    {
        // Going to the background calls Pause only when a "PauseButton" object exists and is
        // active in the hierarchy.
        if (applicationPaused && GameObject.Find("PauseButton") != null && GameObject.Find("PauseButton").activeInHierarchy)
        {
            Pause();
        }
    }
}

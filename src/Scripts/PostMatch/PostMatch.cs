/*
 * Runs the post-match results screen. Start removes version-specific objects, finds shared scene
 * objects and hides the window with Dismiss. ShowPostMatch fills the hero slots, works out every
 * gold reward from AIStats and map data, saves gold, crystals and trial counters, and sends
 * analytics. After a fade it invokes StartUpdate, which freezes time scale and starts a per-frame
 * counter in Update that tallies each reward row in turn (order 0 to 5) while a running total
 * climbs alongside, with FinishCount and NextOrder passing control between rows. SendLeaderboards,
 * which first runs CheckAchievements, depends on the won flag and objective strings that
 * ShowPostMatch sets.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class PostMatch : MonoBehaviour {

    /// <summary>
    /// Per-slot UI arrays, indexed in parallel by hero position in the list given to ShowPostMatch;
    /// each must be at least as long as heroIcon, which bounds the fill loop.
    /// </summary>
    public SimpleSprite[] heroIcon;
	public Transform[] emptyFrame;
    public Transform[] filledFrame;
    public SpriteText[] heroName;
    public SpriteText[] receivedXP;
    public SpriteText[] heroLevel;
    public SpriteText[] experienceEarned;

    public SpriteText towersGold;
    public SpriteText heroesGold;
    public SpriteText minionsGold;
    public SpriteText victoryGold;
    public SpriteText objective1Gold;
    public SpriteText objective2Gold;
    public SpriteText crystalBonus;
    public SpriteText totalGold;
    public SpriteText totalCrystals;
    public SpriteText rewardTitle;

    public SpriteText allQuestsText;

    /// <summary>
    /// Cached own transform; showing and hiding the window is done by moving it along z rather than
    /// by deactivating it.
    /// </summary>
    private Transform PostMatchWindow;
    private int heroesCount;
    private AIStats aiStats;
    /// <summary>
    /// Target amounts for each reward row, written in ShowPostMatch and read by Update as the point
    /// where that row's count stops.
    /// </summary>
    private int maxHeroGold;
    private int maxMinionGold;
    private int maxTowerGold;
    private int maxVictoryBonus;
    private int maxObjGold1;
    private int maxObjGold2;

    /// <summary>
    /// Target for the running total. It first holds the sum of the four base rows, is used as the
    /// base for the 30% objective bonuses, and is then raised by those bonuses before Update counts
    /// toward it.
    /// </summary>
    private int maxTotalGold;

    /// <summary>
    /// Gate for the counting loop in Update; set by StartUpdate and NextOrder, cleared only by
    /// FinishCount(false).
    /// </summary>
    private bool updatePostMatch = false;
    public IconAnimation victory, defeat, victory_br, defeat_br;
    public IconAnimation badge0, badge1, badge2;
    public UIProgressBar objectiveTick0, objectiveTick1, objectiveTick2;


    public SpriteText victoryBonus;
    public SpriteText objective1;
    public SpriteText objective2;
    public SpriteText minionsKilled;
    public SpriteText towersDestroyed;
    public SpriteText heroesKilled;

    private SimpleSprite victoryEffect;
    private Transform victoryParent;
    private Transform victoryEffectTransform;

    private GameObject HUDPanel;
    private Analytics analytics;

    /// <summary>
    /// Result strings for analytics and later checks: Objective1 is "Victory" or "Defeat", while
    /// Objective2 and Objective3 become "1" when the matching secondary objective is recorded as
    /// done for this map.
    /// </summary>
    private string Objective1 = "Defeat", Objective2 = "0", Objective3 = "0";

    private Etcetera etcetera;

    /// <summary>
    /// Index of the reward row being counted: 0 towers, 1 heroes, 2 minions, 3 victory bonus, 4 and
    /// 5 the two objectives; values above 5 only let the total finish.
    /// </summary>
    private int order;
    /// <summary>
    /// Step added per tick to both the row counter and the total; SetupCoinSpeed recomputes it for
    /// each row.
    /// </summary>
    private int goldToAdd = 1;
    /// <summary>
    /// Divisor that sets roughly how many ticks a row takes, about 75 for any row large enough that
    /// the step is above 1.
    /// </summary>
    private float fac = 75;
    private int goldCounter;
    private int totalGoldCounter;

    private float timeToUpdate = 0.1f;
    /// <summary>
    /// Counts frames, not seconds, because Update increments it by one.
    /// </summary>
    private float timer;
    private float delay = 0.2f;
    private bool time = true;
    /// <summary>
    /// True between a row finishing and the next tick, which then advances order through NextOrder.
    /// </summary>
    private bool isWaiting = false;

    private float timeBetweenPasses = 0.2f;
    private float timeToUpdateOriginal = 0.1f;

	public AudioSource coinSource, coinSource2;

    public SpriteText free;

    public SpriteText playAgain;
    public SpriteText moreGames;

    public Transform trialOverScreen;
    public SpriteText trialOKButton;
    public SpriteText trialDescription;
    public SpriteText trialTitle;
    public SpriteText trialHeroName;
    public SimpleSprite trialHeroIcon;

	public GameObject popUpManager;

	public GameObject[] notInPremium;
	public GameObject[] notInChina;
	public GameObject[] notInRegular;

    private bool won;

    private AttributesController heroAtt;

    public TrialManager trialManager;

    void Start() {
		
		// Premium builds strip every object in notInPremium before anything else runs.
		if (Constants.VERSION == Constants.VERSIONS.PREMIUM) {
			foreach (GameObject go in notInPremium) {
				Destroy (go);
			}
		}
		if (Constants.IAP_VERSION == Constants.IAP_VERSIONS.CHINA) {
			foreach (GameObject go in notInChina) {
				Destroy (go);
			}
		}
		// These two store variants drop the same notInChina set as the China variant.
		if (Constants.IAP_VERSION == Constants.IAP_VERSIONS.SUZHOU || Constants.IAP_VERSION == Constants.IAP_VERSIONS.WANDOUJIA) {
			foreach (GameObject go in notInChina) {
				Destroy (go);
			}
		}
        if (trialManager == null) {
            trialManager = GameObject.Find("TrialManager").GetComponent<TrialManager>();
        }
		won = false;
        rewardTitle.Text = Strings.POSTMATCH_REWARDS;
        allQuestsText.Text = Strings.POSTMATCH_ALL_QUESTS;

        analytics = GameObject.Find("Analytics").GetComponent<Analytics>();

		// Looks for the Etcetera component under three possible object names in turn; if none
		// exists the field stays null.
		if (GameObject.Find("Etcetera") != null) {
			etcetera = GameObject.Find ("Etcetera").GetComponent<Etcetera> ();
		} else if (GameObject.Find("EtceteraManager") != null) {
			etcetera = GameObject.Find ("EtceteraManager").GetComponent<Etcetera> ();
		} else if(GameObject.Find("EtceteraAndroidManager") != null) {
			etcetera = GameObject.Find ("EtceteraAndroidManager").GetComponent<Etcetera> ();
		}

        PostMatchWindow = transform;

		// Only one language set of victory and defeat icons stays active; the effect sprite is
		// taken from that set's hierarchy and the unused victory icon is detached from the window.
		if (Constants.LANGUAGE == Constants.LANGUAGES.BRAZILIAN) {
			victoryEffect = gameObject.transform.FindChild ("PostMatch/RightSide/Victory_ptbr/FilledIcon/VictoryEffect").GetComponent<SimpleSprite> ();
			victory.gameObject.SetActive(false);
			defeat.gameObject.SetActive(false);
			victory.transform.parent = null;
		} else {
			victoryEffect = gameObject.transform.FindChild ("PostMatch/RightSide/Victory/FilledIcon/VictoryEffect").GetComponent<SimpleSprite> ();
			victory_br.gameObject.SetActive(false);
			defeat_br.gameObject.SetActive(false);
			victory_br.transform.parent = null;
		}

		// Smaller screens use a different frame setup for the effect sprite.
		if (Screen.height < 600) {
			victoryEffect.Setup (120, 110, new Vector2 (0, 1024), new Vector2 (1024, 1024));
		} else {
			victoryEffect.Setup (100, 65, new Vector2 (0, 1024), new Vector2 (1024, 1024));
		}

        // The effect is held unparented while the window is hidden, and ShowPostMatch reparents it
        // under the stored parent.
        victoryEffectTransform = victoryEffect.transform;
        victoryParent = victoryEffectTransform.parent;
        victoryEffectTransform.parent = null;

        aiStats = GameObject.Find("AIStats").GetComponent<AIStats>();
        HUDPanel = GameObject.Find("HUDPanel");

        // Dismiss pushes the window 2000 units back on z and deactivates the effect, so the screen
        // starts hidden.
        Dismiss();
    }

    void Update() {
        if (updatePostMatch) {
            // Time scale is set to 0 in StartUpdate, so per-frame counting keeps the animation
            // going while game time is frozen. With thresholds of 0.1 and 0.2, the first frame
            // after a reset already passes the check below.
            timer++;
            if (timer <= timeToUpdate) {
                return;
            }
            timer = 0;

            // After a row finished on the previous tick, this tick moves to the next row before
            // the switch runs, so the new row starts counting at once.
            if (isWaiting) {
                NextOrder();
            }

            switch (order) {
                case 0:
                    // Example: with maxTowerGold 1000 the step is round(1000 / 75) = 13, so the
                    // label climbs 13, 26, … and on the 77th tick reaches 1001, which is shown as
                    // exactly 1000 before FinishCount. A target of 0 finishes on the first tick
                    // and shows 0.
                    goldCounter += goldToAdd;

                    if (goldCounter >= maxTowerGold) {
                        towersGold.Text = maxTowerGold + "";
                        FinishCount(true);
                    } else {
                        towersGold.Text = goldCounter + "";
                    }
                    break;
                case 1:
                    goldCounter += goldToAdd;

                    if (goldCounter >= maxHeroGold) {
                        heroesGold.Text = maxHeroGold + "";
                        FinishCount(true);
                    } else {
                        heroesGold.Text = goldCounter + "";
                    }
                    break;
                case 2:
                    goldCounter += goldToAdd;

                    if (goldCounter >= maxMinionGold) {
                        minionsGold.Text = maxMinionGold + "";
                        FinishCount(true);
                    } else {
                        minionsGold.Text = goldCounter + "";
                    }
                    break;
                case 3:
                    goldCounter += goldToAdd;
                    // The objective tick and badge animation start on every tick of this row, as
                    // long as the row has a non-zero reward.
                    if (maxVictoryBonus > 0) {
                        objectiveTick0.Value = 1f;
                        badge0.StartAnimation();
                    }
                    if (goldCounter >= maxVictoryBonus) {
                        victoryGold.Text = maxVictoryBonus + "";
                        FinishCount(true);
                    } else {
                        victoryGold.Text = goldCounter + "";
                    }
                    break;
                case 4:
                    goldCounter += goldToAdd;
                    if (maxObjGold1 > 0) {
                        objectiveTick1.Value = 1f;
                        badge1.StartAnimation();
                    }
                    if (goldCounter >= maxObjGold1) {
                        objective1Gold.Text = maxObjGold1 + "";
                        FinishCount(true);
                    } else {
                        objective1Gold.Text = goldCounter + "";
                    }
                    break;
                case 5:
                    goldCounter += goldToAdd;
                    if (maxObjGold2 > 0) {
                        objectiveTick2.Value = 1f;
                        badge2.StartAnimation();
                    }
                    if (goldCounter >= maxObjGold2) {
                        objective2Gold.Text = maxObjGold2 + "";
                        FinishCount(true);
                    } else {
                        objective2Gold.Text = goldCounter + "";
                    }
                    break;
            }

            // The total moves by the current row's step on every tick, independent of the row
            // counters, and is capped at maxTotalGold. It can only stop counting once order has
            // gone past the last row. Until then it keeps growing with the step last set for row
            // 5.
            totalGoldCounter += goldToAdd;
            if (totalGoldCounter >= maxTotalGold) {
                totalGoldCounter = maxTotalGold;
                if (order > 5) {
                    FinishCount(false);
                }
            }
            totalGold.Text = totalGoldCounter + "";
        }
    }

    /// <summary>
    /// Ends the current row. With doNext the loop stays on and the wait interval switches to
    /// timeBetweenPasses. Without it the loop stops for good. Either way the finishing sound plays,
    /// the looping coin sound stops and the row counter resets for the next row.
    /// </summary>
    private void FinishCount(bool doNext) {
        if (doNext) {
            timeToUpdate = timeBetweenPasses;
            timer = 0;
        } else {
            updatePostMatch = false;
        }
        isWaiting = true;
		AudioManager.instance.Play(coinSource2, true);
        goldCounter = 0;
		AudioManager.instance.Stop(coinSource, false);
    }

    /// <summary>
    /// Runs on the tick after a row finishes. It restores the normal interval, moves to the next
    /// row, recomputes the step and restarts the coin loop if a source is assigned.
    /// </summary>
    private void NextOrder() {
        isWaiting = false;
        timeToUpdate = timeToUpdateOriginal;
        timer = 0;
        order++;
        updatePostMatch = true;
        SetupCoinSpeed(order);
        if (coinSource != null) {
			AudioManager.instance.Play(coinSource, coinSource.clip, true, true);
        }
    }

    /// <summary>
    /// Step size for a row: its target divided by fac, rounded and clamped to at least 1. Example:
    /// 300 / 75 = 4 per tick, and 50 / 75 rounds to 1. An order with no case, such as 6, keeps the
    /// previous step.
    /// </summary>
    private void SetupCoinSpeed(int order) {
        switch (order) {
            case 0:
                goldToAdd = Mathf.Clamp(Mathf.RoundToInt(maxTowerGold / fac), 1, 999999999);
                break;
            case 1:
                goldToAdd = Mathf.Clamp(Mathf.RoundToInt(maxHeroGold / fac), 1, 999999999);
                break;
            case 2:
                goldToAdd = Mathf.Clamp(Mathf.RoundToInt(maxMinionGold / fac), 1, 999999999);
                break;
            case 3:
                goldToAdd = Mathf.Clamp(Mathf.RoundToInt(maxVictoryBonus / fac), 1, 999999999);
                break;
            case 4:
                goldToAdd = Mathf.Clamp(Mathf.RoundToInt(maxObjGold1 / fac), 1, 999999999);
                break;
            case 5:
                goldToAdd = Mathf.Clamp(Mathf.RoundToInt(maxObjGold2 / fac), 1, 999999999);
                break;

        }
    }

    /// <summary>
    /// Must run before StartUpdate, SendLeaderboards and CheckAchievements, since it sets won, the
    /// reward targets and the objective strings they read.
    /// </summary>
    public void ShowPostMatch(List<GameObject> HeroList, bool won) {

        if (free != null) {
            free.Text = Strings.POPUP_FREE_CRYSTAL;
        }
        if (moreGames != null) {
            moreGames.Text = Strings.MENU_MORE_GAMES.ToUpper();
        }
        if (playAgain != null) {
            playAgain.Text = Strings.PM_PLAY_AGAIN;
        }

		this.won = won;

        victoryBonus.Text = Strings.PM_VICTORY_BONUS;

        objective1.Text = MapInfoLoader.secondaryDescription1 + ":";
        objective2.Text = MapInfoLoader.secondaryDescription2 + ":";

		// Hides the minimap camera and the HUD and stops looping sounds so only the results screen
		// remains.
		GameObject.Find ("MinimapCamera").SetActive(false);
		HUDPanel.SetActive(false);
		AudioManager.instance.LoopSounds(false);
		SceneInitializer.instance.HideMessage(true);

        minionsKilled.Text = aiStats.GetMatchDeadRedMinion() + Strings.PM_MINIONS_KILLED + ":";
        towersDestroyed.Text = aiStats.GetMatchDeadRedTower() + Strings.PM_TOWERS_DESTROYED + ":";
        heroesKilled.Text = aiStats.GetMatchDeadRedHero() + Strings.PM_HEROES_KILLED + ":";

        // Brings the window back to z 0, undoing the offset applied by Dismiss.
        PostMatchWindow.localPosition = new Vector3(PostMatchWindow.localPosition.x, PostMatchWindow.localPosition.y, 0);

        // Trial bookkeeping is rebuilt for this match; heroes whose trial runs out below are
        // collected here for TrialManager.
        trialManager.tempHeroes.Clear();
        trialManager.heroesFinishedTrial = 0;
        for (int i = 0; i < heroIcon.Length; i++) {
            // Slots past the number of heroes in the list are left untouched, with their empty
            // frames still in place.
            heroesCount = HeroList.Count;
            if (i < heroesCount) {
                heroAtt = HeroList[i].GetComponent<AttributesController>();
                // The empty frame of a filled slot is pushed back on z so the hero frame shows
                // instead.
                emptyFrame[i].localPosition = new Vector3(emptyFrame[i].localPosition.x, emptyFrame[i].localPosition.y, -2000);
                heroIcon[i].SetMaterial(heroAtt.heroStats.heroIconsMaterial);
                heroIcon[i].SetPixelDimensions(new Vector2(Constants.UV_HERO_ICON.width, Constants.UV_HERO_ICON.height));
                heroIcon[i].SetLowerLeftPixel(new Vector2(Constants.UV_HERO_ICON.x, Constants.UV_HERO_ICON.y));
                heroName[i].Text = heroAtt.sName;
                heroLevel[i].Text = Strings.HUD_LV + heroAtt.levelCurrent;
                experienceEarned[i].Text = Strings.POSTMATCH_EXPERIENCE_EARNED;

                // Per-hero trial counter: a value above 1 is lowered by one (3 becomes 2); exactly
                // 1 ends the trial by storing -1, flags a trial offer, records the current time in
                // PlayerPrefs and queues the hero name. Zero or negative values are left alone.
                int aux = Profile.instance.RestoreInt(heroAtt.sName + "_trial");
                if (aux > 1) {
                    Profile.instance.Save(heroAtt.sName + "_trial", aux - 1, true);
                } else if (aux == 1) {
                    Profile.instance.Save(heroAtt.sName + "_trial", -1, true);
                    Profile.instance.Save(heroAtt.sName + "_trialOffer", 1, true);
                    PlayerPrefs.SetString("_trialOfferTime" + heroAtt.sName, DateTime.Now.ToBinary().ToString());
                    Debug.Log("Saving this date to prefs: " + DateTime.Now);
                    trialManager.tempHeroes.Add("" + heroAtt.sName);
                    trialManager.heroesFinishedTrial++;
                }

                // Quick matches show zero experience; otherwise the hero's current XP is shown
                // truncated to an integer.
                if (MapInfoLoader.isQuickMatch) {
                    receivedXP[i].Text = "0";
                } else {
                    receivedXP[i].Text = (int)(heroAtt.xpCurrent) + "";
                }
            } 
        }

        // Row targets are the per-kill gold rates times this match's kill counts, truncated to
        // int.
        maxHeroGold = (int)(aiStats.goldPerHero * aiStats.GetMatchDeadRedHero());
        maxMinionGold = (int)(aiStats.goldPerMinion * aiStats.GetMatchDeadRedMinion());
        maxTowerGold = (int)(aiStats.goldPerTower * aiStats.GetMatchDeadRedTower());
        // The win or loss is saved as the last-battle flag here; a loss also resets the stored
        // streak.
        if (won) {
            maxVictoryBonus = MapInfoLoader.victoryBonus;
            Objective1 = "Victory";
            Profile.instance.Save(SaveKey.GAMEFLOW_LOSE_LASTBATTLE, 0, true);
        } else {
            maxVictoryBonus = 0;
            Objective1 = "Defeat";
            Profile.instance.Save(SaveKey.GAMEFLOW_LOSE_LASTBATTLE, 1, true);
            Profile.instance.Save(SaveKey.GAMEFLOW_VICTORIES_IN_A_ROW, 0, true);
        }

        // Base total before objectives. Each completed objective below adds 30% of this base, for
        // example a base of 1000 with both done gives 300 + 300 and a final total of 1600.
        maxTotalGold = maxHeroGold + maxMinionGold + maxTowerGold + maxVictoryBonus;

        if (Profile.instance.RestoreInt(SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_SECONDARY_OBJECTIVE_ONE) == 1) {
            Objective2 = "1";
            maxObjGold1 = (int)(maxTotalGold * 0.3f);
        }

        if (Profile.instance.RestoreInt(SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_SECONDARY_OBJECTIVE_TWO) == 1) {
            Objective3 = "1";
            maxObjGold2 = (int)(maxTotalGold * 0.3f);
        }

        // Two analytics events: the match result, then the two objective flags joined, such as
        // "10" when only the first is done.
        analytics.ClearData();
        analytics.AddData(MapInfoLoader.id.ToString(), Objective1);
        analytics.SendData(SaveKey.FLURRY_RESULT);

        analytics.AddData(MapInfoLoader.id.ToString(), Objective2 + Objective3);
        analytics.SendData(SaveKey.FLURRY_SUBQUEST);

        // Crystals are granted once per map, only when the map has never paid them out and the
        // victory bonus and both objective bonuses are all non-zero.
        if (Profile.instance.RestoreInt(SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_RECEIVED_CRYSTAL) == 0 &&
            maxObjGold1 > 0 && maxObjGold2 > 0 && maxVictoryBonus > 0) {
            // Map 30 pays 20, maps 10 and up 15, maps 5 to 9 pay 10, and lower maps 5; map 7, for
            // example, gives 10.
            if (MapInfoLoader.id == 30) {
                aiStats.crystalBonus = 20;
            } else if (MapInfoLoader.id >= 10) {
                aiStats.crystalBonus = 15;
            } else if (MapInfoLoader.id >= 5) {
                aiStats.crystalBonus = 10;
            } else {
                aiStats.crystalBonus = 5;
            }
            if (totalCrystals != null) {
                totalCrystals.Text = aiStats.crystalBonus + "";
            }
            if (crystalBonus != null) {
                crystalBonus.Text = aiStats.crystalBonus + "";
            }
            Profile.instance.Save(SaveKey.CRYSTALS, aiStats.crystalBonus, false);
            Profile.instance.Save(SaveKey.MAP_PREFIX + MapInfoLoader.id + SaveKey.MAP_RECEIVED_CRYSTAL, 1, true);
        }

        // The objective bonuses are added only now, so the crystal check above and the 30% shares
        // both used the base total.
        maxTotalGold += maxObjGold1 + maxObjGold2;
        Profile.instance.Save(SaveKey.GOLD, maxTotalGold, false);
        Profile.instance.Save(SaveKey.ACHIEVEMENT_GOLD_AMOUNT, maxTotalGold, false);

		// The window fades in over half a second, and the counting starts after 0.7 seconds, once
		// the fade has finished.
		iTween.FadeFrom (gameObject, 0f, 0.5f);
        Invoke("StartUpdate", 0.7f);

        // The effect sprite goes back under its original parent, just in front of it, before it is
        // activated.
        victoryEffectTransform.parent = victoryParent;
        victoryEffectTransform.localPosition = new Vector3(0, 1, -1);
        victoryEffect.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Invoked by name from ShowPostMatch. It freezes game time, plays the win or loss jingle and
    /// the animation for the active language set, starts the coin loop and resets the counter to
    /// the first row.
    /// </summary>
    public void StartUpdate() {
        Time.timeScale = 0;
		HUDPanel.SetActive(false);
		AudioManager.instance.LoopSounds(false);
		SceneInitializer.instance.HideMessage(true);
		if (won) {
			AudioManager.instance.PlayVictory(true);
			if (Constants.LANGUAGE == Constants.LANGUAGES.BRAZILIAN) {
				victory_br.StartAnimation();
			} else {
				victory.StartAnimation();
			}
		} else {
			AudioManager.instance.PlayVictory(false);
			if (Constants.LANGUAGE == Constants.LANGUAGES.BRAZILIAN) {
				defeat_br.StartAnimation();
			} else {
				defeat.StartAnimation();
			}
		}
		if (coinSource != null) {
			AudioManager.instance.Play(coinSource, coinSource.clip, true, true);
		}
        updatePostMatch = true;
        order = 0;
        SetupCoinSpeed(order);
        goldCounter = 0;
        timeToUpdate = timeToUpdateOriginal;
    }

    /// <summary>
    /// Each call moves the window a further 2000 units back on z; ShowPostMatch resets z to 0
    /// directly, so repeated dismissals do not build up once it is shown again.
    /// </summary>
    public void Dismiss() {
        victoryEffect.SendMessage("Deactivate", SendMessageOptions.DontRequireReceiver);
        PostMatchWindow.localPosition = new Vector3(PostMatchWindow.localPosition.x, PostMatchWindow.localPosition.y, PostMatchWindow.localPosition.z - 2000);
    }

    /// <summary>
    /// Asks for confirmation first; on confirm the popup calls VungleVideo on this object by name.
    /// </summary>
    public void PlayVideo() {
        PopUpManager.instance.SendMessage("ShowConfirmation", new ConfirmationAction(this.gameObject, "VungleVideo", " ", Strings.ADCOLONY_CONFIRMATION));
    }

    /// <summary>
    /// When an ad is ready, 2 crystals are added inside the completion callback, so nothing is
    /// granted unless the ad finishes its callback; otherwise a not-ready message is shown.
    /// </summary>
    void VungleVideo() {
        if (VunglePlugin.instance.isAdAvailable) {
            VunglePlugin.instance.DisplayAd(false, string.Empty, delegate {
				int amount = 2;
				Profile.instance.AddCrystals(amount);
            });
        } else {
            PopUpManager.instance.ShowMessage(Strings.ADCOLONY_NOTREADY);
        }
    }

    /// <summary>
    /// Runs the achievement checks, then records this match's kills and submits the stored totals
    /// to GameCenter leaderboards.
    /// </summary>
    public void SendLeaderboards() {
        CheckAchievements();

        bool victoryRow = false;

        Profile.instance.Save(SaveKey.LEADERBOARD_HEROES_KILLED, aiStats.GetMatchDeadRedHero(), false);
        Profile.instance.Save(SaveKey.LEADERBOARD_MINIONS_KILLED, aiStats.GetMatchDeadRedMinion(), false);
        Profile.instance.Save(SaveKey.LEADERBOARD_TOWERS_DESTROYED, aiStats.GetMatchDeadRedTower(), false);
        if (won) {
            Profile.instance.Save(SaveKey.LEADERBOARD_VICTORIES, 1, false);
            // Because ShowPostMatch saves the last-battle flag as 0 on a win, this branch is the
            // one taken when it ran first for the same match.
            if (Profile.instance.RestoreInt(SaveKey.GAMEFLOW_LOSE_LASTBATTLE) == 0) {
                Profile.instance.Save(SaveKey.GAMEFLOW_VICTORIES_IN_A_ROW, 1, false);
            } else {
                Profile.instance.Save(SaveKey.GAMEFLOW_VICTORIES_IN_A_ROW, 0, true);
            }
            // The best streak is updated and submitted only when the current streak beats it,
            // which is what victoryRow records.
            if (Profile.instance.RestoreInt(SaveKey.GAMEFLOW_VICTORIES_IN_A_ROW) > Profile.instance.RestoreInt(SaveKey.LEADERBOARD_VICTORIES_IN_A_ROW)) {
                victoryRow = true;
                Profile.instance.Save(SaveKey.LEADERBOARD_VICTORIES_IN_A_ROW, Profile.instance.RestoreInt(SaveKey.GAMEFLOW_VICTORIES_IN_A_ROW), true);
            }
        }

        GameCenter.instance.SendScore("lh_heroes_killed", Profile.instance.RestoreInt(SaveKey.LEADERBOARD_HEROES_KILLED));
        GameCenter.instance.SendScore("lh_minions_killed", Profile.instance.RestoreInt(SaveKey.LEADERBOARD_MINIONS_KILLED));
        GameCenter.instance.SendScore("lh_towers_destroyed", Profile.instance.RestoreInt(SaveKey.LEADERBOARD_TOWERS_DESTROYED));
        if (won) {
            GameCenter.instance.SendScore("lh_total_victories", Profile.instance.RestoreInt(SaveKey.LEADERBOARD_VICTORIES));
            if (victoryRow) {
                GameCenter.instance.SendScore("lh_victories_inarow", Profile.instance.RestoreInt(SaveKey.LEADERBOARD_VICTORIES_IN_A_ROW));
            }
        }
        // Objective2 holds the result of the map's first secondary objective and Objective3 the
        // second; each adds to the dominance or invincibility count that matches its objective
        // type.
        if (Objective2 == "1") {
            if (MapInfoLoader.secondaryObjectiveOne == MapInfoLoader.SecondaryObjective.DOMINANCE) {
                Profile.instance.Save(SaveKey.LEADERBOARD_DOMINANCE, 1, false);
                GameCenter.instance.SendScore("lh_dominance_matches", Profile.instance.RestoreInt(SaveKey.LEADERBOARD_DOMINANCE));
            } else if (MapInfoLoader.secondaryObjectiveOne == MapInfoLoader.SecondaryObjective.INVINCIBLE) {
                Profile.instance.Save(SaveKey.LEADERBOARD_INVENCIBILITY, 1, false);
                GameCenter.instance.SendScore("lh_invincibility_matches", Profile.instance.RestoreInt(SaveKey.LEADERBOARD_INVENCIBILITY));
            }
        }
        if (Objective3 == "1") {
            if (MapInfoLoader.secondaryObjectiveTwo == MapInfoLoader.SecondaryObjective.DOMINANCE) {
                Profile.instance.Save(SaveKey.LEADERBOARD_DOMINANCE, 1, false);
                GameCenter.instance.SendScore("lh_dominance_matches", Profile.instance.RestoreInt(SaveKey.LEADERBOARD_DOMINANCE));
            } else if (MapInfoLoader.secondaryObjectiveTwo == MapInfoLoader.SecondaryObjective.INVINCIBLE) {
                Profile.instance.Save(SaveKey.LEADERBOARD_INVENCIBILITY, 1, false);
                GameCenter.instance.SendScore("lh_invincibility_matches", Profile.instance.RestoreInt(SaveKey.LEADERBOARD_INVENCIBILITY));
            }
        }
    }

    public void CheckAchievements() {

		if (won) {
			// Map ids 5, 10, 15, 20, 25, 30, 31 and 32 each have a completion achievement on a
			// win, plus a second one when both secondary objectives are done.
			switch (MapInfoLoader.id) {
				case 5:
					GameCenter.instance.CheckAchievement(new GameCenterAchievementData ("lh_bossmap_completed_1", SaveKey.ACHIEVEMENT_BOSSMAP_1, 1, 1, Strings.ACHIEVEMENT_BOSSMAP_1, false));
					if (Objective2 == "1" && Objective3 == "1") {
						GameCenter.instance.CheckAchievement(new GameCenterAchievementData ("lh_bossmap_all_objectives_1", SaveKey.ACHIEVEMENT_BOSSMAP_ALL_1, 1, 1, Strings.ACHIEVEMENT_BOSSMAP_ALL_1, false));
					}
					break;
				case 10:
					GameCenter.instance.CheckAchievement(new GameCenterAchievementData ("lh_bossmap_completed_2", SaveKey.ACHIEVEMENT_BOSSMAP_2, 1, 1, Strings.ACHIEVEMENT_BOSSMAP_2, false));
					if (Objective2 == "1" && Objective3 == "1") {
						GameCenter.instance.CheckAchievement(new GameCenterAchievementData ("lh_bossmap_all_objectives_2", SaveKey.ACHIEVEMENT_BOSSMAP_ALL_2, 1, 1, Strings.ACHIEVEMENT_BOSSMAP_ALL_2, false));
					}
					break;
				case 15:
					GameCenter.instance.CheckAchievement(new GameCenterAchievementData ("lh_bossmap_completed_3", SaveKey.ACHIEVEMENT_BOSSMAP_3, 1, 1, Strings.ACHIEVEMENT_BOSSMAP_3, false));
					if (Objective2 == "1" && Objective3 == "1") {
						GameCenter.instance.CheckAchievement(new GameCenterAchievementData ("lh_bossmap_all_objectives_3", SaveKey.ACHIEVEMENT_BOSSMAP_ALL_3, 1, 1, Strings.ACHIEVEMENT_BOSSMAP_ALL_3, false));
					}
					break;
				case 20:
					GameCenter.instance.CheckAchievement(new GameCenterAchievementData ("lh_bossmap_completed_4", SaveKey.ACHIEVEMENT_BOSSMAP_4, 1, 1, Strings.ACHIEVEMENT_BOSSMAP_4, false));
					if (Objective2 == "1" && Objective3 == "1") {
						GameCenter.instance.CheckAchievement(new GameCenterAchievementData ("lh_bossmap_all_objectives_4", SaveKey.ACHIEVEMENT_BOSSMAP_ALL_4, 1, 1, Strings.ACHIEVEMENT_BOSSMAP_ALL_4, false));
					}
					break;
				case 25:
					GameCenter.instance.CheckAchievement(new GameCenterAchievementData ("lh_bossmap_completed_5", SaveKey.ACHIEVEMENT_BOSSMAP_5, 1, 1, Strings.ACHIEVEMENT_BOSSMAP_5, false));
					if (Objective2 == "1" && Objective3 == "1") {
						GameCenter.instance.CheckAchievement(new GameCenterAchievementData ("lh_bossmap_all_objectives_5", SaveKey.ACHIEVEMENT_BOSSMAP_ALL_5, 1, 1, Strings.ACHIEVEMENT_BOSSMAP_ALL_5, false));
					}
					break;
				case 30:
					GameCenter.instance.CheckAchievement(new GameCenterAchievementData ("lh_bossmap_completed_6", SaveKey.ACHIEVEMENT_BOSSMAP_6, 1, 1, Strings.ACHIEVEMENT_BOSSMAP_6, false));
					if (Objective2 == "1" && Objective3 == "1") {
						GameCenter.instance.CheckAchievement(new GameCenterAchievementData ("lh_bossmap_all_objectives_6", SaveKey.ACHIEVEMENT_BOSSMAP_ALL_6, 1, 1, Strings.ACHIEVEMENT_BOSSMAP_ALL_6, false));
					}
					break;
				case 31:
					GameCenter.instance.CheckAchievement(new GameCenterAchievementData ("lh_bossmap_completed_7", SaveKey.ACHIEVEMENT_BOSSMAP_7, 1, 1, Strings.ACHIEVEMENT_BOSSMAP_7, false));
					if (Objective2 == "1" && Objective3 == "1") {
						GameCenter.instance.CheckAchievement(new GameCenterAchievementData ("lh_bossmap_all_objectives_7", SaveKey.ACHIEVEMENT_BOSSMAP_ALL_7, 1, 1, Strings.ACHIEVEMENT_BOSSMAP_ALL_7, false));
					}
					break;
				case 32:
					GameCenter.instance.CheckAchievement(new GameCenterAchievementData ("lh_bossmap_completed_8", SaveKey.ACHIEVEMENT_BOSSMAP_8, 1, 1, Strings.ACHIEVEMENT_BOSSMAP_8, false));
					if (Objective2 == "1" && Objective3 == "1") {
						GameCenter.instance.CheckAchievement(new GameCenterAchievementData ("lh_bossmap_all_objectives_8", SaveKey.ACHIEVEMENT_BOSSMAP_ALL_8, 1, 1, Strings.ACHIEVEMENT_BOSSMAP_ALL_8, false));
					}
					break;
			}
		}

		// The gold achievements read the running amount stored under ACHIEVEMENT_GOLD_AMOUNT,
		// which ShowPostMatch updated with this match's total, and compare it against 1 and 25000.
		float gold = Profile.instance.RestoreInt (SaveKey.ACHIEVEMENT_GOLD_AMOUNT);
		GameCenter.instance.CheckAchievement(new GameCenterAchievementData("lh_gold_1", SaveKey.ACHIEVEMENT_GOLD_1, gold, 1, Strings.ACHIEVEMENT_GOLD_1, false));
		GameCenter.instance.CheckAchievement(new GameCenterAchievementData("lh_gold_2", SaveKey.ACHIEVEMENT_GOLD_2, gold, 25000, Strings.ACHIEVEMENT_GOLD_2, false));

        if (Objective2 == "1") {
            if (MapInfoLoader.secondaryObjectiveOne == MapInfoLoader.SecondaryObjective.DOMINANCE) {
                GameCenter.instance.CheckAchievement(new GameCenterAchievementData("lh_dominance", SaveKey.ACHIEVEMENT_DOMINANCE, 1, 1, Strings.ACHIEVEMENT_DOMINANCE, false));
            }
            if (MapInfoLoader.secondaryObjectiveOne == MapInfoLoader.SecondaryObjective.INVINCIBLE) {
                GameCenter.instance.CheckAchievement(new GameCenterAchievementData("lh_invincibility", SaveKey.ACHIEVEMENT_INVINCIBILITY, 1, 1, Strings.ACHIEVEMENT_INVINCIBILITY, false));
            }
        }
        if (Objective3 == "1") {
            if (MapInfoLoader.secondaryObjectiveTwo == MapInfoLoader.SecondaryObjective.DOMINANCE) {
                GameCenter.instance.CheckAchievement(new GameCenterAchievementData("lh_dominance", SaveKey.ACHIEVEMENT_DOMINANCE, 1, 1, Strings.ACHIEVEMENT_DOMINANCE, false));
            }
            if (MapInfoLoader.secondaryObjectiveTwo == MapInfoLoader.SecondaryObjective.INVINCIBLE) {
                GameCenter.instance.CheckAchievement(new GameCenterAchievementData("lh_invincibility", SaveKey.ACHIEVEMENT_INVINCIBILITY, 1, 1, Strings.ACHIEVEMENT_INVINCIBILITY, false));
            }

        }
        // Each kill category passes the same stored count to four tiers with rising values, for
        // example minions at 20, 300, 2000 and 10000.
        int minions = Profile.instance.RestoreInt(SaveKey.ACHIEVEMENT_MINIONS_QUANTITY);
        int heroes = Profile.instance.RestoreInt(SaveKey.ACHIEVEMENT_HEROES_QUANTITY);
        int towers = Profile.instance.RestoreInt(SaveKey.ACHIEVEMENT_TOWERS_QUANTITY);

		GameCenter.instance.CheckAchievement(new GameCenterAchievementData("lh_minions_1", SaveKey.ACHIEVEMENT_MINIONS_1, minions, 20, Strings.ACHIEVEMENT_MINIONS_1, false));
		GameCenter.instance.CheckAchievement(new GameCenterAchievementData("lh_minions_2", SaveKey.ACHIEVEMENT_MINIONS_2, minions, 300, Strings.ACHIEVEMENT_MINIONS_2, false));
		GameCenter.instance.CheckAchievement(new GameCenterAchievementData("lh_minions_3", SaveKey.ACHIEVEMENT_MINIONS_3, minions, 2000, Strings.ACHIEVEMENT_MINIONS_3, false));
		GameCenter.instance.CheckAchievement(new GameCenterAchievementData("lh_minions_4", SaveKey.ACHIEVEMENT_MINIONS_4, minions, 10000, Strings.ACHIEVEMENT_MINIONS_4, false));

		GameCenter.instance.CheckAchievement(new GameCenterAchievementData("lh_heroes_1", SaveKey.ACHIEVEMENT_HEROES_1, heroes, 1, Strings.ACHIEVEMENT_HEROES_1, false));
		GameCenter.instance.CheckAchievement(new GameCenterAchievementData("lh_heroes_2", SaveKey.ACHIEVEMENT_HEROES_2, heroes, 8, Strings.ACHIEVEMENT_HEROES_2, false));
		GameCenter.instance.CheckAchievement(new GameCenterAchievementData("lh_heroes_3", SaveKey.ACHIEVEMENT_HEROES_3, heroes, 42, Strings.ACHIEVEMENT_HEROES_3, false));
		GameCenter.instance.CheckAchievement(new GameCenterAchievementData("lh_heroes_4", SaveKey.ACHIEVEMENT_HEROES_4, heroes, 300, Strings.ACHIEVEMENT_HEROES_4, false));

		GameCenter.instance.CheckAchievement(new GameCenterAchievementData("lh_towers_1", SaveKey.ACHIEVEMENT_TOWERS_1, towers, 3, Strings.ACHIEVEMENT_TOWERS_1, false));
		GameCenter.instance.CheckAchievement(new GameCenterAchievementData("lh_towers_2", SaveKey.ACHIEVEMENT_TOWERS_2, towers, 20, Strings.ACHIEVEMENT_TOWERS_2, false));
		GameCenter.instance.CheckAchievement(new GameCenterAchievementData("lh_towers_3", SaveKey.ACHIEVEMENT_TOWERS_3, towers, 100, Strings.ACHIEVEMENT_TOWERS_3, false));
		GameCenter.instance.CheckAchievement(new GameCenterAchievementData("lh_towers_4", SaveKey.ACHIEVEMENT_TOWERS_4, towers, 500, Strings.ACHIEVEMENT_TOWERS_4, false));
    }

    /// <summary>
    /// Requests the "more_games" placement from the PlayHaven plugin.
    /// </summary>
    public void MoreGames() {
        PlayHavenPlugin.instance.Request("more_games");
    }
}

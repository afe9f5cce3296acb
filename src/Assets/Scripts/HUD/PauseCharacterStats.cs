/*
 * Drives the pause-screen character panel: it shows the selected hero's stats and one of its
 * skills, and lets the player spend skill points. ShowCharacterStats freezes time, hides the HUD
 * and fills every section from InputController.instance.myHeroes. SelectHero and SelectSkill
 * change the two selection indices and redraw only the parts that depend on them.
 * HideCharacterStats and ShowGameStats move the panel away to y -2000, and hiding also restores
 * the HUD and time. The shared Options component on the "Pause" object handles HUD visibility and
 * resuming.
 */
using UnityEngine;
using System;

public class PauseCharacterStats : MonoBehaviour {

	public SpriteText heroName;
	public SimpleSprite[] heroIcons;
	public Transform[] heroBorders;
	public Transform[] skillBorders;
	public EZScreenPlacement heroSelectionMark;
	public EZScreenPlacement skillSelectionMark;

	public SpriteText nextLevel;

	public SpriteText btnStatsText;
	public SpriteText btnCharacterText;
	public SpriteText skillCurrentLevelText;
	public SpriteText skillNextLevelText;
	public SpriteText useSkillPointsText;

	public SpriteText heroLevelCurrent;
	public SpriteText heroLevelCurrentHealth;
	public SpriteText heroLevelCurrentDamage;
	public SpriteText heroLevelCurrentArmor;
	public SpriteText heroLevelCurrentMovement;
	public SpriteText heroLevelCurrentRange;

	public UIProgressBar heroLevelCurrentArmorBar;
	public UIProgressBar heroLevelCurrentDamageBar;
	public UIProgressBar heroLevelCurrentHealthBar;
	public UIProgressBar heroLevelCurrentMovementBar;
	public UIProgressBar heroLevelCurrentRangeBar;

	public SpriteText heroLevelNextHealth;
	public SpriteText heroLevelNextDamage;
	public SpriteText heroLevelNextArmor;
	public SpriteText heroLevelNextMovement;
	public SpriteText heroLevelNextRange;

	public Renderer[] heroNextLevelArrows;

	public SpriteText	skillName;
	public SpriteText	skillDescription;
	public SimpleSprite[] skillIcons;

	public SpriteText[]		skillAttributesNames;
	public SpriteText[]		skillLevelCurrentAttributes;
	public SpriteText[]		skillLevelNextAttributes;
	public Renderer[]		skillNextLevelArrows;

	public UIProgressBar	skillLevelBar;
	public SpriteText		skillLevelText;

	public UIButton			skillLevelUp;
	public SpriteText		skillUseSkillPoints;
	public SpriteText		skillPointsLeft;

	/// <summary>
	/// Index into InputController.instance.myHeroes; it starts at 0, so the first hero is shown
	/// until SelectHero is called.
	/// </summary>
	private int				selectedHero;
	/// <summary>
	/// Zero-based skill index used for skillIcons, skillBorders, skillLevels and
	/// SkillsDescriptions; SelectSkill converts its one-based argument to this form.
	/// </summary>
	private int				selectedSkill;

	private Options			options;

	public SimpleSprite		Background;

	/// <summary>
	/// Options must be found here before any Show or Hide call, because every one of them goes
	/// through it.
	/// </summary>
	void Start() {
		options = GameObject.Find( "Pause" ).GetComponent<Options>();

		for ( int i = 0; i < heroIcons.Length; i++ ) {
			heroIcons[i].SetPixelDimensions( new Vector2( Constants.UV_HERO_ICON.width, Constants.UV_HERO_ICON.height ) );
			heroIcons[i].SetLowerLeftPixel( new Vector2( Constants.UV_HERO_ICON.x, Constants.UV_HERO_ICON.y ) );
		}

		for ( int i = 0; i < skillIcons.Length; i++ ) {
			skillIcons[i].SetPixelDimensions( new Vector2( Constants.UV_SKILL_ICONS[i].width, Constants.UV_SKILL_ICONS[i].height ) );
			skillIcons[i].SetLowerLeftPixel( new Vector2( Constants.UV_SKILL_ICONS[i].x, Constants.UV_SKILL_ICONS[i].y ) );
		}

		nextLevel.Text = Strings.MULTIPLAYER_NEXT_LEVEL;

		btnStatsText.Text = Strings.PAUSE_STATS;
		btnCharacterText.Text = "[" + Strings.PAUSE_CHARACTERS + "]";
		skillCurrentLevelText.Text = Strings.PAUSE_CURRENT_LEVEL;
		skillNextLevelText.Text = Strings.PAUSE_NEXT_LEVEL;
		useSkillPointsText.Text = Strings.PAUSE_USE_SKILL_POINT;

		// On screens at least 900 pixels tall the skill description may wrap at 550 pixels instead
		// of its inspector width.
		if ( Screen.height >= 900 ) {
			skillDescription.maxWdthInPixels = 550.0f;
		}
	}

	/// <summary>
	/// The panel opens by being moved to the origin at z 22; the Hide and game-stats paths move it
	/// to y -2000 instead.
	/// </summary>
	public void ShowCharacterStats() {
		transform.position = new Vector3( 0.0f, 0.0f, 22.0f );
		SceneInitializer.instance.HideMessage( true );
		// Setting timeScale to 0 stops scaled time while the panel is open; HideCharacterStats
		// undoes this.
		Time.timeScale = 0.0f;
		options.HideHUD();
		RefreshHeroIcons();
		// The mark is pointed at the current hero's border before the refreshes, so it opens on
		// the last selected hero.
		heroSelectionMark.relativeObject = heroBorders[ selectedHero ];
		RefreshCharacterStatus();
		RefreshSkillIcons();
		RefreshSkillPanel();
	}

	public void ShowGameStats() {
		transform.position = new Vector3( 0.0f, -2000.0f, 22.0f );
		options.ShowGameStats();
	}

	public void HideCharacterStats() {
		options.ShowHUD();
		transform.position = new Vector3( 0.0f, -2000.0f, 22.0f );
		// When Options reports a paused game, its Resume handles restoring play; otherwise
		// timeScale is reset to 1 directly.
		if ( options.paused ) {
			options.Resume();
		} else {
			Time.timeScale = 1.0f;
		}
	}

	/// <summary>
	/// Icons get the material of the hero at the same index, and then their pixel rectangle is set
	/// again from the constants.
	/// </summary>
	private void RefreshHeroIcons() {
		for ( int i = 0; i < InputController.instance.myHeroes.Length; i++ ) {
			heroIcons[i].SetMaterial( InputController.instance.myHeroes[ i ].heroStats.heroIconsMaterial );
			heroIcons[i].SetPixelDimensions( new Vector2( Constants.UV_HERO_ICON.width, Constants.UV_HERO_ICON.height ) );
			heroIcons[i].SetLowerLeftPixel( new Vector2( Constants.UV_HERO_ICON.x, Constants.UV_HERO_ICON.y ) );
		}
	}

	/// <summary>
	/// All skill icons share the selected hero's icon material; each icon i uses UV_SKILL_ICONS[i]
	/// to choose its cell.
	/// </summary>
	private void RefreshSkillIcons() {
		for( int i = 0; i < skillIcons.Length; i++ ) {
			skillIcons[i].SetMaterial( InputController.instance.myHeroes[ selectedHero ].heroStats.heroIconsMaterial );
			skillIcons[i].SetPixelDimensions( new Vector2( Constants.UV_SKILL_ICONS[i].width, Constants.UV_SKILL_ICONS[i].height ) );
			skillIcons[i].SetLowerLeftPixel( new Vector2( Constants.UV_SKILL_ICONS[i].x, Constants.UV_SKILL_ICONS[i].y ) );
		}
	}

	private void RefreshCharacterStatus() {
		AttributesController selectedHeroAttributesController = InputController.instance.myHeroes[ selectedHero ];

		heroName.Text = selectedHeroAttributesController.heroStats.displayName;
		heroLevelCurrent.Text = Strings.MENU_LEVEL + selectedHeroAttributesController.levelCurrent.ToString();
		heroLevelCurrentArmor.Text = selectedHeroAttributesController.armor.ToString();
		heroLevelCurrentDamage.Text = selectedHeroAttributesController.damage.ToString();
		heroLevelCurrentHealth.Text = selectedHeroAttributesController.hpMax.ToString();
		heroLevelCurrentMovement.Text = selectedHeroAttributesController.movement.ToString();
		heroLevelCurrentRange.Text = selectedHeroAttributesController.attackRange.ToString();
		// Each bar maps a stat linearly onto 0..1 as (value - offset) / span; for example,
		// movement 117.5 gives (117.5 - 75) / 85 = 0.5, and health 290 gives (290 - 70) / 440 =
		// 0.5.
		heroLevelCurrentMovementBar.Value = ( selectedHeroAttributesController.movement - 75.0f ) / 85.0f;	// movement
		heroLevelCurrentArmorBar.Value = selectedHeroAttributesController.armor / 22.0f;					// armor
		heroLevelCurrentHealthBar.Value = ( selectedHeroAttributesController.hpMax - 70.0f ) / 440.0f;		// health
		heroLevelCurrentDamageBar.Value = ( selectedHeroAttributesController.damage - 7.0f ) / 45.0f;		// damage
		heroLevelCurrentRangeBar.Value = ( selectedHeroAttributesController.attackRange - 2.5f ) / 9.5f;	// range

		// Below level 30 the next column shows current stat plus its per-level increase, for
		// example armor 10 with increase 2 shows 12; at 30 or above the arrows are hidden and the
		// column is blank.
		if ( InputController.instance.myHeroes[ selectedHero ].levelCurrent < 30 ) {
			foreach ( Renderer arrowRenderer in heroNextLevelArrows ) {
				arrowRenderer.enabled = true;
			}
			heroLevelNextArmor.Text = ( selectedHeroAttributesController.armor + selectedHeroAttributesController.armorIncreasePerLevel ).ToString();
			heroLevelNextDamage.Text = ( selectedHeroAttributesController.damage + selectedHeroAttributesController.damageIncreasePerLevel ).ToString();
			heroLevelNextHealth.Text = ( selectedHeroAttributesController.hpMax + selectedHeroAttributesController.hpMaxIncreasePerLevel ).ToString();
			heroLevelNextMovement.Text = ( selectedHeroAttributesController.movement + selectedHeroAttributesController.movementIncreasePerLevel ).ToString();
			heroLevelNextRange.Text = ( selectedHeroAttributesController.attackRange + selectedHeroAttributesController.attackIncreasePerLevel ).ToString();
		} else {
			foreach ( Renderer arrowRenderer in heroNextLevelArrows ) {
				arrowRenderer.enabled = false;
			}
			heroLevelNextArmor.Text = string.Empty;
			heroLevelNextDamage.Text = string.Empty;
			heroLevelNextHealth.Text = string.Empty;
			heroLevelNextMovement.Text = string.Empty;
			heroLevelNextRange.Text = string.Empty;
		}
	}

	/// <summary>
	/// Text comes from Strings.HERO_STRINGS indexed by the hero's AutoID, so that table must have
	/// an entry for every AutoID and a description for every skill index.
	/// </summary>
	private void RefreshSkillPanel() {
		AttributesController selectedHeroAttributesController = InputController.instance.myHeroes[ selectedHero ];
		int selectedHeroID = selectedHeroAttributesController.heroStats.AutoID;

		skillName.Text = Strings.HERO_STRINGS[ selectedHeroID ].SkillsDescriptions[ selectedSkill ].SkillName;
		skillDescription.Text = Strings.HERO_STRINGS[ selectedHeroID ].SkillsDescriptions[ selectedSkill ].SkillDescription;

		// Every row is cleared first, so rows beyond this skill's SkillStats count stay blank and
		// their arrows stay off.
		for ( int i = 0; i < skillAttributesNames.Length; i++ ) {
			skillAttributesNames[i].Text = string.Empty;
			skillLevelCurrentAttributes[i].Text = string.Empty;
			skillLevelNextAttributes[i].Text = string.Empty;
			skillNextLevelArrows[i].enabled = false;
		}

		for ( int i = 0; i < Strings.HERO_STRINGS[ selectedHeroID ].SkillsDescriptions[ selectedSkill ].SkillStats.Length; i++ ) {
			skillAttributesNames[i].Text = Strings.HERO_STRINGS[ selectedHeroID ].SkillsDescriptions[ selectedSkill ].SkillStats[i].SkillStatName;
			// SkillStatValues is zero-based per level: at skill level L the current value is entry
			// L-1 and the next is entry L. At level 0 there is no current value.
			if ( selectedHeroAttributesController.skillController.skillLevels[ selectedSkill ] > 0 ) {
				skillLevelCurrentAttributes[i].Text = Strings.HERO_STRINGS[ selectedHeroID ].SkillsDescriptions[ selectedSkill ].SkillStats[i].SkillStatValues[ selectedHeroAttributesController.skillController.skillLevels[ selectedSkill ] - 1 ];
			} else {
				skillLevelCurrentAttributes[i].Text = string.Empty;
			}

			// The next value and arrow appear only while the skill is below its maximum level;
			// rows at max keep the blank text and hidden arrow set above.
			if ( selectedHeroAttributesController.skillController.skillLevels[ selectedSkill ] < selectedHeroAttributesController.skillController.maxSkillLevels[ selectedSkill ] ) {
				skillLevelNextAttributes[i].Text = Strings.HERO_STRINGS[ selectedHeroID ].SkillsDescriptions[ selectedSkill ].SkillStats[i].SkillStatValues[ selectedHeroAttributesController.skillController.skillLevels[ selectedSkill ] ];
				skillNextLevelArrows[i].enabled = true;
			}
		}

		// The level-up button, the use-points label and the points counter are shown or hidden
		// together, and they are shown only when points remain and the hero level meets the
		// skill's requirement.
		if ( selectedHeroAttributesController.skillPoints > 0 ) {
			// Skill index 3 needs hero level 5 × (skill level + 1): level 5 for its first point
			// and 10 for its second.
			if ( selectedSkill == 3 ) {
				if ( selectedHeroAttributesController.levelCurrent >= 5 * ( selectedHeroAttributesController.skillController.skillLevels[ selectedSkill ] + 1 ) ) {
					skillPointsLeft.Text = Strings.EVENT_FEEDBACK_INCREASE_SKILL_LEVEL.ToUpper() + ": " + selectedHeroAttributesController.skillPoints.ToString();
					skillLevelUp.renderer.enabled = true;
					skillUseSkillPoints.renderer.enabled = true;
					skillPointsLeft.renderer.enabled = true;
				} else {
					skillLevelUp.renderer.enabled = false;
					skillUseSkillPoints.renderer.enabled = false;
					skillPointsLeft.renderer.enabled = false;
				}
			} else {
				// Other skills need hero level 2 × skill level + 1: level 1 for the first point
				// and level 5 when the skill is at level 2.
				if ( selectedHeroAttributesController.levelCurrent >= 2 * selectedHeroAttributesController.skillController.skillLevels[ selectedSkill ] + 1 ) {
					skillPointsLeft.Text = Strings.EVENT_FEEDBACK_INCREASE_SKILL_LEVEL.ToUpper() + ": " + selectedHeroAttributesController.skillPoints.ToString();
					skillLevelUp.renderer.enabled = true;
					skillUseSkillPoints.renderer.enabled = true;
					skillPointsLeft.renderer.enabled = true;
				} else {
					skillLevelUp.renderer.enabled = false;
					skillUseSkillPoints.renderer.enabled = false;
					skillPointsLeft.renderer.enabled = false;
				}
			}
		} else {
			skillLevelUp.renderer.enabled = false;
			skillUseSkillPoints.renderer.enabled = false;
			skillPointsLeft.renderer.enabled = false;
		}

		// The cast to float keeps the division fractional; 2 of 4 levels gives 0.5.
		skillLevelBar.Value = (float)( selectedHeroAttributesController.skillController.skillLevels[ selectedSkill ] ) / ( selectedHeroAttributesController.skillController.maxSkillLevels[ selectedSkill ] );
		skillLevelText.Text = Strings.MENU_LEVEL + selectedHeroAttributesController.skillController.skillLevels[ selectedSkill ].ToString();
	}

	/// <summary>
	/// DontRequireReceiver means no error is raised if the hero has no IncreaseSkillLevel handler.
	/// Only the skill panel is redrawn afterward, and then the HUD and message are hidden again.
	/// </summary>
	public void IncreaseSkillLevel() {
		InputController.instance.myHeroes[ selectedHero ].SendMessage( "IncreaseSkillLevel", selectedSkill, SendMessageOptions.DontRequireReceiver );
		RefreshSkillPanel();
		options.HideHUD();
		SceneInitializer.instance.HideMessage( true );
	}

	/// <summary>
	/// Expects a zero-based hero index, unlike SelectSkill. PositionOnScreen is called after
	/// relativeObject changes so that the mark moves to the new border.
	/// </summary>
	public void SelectHero( int hero ) {
		selectedHero = hero;
		heroSelectionMark.relativeObject = heroBorders[ selectedHero ];
		heroSelectionMark.PositionOnScreen();
		RefreshCharacterStatus();
		RefreshSkillPanel();
		RefreshSkillIcons();
	}

	/// <summary>
	/// Takes a one-based skill number; for example, 1 selects index 0 and its border.
	/// </summary>
	public void SelectSkill( int skill ) {
		selectedSkill = skill - 1;
		skillSelectionMark.relativeObject = skillBorders[ selectedSkill ];
		skillSelectionMark.PositionOnScreen();
		RefreshSkillPanel();
	}

}

/*
 * Fills a map selection card from a map's attributes. It picks the artwork for the map's primary
 * objective and writes its name and objectives. It works out from saved progress whether the map
 * is locked and shows its three badges. SetMap also writes back into the attributes and into the
 * SetUpMatch component found in the scene, so that object must exist.
 */
using UnityEngine;

public class MapSelectionTemplate : MonoBehaviour {

	private SetUpMatch setupMatchGO;
	public SpriteText mapName;
	public SpriteText objective1;
	public SimpleSprite image;
	public SpriteText subMissions;
	
	public UIProgressBar badge0;
	public UIProgressBar badge1;
	public UIProgressBar badge2;
	
	public UIProgressBar objectiveTick1;
	public UIProgressBar objectiveTick2;
	
	public GUIButtonState selectButton;
	
	public UIButton secondaryObjectives;

	public Texture2D sourceImage;
	public Texture2D timeAttackImage;
	public Texture2D survivalImage;
	
	public Transform locked;
	public bool isLocked;
	public bool fullVersionButton;
	
	private MapsAttributesController attributes;
	
	public MapsAttributesController GetAttributes() {
		return attributes;
	}

	public void SetMap(MapsAttributesController attributes) {
		setupMatchGO = GameObject.Find("SetUpMatchManager").GetComponent<SetUpMatch>();
		secondaryObjectives.SetSize(image.width, image.height /2);
		secondaryObjectives.renderer.enabled = false;

		// TUTORIAL and SOURCE share the source image. Any other objective leaves the current
		// texture in place.
		switch (attributes.primaryObjective) {
			case MapInfoLoader.PrimaryObjective.TUTORIAL:
				image.renderer.material.SetTexture("_MainTex", sourceImage);
				break;
			case MapInfoLoader.PrimaryObjective.SOURCE:
				image.renderer.material.SetTexture("_MainTex", sourceImage);
				break;
			case MapInfoLoader.PrimaryObjective.TIME_ATTACK:
				image.renderer.material.SetTexture("_MainTex", timeAttackImage);
				break;
			case MapInfoLoader.PrimaryObjective.SURVIVAL:
				image.renderer.material.SetTexture("_MainTex", survivalImage);
				break;
		}
		
		mapName.Text = attributes.stageName;
		subMissions.Text = Strings.MENU_SUBMISSIONS;
		// Screens taller than 700 px get the narrower wrap width.
		objective1.maxWidth = 75f;
		if (Screen.height > 700) {
			objective1.maxWidth = 65f;
		}
		// Each objective line is indented by six spaces.
		objective1.Text = "      " + attributes.objective1 + "\n      " + attributes.objective2;

		// fullVersionButton is only ever set to true here, so in other cases it keeps its
		// serialized value.
		if(attributes.id > 3 && Constants.IAP_VERSION == Constants.IAP_VERSIONS.STANDALONE && Profile.instance.RestoreInt(SaveKey.IAP_FULLVERSION) != 1) {
			fullVersionButton = true;
		}
		
		// A map after the first stays locked while the previous map's main objective is saved as
		// 0. For example, map 3 reads the key built from id 2. Once that value is 1, the map
		// unlocks and mapListIndex takes this card's list index. Maps with id 1 or less keep their
		// serialized isLocked and reset mapListIndex to 0.
		if(attributes.id > 1) {
			isLocked = (Profile.instance.RestoreInt(SaveKey.MAP_PREFIX +((attributes.id -1))+ SaveKey.MAP_MAIN_OBJECTIVE) == 0) ? true : false;
			if(Profile.instance.RestoreInt(SaveKey.MAP_PREFIX +((attributes.id -1))+ SaveKey.MAP_MAIN_OBJECTIVE) == 1) {
                isLocked = false;
                setupMatchGO.mapListIndex = attributes.listIndex;
            }
		}else {
			setupMatchGO.mapListIndex = 0;
		}
		
		// Completing this map's own main objective always unlocks it.
		if(Profile.instance.RestoreInt(SaveKey.MAP_PREFIX + attributes.id + SaveKey.MAP_MAIN_OBJECTIVE) == 1) {
			isLocked = false;
		}
		
		// Badge values are read only for unlocked maps, and the lock overlay is pushed to z -3000.
		// Locked cards keep whatever badge values they already had.
		if(!isLocked) {
			badge0.Value = (float)Profile.instance.RestoreInt(SaveKey.MAP_PREFIX+ attributes.id + SaveKey.MAP_MAIN_OBJECTIVE);
			badge1.Value = (float)Profile.instance.RestoreInt(SaveKey.MAP_PREFIX + attributes.id + SaveKey.MAP_SECONDARY_OBJECTIVE_ONE);
			badge2.Value = (float)Profile.instance.RestoreInt(SaveKey.MAP_PREFIX+ attributes.id + SaveKey.MAP_SECONDARY_OBJECTIVE_TWO);
			locked.localPosition = new Vector3(locked.localPosition.x, locked.localPosition.y, -3000f);
		}
		
		attributes.isLocked = isLocked;

	    // The ticks mirror badges 1 and 2, so they follow the same locked rule.
	    objectiveTick1.Value = badge1.Value;
	    objectiveTick2.Value = badge2.Value;

		// Links the attributes and the card both ways, so each can reach the other.
		attributes.card = this;
		this.attributes = attributes;
	}
}

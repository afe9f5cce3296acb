/*
 * Item detail popup that is shown and hidden by moving it: Show places it at the origin at z -194,
 * and Hide moves it 20000 units down.
 */
using UnityEngine;

public class ItemInformationPopUp : MonoBehaviour 
{
	public SpriteText		ItemName;
	public SimpleSprite		ItemPicture;
	public SpriteText[]		AttributeNames;
	public SpriteText[]		AttributeLevelCurrent;
	public SpriteText[]		AttributeLevelNext;
	public UIButton[]		AttributesArrows;
	public SpriteText		ItemLevelCurrentLabel;
	public SpriteText		ItemLevelNextLabel;
	public SpriteText		ItemQuantity;
	public SpriteText		ItemLevel;
	public SpriteText		ItemValue;
	public SpriteText		ItemDescription;
	public SpriteText		ButtonText;

	public Transform		buttonParent;
	public Transform		levelBackground;
	public Transform		quantityBackground;

	int						currentItemIndex;
	int						currentItemPrice;


	public void Show()
	{
		transform.position = new Vector3(0.0f,0.0f,-194.0f);
	}

	public void Hide()
	{
		transform.position = new Vector3(0.0f,-20000.0f,0.0f);	
	}
}

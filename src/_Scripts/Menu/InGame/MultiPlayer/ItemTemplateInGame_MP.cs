/*
 * Holds the interface references for one multiplayer in-game item entry, plus a name and an
 * integer price hidden from the Inspector.
 */
using UnityEngine;

public class ItemTemplateInGame_MP : MonoBehaviour 
{
	//INTERFACE INFO
	public SpriteText		stName;
	public SpriteText		price;
	public SpriteText		itemQuantity;	
	public SimpleSprite 	icon;
	public Transform		orbIcon;	
	public Transform		buttonParent;

	[HideInInspector] public string sName;
	[HideInInspector] public int iPrice;
}

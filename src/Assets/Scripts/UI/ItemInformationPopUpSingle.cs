/*
 * Shows one item's name, picture, price, level and per-level stats in a popup, and buys it through
 * the list row that opened it. UpdatePopUp must run before BuyUpgrade, because it stores the
 * template that BuyUpgrade calls. Parts of the popup are shown or hidden mostly by moving their
 * local z, for example -5000 or -2000 to push them away and 0.5 or -1 to bring them back. The
 * whole popup is shown or hidden by moving its transform. Passive items count as leveled skills
 * priced from per-level gold and crystal arrays, while other items take their price and currency
 * from the template.
 */
using UnityEngine;

public class ItemInformationPopUpSingle : MonoBehaviour
{
			//Informações do Item
			public SpriteText ItemName;
			public SimpleSprite ItemPicture;
			public SpriteText[] AttributeNames;
			public SpriteText[] AttributeLevelCurrent;
			public SpriteText[] AttributeLevelNext;
			public UIButton[] AttributesArrows;
			public SpriteText ItemLevelCurrentLabel;
			public SpriteText ItemLevelNextLabel;
			public SpriteText ItemQuantity;
			public SpriteText ItemLevel;
			public SpriteText ItemValue;
			public SpriteText ItemDescription;
			
			public SpriteText ButtonText;
			
			private int currentItemIndex;
			private int currentItemPrice;
			private bool isGold;
			
			/// <summary>
			/// Set by UpdatePopUp and used by BuyUpgrade, so it is null until UpdatePopUp has run
			/// at least once.
			/// </summary>
			private ItemTemplateInGame itemTemplate;
	
			//OBJETOS DE UI
			public Transform buttonParent;
			public Transform crystalIcon;
			public Transform goldIcon;
			public Transform quantityBackground;
			public Transform levelBackground;
	
			void Start()
			{
				ItemLevelNextLabel.Text = Strings.MULTIPLAYER_NEXT_LEVEL;
			}

			public void Show()
			{
				// The popup is never disabled: Show moves it to the origin at z -194, and Hide
				// moves it 20000 units down, so the object stays active while hidden.
				transform.position = new Vector3 (0.0f, 0.0f, -194.0f);
			}
	

			public void Hide()
			{
				transform.position = new Vector3 (0.0f, -20000.0f, 0.0f);
			}
			/*
			 *COMPRA O ITEM E ESCONDE O POPUP
			*/
			public void BuyUpgrade()
			{
				// The purchase itself runs in the template, so the popup only hides afterwards.
				itemTemplate.BuyProduct();
				Hide();
			}

			public void UpdatePopUp(Skill item, ItemTemplateInGame template)
			{
				itemTemplate = template;
				
				// The id is read from the saved profile under the item name plus the auto-id key.
				// It then indexes Strings.ITEM_DESCRIPTION below for the name, description and
				// stats.
				int itemID = Profile.instance.RestoreInt(item.sName + SaveKey.ITEM_TEMP_AUTOID);
				int itemMaxLevel = item.itemMaxLevel;
				int itemCurrentLevel = item.indexLevel + 1;	
	
				bool isInList = false;
				bool isSkill = false;

				ItemQuantity.Text = item.itemQuantity.ToString();
				// This is overwritten with the HUD_LV prefix for passive items.
				ItemLevel.Text = item.itemQuantity.ToString();

				// For passive items the quantity acts as a level: the level background comes
				// forward to z 0.5 and the quantity background goes to -5000, and other items get
				// the reverse.
				if (item.isPassive)
				{
					isSkill = true;

					levelBackground.localPosition = new Vector3(levelBackground.localPosition.x, levelBackground.localPosition.y, 0.5f);
					quantityBackground.localPosition = new Vector3(quantityBackground.localPosition.x, quantityBackground.localPosition.y, -5000f);

					//ADICIONA O LV PARA PODER MOSTRAR ELE PREDEFINIDO COM A CONSTANTE "HUD_LV" 
					ItemLevel.Text = Strings.HUD_LV + item.itemQuantity.ToString();
				}
				else
				{
					levelBackground.localPosition = new Vector3(levelBackground.localPosition.x, levelBackground.localPosition.y, -5000f);
					quantityBackground.localPosition = new Vector3(quantityBackground.localPosition.x, quantityBackground.localPosition.y, 0.5f);
					ItemQuantity.Text = item.itemQuantity.ToString();
				}

				//VERIFICA SE O ITEM EST√ü NA LISTA
				for(int i = 0; i < ItemManager.instance.lstItens.Count; i++)
				{
					// Null entries in the manager list are skipped. isInList is used only together
					// with isSkill, to choose the Upgrade label over Buy.
					if(ItemManager.instance.lstItens[i] != null)
					{
						if(ItemManager.instance.lstItens[i].GetComponent<Skill>().sName == item.sName)
						{
							isInList = true;
							break;
						}
					}
	
				}
				if(item.isPassive)
				{
					// The price arrays are indexed by itemQuantity, the current level, so the
					// price shown is the one for the next step. For example, quantity 2 reads
					// itemGold[2]. At max level no price is shown and both currency icons are
					// pushed away.
					if(item.itemQuantity < item.itemMaxLevel)
					{
						//VERIFICA SE O VALOR DO ITEM EM OURO OU EM CRISTAIS
						int value = item.itemGold[item.itemQuantity];
						// A gold price of zero or less means the step is priced in crystals
						// instead.
						if(value <= 0)
						{
							isGold = false;
							value = item.itemCrystal[item.itemQuantity];
							crystalIcon.transform.localPosition = new Vector3(crystalIcon.transform.localPosition.x, crystalIcon.transform.localPosition.y, -1f);
							goldIcon.transform.localPosition = new Vector3(goldIcon.transform.localPosition.x, goldIcon.transform.localPosition.y, -2000f);
						}
						else
						{
							crystalIcon.transform.localPosition = new Vector3(crystalIcon.transform.localPosition.x, crystalIcon.transform.localPosition.y, -2000f);
							goldIcon.transform.localPosition = new Vector3(goldIcon.transform.localPosition.x, goldIcon.transform.localPosition.y, -1f);
						}	
						ItemValue.Text = value.ToString();		
						currentItemPrice = value;
					}
					else
					{
						goldIcon.transform.localPosition = new Vector3(goldIcon.transform.localPosition.x, goldIcon.transform.localPosition.y, -2000f);
						crystalIcon.transform.localPosition = new Vector3(crystalIcon.transform.localPosition.x, crystalIcon.transform.localPosition.y, -2000f);
						ItemValue.Text = string.Empty;
					}
				}
				else
				{
					// Non-passive items do not use the per-level arrays, so their price and
					// currency come from the template.
					currentItemPrice = template.iPrice;
					
					if (template.isGold)
					{	
						crystalIcon.transform.localPosition = new Vector3(crystalIcon.transform.localPosition.x, crystalIcon.transform.localPosition.y, -2000f);
						goldIcon.transform.localPosition = new Vector3(goldIcon.transform.localPosition.x, goldIcon.transform.localPosition.y, -1f);
					}
					else
					{
						crystalIcon.transform.localPosition = new Vector3(crystalIcon.transform.localPosition.x, crystalIcon.transform.localPosition.y, -1f);
						goldIcon.transform.localPosition = new Vector3(goldIcon.transform.localPosition.x, goldIcon.transform.localPosition.y, -2000f);				
					}
					ItemValue.Text = currentItemPrice.ToString();
				}
				//VERIFICA SE √â SKILL PARA MOSTRAR O BOTAO DE "UPGRADE OU "BUY"
				if(isInList && isSkill)
				{
					ButtonText.Text = Strings.MENU_UPGRADE;
				}
				else
				{
					ButtonText.Text = Strings.MENU_BUY;
				}
	
				// The description picks the text for the item's indexLevel.
				ItemName.Text = Strings.ITEM_DESCRIPTION[itemID].ItemName;
				ItemDescription.Text =  Strings.ITEM_DESCRIPTION[itemID].ItemDescription[item.indexLevel];
				ItemPicture.SetPixelDimensions(new Vector2(item.picture.width, item.picture.height));
				ItemPicture.SetLowerLeftPixel(new Vector2(item.picture.x, item.picture.y));
	
				//ADICIONA OS NOME DOS ATRIBUTOS
				for(int i = 0; i < AttributeNames.Length; i++)
				{
					// Label slots beyond the item's stat count are blanked, so the label arrays
					// may be longer than ItemStats.
					if (i < Strings.ITEM_DESCRIPTION[itemID].ItemStats.Length )
					{
						AttributeNames[i].Text = Strings.ITEM_DESCRIPTION[itemID].ItemStats[i].SkillStatName;
					}
					else
					{
						AttributeNames[i].Text = string.Empty;
					}
				}
				//ADICIONA O VALOR ATUAL DOS ATRIBUTOS
				for(int i = 0; i < AttributeLevelCurrent.Length; i++)
				{
					if (i < Strings.ITEM_DESCRIPTION[itemID].ItemStats.Length )
					{
						// A passive item with quantity 0 has not been bought yet, so it shows "0"
						// as its current values. Otherwise the values at indexLevel are shown.
						if(item.itemQuantity > 0 || !item.isPassive)
						{
							AttributeLevelCurrent[i].Text = Strings.ITEM_DESCRIPTION[itemID].ItemStats[i].SkillStatValues[item.indexLevel];
						}
						else
						{
							AttributeLevelCurrent[i].Text = "0";
						}
					}
					else
					{
						AttributeLevelCurrent[i].Text = string.Empty;	
					}
				}
	
				//DESABILITA OS TEXTOS DE LEVEL E VALORES CASO O ITEM N√O SEJA SKILL
				if(itemMaxLevel <= 1)
				{
					ItemLevelCurrentLabel.renderer.enabled = false;
					ItemLevelNextLabel.renderer.enabled = false;
	
					for(int i = 0; i < AttributeLevelNext.Length; i++)
					{
						if(AttributeLevelNext[i] != null)
						{
							AttributeLevelNext[i].renderer.enabled = false;
						}
					}
					for(int i = 0; i < AttributesArrows.Length; i++)
					{
						if(AttributesArrows[i] != null)
						{
							AttributesArrows[i].renderer.enabled = false;
						}
					}

					buttonParent.localPosition = new Vector3(buttonParent.localPosition.x, buttonParent.localPosition.y, -1f);
				}
				else if(item.itemQuantity >= itemMaxLevel)
				{
					ItemLevelCurrentLabel.Text = Strings.MENU_LEVEL + " " + item.itemQuantity;
					ItemLevelCurrentLabel.renderer.enabled = true;
					ItemLevelNextLabel.renderer.enabled = false;
	
					for(int i = 0; i < AttributeLevelNext.Length; i++)
					{
						if(AttributeLevelNext[i] != null)
						{
							AttributeLevelNext[i].renderer.enabled = false;
						}
					}
					for(int i = 0; i < AttributesArrows.Length; i++)
					{
						if(AttributesArrows[i] != null)
						{
							AttributesArrows[i].renderer.enabled = false;
						}
					}

					buttonParent.localPosition = new Vector3(buttonParent.localPosition.x, buttonParent.localPosition.y, -2000f);
				}
				else
				{
					ItemLevelCurrentLabel.Text = Strings.MENU_LEVEL + " " + item.itemQuantity;
					ItemLevelCurrentLabel.renderer.enabled = true;
					ItemLevelNextLabel.renderer.enabled = true;
	
					for(int i = 0; i < AttributeLevelNext.Length; i++)
					{
						if(AttributeLevelNext[i] != null)
						{
							AttributeLevelNext[i].renderer.enabled = true;
						}
					}
					for(int i = 0; i < AttributesArrows.Length; i++)
					{
						if(AttributesArrows[i] != null)
						{
							AttributesArrows[i].renderer.enabled = true;
						}
					}
	
					//ADICIONA O VALOR DO PROXIMO NIVEL DOS ATRIBUTOS
					for(int i = 0; i < AttributeLevelNext.Length; i++)
					{
						if (i < Strings.ITEM_DESCRIPTION[itemID].ItemStats.Length)
						{
							// Next values are indexed by itemQuantity, while current values use
							// indexLevel; for example, quantity 1 shows SkillStatValues[1].
							AttributeLevelNext[i].Text = Strings.ITEM_DESCRIPTION[itemID].ItemStats[i].SkillStatValues[item.itemQuantity];
						}
						else
						{
							// Slots without a stat hide both their next value and their arrow.
							// This needs AttributesArrows to be at least as long as
							// AttributeLevelNext.
							AttributeLevelNext[i].renderer.enabled = false;
							AttributesArrows[i].renderer.enabled = false;
						}
					}
					buttonParent.localPosition = new Vector3(buttonParent.localPosition.x, buttonParent.localPosition.y, -1f);
				}
			}
}

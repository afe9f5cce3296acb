/*
 * Builds the in-app store list from an XML file chosen by platform and store setting, then hands
 * the parsed document to IAPManager. Each child of the root with a non-empty ID becomes one entry.
 * Its kind comes from the ID or a CONVERSION child, its description from the child that matches
 * Constants.LANGUAGE, and its image from Resources. Entries are laid out two per list row.
 */
using UnityEngine;
using System.Xml;

public class IAPItemInformation : MonoBehaviour
{	
	public GameObject iapItemTemplate;
	private UIScrollList scrollList;
	
	public TextAsset textItemsFile;
	public TextAsset textItemsFilePremium;
	public TextAsset textItemsFilePremiumMoveEnd;
	public TextAsset textItemsFileSamsungApps;
	public TextAsset textItemsFileAmazon;
	
	string iID;
	string iDescription;
	Texture2D iImage;
	public enum Kind{REGULAR, CONVERSION, VIDEOAD, OFFERWALL}
	public Kind iapKind;
	int iCost;
	int iAmount;
	IUIListObject template;
	
	/// <summary>
	/// Toggles with each entry. False means the next entry starts a new row; true means it fills
	/// the second slot of the row made for the entry before it.
	/// </summary>
	bool secondItem = false;
	
	XmlDocument xmlDocument;
	
	void Start()
	{
		secondItem = false;
		this.scrollList = this.GetComponent<UIScrollList>();
		xmlDocument = new XmlDocument();
		// With no resolver, loading fetches no external DTDs or entities.
		xmlDocument.XmlResolver = null;
		// On Android the store setting only chooses between the move-to-end file and the premium
		// file. The Samsung and Amazon files are used only off Android.
		if(Constants.VERSION == Constants.VERSIONS.ANDROID)
		{
			switch(Constants.IAP_VERSION)
			{
			case Constants.IAP_VERSIONS.MOVE_TO_END:
				xmlDocument.Load(new System.IO.MemoryStream(textItemsFilePremiumMoveEnd.bytes));
				break;
			default:
				xmlDocument.Load(new System.IO.MemoryStream(textItemsFilePremium.bytes));
				break;
			}
		}
		else if(Constants.IAP_VERSION == Constants.IAP_VERSIONS.SAMSUNG)
		{
			xmlDocument.Load(new System.IO.MemoryStream(textItemsFileSamsungApps.bytes));
		}
		else if(Constants.IAP_VERSION == Constants.IAP_VERSIONS.AMAZON)
		{
			xmlDocument.Load(new System.IO.MemoryStream(textItemsFileAmazon.bytes));	
		}
		else
		{
			xmlDocument.Load(new System.IO.MemoryStream(textItemsFile.bytes));
		}
		
		XmlNode xmlRoot = xmlDocument.ChildNodes[0];
		
		foreach(XmlNode currentNode in xmlRoot.ChildNodes)
		{
			// Only the kind is reset per entry. Description, image, cost and amount are fields, so
			// an entry that lacks the matching child keeps the previous entry's value.
			iapKind = Kind.REGULAR;
			iID = currentNode.Attributes["ID"].Value;
			if(iID != string.Empty)
			{
				if(iID == "video_ads")
				{
					iapKind = Kind.VIDEOAD;
				}
				else if (iID == "tapjoy_wall")
				{
					iapKind = Kind.OFFERWALL;
				}
				
				foreach(XmlNode currentChild in currentNode)
				{
					if(currentChild.Name == "DESCRIPTION")
					{
						foreach(XmlNode node in currentChild)
						{
							// Only the child named for the current language is read. Any language
							// not listed reads DEFAULT, and the listed languages do not fall back
							// to DEFAULT.
							switch(Constants.LANGUAGE)
							{
							case Constants.LANGUAGES.PORTUGUESE:
								if(node.Name == "BR")
								{
									iDescription = node.InnerText;
								}
								break;
							case Constants.LANGUAGES.RUSSIAN:
								if(node.Name == "RU")
								{
									iDescription = node.InnerText;
								}
								break;
							case Constants.LANGUAGES.CHINESE:
								if(node.Name == "CN")
								{
									iDescription = node.InnerText;
								}
								break;
							case Constants.LANGUAGES.SPANISH:
								if(node.Name == "ES")
								{
									iDescription = node.InnerText;
								}
								break;
							case Constants.LANGUAGES.FRENCH:
								if(node.Name == "FR")
								{
									iDescription = node.InnerText;
								}
								break;
							case Constants.LANGUAGES.GERMANY:
								if(node.Name == "DE")
								{
									iDescription = node.InnerText;
								}
								break;
							case Constants.LANGUAGES.KOREAN:
								if(node.Name == "KR")
								{
									iDescription = node.InnerText;
								}
								break;
							case Constants.LANGUAGES.JAPANESE:
								if(node.Name == "JP")
								{
									iDescription = node.InnerText;
								}
								break;
							default:
								if(node.Name == "DEFAULT")
								{
									iDescription = node.InnerText;
								}
								break;
							}
						}
					}
					
					if(currentChild.Name == "IMAGES")
					{
						foreach(XmlNode node in currentChild)
						{
							if(node.Name == "DEFAULT")
							{
								iImage = Resources.Load(node.InnerText, typeof(Texture2D)) as Texture2D;
							}
						}
					}
					
					if(currentChild.Name == "CONVERSION")
					{
						iapKind = Kind.CONVERSION;
						// A CONVERSION child overrides any kind set from the ID. A missing or
						// non-numeric attribute throws.
						iCost = int.Parse(currentChild.Attributes["CRYSTAL_COST"].Value);
						iAmount = int.Parse(currentChild.Attributes["GOLD_AMOUNT"].Value);
					}
				}
				
				// With entries A, B and C: A creates row one with false, B fills row one with
				// true, and C creates row two with false. Row two gets no second SetTemplate call.
				if(!secondItem)
				{
					template = scrollList.CreateItem(iapItemTemplate);
					template.gameObject.GetComponent<IAPItemTemplate>().SetTemplate(	iID,
						iDescription,
						iImage,
						iapKind,
						iCost,
						iAmount,
						false);
					secondItem = true;
				}
				else
				{
					template.gameObject.GetComponent<IAPItemTemplate>().SetTemplate(	iID,
						iDescription,
						iImage,
						iapKind,
						iCost,
						iAmount,
						true);
					secondItem = false;
				}
			}
		}
		
		IAPManager.instance.SetXmlDoc(xmlDocument);
	}
}

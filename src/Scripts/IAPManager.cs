/*
 * Wraps the Android in-app purchase plugin as a persistent singleton and turns completed purchases
 * into game effects. Awake initialises the plugin only for the Android IAP version. Buying is
 * allowed only after that, or after a later Enable(true). Buy calls and restores all end in
 * Purchased. Purchased either sends a named message to the Menu object for unlocks and packs, or
 * looks the product up in the XML document set by SetXmlDoc and sends its gold or crystal amounts
 * to the Profile object.
 */
using System.Xml;

using UnityEngine;
using System;
using System.Collections.Generic;

public class IAPManager : MonoBehaviour {
	
	public static IAPManager instance;
	
	Constants.IAP_VERSIONS iap_Version;
	
	private static XmlDocument xmlDocument = new XmlDocument();
	
	bool m_ableToBuy = false;
	
	/// <summary>
	/// Product ids in a fixed order. product(index) returns the entry at that position and throws
	/// for any index outside the 18 entries.
	/// </summary>
	private static string[] productsAndroid = { "lh_gold_pack01", "lh_cristal_pack01", "lh_gold_pack02",
		"lh_cristal_pack02", "lh_gold_pack03", "lh_cristal_pack03", "lh_gold_pack04", "lh_cristal_pack04",
		"lh_gold_pack05", "lh_cristal_pack05", "lh_gold_pack06", "lh_cristal_pack06", "lh_no_ads", 
		"lh_unlock_heroes", "lh_unlock_pillbug", "lh_pack_attacker", "lh_pack_healer", "lh_pack_leader_regalia"};
	
	/// <summary>
	/// Returns the array itself, so a caller that writes into it changes the ids that product
	/// returns.
	/// </summary>
	public static string[] products {
		get { return productsAndroid; }
	}
	
	public static string product (int index) {
		return productsAndroid[index];
	}
	
	void Awake () {
		// A second instance just returns here: it neither claims the singleton nor destroys
		// itself.
		if(instance != null) {
			return;
		}
		
		instance = this;
		
		// DontDestroyOnLoad keeps the singleton alive across scene loads.
		DontDestroyOnLoad(gameObject);
		
		iap_Version = Constants.IAP_VERSION;
		if(iap_Version == Constants.IAP_VERSIONS.ANDROID) {

	        IAP.init("YOUR_GOOGLE_PLAY_LICENSE_KEY");
			m_ableToBuy = true;
			GoogleIAB.enableLogging( false );
		}
	}
	
	
	
	public void TestPurchase() {

	}

	/// <summary>
	/// Plain data holder for a product's list index, price and currency symbol.
	/// </summary>
	public struct PackageInfo {
		
		public int index;
		public float price;
		public string currencySymbol;
	}
	
	#region unity IAP wrapper
	/// <summary>
	/// Collects the plugin's product list into a dictionary keyed by productId, then calls back.
	/// Dictionary.Add throws if the same id comes back twice. A null callback just drops the
	/// result.
	/// </summary>
	public void RequestProduct(string[] productIDs, Action<Dictionary<string, IAPProduct>> callback) {

		IAP.requestProductData(productIDs, productIDs, (List<IAPProduct> productList) => {

			int count = productList.Count;
			Dictionary<string, IAPProduct> dict = new Dictionary<string, IAPProduct>();
			for(int i = 0; i < count; i++) {
				dict.Add(productList[i].productId, productList[i]);
			}
			
			if(callback != null) {
				callback(dict);
			}
		} );
	}
	
	
	/// <summary>
	/// Asks for one product and passes on the first returned entry, so the plugin must return at
	/// least one entry.
	/// </summary>
	public void	RequestProduct(string productID, Action<IAPProduct> callback)
	{
		string[] products = {productID};
		
		IAP.requestProductData(products, products, (List<IAPProduct> productList) => {
			if(callback != null) {
				callback( productList[0] );
			}
		} );
	}
	
	
	/// <summary>
	/// Does nothing until buying is enabled. Otherwise it shows the waiting pop-up. For the Android
	/// version, success goes to Purchased with quantity 1, an error containing "-1005" goes to
	/// PurchaseCancelled, and any other error goes to Error.
	/// </summary>
	public void BuyConsumableProduct( string productID )
	{
		if ( !m_ableToBuy ) {
			return;
		}
		
		PopupWating(10f);
		if(iap_Version == Constants.IAP_VERSIONS.ANDROID) {
			IAP.purchaseConsumableProduct( productID, (bool success, string error) =>
				{
					if( success )
					{
						Purchased( productID, 1 );
					}
					else if( error.Contains("-1005"))
					{
						PurchaseCancelled();
					}
					else
					{
						Error( "Ocorreu um Erro", error );
					}
				});
		}
	}
	
	/// <summary>
	/// Same flow as BuyConsumableProduct, with one extra case. An error mentioning an already owned
	/// item closes the waiting pop-up and shows a message.
	/// </summary>
	public void BuyNonConsumableProduct (string productID)
	{
		if ( !m_ableToBuy ) {
			return;
		}

		PopupWating(10f);
		if(iap_Version == Constants.IAP_VERSIONS.ANDROID) {
			
			IAP.purchaseNonconsumableProduct( productID, (bool success, string error) => {
				if( success ) {
					Purchased(productID, 1);
				} else if( error.Contains("-1005") ) {
					PurchaseCancelled();
				} else if( error.Contains("Item Already Owned") ) {
					PurchaseAlreadyOwnded();
				} else {
					Error("Ocorreu um Erro", error);
				}
			} );
		}
	}
	
	/// <summary>
	/// Replays every item the plugin lists as purchased on Android through Purchased, so each one
	/// is delivered again. Handlers such as AllHeroesUnlocked guard themselves with saved flags.
	/// The callback runs after the loop, even when the list is empty.
	/// </summary>
	public void RestoreAllTransactions(Action callback = null)
	{
		int len = IAP.androidPurchasedItems.Count;
		for( int i = 0; i < len; i++ )
		{
			print(IAP.androidPurchasedItems[i].originalJson);
			Purchased(IAP.androidPurchasedItems[i].productId, 1);
		}
		
		if(callback != null) {
			callback();
		}
	}
	#endregion
	
	/// <summary>
	/// Replaces the shared static XML document, so every instance's pack lookups use the document
	/// set last.
	/// </summary>
	public void SetXmlDoc( XmlDocument xmlDoc )
	{
		xmlDocument = xmlDoc;
	}

	
	public void Enable( bool enable )
	{
		m_ableToBuy = enable;
	}
	
	#region Transaction

	/// <summary>
	/// Shorter overload for callers that have no order id or receipt.
	/// </summary>
	void Purchased( string productID, int quantity )
	{
		Purchased(productID, quantity, string.Empty, string.Empty);
	}
	
	/// <summary>
	/// Known ids are matched first, and each one sends its own message to the Menu object.
	/// </summary>
	void Purchased( string productID, int quantity , string orderId, string receipt, string signature = null )
	{
		if(quantity > 0) {
			if(productID == string.Empty){
				PopUpManager.instance.DismissWaiting();
				GameObject.Find ("Menu").SendMessage("FullVersionBought");
			}
			if(productID == "lh_no_ads"){
				PopUpManager.instance.DismissWaiting();
				GameObject.Find ("Menu").SendMessage("BannerDisabled");
			} else if(productID == "lh_unlock_heroes"){
				PopUpManager.instance.DismissWaiting();
				GameObject.Find ("Menu").SendMessage("AllHeroesUnlocked");
			} else if(productID == "lh_unlock_pillbug"){
				GameObject.Find ("Menu").SendMessage("PillbugUnlocked");
				PopUpManager.instance.DismissWaiting();
			} else if(productID == "lh_pack_attacker"){
				GameObject.Find ("Menu").SendMessage("PurchasedItemPack", 0);
				PopUpManager.instance.DismissWaiting();
			} else if(productID == "lh_pack_healer"){
				GameObject.Find ("Menu").SendMessage("PurchasedItemPack", 1);
				PopUpManager.instance.DismissWaiting();
			} else if(productID == "lh_pack_leader_regalia"){
				GameObject.Find ("Menu").SendMessage("PurchasedItemPack", 2);
				PopUpManager.instance.DismissWaiting();				
			} else if(productID == "lh_mp_monthone"){
				GameObject.Find ("Menu").SendMessage("UpdateSubscriptionTime", 30);
				PopUpManager.instance.DismissWaiting();
			} else {
				// Any other id is looked up under the document's first node. Each child whose ID
				// attribute equals productID has its GOLD and CRYSTALS children parsed as whole
				// numbers and sent to Profile; for example, a GOLD value of 500 sends
				// AddGold(500). Every child needs an ID attribute and numeric text, or the lookup
				// throws.
				XmlNode menuNode = xmlDocument.ChildNodes[0];
				foreach (XmlNode node in menuNode.ChildNodes)
				{
					if( productID == node.Attributes["ID"].Value )
					{
						foreach( XmlNode productNode in node )
						{
							if( productNode.Name == "GOLD" )
							{
								int value = int.Parse(productNode.InnerText);

								GameObject.Find ("Profile").SendMessage("AddGold", value);
								PopupPurchaseSuccess(string.Empty);

							}
							if( productNode.Name == "CRYSTALS" )
							{
								int value = int.Parse( productNode.InnerText );
								GameObject.Find ("Profile").SendMessage("AddCrystals", value);
								PopupPurchaseSuccess(string.Empty);
							}
						}					
					}
				}			
			}
			// While the saved restore flag is 1, each delivered purchase also reports through
			// Error.
			if(Profile.instance.RestoreInt(SaveKey.IAP_BEING_RESTORED) == 1)
			{
				Error( Strings.IAP_SUCCESS, "teste");
			}
		}
		else {
			Error( "Erro desconhecido", "esse popup nunca deve aparecer!");
		}
		
	}

	void PopupPurchaseSuccess( string text )
	{
		PopUpManager.instance.DismissWaiting();
	}

	void PurchaseCancelled()
	{
		PopUpManager.instance.DismissWaiting();
	}
	
	/// <summary>
	/// This is the only outcome that shows a message after the waiting pop-up closes.
	/// </summary>
	void PurchaseAlreadyOwnded()
	{
		PopUpManager.instance.DismissWaiting();
		PopUpManager.instance.ShowMessage(Strings.IAP_ALREADY_OWNED);
	}

	void Error( string errorTitle, string error )
	{
	}
	#endregion
	
	
	void PopupWating( float timeout = 0 ) {
	}
	
	public void RestoreSuccessfull () {
	}
}

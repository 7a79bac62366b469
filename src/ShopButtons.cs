/*
 * Shows a native yes/no dialog with the configured title and description when pressed, starts an
 * in-app purchase on YES, and passes a successful purchase's product id to the shop controller.
 */
using UnityEngine;

public class ShopButtons : MonoBehaviour {

	public PluginsConfiguration.ShopItems product;
	bool bShowDialog = false;
	void OnPress ( bool pressed ) {
		// Only the press-down event opens a dialog, and each press creates a new one.
		if ( pressed ) {		
			MobileNativeDialog dialog = new MobileNativeDialog( PluginsConfiguration.shopProductsTitle[product] , PluginsConfiguration.shopProductsDescription[product]);
			dialog.addEventListener( "complete", OnDialogClose ); 
			}
		
	}

	void OnDialogClose ( CEvent e ) {
		// The listener is detached as soon as the dialog reports its result.
		e.dispatcher.removeEventListener("complete", OnDialogClose); 
		switch ( (MNDialogResult)e.data) 
		{ 
		case MNDialogResult.YES:		
				BuyProduct();
				break; 
		case MNDialogResult.NO: 
				Debug.Log("Nobuttonpressed"); 
				break; 
		}   
	}

	void BuyProduct( ){
		if ( product == PluginsConfiguration.ShopItems.unlockLevel ) { // the level unlock is consumable
				IAP.purchaseConsumableProduct( PluginsConfiguration.shopProductsAndroid[product] , OnPurchaseCompleted );
			} else {
				IAP.purchaseNonconsumableProduct( PluginsConfiguration.shopProductsAndroid[product] , OnPurchaseCompleted );
			}
	}



	void OnPurchaseCompleted ( bool succeeded , string productId ){
		if ( succeeded ) {
			// The callback's product id is used here, not the selected enum value.
			SingletonBehaviour<ShopController>.instance.ConsumeProduct( productId );
		}
	}

}

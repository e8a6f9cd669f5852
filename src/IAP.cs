using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Unity IAP store listener for one yearly subscription. It sets the global subscription flags and
/// reports results to Terms.
/// </summary>
public class iap : MonoBehaviour, IStoreListener
{
	public terms Terms;

	private IStoreController m_StoreController;
	
	//Your products IDs. They should match the ids of your products in your store.
	string sProductNameOld = "BREAKPROSUB";
	/// <summary>
	/// Must match the product ID configured in the store. It is the only product added to the
	/// builder and the only one purchased.
	/// </summary>
	string sProductName = "breakpro_year_subscription";

	public void Initialize ()
	{
		Debug.Log ("IapInit enter");
		// Skipped once OnInitialized has stored the controller. A call made while initialization
		// is still pending starts it again.
		if (m_StoreController == null)
		{
			//Create a builder, first passing in a suite of Unity provided stores.
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			// The result is only logged. The product is added and initialization goes ahead either
			// way.
			if (builder.Configure<IAppleConfiguration>().canMakePayments)
			{	
				Debug.Log ("canMakePayments true");
					//This flag indicates whether the current device is allowed to make payments. On iOS and MacApple platforms the configuration delegates the property value to [SKPaymentQueue canMakePayments]
			}
			else
			{
				Debug.Log ("canMakePayments false");
			}
			
			builder.AddProduct(sProductName, ProductType.Subscription); 
			UnityPurchasing.Initialize(this, builder);
		}
	}
	
	
	public bool Subscribe ()
	{
		Debug.Log ("Subscribe");
		if (m_StoreController == null)
		{
			Debug.Log ("m_StoreController not initialized");
		}
		else
		{
			Debug.Log ("m_StoreController properly initialized");
		}
		
		m_StoreController.InitiatePurchase(sProductName);
		return true;
	}
	
	
	public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log ("IAP OnInitialized");
		
		m_StoreController = controller;
		// Restored purchases arrive through ProcessPurchase. This callback's result is only
		// logged.
		extensions.GetExtension<IAppleExtensions>().RestoreTransactions((bool result) => 
		{
			// The first phase of restoration. If no more responses are received on ProcessPurchase then 
			// no purchases are available to be restored.
			if (result)
			{
			  	Debug.Log ("Restoration succeed");
			}
			else
			{
				Debug.Log ("Restoration failed");
			}
		});
		
		// Each product's local receipt is checked. Any subscribed product sets bValidSubscription,
		// and nothing here sets it back to false.
		foreach (var p in controller.products.all) 
		{
			var subscriptionManager = new SubscriptionManager(p, "");
			// Exceptions are caught per product, so one unreadable receipt does not stop checks on
			// the rest.
			try 
			{   //needs IL2CPP  to work in iOS
				Debug.Log("Info:" + subscriptionManager);
				var info = subscriptionManager.getSubscriptionInfo();
				if (Result.True == info.isSubscribed()) 
				{
					Debug.Log("isSubscribed: True");
					globals.bValidSubscription = true;
					// The trial flag is updated only for subscribed products. Otherwise it keeps
					// its earlier value.
					if (Result.True == info.isFreeTrial())
					{
						globals.bSubscriptionTrial = true;
					}
					else
					{
						globals.bSubscriptionTrial = false;						
					}
				} 
				else 
				{
					Debug.Log("isSubscribed: False");
				}
			} 
			catch (System.Exception e) 
			{
				Debug.Log("getSubscriptionInfo failed:" + e);
			}
		}
		// Runs once after the loop. It also fires if the flag was already true before this call.
		if (globals.bValidSubscription)
		{
			Debug.Log("Calling Terms.PurchaseSucceed");
			Terms.PurchaseSucceed("getSubscriptionInfo receipt found");
		}
		Debug.Log("IAP OnInitialized exit");
	}
	
	
	public void OnInitializeFailed (InitializationFailureReason error)
	{
		Debug.Log ("OnInitializeFailed:" + error.ToString());
	}
	
	
	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e)
	{
		Debug.Log ("ProcessPurchase");
		// Looks up the registered product by ID rather than reading e, so Terms receives that
		// product's transactionID.
		var product = m_StoreController.products.WithID(sProductName);
        Terms.PurchaseSucceed(product.transactionID);
		Debug.Log("Terms.PurchaseSucceed");
		Debug.Log ("ProcessPurchase exit");
    	// Complete tells Unity IAP the purchase is finished, so it is not handed to
    	// ProcessPurchase again.
    	return PurchaseProcessingResult.Complete;
	}
	
	
	public void OnPurchaseFailed (Product item, PurchaseFailureReason r)
	{
		//A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		//this reason with the user to guide their troubleshooting actions.
		Debug.Log ("IAP OnPurchaseFailed");
		// Each reason is only logged. Every case goes on to the receipt check below.
		if (PurchaseFailureReason.PurchasingUnavailable == r)
		{
			Debug.Log ("OnPurchaseFailed: PurchasingUnavailable\tThe system purchasing feature is unavailable.");
		}
		if (PurchaseFailureReason.ExistingPurchasePending == r)
		{
			Debug.Log ("OnPurchaseFailed: ExistingPurchasePending\tA purchase was already in progress when a new purchase was requested.");
		}
		if (PurchaseFailureReason.ProductUnavailable == r)
		{
			Debug.Log ("OnPurchaseFailed: ProductUnavailable\tThe product is not available to purchase on the store.");
		}
		if (PurchaseFailureReason.SignatureInvalid == r)
		{
			Debug.Log ("OnPurchaseFailed: SignatureInvalid\tSignature validation of the purchase's receipt failed.");
		}
		if (PurchaseFailureReason.UserCancelled == r)
		{
			Debug.Log ("OnPurchaseFailed: UserCancelled\tThe user opted to cancel rather than proceed with the purchase.");
		}
		if (PurchaseFailureReason.PaymentDeclined == r)
		{
			Debug.Log ("OnPurchaseFailed: PaymentDeclined\tThere was a problem with the payment.");
		}
		if (PurchaseFailureReason.DuplicateTransaction == r)
		{
			Debug.Log ("OnPurchaseFailed: DuplicateTransaction\tA duplicate transaction error when the transaction has already been completed successfully.");
		}
		if (PurchaseFailureReason.Unknown == r)
		{
			Debug.Log ("OnPurchaseFailed: Unknown\tA catch-all for unrecognized purchase problems.");
		}
		
		// A failed attempt can still leave an active subscription on the receipt, so this is
		// checked before failure is reported.
		var subscriptionManager = new SubscriptionManager(item, "");
		try 
		{   //needs IL2CPP  to work in iOS
			Debug.Log("Info:" + subscriptionManager);
			var info = subscriptionManager.getSubscriptionInfo();
			if (Result.True == info.isSubscribed()) 
			{
				Debug.Log("isSubscribed: True");
				globals.bValidSubscription = true;
			} 
			else 
			{
				Debug.Log("isSubscribed: False");
			}
		} 
		catch (System.Exception e) 
		{
			Debug.Log("getSubscriptionInfo failed:" + e);
		}
		// The flag may already be true from OnInitialized. In that case any failure is reported as
		// success.
		if (globals.bValidSubscription)
		{
			Terms.PurchaseSucceed("getSubscriptionInfo receipt found");
		}
		else
		{
			Terms.PurchaseFailed();
		}
	}

}

using UnityEngine;
using UnityEngine.Purchasing;
using System;

/// <summary>
/// Persistent store bridge across scenes. It grants credits by finding the Main_Menu in the loaded
/// scene.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
	private Main_Menu mm;


	/// <summary>
	/// General product ids. ProcessPurchase matches on them with exact, case-sensitive comparison.
	/// </summary>
	public static string kProductIDConsumable250 = "token_bundle_250";
	public static string kProductIDConsumable600 = "token_bundle_600";
	public static string kProductIDNonConsumable = "nonconsumable";
	public static string kProductIDSubscription = "subscription";

	// Apple App Store-specific product identifier for the subscription product.
	private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";
	// Google Play Store-specific product identifier subscription product.
	private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";
	/// <summary>
	/// The Google Play ids are the same strings as the general ids.
	/// </summary>
	private static string kProductNameGooglePlayConsumable250 = "token_bundle_250";
	private static string kProductNameGooglePlayConsumable600 = "token_bundle_600";

	/// <summary>
	/// Only the first instance is kept. Copies created by reloading the menu scene are destroyed.
	/// </summary>
	private static Purchaser Instance;

	/// <summary>
	/// Static, so a successful initialization outlives scene reloads and Start skips setup
	/// afterwards.
	/// </summary>
	private static IStoreController m_StoreController;          // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

	void Awake()
	{

		if (Instance == null)
		{

			Debug.Log("Initializing IAPInstance");

			Instance = this;
			DontDestroyOnLoad(gameObject);
		}

		// Runs after the assignment above, so the first instance keeps itself and any later one is
		// destroyed at once.
		if (this != Instance)
			DestroyImmediate(gameObject);



	}
	// Use this for initialization
	void Start()
	{
		// If we haven't set up the Unity Purchasing reference
		if (m_StoreController == null)
		{
			// Begin to configure our connection to Purchasing
			mm = UnityEngine.Object.FindObjectOfType<Main_Menu>();
			// The Main_Menu found here belongs to the current scene. The purchase callbacks search
			// again because reloading the menu replaces it.
			InitializePurchasing();
		}



	}
	public void InitializePurchasing()
	{
		// If we have already connected to Purchasing ...
		if (IsInitialized())
		{
			// ... we are done here.
			return;
		}

		// Create a builder, first passing in a suite of Unity provided stores.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// Add a product to sell / restore by way of its identifier, associating the general identifier
		// with its store-specific identifiers.
		builder.AddProduct(kProductIDConsumable250, ProductType.Consumable, new IDs() {{ kProductNameGooglePlayConsumable250 , GooglePlay.Name },});

		// Only the two consumables are registered, so the non-consumable and subscription ids are
		// never found by WithID.
		builder.AddProduct(kProductIDConsumable600, ProductType.Consumable, new IDs() {{ kProductNameGooglePlayConsumable600, GooglePlay.Name },});

		// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
		// and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
	}

	/// <summary>
	/// Both references are set only in OnInitialized.
	/// </summary>
	private bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	public void BuyConsumable250()
	{
		// Buy the consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(kProductIDConsumable250);

	}

	public void BuyConsumable600()
	{
		// Buy the consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(kProductIDConsumable600);

	}



	private void BuyProductID(string productId)
	{
		// If Purchasing has been initialized ...
		if (IsInitialized())
		{
			// ... look up the Product reference with the general product identifier and the Purchasing 
			// system's products collection.
			Product product = m_StoreController.products.WithID(productId);

			// If the look up found a product for this device's store and that product is ready to be sold ... 
			if (product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
				// asynchronously.
				m_StoreController.InitiatePurchase(product);
			}
			// Otherwise ...
			else
			{
				// ... report the product look-up failure situation  
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		// Otherwise ...
		else
		{
			// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
			// retrying initiailization.
			Debug.Log("BuyProductID FAIL. Not initialized.");
		}
	}


	// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
	// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
	public void RestorePurchases()
	{
		// If Purchasing has not yet been set up ...
		if (!IsInitialized())
		{
			// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			// ... begin restoring purchases
			Debug.Log("RestorePurchases started ...");

			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions((result) => {
				// The first phase of restoration. If no more responses are received on ProcessPurchase then 
				// no purchases are available to be restored.
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		// Otherwise ...
		else
		{
			// We are not running on an Apple device. No work is necessary to restore purchases.
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	//  
	// --- IStoreListener
	//

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		Debug.Log("OnInitialized: PASS");

		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;
	}


	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}


	/// <summary>
	/// Returns Complete for every product, including unmatched ids, so the store treats each
	/// purchase as finished once this returns. Credits are granted and saved through Main_Menu
	/// before that.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// A consumable product has been purchased by this user.
		if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable250, StringComparison.Ordinal))
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			// The consumable item has been successfully purchased, add 250 tokens to the player's game.
			mm = UnityEngine.Object.FindObjectOfType<Main_Menu>();
			// The amount is fixed here and must match the bundle size of kProductIDConsumable250.
			mm.IAP_Completed(250);
		}
		else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable600, StringComparison.Ordinal))
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			// The consumable item has been successfully purchased, add 600 tokens to the player's game.
			mm = UnityEngine.Object.FindObjectOfType<Main_Menu>();
			// The amount is fixed here and must match the bundle size of kProductIDConsumable600.
			mm.IAP_Completed(600);
		}

		// Return a flag indicating whether this product has completely been received, or if the application needs 
		// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
		// saving purchased products to the cloud, and when that save is delayed. 
		return PurchaseProcessingResult.Complete;
	}


	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		// this reason with the user to guide their troubleshooting actions.
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		// Looked up fresh each time so the alert goes to the menu in the current scene.
		Main_Menu mm = UnityEngine.Object.FindObjectOfType<Main_Menu>();
		mm.IAP_FAILED(failureReason.ToString());
	}

}

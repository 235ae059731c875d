/*
 * Registers the nine premium pack IDs as consumables with Unity IAP and keeps the store controller
 * it gets back in a static field. BuyProductID starts a purchase through that controller. Each
 * purchase Unity IAP reports is handed to InAppPurchaseController and then marked complete.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Opens the store with the nine premium packs and hands each bought ID to InAppPurchaseController.
/// </summary>
public class PurchaseStoreController : MonoBehaviour, IStoreListener
{
	public const string inApp500Gold = "gold_500";
	public const string inApp1200Gold = "gold_1200";
	public const string inApp1GoldKey = "gold_key";
	public const string inApp2000Gold = "gold_2000";
	public const string inApp3000Gold = "gold_3000";
	public const string inApp4500GoldAndKey = "gold_4500_and_key";
	public const string inApp100Defense = "defense_100";
	public const string inApp100Attack = "attack_100";
	public const string inApp5000GoldAndKeyAnd100DefenseAnd100Attack = "mega_pack";

	public InAppPurchaseController inAppPurchaseController;

	/// <summary>
	/// Static so the shop's static buy call reaches the store of the current scene.
	/// </summary>
	private static IStoreController storeController;

	private void Start()
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		// This array must list the same IDs as the constants above. An ID left out here cannot be
		// bought.
		foreach (string id in new[] { inApp500Gold, inApp1200Gold, inApp1GoldKey, inApp2000Gold, inApp3000Gold, inApp4500GoldAndKey, inApp100Defense, inApp100Attack, inApp5000GoldAndKeyAnd100DefenseAnd100Attack })
		{
			builder.AddProduct(id, ProductType.Consumable);
		}
		// Initialization completes later, through OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
	}

	public static void BuyProductID(string productId)
	{
		// Before initialization succeeds, or after it fails, a buy request is only logged and
		// dropped.
		if (storeController == null)
		{
			Debug.Log("BuyProductID FAIL. Store not initialized.");
			return;
		}
		storeController.InitiatePurchase(productId);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// The static field is overwritten each time initialization succeeds, so the latest store
		// controller is the one used.
		storeController = controller;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		inAppPurchaseController.PurchaseItem(args.purchasedProduct.definition.id);
		// The purchase is reported Complete right after PurchaseItem returns, so Unity IAP does
		// not deliver it again.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log("OnPurchaseFailed: " + product.definition.id + ", " + failureReason);
	}
}

/*
 * Sells the game's products through Unity Purchasing on mobile, leaving the game-side work to
 * IAPManagerKong. Start registers the products. clickedBuyProductButton first calls
 * IAPManagerKong.initiatePurchase and then asks the store to buy. ProcessPurchase passes the
 * bought id to IAPManagerKong.grantPurchase. Failures end in IAPManagerKong's failed-purchase
 * handler, with an empty string.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManagerMobile : MonoBehaviour, IStoreListener
{
	public static IAPManagerMobile Instance;

	private IStoreController storeController;

	void Awake () 
	{
		Instance = this;
	}

	void Start () 
	{
		// the same products IAPManagerKong sells
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct("idlehd.250gems", ProductType.Consumable);
		builder.AddProduct("idlehd.600gems", ProductType.Consumable);
		builder.AddProduct("idlehd.1750gems", ProductType.Consumable);
		builder.AddProduct("idlehd.4000gems", ProductType.Consumable);
		builder.AddProduct("idlehd.12500gems", ProductType.Consumable);
		builder.AddProduct("idlehd.2xspeed", ProductType.NonConsumable);
		builder.AddProduct("idlehd.tournboost", ProductType.NonConsumable);
		builder.AddProduct("idlehd.commclass1", ProductType.NonConsumable);
		builder.AddProduct("idlehd.commclass2", ProductType.NonConsumable);
		builder.AddProduct("idlehd.commclass3", ProductType.NonConsumable);
		builder.AddProduct("idlehd.3xemeralds", ProductType.NonConsumable);
		UnityPurchasing.Initialize(this, builder);
	}

	// mobile shop buttons and SettingsManager
	public void clickedBuyProductButton(string productId)
	{
		IAPManagerKong.Instance.initiatePurchase();

		// storeController stays null until OnInitialized runs, so a click before initialization
		// finishes, or after it failed, goes straight to the failure path.
		if (storeController == null)
		{
			OnPurchaseFailed(null, PurchaseFailureReason.PurchasingUnavailable);
			return;
		}
		storeController.InitiatePurchase(productId);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		storeController = controller;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log ("purchasing init failed: " + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		IAPManagerKong.Instance.grantPurchase(e.purchasedProduct.definition.id);
		// Complete tells Unity Purchasing the purchase is finished right after the grant, so the
		// store does not hand it back again later.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		// the same failed panel as the browser's
		IAPManagerKong.Instance.OnKongregatePurchaseResultFailed(string.Empty);
	}
}

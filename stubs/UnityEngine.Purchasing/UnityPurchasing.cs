// Stands in for Unity IAP (UnityEngine.Purchasing): a store that knows the configured products and answers purchases unpaid unless a test sets StandardPurchasingModule.PurchasesSucceed.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }
	public enum PurchaseProcessingResult { Complete }
	public enum InitializationFailureReason { }
	public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		void InitiatePurchase(string productId);
	}

	public interface IExtensionProvider
	{
	}

	public interface IPurchasingModule
	{
	}

	public class ProductDefinition
	{
		public string id;
	}

	public class Product
	{
		public ProductDefinition definition;
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		/// <summary>Tests only: the store's payment dialog answers paid.</summary>
		public static bool PurchasesSucceed = false;

		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> products = new List<Product>();

		public static ConfigurationBuilder Instance(IPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new Product { definition = new ProductDefinition { id = id } });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store { listener = listener, products = builder.products };
			// Initialization always succeeds, next frame; Unity IAP can also answer
			// OnInitializeFailed, which this listener interface lacks.
			HeadlessPlayer.Post(() => listener.OnInitialized(store, store));
		}

		class Store : IStoreController, IExtensionProvider
		{
			public IStoreListener listener;
			public List<Product> products;

			public void InitiatePurchase(string productId)
			{
				Product product = products.Find(p => p.definition.id == productId);
				// Purchases are not kept one at a time: a second InitiatePurchase is answered too,
				// where Unity IAP fails it with ExistingPurchasePending.
				HeadlessPlayer.Post(() =>
				{
					if (product == null) listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
					else if (StandardPurchasingModule.PurchasesSucceed) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
					else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				});
			}
		}
	}
}

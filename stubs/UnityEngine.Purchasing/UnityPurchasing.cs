// Stands in for Unity IAP (UnityEngine.Purchasing): a store that knows the configured products and answers purchases unpaid unless a test sets StandardPurchasingModule.PurchasesSucceed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelledPurchase, PaymentDeclined, DuplicateTransaction, Unknown }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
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
		public ProductType type;
	}

	public class Product
	{
		public ProductDefinition definition;
		public bool availableToPurchase = true;
	}

	public class ProductCollection
	{
		public Product[] all;

		public Product WithID(string id)
		{
			return all.FirstOrDefault(p => p.definition.id == id);
		}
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

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new Product { definition = new ProductDefinition { id = id, type = type } });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store { listener = listener, products = new ProductCollection { all = builder.products.ToArray() } };
			HeadlessPlayer.Post(() =>
			{
				if (store.products.all.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				else listener.OnInitialized(store, store);
			});
		}

		class Store : IStoreController, IExtensionProvider
		{
			public IStoreListener listener;
			public ProductCollection products { get; set; }

			public void InitiatePurchase(string productId)
			{
				InitiatePurchase(products.WithID(productId));
			}

			public void InitiatePurchase(Product product)
			{
				HeadlessPlayer.Post(() =>
				{
					if (product == null || !product.availableToPurchase) listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
					else if (StandardPurchasingModule.PurchasesSucceed) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
					else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				});
			}
		}
	}
}

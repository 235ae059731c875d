// Stand-in for the Unity IAP billing service. It answers unpaid: a purchase ends in OnPurchaseFailed.
// Only a test may set ApprovePurchasesForTest, and then a purchase reaches ProcessPurchase.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable
	}

	public enum PurchaseProcessingResult
	{
		Complete
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined,
		ProductUnavailable
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable
	}

	public interface IExtensionProvider
	{
	}

	public interface IStoreController
	{
		void InitiatePurchase(string productId);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class ConfigurationBuilder
	{
		internal readonly List<string> products = new List<string>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(id);
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>
		/// For tests only: the store then takes every purchase as paid.
		/// </summary>
		public static bool ApprovePurchasesForTest { get; set; }

		/// <summary>
		/// OnInitialized comes at once, inside Initialize, with null extensions; real Unity IAP
		/// answers later with an extension provider.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) =>
			listener.OnInitialized(new Store(listener, builder.products), null);

		private class Store : IStoreController
		{
			private readonly IStoreListener listener;
			private readonly List<string> products;

			public Store(IStoreListener listener, List<string> products)
			{
				this.listener = listener;
				this.products = products;
			}

			public void InitiatePurchase(string productId)
			{
				var product = new Product { definition = new ProductDefinition { id = productId } };
				if (!products.Contains(productId))
					listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
				else if (!ApprovePurchasesForTest)
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				else
					listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
			}
		}
	}
}

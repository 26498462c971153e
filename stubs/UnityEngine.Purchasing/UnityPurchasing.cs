// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that initialises, knows the products that the
// code added to the ConfigurationBuilder (with test-store metadata, as Unity's own fake store gives),
// and answers every purchase unpaid (OnPurchaseFailed, PaymentDeclined) on the next frame. Only a test's
// own call passes a purchase: setting UnityPurchasing.approveNextPurchaseForTest makes the next
// InitiatePurchase call ProcessPurchase instead.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void InitiatePurchase(Product product, string payload);
		void InitiatePurchase(string productId);
		void InitiatePurchase(string productId, string payload);
		void ConfirmPendingPurchase(Product product);
	}

	public interface IStoreExtension { }
	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}
	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IPurchasingModule { }
	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
		public static StandardPurchasingModule Instance() { return instance; }
	}

	public class ConfigurationBuilder
	{
		readonly HashSet<ProductDefinition> definitions = new HashSet<ProductDefinition>();
		public HashSet<ProductDefinition> products { get { return definitions; } }

		/// <summary>
		/// Both modules are ignored and each call gives a new, empty builder; in Unity IAP the
		/// module decides which store the products are configured for.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			if (!definitions.Any(d => d.id == id)) definitions.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }
		public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
		public ProductDefinition(string id, ProductType type) : this(id, id, type) { }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; }
		public string localizedTitle { get; internal set; }
		public string localizedDescription { get; internal set; }
		public string isoCurrencyCode { get; internal set; }
		public decimal localizedPrice { get; internal set; }
		public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
		{
			localizedPriceString = priceString; localizedTitle = title; localizedDescription = description;
			isoCurrencyCode = currencyCode; this.localizedPrice = localizedPrice;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get; internal set; }
		public string transactionID { get; internal set; }
		public string receipt { get; internal set; }
		public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
		/// <summary>
		/// Every product starts as buyable here, whereas in Unity IAP the store's answer at
		/// initialisation sets availableToPurchase.
		/// </summary>
		internal Product(ProductDefinition definition, ProductMetadata metadata) { this.definition = definition; this.metadata = metadata; availableToPurchase = true; }
	}

	public class ProductCollection
	{
		readonly Product[] products;
		internal ProductCollection(Product[] products) { this.products = products; }
		public Product[] all { get { return products; } }
		public HashSet<Product> set { get { return new HashSet<Product>(products); } }
		public Product WithID(string id) { return products.FirstOrDefault(p => p.definition.id == id); }
		public Product WithStoreSpecificID(string id) { return products.FirstOrDefault(p => p.definition.storeSpecificId == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }
		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
	}

	public static class UnityPurchasing
	{
		// The test hook: when a test sets it, the next InitiatePurchase is paid and calls ProcessPurchase;
		// it clears itself. Nothing else passes a purchase.
		public static bool approveNextPurchaseForTest;

		// Initialising always succeeds, on the next frame, with the products the builder holds.
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var products = builder.products.Select(d => new Product(d, new ProductMetadata("$0.01", "Fake title for " + d.id, "Fake description", "USD", 0.01m))).ToArray();
			var store = new TestStore(listener, new ProductCollection(products));
			Later(() => listener.OnInitialized(store, store));
		}

		// The store answers on the next frame, as a message from the platform: a listener's exception
		// is logged.
		static void Later(Action answer)
		{
			PlayerLoop.Schedule(Time.time, () =>
			{
				try { answer(); }
				catch (Exception e) { Debug.LogException(e); }
			});
		}

		class TestStore : IStoreController, IExtensionProvider, IAppleExtensions
		{
			readonly IStoreListener listener;
			readonly ProductCollection collection;
			public TestStore(IStoreListener listener, ProductCollection collection) { this.listener = listener; this.collection = collection; }

			public ProductCollection products { get { return collection; } }
			public void InitiatePurchase(Product product) { InitiatePurchase(product, ""); }
			public void InitiatePurchase(string productId) { InitiatePurchase(collection.WithID(productId), ""); }
			public void InitiatePurchase(string productId, string payload) { InitiatePurchase(collection.WithID(productId), payload); }
			public void InitiatePurchase(Product product, string payload)
			{
				var approved = approveNextPurchaseForTest;
				approveNextPurchaseForTest = false;
				if (product == null || !product.availableToPurchase)
				{
					Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
					return;
				}
				if (!approved)
				{
					Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
					return;
				}
				var transaction = Guid.NewGuid().ToString();
				product.transactionID = transaction;
				product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + transaction + "\",\"Payload\":\"test purchase\"}";
				Later(() => listener.ProcessPurchase(new PurchaseEventArgs(product)));
			}
			/// <summary>
			/// Does nothing here, so a purchase that ProcessPurchase left Pending just stays as it
			/// is; in Unity IAP this call tells the store that the purchase is finished.
			/// </summary>
			public void ConfirmPendingPurchase(Product product) { }

			public T GetExtension<T>() where T : IStoreExtension { return this is T extension ? extension : default(T); }
			// Nothing was bought before, so nothing is restored.
			public void RestoreTransactions(Action<bool> callback) { Later(() => callback(true)); }
		}
	}
}

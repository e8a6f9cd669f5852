// Stand-in for Unity IAP (UnityEngine.Purchasing): the billing service, which here ANSWERS UNPAID.
// Only the members that src/IAP.cs calls. Every product is not subscribed, nothing is restored,
// and every purchase fails with PaymentDeclined, unless a test has set StoreTestSwitch.bPaid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	// ONLY TESTS SET THIS. Nothing in the app, the stubs or the examples ever does.
	// When true: isSubscribed() answers Result.True and InitiatePurchase completes the purchase
	// (listener.ProcessPurchase with transactionID "test-trx-N") instead of declining it.
	public static class StoreTestSwitch
	{
		public static bool bPaid;
		internal static int iTransactions;

		internal static string NextTransactionID()
		{
			iTransactions++;
			return "test-trx-" + iTransactions.ToString();
		}
	}

	public enum ProductType { Consumable, NonConsumable, Subscription }

	public enum PurchaseProcessingResult { Complete, Pending }

	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
		UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
	}

	public enum Result { True, False, Unsupported }

	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		private static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance()
		{
			return s_Instance;
		}
	}

	public interface IStoreConfiguration { }

	public interface IAppleConfiguration : IStoreConfiguration
	{
		bool canMakePayments { get; }
	}

	public class ConfigurationBuilder
	{
		private class StoreConfiguration : IAppleConfiguration
		{
			/// <summary>
			/// Always true in this stub; Unity IAP answers whether the device allows payments.
			/// </summary>
			public bool canMakePayments { get { return true; } }
		}

		private readonly StoreConfiguration m_Config = new StoreConfiguration();
		internal readonly List<Product> m_lProducts = new List<Product>();

		public static ConfigurationBuilder Instance(IPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public T Configure<T>() where T : IStoreConfiguration
		{
			return (T) (object) m_Config;
		}

		public ConfigurationBuilder AddProduct(string sId, ProductType type)
		{
			m_lProducts.Add(new Product(sId, type));
			return this;
		}
	}

	public class Product
	{
		internal readonly string sId;
		internal readonly ProductType type;

		internal Product(string sProductId, ProductType productType)
		{
			sId = sProductId;
			type = productType;
		}

		// null until a purchase (only possible when a test has set StoreTestSwitch.bPaid)
		public string transactionID { get; internal set; }
	}

	public class ProductCollection
	{
		private readonly Product[] m_aProducts;

		internal ProductCollection(List<Product> lProducts)
		{
			m_aProducts = lProducts.ToArray();
		}

		public Product[] all { get { return m_aProducts; } }

		public Product WithID(string sId)
		{
			foreach (Product p in m_aProducts)
			{
				if (p.sId == sId)
					return p;
			}
			return null;
		}
	}

	public class PurchaseEventArgs
	{
		public PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}

		public Product purchasedProduct { get; private set; }
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product item, PurchaseFailureReason r);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string sProductId);
	}

	public interface IStoreExtension { }

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public static class UnityPurchasing
	{
		// Calls listener.OnInitialized at once, with a controller holding the builder's products.
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			// This stub never calls OnInitializeFailed, and Initialize returns only after
			// OnInitialized has run; in Unity IAP initialization finishes later, asynchronously.
			StoreController controller = new StoreController(listener, new ProductCollection(builder.m_lProducts));
			listener.OnInitialized(controller, controller);
		}
	}

	internal class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
	{
		private readonly IStoreListener m_Listener;
		private readonly ProductCollection m_Products;

		public StoreController(IStoreListener listener, ProductCollection products)
		{
			m_Listener = listener;
			m_Products = products;
		}

		public ProductCollection products { get { return m_Products; } }

		public void InitiatePurchase(string sProductId)
		{
			Product product = m_Products.WithID(sProductId);
			if (product == null)
			{
				m_Listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
				return;
			}
			if (!StoreTestSwitch.bPaid)
			{
				m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			product.transactionID = StoreTestSwitch.NextTransactionID();
			m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		public T GetExtension<T>() where T : IStoreExtension
		{
			return (T) (object) this;
		}

		// nothing to restore: answers false
		public void RestoreTransactions(Action<bool> callback)
		{
			callback(false);
		}
	}

	public class SubscriptionInfo
	{
		public Result isSubscribed()
		{
			return StoreTestSwitch.bPaid ? Result.True : Result.False;
		}

		public Result isFreeTrial()
		{
			// Always False in this stub; Unity IAP reads the free-trial state from the receipt.
			return Result.False;
		}
	}

	public class SubscriptionManager
	{
		/// <summary>
		/// Ignores both arguments in this stub; Unity IAP's SubscriptionManager answers from the
		/// product's receipt.
		/// </summary>
		public SubscriptionManager(Product product, string sIntroJson)
		{
		}

		public SubscriptionInfo getSubscriptionInfo()
		{
			return new SubscriptionInfo();
		}
	}
}

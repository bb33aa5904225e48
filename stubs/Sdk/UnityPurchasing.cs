// Stand-in for Unity IAP (UnityEngine.Purchasing, .Security, .Extension): a local store that declines every payment unless a test sets StandInStore.Pays, and a validator for the receipts it issues.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
	public interface IStoreExtension
	{
	}
}

namespace UnityEngine.Purchasing
{
	/// <summary>The stand-in's billing: declines every payment unless a test's own code sets Pays.</summary>
	public static class StandInStore
	{
		/// <summary>Stand-in switch for tests (default false): when true, a purchase is paid and delivered with a receipt.</summary>
		public static bool Pays = false;

		static StandInStore() { StandIn.Resetting += () => Pays = false; }

		internal const string Name = "StandInStore";

		static readonly HashSet<string> s_IssuedReceipts = new HashSet<string>();

		internal static string IssueReceipt(string _productId, string _payload)
		{
			string receipt = JsonSerializer.Serialize(new Dictionary<string, object>
			{
				{ "Store", Name },
				{ "TransactionID", "STANDIN." + Guid.NewGuid().ToString("N") },
				{ "ProductID", _productId },
				{ "PurchaseDate", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
				{ "Payload", _payload },
			});
			lock (s_IssuedReceipts) s_IssuedReceipts.Add(receipt);
			return receipt;
		}

		internal static bool Issued(string _receipt)
		{
			lock (s_IssuedReceipts) return _receipt != null && s_IssuedReceipts.Contains(_receipt);
		}
	}

	public enum ProductType
	{
		Consumable,
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown,
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined,
	}

	public enum PurchaseProcessingResult
	{
		Complete,
	}

	public class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	public class AppleAppStore
	{
		public const string Name = "AppleAppStore";
	}

	public interface IPurchasingModule
	{
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();

		StandardPurchasingModule() { }

		public static StandardPurchasingModule Instance()
		{
			return s_Instance;
		}
	}

	/// <summary>A product's id in each store.</summary>
	public class IDs : IEnumerable
	{
		readonly List<KeyValuePair<string, string>> m_ListOfStoreId = new List<KeyValuePair<string, string>>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores)
				m_ListOfStoreId.Add(new KeyValuePair<string, string>(store, id));
		}

		public IEnumerator GetEnumerator()
		{
			return m_ListOfStoreId.GetEnumerator();
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<string> m_ListOfProductId = new List<string>();

		ConfigurationBuilder() { }

		/// <summary>
		/// The modules passed in are ignored. In Unity IAP the module decides which store is
		/// configured and used.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		/// <summary>
		/// Only the id is kept, and a repeated id is added once; the type and store ids are
		/// dropped. In Unity IAP they become part of the product definition and map the product to
		/// each store's own id.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			if (m_ListOfProductId.Contains(id) == false)
				m_ListOfProductId.Add(id);
			return this;
		}
	}

	public class ProductDefinition
	{
		internal ProductDefinition(string _id)
		{
			id = _id;
		}

		public string id { get; }
	}

	public class Product
	{
		internal Product(string _id)
		{
			definition = new ProductDefinition(_id);
		}

		public ProductDefinition definition { get; }

		/// <summary>The receipt of the last purchase delivered, or null.</summary>
		public string receipt { get; internal set; }
	}

	public class ProductCollection
	{
		readonly List<Product> m_ListOfProduct = new List<Product>();

		internal ProductCollection(IEnumerable<string> _ids)
		{
			foreach (string id in _ids)
				m_ListOfProduct.Add(new Product(id));
		}

		/// <summary>The product with that id, or null.</summary>
		public Product WithID(string id)
		{
			return m_ListOfProduct.Find(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product _product)
		{
			purchasedProduct = _product;
		}

		public Product purchasedProduct { get; }
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product, string payload);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public abstract class UnityPurchasing
	{
		/// <summary>Connects the listener to the stand-in store; the answer comes on the frame loop's thread.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.m_ListOfProductId.Count == 0)
			{
				StandIn.Post(() => listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable));
				return;
			}

			var controller = new StandInStoreController(listener, new ProductCollection(builder.m_ListOfProductId));
			StandIn.Post(() => listener.OnInitialized(controller, new StandInExtensionProvider()));
		}
	}

	sealed class StandInStoreController : IStoreController
	{
		readonly IStoreListener m_Listener;

		internal StandInStoreController(IStoreListener _listener, ProductCollection _products)
		{
			m_Listener = _listener;
			products = _products;
		}

		public ProductCollection products { get; }

		public void InitiatePurchase(Product product, string payload)
		{
			StandIn.Post(() =>
			{
				if (StandInStore.Pays == false)
				{
					m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}

				product.receipt = StandInStore.IssueReceipt(product.definition.id, payload);
				// The result ProcessPurchase returns is ignored, so nothing is held pending. In
				// Unity IAP a Pending result keeps the transaction open until the purchase is
				// confirmed.
				m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
			});
		}
	}

	sealed class StandInExtensionProvider : IExtensionProvider, IAppleExtensions
	{
		public T GetExtension<T>() where T : IStoreExtension
		{
			return this is T extension ? extension : default(T);
		}

		/// <summary>There is never anything to restore.</summary>
		public void RestoreTransactions(Action<bool> callback)
		{
			StandIn.Post(() => callback(false));
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message) { }
	}

	public interface IPurchaseReceipt
	{
		string productID { get; }
		string transactionID { get; }
		DateTime purchaseDate { get; }
	}

	sealed class StandInPurchaseReceipt : IPurchaseReceipt
	{
		public string productID { get; set; }
		public string transactionID { get; set; }
		public DateTime purchaseDate { get; set; }
	}

	public class GooglePlayTangle
	{
		public static byte[] Data()
		{
			return System.Text.Encoding.ASCII.GetBytes("stand-in Google Play public key");
		}
	}

	public class AppleTangle
	{
		public static byte[] Data()
		{
			return System.Text.Encoding.ASCII.GetBytes("stand-in Apple root certificate");
		}
	}

	/// <summary>Accepts the receipts the stand-in store issued and nothing else.</summary>
	public class CrossPlatformValidator
	{
		/// <summary>
		/// The key, certificate and bundle id are all ignored. Unity's validator checks Google Play
		/// receipts against the public key and Apple receipts against the root certificate and the
		/// bundle id.
		/// </summary>
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
		}

		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			if (StandInStore.Issued(unityIAPReceipt) == false)
				throw new IAPSecurityException("The receipt was not issued by the store.");

			using (JsonDocument doc = JsonDocument.Parse(unityIAPReceipt))
			{
				JsonElement root = doc.RootElement;
				return new IPurchaseReceipt[]
				{
					new StandInPurchaseReceipt
					{
						productID = root.GetProperty("ProductID").GetString(),
						transactionID = root.GetProperty("TransactionID").GetString(),
						purchaseDate = DateTimeOffset.FromUnixTimeMilliseconds(root.GetProperty("PurchaseDate").GetInt64()).UtcDateTime,
					}
				};
			}
		}
	}
}

// Stand-in for Unity IAP's UnityEngine.Purchasing and UnityEngine.Purchasing.Extension (the plug-in is not available here).
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }

    public interface IStoreExtension
    {
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription,
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending,
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown,
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown,
    }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class ProductMetadata
    {
        // The stand-in store has no price list.
        public string localizedPriceString = "";
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata = new ProductMetadata();
        public string receipt;
    }

    public class ProductCollection
    {
        private Dictionary<string, Product> mProducts = new Dictionary<string, Product>();

        public void Add(Product product)
        {
            mProducts[product.definition.id] = product;
        }

        public Product WithID(string id)
        {
            Product product;
            return mProducts.TryGetValue(id, out product) ? product : null;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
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
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IUnityChannelExtensions : IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        public ProductCollection products = new ProductCollection();

        /// <summary>
        /// The module is ignored, and each call gives a new, empty builder.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product { definition = new ProductDefinition { id = id, type = type } });
            return this;
        }
    }

    /// <summary>
    /// Test hook: lets a test approve the next purchase. Nothing in the game calls it.
    /// </summary>
    public static class PurchaseTestHook
    {
        internal static bool approveNext;

        public static void ApproveNextPurchase()
        {
            approveNext = true;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// The store is ready at once: OnInitialized is called before this returns.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store(listener, builder.products);
            listener.OnInitialized(store, store);
        }

        /// <summary>
        /// Answers every purchase unpaid (PaymentDeclined), unless a test has approved the next one:
        /// then ProcessPurchase gets the product with a signed receipt.
        /// </summary>
        private class Store : IStoreController, IExtensionProvider, IUnityChannelExtensions, IAppleExtensions
        {
            private static int sTransactions;
            private IStoreListener mListener;

            public ProductCollection products { get; private set; }

            public Store(IStoreListener listener, ProductCollection products)
            {
                mListener = listener;
                this.products = products;
            }

            public void InitiatePurchase(Product product)
            {
                if (!PurchaseTestHook.approveNext)
                {
                    Console.WriteLine("[IAP] purchase " + product.definition.id + " declined");
                    mListener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                PurchaseTestHook.approveNext = false;
                Console.WriteLine("[IAP] purchase " + product.definition.id + " approved");
                product.receipt = CrossPlatformValidator.MakeReceipt(product.definition.id, "GPA." + (++sTransactions), Application.identifier);
                // The result of ProcessPurchase is dropped, so a Pending answer is not held for a
                // later ConfirmPendingPurchase as it is in Unity IAP.
                mListener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }

            /// <summary>
            /// Does nothing; in Unity IAP this completes a purchase that ProcessPurchase left
            /// pending.
            /// </summary>
            public void ConfirmPendingPurchase(Product product)
            {
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return (T)(object)this;
            }

            /// <summary>
            /// Reports success at once and replays nothing, whereas Unity IAP's Apple restore sends
            /// restored purchases through ProcessPurchase.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback)
            {
                callback(true);
            }
        }
    }
}

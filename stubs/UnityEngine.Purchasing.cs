// Stand-in for the app store behind Unity's in-app purchasing (UnityEngine.Purchasing): only the
// members that src/ calls. No product has a receipt and every purchase is declined: nothing here is
// ever paid. Only a test's own ProcessPurchase call stands for a paid purchase.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product(id));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
    }

    public class Product
    {
        public ProductDefinition definition;

        public Product(string id)
        {
            definition = new ProductDefinition { id = id, storeSpecificId = id };
        }

        public bool hasReceipt
        {
            // Always false in this stub. In Unity it is true for a product the player holds a
            // receipt for.
            get { return false; }
        }

        public bool availableToPurchase
        {
            get { return true; }
        }
    }

    public class ProductCollection
    {
        private List<Product> products;

        public ProductCollection(List<Product> products)
        {
            this.products = products;
        }

        public Product WithID(string id)
        {
            return products.Find(product => product.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store(listener, new ProductCollection(builder.products));
            // This stub answers at once, inside Initialize, and never calls OnInitializeFailed.
            // Unity's purchasing calls back later, once the store has answered.
            listener.OnInitialized(store, store);
        }

        private class Store : IStoreController, IExtensionProvider
        {
            private IStoreListener listener;

            public ProductCollection products { get; private set; }

            public Store(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public void InitiatePurchase(Product product)
            {
                // Every purchase fails as PaymentDeclined, with no store dialog. In Unity the
                // store asks the player and may complete the purchase through ProcessPurchase.
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            /// <summary>
            /// This store has no platform extensions.
            /// </summary>
            public T GetExtension<T>() where T : IStoreExtension
            {
                return default(T);
            }
        }
    }
}

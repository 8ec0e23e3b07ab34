/*
 * Sells real-money (RM) products through Unity IAP and reports each outcome to the shop callback.
 * The constructor registers every product that has an RM currency and starts initialization.
 * OnInitialized keeps the store controller and writes the store's localized price into the RM
 * entries of the shared product models. Buy starts a store purchase only after initialization.
 * ProcessPurchase sends the receipt to CmdVerifyInApp; a verified receipt gives Success and
 * confirms the purchase, and anything else gives Error. Store products are mapped back to models
 * by matching the product ID against the list passed to the constructor.
 */
using Core;
using Core.Commands;
using Core.Commands.Social;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Shop.Strategies
{

    public class InAppStrategy : IShopStrategy, IStoreListener
    {
        private List<IProductModel> _models;
        private Action<IPurchaseResult> _callback;
        /// <summary>
        /// Currency types whose values UpdateModels replaces with the store price; only RM.
        /// </summary>
        private readonly List<Wallet.CurrencyType> _currencyTypes = new List<Wallet.CurrencyType> { Wallet.CurrencyType.RM };

        private IStoreController _controller;
        private IExtensionProvider _extensions;

        /// <summary>
        /// Stays false until OnInitialized runs, so it also stays false after OnInitializeFailed,
        /// and Buy then reports Error.
        /// </summary>
        public bool IsInitialized => _controller != null;

        public InAppStrategy(List<IProductModel> models, Action<IPurchaseResult> callback)
        {
            _models = models;
            _callback = callback;
            InitializeUnityPurchasing(models);
            InitializeVerify();
        }

        void AddModelsToBuilder(ConfigurationBuilder builder, List<IProductModel> models)
        {
            foreach (var model in models)
            {
                if (model.Currencies.Any(info => info.Type == Wallet.CurrencyType.RM))
                {
                    // The model's ProductType string is turned into Unity IAP's ProductType via
                    // GetEnum, and the model ID serves as the store product ID.
                    builder.AddProduct(model.ID, model.ProductType.GetEnum<ProductType>());
                }
            }
        }

        void InitializeUnityPurchasing(List<IProductModel> models)
        {
            Debug.Log("InAppStrategy: InitializeUnityPurchasing");
            StandardPurchasingModule module = StandardPurchasingModule.Instance();
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);
            AddModelsToBuilder(builder, models);
            // Initialization is asynchronous; the store answers through OnInitialized or
            // OnInitializeFailed on this object.
            UnityPurchasing.Initialize(this, builder);
        }

        void InitializeVerify()
        {
        }

        IProductModel GetModel(Product product)
        {
            return GetModel(product.definition.id);
        }

        IProductModel GetModel(string id)
        {
            // Returns null when no model has the ID; the list searched is the same list object
            // that ShopController passed in.
            return _models.Find(x => x.ID == id);
        }

        Product GetProduct(string id)
        {
            return this._controller.products.WithID(id);
        }

        void InitiatePurchase(string productID)
        {
            _controller.InitiatePurchase(productID);
        }

        void UpdateModels()
        {
            Debug.Log("InAppStrategy : UpdateModels");
            foreach (var p in _controller.products.all)
            {
                var model = GetModel(p);
                var price = p.metadata.localizedPriceString;
                Debug.Log(string.Format("For model {0} price is {1}", model.ID, price));
                // Mutates the shared models in place, so each RM entry's Value becomes the store's
                // localized price text for that product.
                foreach (var info in model.Currencies)
                {
                    if (_currencyTypes.Contains(info.Type))
                    {
                        info.Value = price;
                    }
                }
            }
        }

        public void Buy(IProductModel model)
        {
            // Both checks are needed, because before initialization _controller is null and
            // InitiatePurchase would throw.
            if (IsValid(model) && IsInitialized)
            {
                InitiatePurchase(model.ID);
            }
            else
            {
                SendError(model);
            }
        }

        public bool IsValid(IProductModel model)
        {
            // Valid when at least one currency is RM; an empty currency array is invalid because
            // All is true on an empty sequence.
            if (model == null || model.Currencies.All(info => info.Type != Wallet.CurrencyType.RM))
            {
                return false;
            }
            return true;
        }

        #region UnityPurshasing
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("InAppStrategy: OnInitialized");
            _controller = controller;
            _extensions = extensions;
            UpdateModels();
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log(string.Format("Purchasing failed to initialize. Reason: {0}", error.ToString()));
        }

        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            // The failed store product is mapped back to its model, so the shop receives an Error
            // for that product ID.
            SendError(i);
            Debug.Log(string.Format("Purchased {0} failed. Reason: {1} ", i.definition.id, p));
        }

        /// <summary>
        /// Returns Pending, so the store keeps the purchase until verification succeeds and confirms
        /// it; after a failed check the store sends it again. The result arrives only through the
        /// command listener.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Debug.Log(string.Format("Purchased {0} complete.", e.purchasedProduct.definition.id));
            Debug.Log("receipt:" + e.purchasedProduct.receipt);

            CmdVerifyInApp command = CmdVerifyInApp.Get(e.purchasedProduct.receipt);
            command.AddListener(result =>
            {
                if (result.IsSuccess)
                {
                    SendSuccess(e.purchasedProduct);
                    _controller.ConfirmPendingPurchase(e.purchasedProduct);
                }
                else
                {
                    // The product is looked up again by ID in the controller before being mapped
                    // to its model and reported as Error.
                    SendError(GetProduct(e.purchasedProduct.definition.id));
                }
            });
            command.Execute();

            return PurchaseProcessingResult.Pending;
        }

        void SendCallback(IProductModel model, ResultType resultType)
        {
            // Every result path ends here, passing a PurchaseResult to the callback given by
            // ShopController.
            _callback(new PurchaseResult(model, resultType));
        }

        void SendSuccess(IProductModel model)
        {
            SendCallback(model, ResultType.Success);
        }

        void SendSuccess(Product product)
        {
            SendSuccess(GetModel(product));
        }

        void SendError(IProductModel model)
        {
            SendCallback(model, ResultType.Error);
        }

        void SendError(Product product)
        {
            SendError(GetModel(product));
        }
        #endregion
    }
}

/*
 * Singleton shop that loads products from the game's shop config, routes each Buy to the first
 * strategy that accepts the product, and sends every result through OnPurchaseResult. Initialize
 * builds the handlers, copies the products and categories, and then creates the strategies, which
 * receive the new product list and the result callback. A result is first broadcast on OnPurchase
 * and then handed to the per-product UI callback stored by Buy, which is then dropped. Only
 * successes go on to the item handlers, analytics and OnUpdate. Initialization runs on awake when
 * a config exists, and again each time the config changes.
 */
using Core;
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Commands;
using UnityEngine;
using UnityEngine.Analytics;
using MainTypes;
using Core.Commands.Net;
using Newtonsoft.Json;
using Core.Commands.Social.Playfab;
using Shop.Data;
using Shop.Handlers;
using Shop.Strategies;

namespace Shop
{
    public class ShopController : SingletonMonoBehaviour<ShopController>, IShopManagerModel
    {
        private List<string> _categories;
        private List<IProductModel> _products;

        private List<IPurchaseHandler> _handlers;

        private List<IShopStrategy> _strategies;

        public event Action<IPurchaseResult> OnPurchase; 
        public event Action<IProductModel> OnUpdate;
        public event Action<IProductModel> OnRemove;
        public List<string> Categories => _categories;
        public List<IProductModel> Products => _products;

        protected override void OnAwake()
        {
            base.OnAwake();
            // With no config yet, nothing is built here; the listener added in OnEnable runs
            // Initialize once the config arrives.
            if (GameController.Instance.ShopConfig != null) Initialize();
        }

        private void OnEnable()
        {
            GameController.Instance.OnShopConfigChanged.AddListener(OnConfigUpdated);
        }

        private void OnDisable()
        {
            GameController.Instance.OnShopConfigChanged.RemoveListener(OnConfigUpdated);
        }

        private void OnConfigUpdated()
        {
            Initialize();
            Debug.Log("On shop updated. Loaded cnt: " + GameController.Instance.ShopConfig.Count());
        }

        void Initialize()
        {
            CreateHandlers();
            FetchShopConfig();
            // Strategies are created after FetchShopConfig because InAppStrategy and
            // RewardedVideoStrategy keep a reference to the new _products list, and InAppStrategy
            // also registers its store products from that list at construction.
            CreateStrategies();
        }

        void CreateHandlers()
        {
            _handlers = new List<IPurchaseHandler>();
            _handlers.Add(new CurrencyHandler());
        }

        void CreateStrategies()
        {
            _strategies = new List<IShopStrategy>();
            // Order matters: GetStrategy returns the first match, so a product with any RM
            // currency goes to InAppStrategy even if it also lists RV or GO.
            _strategies.Add(new InAppStrategy(_products, OnPurchaseResult));
            _strategies.Add(new RewardedVideoStrategy(_products, OnPurchaseResult));
            _strategies.Add(new GoldStrategy(OnPurchaseResult));
        }

        /// <summary>
        /// Rebuilds both lists from scratch on every call; categories keep first-seen order without
        /// duplicates.
        /// </summary>
        void FetchShopConfig()
        {
            _products = new List<IProductModel>();
            _categories = new List<string>();
            var config = GameController.Instance.ShopConfig;
            foreach (var item in config)
            {
                _products.Add(item);
                AddCategory(item);
            }
        }

        void AddCategory(IProductModel model)
        {
            if (!_categories.Contains(model.Category))
            {
                _categories.Add(model.Category);
            }
        }

        private Dictionary<string, Action<IPurchaseResult>> _uiCallbacks = new Dictionary<string, Action<IPurchaseResult>>();

        public void Buy(IProductModel model, Action<IPurchaseResult> callback)
        {
            // Only the first callback per product ID is kept while its result is pending; a second
            // Buy for the same ID before that result arrives does not store its callback.
            if (!_uiCallbacks.ContainsKey(model.ID)) _uiCallbacks.Add(model.ID, callback);
            IShopStrategy strategy = GetStrategy(model);

            if (strategy != null)
            {
                strategy.Buy(model);
            }
            else
            {
                // When no strategy accepts the model, an Error result is reported synchronously
                // through the same path that strategy results take.
                var result = new PurchaseResult(model, Core.ResultType.Error);
                OnPurchaseResult(result);
            }
        }

        /// <summary>
        /// True while any Buy is still waiting for its result, since entries leave the cache only
        /// in OnPurchaseResult.
        /// </summary>
        public bool IsWaitCallback()
        {
            return _uiCallbacks.Count != 0;
        }

        IShopStrategy GetStrategy(IProductModel model)
        {
            return _strategies.Find(s => s.IsValid(model));
        }

        void OnPurchaseResult(IPurchaseResult result)
        {
            OnPurchase?.Invoke(result);
            RaisePurchaseCallbackForUI(result);
            RemoveUICallbackFromCache(result.model.ID);
            // Any non-Success result stops here, after the event and the UI callback, so no items
            // are granted.
            if (result.Result != ResultType.Success) return;

            // The as cast yields null for products that are not ItemModel; HandlePurchasedItems
            // then catches the resulting NullReferenceException, and SendInAppAnalytics returns
            // early.
            var model = result.model as ItemModel;
            HandlePurchasedItems(model);
            SendInAppAnalytics(model);
            UpdateItemModel(model);
        }

        void RaisePurchaseCallbackForUI(IPurchaseResult result)
        {
            if (_uiCallbacks.ContainsKey(result.model.ID))
            {
                var callback = _uiCallbacks[result.model.ID];
                callback?.Invoke(result);
            }
        }

        void RemoveUICallbackFromCache(string modelId)
        {
            _uiCallbacks.Remove(modelId);
        }

        void HandlePurchasedItems(ItemModel model)
        {
            try
            {
                // Each item goes to the first handler whose IsValid accepts it; items that no
                // handler accepts are skipped.
                foreach (var item in model.Items)
                {
                    var handler = GetHandler(item);
                    handler?.Handle(item);
                }
            }
            catch (NullReferenceException)
            {
                Debug.LogWarning("No items to handle");
            }


        }

        IPurchaseHandler GetHandler(ItemModel.ItemContainer item)
        {
            return _handlers.Find(h => h.IsValid(item));
        }

        void UpdateItemModel(ItemModel model)
        {
            OnUpdate?.Invoke(model);
        }

        void RemoveItem(ItemModel model)
        {
            _products.Remove(model);
            OnRemove?.Invoke(model);
        } 
       

        void SendInAppAnalytics(ItemModel model)
        {
            // Reports a transaction with amount 1 only when none of the product's currencies is
            // RM.
            if (model == null || model.Currencies.Any(info => info.Type == Wallet.CurrencyType.RM)) return;
            Analytics.Transaction(model.ID, 1m, string.Empty);
        }




        #region Editor

        [ContextMenu("generate Config")]
        void GenerateConfig()
        {
            // Editor helper that logs indented JSON of a one-product list holding a single item
            // container, with ID MAT_WOOD and count 10, as a sample config.
            var products = new List<ItemModel>();
            var product = new ItemModel();
            product.AddItem(new ItemModel.ItemContainer("MAT_WOOD", 10));
            products.Add(product);
            var json = JsonConvert.SerializeObject(products, Formatting.Indented);
            Debug.Log(json);
        }

        #endregion

    }
   
}

/*
 * Exposes the products of one shop category, matched by _shopID, as a bindable list of
 * ProductViewModel items whose actions buy through _purchaseUi. Awake builds the list and
 * subscribes to ShopController's OnUpdate, and each update rebuilds the list from scratch. An
 * update that arrives while the object is inactive only sets _isDirt, and OnEnable rebuilds the
 * list then.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;
using UnityEngine;
using UnityWeld.Binding;
using Shop;
using Core;

namespace UI.Shop
{
    [Binding]
    public class ShopViewModel : MonoBehaviour, INotifyPropertyChanged
    {
        #region SerializeField
        // Входные свойства
        [SerializeField]
        private string _shopID;
        
        [SerializeField]
        private ShopPurchaseUIController _purchaseUi;
        #endregion

        #region Property (Binding)
        [Binding]
        public ObservableList<ProductViewModel> Items {
            get => _items;
            // Only replacing the whole list raises the Items notification, and Draw relies on that
            // by assigning a new list on each rebuild.
            private set {
                _items = value;
                OnPropertyChanged("Items");
            }
        }
        #endregion
        
        #region Event
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        
        #region Field
        private bool _isDirt;
        
        /// <summary>
        /// Starts empty so that bindings have a list before the first draw.
        /// </summary>
        private ObservableList<ProductViewModel> _items = new ObservableList<ProductViewModel> ();
        #endregion

        #region UnityMessage
        void Awake()
        {
            UpdateHandler();
            ShopController.Instance.OnUpdate += UpdateHandler;
        }


        void OnEnable()
        {
            if (_isDirt)
            {
                UpdateHandler();
            }
        }
        
        void OnDestroy()
        {
            if (ShopController.HasInstance)
            {
                ShopController.Instance.OnUpdate -= UpdateHandler;
            }
        }
        #endregion

        #region EventHandler
        /// <summary>
        /// The changed product passed in is ignored; every update rebuilds the whole category.
        /// </summary>
        private void UpdateHandler(IProductModel model)
        {
            UpdateHandler();
        }
        #endregion

        #region Method
        private void UpdateHandler()
        {
            // activeSelf checks only this object's own flag, not its parents.
            if (!gameObject.activeSelf)
            {
                _isDirt = true;
                return;
            }
            
            // Keeps only exact Category matches; if nothing matches, the list is empty rather than
            // an error.
            var products = ShopController.Instance.Products
                .Where(i => i.Category == _shopID);
            
            Draw(products);
        }

        private void Draw(IEnumerable<IProductModel> products)
        {
            // Each product gets its own view model, whose callback captures that product, so a
            // click buys the item it was built from.
            Items = products
                .Select(i =>
                    new ProductViewModel(i, () => _purchaseUi.Buy(i))
                    ).ToObservableList();
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}

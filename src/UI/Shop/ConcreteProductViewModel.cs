/*
 * Shows one shop product, picked by _productID, as the bindable Name and Value texts and passes
 * clicks on to a purchase. Awake draws it once and subscribes to ShopController's OnUpdate. Every
 * update, whichever product it names, looks the product up again and redraws. While the object is
 * inactive, a redraw is put off by setting _isDirt, and OnEnable performs it.
 */
using System;
using System.ComponentModel;
using System.Linq;
using UnityEngine;
using UnityWeld.Binding;
using Shop;
using Core;
using Localization;

namespace UI.Shop
{
    [Binding]
    public class ConcreteProductViewModel : MonoBehaviour, INotifyPropertyChanged
    {
        #region SerializeField
        // Входные свойства
        [SerializeField]
        private string _productID;
        
        [SerializeField]
        private ShopPurchaseUIController _purchaseUi;
        #endregion
        
        #region Property (Binding)
        [Binding]
        public string Name { get; private set; }

        [Binding]
        public string Value { get; private set; }
        #endregion
        
        #region Event
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        
        #region Field
        /// <summary>
        /// Set when an update arrives while the object is inactive; OnEnable reads it to catch up
        /// on the missed redraw.
        /// </summary>
        private bool _isDirt;

        /// <summary>
        /// Assigned only by Draw; ClickHandler calls through it, so it stays null until a first
        /// draw has happened.
        /// </summary>
        private ProductViewModel _vm;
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
        
        /// <summary>
        /// Checks HasInstance first so that destruction only unsubscribes through Instance when a
        /// controller still exists.
        /// </summary>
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
        /// The changed product passed in is ignored; the lookup by _productID is always redone in
        /// full.
        /// </summary>
        private void UpdateHandler(IProductModel model)
        {
            UpdateHandler();
        }
        #endregion

        #region Method
        private void UpdateHandler()
        {
            // activeSelf reflects only this object's own flag, not whether its parents are active.
            if (!gameObject.activeSelf)
            {
                _isDirt = true;
                return;
            }

            // First throws if no product in the list has this ID.
            IProductModel model = ShopController.Instance.Products
                .First(i => i.ID == _productID);
            
            Draw(model);
        }

        private void Draw(IProductModel product)
        {
            _vm = new ProductViewModel(product, () => _purchaseUi.Buy(product));

            var itemValue = _vm.ItemValue;
            // Only the first currency entry is inspected, and First throws if Currencies is empty.
            var code = product.Currencies.First().Value;

            // When that value is "1", the localized watch-and-get label replaces ItemValue as the
            // shown text.
            if (code == "1")
            {
                itemValue = "ui_shop_button_watch_and_get".Localize();
            }

            Name = _vm.ItemName.Localize();
            Value = itemValue;
            
            
            // Raised after both assignments, so bound views read the new Name and Value.
            OnPropertyChanged("Name");
            OnPropertyChanged("Value");
        }
        
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        [Binding]
        public void ClickHandler()
        {
            _vm.ClickHandler();
        }
        #endregion
    }
}

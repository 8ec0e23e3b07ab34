/*
 * Bindable shop tile for one product. The constructor fills it once with the localized name, the
 * first currency's price and an icon. Clicking runs the purchase callback given at construction.
 * The properties send no change notification, so bindings see the values set here.
 */
using Core;
using Localization;
using UnityEngine;
using UnityWeld.Binding;
using System.Linq;
using System;
using System.Text;
using UI;

namespace UI.Shop
{
    [Binding]
    public class ProductViewModel
    {
        private IProductModel _model;
        private Action _onPurchase;

        public ProductViewModel(IProductModel model, Action onPurchase)
        {
            _model = model;
            _onPurchase = onPurchase;
            Draw();
        }

        [Binding]
        public string ItemName { get; private set; }

        [Binding]
        public Sprite ItemIcon { get; private set; }

        [Binding]
        public string ItemValue { get; private set; }

        private void Draw()
        {
            ItemName = _model.NameKey.Localize();
            // Only the first currency is shown, and First throws if the product lists none.
            CurrencyInfo c = _model.Currencies.First();
            // Builds, for example, "<size=120%>", then the currency sprite tag, then "</size>",
            // then the price value.
            ItemValue = new StringBuilder()
                .Append("<size=120%>")
                .ApendCurrencyIcon(c.Type)
                .Append("</size>")
                .AppendFormat("{0}", c.Value)
                .ToString();
            Sprite s = null;
            // The icon resource is looked up under the product's ID.
            Core.Resource.ResourceManager.Instance.Get(out s, _model.ID);
            ItemIcon = s;
        }

        [Binding]
        public void ClickHandler()
        {
            _onPurchase();
        }
    }
}

using System;
using System.Collections.Generic;
using Core;

namespace MainTypes
{
    /// <summary>
    /// The shop as its views use it: the products, buying, and updates of a product.
    /// </summary>
    public interface IShopManagerModel
    {
        event Action<IProductModel> OnUpdate;

        List<IProductModel> Products { get; }

        void Buy(IProductModel model, Action<IPurchaseResult> callback);

        bool IsWaitCallback();
    }
}

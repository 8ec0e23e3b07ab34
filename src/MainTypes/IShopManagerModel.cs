using System;
using System.Collections.Generic;
using Core;

namespace MainTypes
{
    /// <summary>
    /// The shop as its views see it: the products by category, buying, and the results.
    /// </summary>
    public interface IShopManagerModel
    {
        event Action<IPurchaseResult> OnPurchase;
        event Action<IProductModel> OnUpdate;
        event Action<IProductModel> OnRemove;

        List<string> Categories { get; }
        List<IProductModel> Products { get; }

        void Buy(IProductModel model, Action<IPurchaseResult> callback);
        bool IsWaitCallback();
    }
}

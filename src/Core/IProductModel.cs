using UnityEngine;

namespace Core
{
    /// <summary>
    /// A product of the shop; the first of Currencies is the price shown.
    /// </summary>
    public interface IProductModel
    {
        string ID { get; }
        string NameKey { get; }
        Sprite Image { get; }
        string InfoKey { get; }
        string Category { get; }
        CurrencyInfo[] Currencies { get; }
        string SaleValue { get; }
        string ProductType { get; }
    }
}

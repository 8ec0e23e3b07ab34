using Core;

namespace Shop.Strategies
{
    /// <summary>
    /// One way to pay for products; IsValid tells which products it sells.
    /// </summary>
    public interface IShopStrategy
    {
        void Buy(IProductModel model);

        bool IsValid(IProductModel model);
    }
}

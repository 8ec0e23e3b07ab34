/*
 * A purchase outcome with its product; PurchaseResult adds a redirect.
 */
namespace Core
{
    public interface IPurchaseResult
    {
        IProductModel model { get; }

        ResultType Result { get; }
    }
}

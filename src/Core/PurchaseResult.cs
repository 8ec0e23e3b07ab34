namespace Core
{
    /// <summary>
    /// The outcome of buying a product, with the product to offer instead when money is short.
    /// </summary>
    public class PurchaseResult : IPurchaseResult
    {
        public PurchaseResult(IProductModel model, ResultType result, PurchaseRedirect redirect = null)
        {
            this.model = model;
            Result = result;
            Redirect = redirect;
        }

        public IProductModel model { get; private set; }

        public ResultType Result { get; private set; }

        public PurchaseRedirect Redirect { get; private set; }
    }
}

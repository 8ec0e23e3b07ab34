namespace Shop.Data
{
    /// <summary>
    /// Credits one kind of purchased item.
    /// </summary>
    public interface IPurchaseHandler
    {
        void Handle(ItemModel.ItemContainer item);

        bool IsValid(ItemModel.ItemContainer item);
    }
}

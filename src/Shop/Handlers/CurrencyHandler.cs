/*
 * Credits the wallet for purchased items whose entity ID names a wallet currency. IsValid matches
 * the ID against the currency enum names, ignoring case. Handle then converts the ID with GetEnum
 * and adds the item count to that balance. Items that fail the check are skipped.
 */
using Shop.Data;
using System.Collections.Generic;
using System.Linq;

namespace Shop.Handlers
{

    public class CurrencyHandler : IPurchaseHandler
    {

        private List<string> _currencies = new List<string>(System.Enum.GetNames(typeof(Wallet.CurrencyType)));

        public void Handle(ItemModel.ItemContainer item)
        {          
            if(!IsValid(item))
            {
                return;
            }

            Wallet.CurrencyType currencyType = GetType(item.EntityID);
            Wallet.Instance.Change(currencyType, item.Count);

        }

        public bool IsValid(ItemModel.ItemContainer item)
        {
            if(item==null)
            {
                return false;
            }

            string currency = _currencies.SingleOrDefault(v => v.Equals(item.EntityID, System.StringComparison.OrdinalIgnoreCase));
            return !string.IsNullOrEmpty(currency);
        }

        Wallet.CurrencyType GetType(string itemId)
        {
           return itemId.GetEnum<Wallet.CurrencyType>();
        }
    }

}

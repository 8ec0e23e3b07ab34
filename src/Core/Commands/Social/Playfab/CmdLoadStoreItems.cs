/*
 * Loads the items of one PlayFab store and converts each into a StoreItem that fits the game's
 * IProductModel interface. All of them are returned together in a CmdLoadStoreResult. Every model
 * uses the store ID as its category and the item ID as its ID, name key and info key. Each model
 * has no image and is typed as a consumable product. Real and virtual currency prices are both
 * listed in its currencies. Errors report a plain unsuccessful NetCommandResult.
 */
using System.Collections.Generic;
using Core.Commands.Net;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine.Purchasing;

namespace Core.Commands.Social.Playfab
{
    public class CmdLoadStoreItems:NetCommand
    {
        private string _storeId;
        
        private CmdLoadStoreItems(string storeId)
        {
            _storeId = storeId;
        }

        public static CmdLoadStoreItems Get(string storeId)
        {
            return new CmdLoadStoreItems(storeId);
        }
        
        public override void Execute()
        {
            var request = new GetStoreItemsRequest
            {
                  StoreId   = _storeId
            };
            
            PlayFabClientAPI.GetStoreItems(request,OnSuccess,OnError);
        }

        private void OnSuccess(GetStoreItemsResult result)
        {
            ICollection<IProductModel> list =new List<IProductModel>();
            
            foreach (var si in result.Store)
            {
                // The category comes from result.StoreId, the ID named in the reply, rather than
                // from the requested _storeId.
                IProductModel model = GetStoreModel(si, result.StoreId);
                
                list.Add(model);
            }
            
            var response = new CmdLoadStoreResult(true, list);
            
            RaiseOnResult(response);
        }

        private IProductModel GetStoreModel(PlayFab.ClientModels.StoreItem storeItem, string storeId)
        {
            var currencies = new List<CurrencyInfo>();
            
            // Real-money prices come first, then virtual ones. For example, an item with one real
            // and two virtual prices gets three CurrencyInfo entries in that order. Each price key
            // is passed to Utils.GetEnum to get a Wallet.CurrencyType, and each amount is kept as
            // a string.
            if (storeItem.RealCurrencyPrices != null)
            {
                foreach (var p in storeItem.RealCurrencyPrices)
                {
                    currencies.Add(new CurrencyInfo
                    {
                            Type = Utils.GetEnum<Wallet.CurrencyType>(p.Key),
                            Value = p.Value.ToString()
                    });
                }
            }
            if (storeItem.VirtualCurrencyPrices != null)
            {
                foreach (var p in storeItem.VirtualCurrencyPrices)
                {
                    currencies.Add(new CurrencyInfo
                    {
                            Type = Utils.GetEnum<Wallet.CurrencyType>(p.Key),
                            Value = p.Value.ToString()
                    });
                }
            }

            // ProductType holds the string form of Unity Purchasing's Consumable value, and
            // SaleValue is left unset.
            var model = new StoreItem
            {
                    Category = storeId,
                    Currencies    = currencies.ToArray(),
                    ID            = storeItem.ItemId,
                    Image         = null,
                    InfoKey       = storeItem.ItemId,
                    NameKey       = storeItem.ItemId,
                    ProductType   = ProductType.Consumable.ToString()
            };

            return model;
        }

        private void OnError(PlayFabError err)
        {
            RaiseOnResult(new NetCommandResult(false));
        }

        public override void Undo()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>
    /// A settable carrier for IProductModel with no logic of its own. GetStoreModel fills in every
    /// property except SaleValue.
    /// </summary>
    public class StoreItem : IProductModel
    {
        public string               ID { get; set; }
        public string               NameKey { get; set; }
        public UnityEngine.Sprite   Image { get; set; }
        public string               InfoKey { get; set; }
        public string               Category { get; set; }
        public CurrencyInfo[]       Currencies { get; set; }
        public string               SaleValue { get; set; }
        public string               ProductType { get; set; }
    }
}

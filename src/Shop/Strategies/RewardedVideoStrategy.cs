/*
 * Grants products paid for by watching a rewarded video ad. Buy rejects products without an RV
 * currency and reports NotEnoughRewardedVideo when the wallet cannot spend one RV. Otherwise it
 * shows the ad at the rewardedVideo placement, and TryBuyByVideo turns the ad result into Success
 * or Error for the shared callback.
 */
using Core;
using Core.Commands.Social.Playfab;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Advertisements;

namespace Shop.Strategies
{

    public class RewardedVideoStrategy : IShopStrategy
    {
        private const string _placementID = "rewardedVideo";
        private List<IProductModel> _products;
        private Action<IPurchaseResult> _callback;

        
        public RewardedVideoStrategy(List<IProductModel> products, Action<IPurchaseResult> callback)
        {
            _products = products;
            _callback = callback;
        }

        public void Buy(IProductModel model)
        {
            IPurchaseResult result = null;
            if (!IsValid(model))
            {
                result = new PurchaseResult(model, ResultType.Error);
                _callback.Invoke(result);
            } else if (!Wallet.Instance.CanBuy(Wallet.CurrencyType.RV, 1))
            {
                _callback.Invoke( new PurchaseResult(model, ResultType.NotEnoughRewardedVideo));
            }
            else
            {
                AdService.Instance.Show(_placementID, r => TryBuyByVideo(r,model));
            }
        }

        public bool IsValid(IProductModel model)
        {
            // Valid when any currency is RV; an empty currency array is invalid.
            if (model == null || model.Currencies.All(info => info.Type != Wallet.CurrencyType.RV))
            {
                return false;
            }
            return true;
        }

        void TryBuyByVideo(ShowResult result, IProductModel model)
        {
            // Skipped or failed ads report Error; only a fully finished ad counts.
            if( result != ShowResult.Finished)
            {
                _callback.Invoke(new PurchaseResult(model, ResultType.Error));
                return;
            }

            // The Lootbox_mini product also runs CmdGetLootbox before Success is reported.
            if (model.ID == "Lootbox_mini")
            {
                var lootBoxPackGain = CmdGetLootbox.Get();
                lootBoxPackGain.Execute();
            }

            _callback.Invoke(new PurchaseResult(model,ResultType.Success));

        }
    }

}

/*
 * Buys products priced in GO currency through a server command. Buy checks the product, parses the
 * first currency's value as the price, checks the wallet balance and sends CmdBuyItem. Every
 * outcome, whether decided locally or by the command, reaches the shared callback as a
 * PurchaseResult.
 */
using Core;
using Core.Commands;
using Core.Commands.Social.Playfab;
using Shop.Data;
using System;
using System.Linq;
using UnityEngine;
using Core.Commands.Net;

namespace Shop.Strategies
{
    public class GoldStrategy : IShopStrategy
    {
        private readonly Action<IPurchaseResult> _callback;

        public GoldStrategy(Action<IPurchaseResult> callback)
        {
            _callback = callback;
        }

        public void Buy(IProductModel model)
        {
            if (!IsValid(model))
            {
                _callback(new PurchaseResult(model, ResultType.Error));
                return;
            }

            // int.Parse throws for a value that is not an integer string, such as "12.5".
            int price = int.Parse(model.Currencies.First().Value);

            if (!Wallet.Instance.CanBuy(Wallet.CurrencyType.GO, price))
            {
                _callback(new PurchaseResult(model, ResultType.NotEnoughMoney));
                return;
            }

            CmdBuyItem buyItemCommand = CmdBuyItem.Get(model.ID, Wallet.CurrencyType.GO, price);
            buyItemCommand.AddListener((commandResult) =>
            {
                OnNetResult(commandResult, model);
            });
            buyItemCommand.Execute();
        }

        private void OnNetResult(NetCommandResult result,IProductModel model)
        {
            // Maps the command result to either Success or Error, nothing else.
            _callback(new PurchaseResult(model,result.IsSuccess? ResultType.Success : ResultType.Error) );
        }


        public bool IsValid(IProductModel model)
        {
            // Only the first currency decides: [GO, RM] is valid here, but [RM, GO] is not.
            return model != null && model.Currencies != null && model.Currencies.Length > 0 &&
                   model.Currencies.First().Type == Wallet.CurrencyType.GO;
        }
    }
}

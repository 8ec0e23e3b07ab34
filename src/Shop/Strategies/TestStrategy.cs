/*
 * Fakes purchase results for testing. Any non-null product gets a random outcome, delivered after
 * a random delay of up to six seconds through CmdWait.
 */
using Core;
using Core.Commands;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Shop.Strategies
{
    public class TestStrategy : IShopStrategy
    {
        private List<IProductModel> _models;
        private Action<IPurchaseResult> _callback;

        public TestStrategy(List<IProductModel> models, Action<IPurchaseResult> callback)
        {
            _models = models;
            _callback = callback;
        }

        public void Buy(IProductModel model)
        {
            IPurchaseResult result = null;
            if (!IsValid(model))
            {
                result = new PurchaseResult(model, ResultType.Error);
            }
            else
            {
                // The int overload of Range excludes 100, so roll is 0–99: 0–32 give Success,
                // 34–65 give NotEnoughMoney, and 33 or 66–99 give Error.
                int roll = UnityEngine.Random.Range(0, 100);
                if (roll < 33)
                {
                    result = new PurchaseResult(model, ResultType.Success);
                }
                else if (roll > 33 && roll < 66)
                {
                    // The redirect points at a product taken from the list by PeekRandomItem, with
                    // a price string from 10 to 299, because the int Range upper bound is
                    // excluded.
                    var prodRedirect = new PurchaseRedirect(_models.PeekRandomItem(), UnityEngine.Random.Range(10, 300).ToString());
                    result = new PurchaseResult(model, ResultType.NotEnoughMoney, prodRedirect);
                }
                else
                {
                    result = new PurchaseResult(model, ResultType.Error);
                }

            }

            // Invalid products also wait out the delay before their Error is delivered.
            var wait = CmdWait.Get(UnityEngine.Random.Range(0f, 6f), () =>
            {
                if (_callback != null) _callback.Invoke(result);
            });
            wait.Execute();
        }

        public bool IsValid(IProductModel model)
        {
            if (model == null)
            {
                return false;
            }
            return true;
        }
    }
}

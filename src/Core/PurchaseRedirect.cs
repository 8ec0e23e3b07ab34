/*
 * Holds a product and a string value in readonly fields set once by the constructor; TestStrategy
 * attaches one to a NotEnoughMoney result, with a random price string.
 */
using Shop.Data;
using UnityEngine;

namespace Core
{
    public sealed class PurchaseRedirect
    {
        public readonly IProductModel Model;
        public readonly string Value;

        public PurchaseRedirect(IProductModel model, string value)
        {
            this.Model = model;
            this.Value = value;
        }
    }

}

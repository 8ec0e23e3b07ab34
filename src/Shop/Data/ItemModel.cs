using System.Collections.Generic;
using Core;
using UnityEngine;

namespace Shop.Data
{
    /// <summary>
    /// A product of the title's shop config, read from JSON, with the items a purchase gives.
    /// </summary>
    public class ItemModel : IProductModel
    {
        public string ID { get; set; }
        public string NameKey { get; set; }
        public Sprite Image { get; set; }
        public string InfoKey { get; set; }
        public string Category { get; set; }
        public CurrencyInfo[] Currencies { get; set; }
        public string SaleValue { get; set; }
        public string ProductType { get; set; }
        public List<ItemContainer> Items { get; set; } = new List<ItemContainer>();

        public void AddItem(ItemContainer item)
        {
            Items.Add(item);
        }

        /// <summary>
        /// Count of one entity, e.g. 100 of the currency "SR".
        /// </summary>
        public class ItemContainer
        {
            public ItemContainer(string entityID, int count)
            {
                EntityID = entityID;
                Count = count;
            }

            public string EntityID { get; private set; }

            public int Count { get; private set; }
        }
    }
}

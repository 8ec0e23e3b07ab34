using System.Collections.Generic;

namespace Core.Character
{
    /// <summary>
    /// The player's items, one per ID: a later item with an ID already held is left out.
    /// </summary>
    public class Inventory
    {
        private readonly List<InventoryItem> _items = new List<InventoryItem>();

        public Inventory(List<InventoryItem> items)
        {
            foreach (var item in items)
            {
                if (GetItem(item.ID) == null)
                    _items.Add(item);
            }
        }

        /// <summary>
        /// Null when the player has no item with this ID.
        /// </summary>
        public InventoryItem GetItem(string id)
        {
            return _items.Find(i => i.ID == id);
        }

        public IEnumerable<InventoryItem> GetItems()
        {
            return _items;
        }
    }
}

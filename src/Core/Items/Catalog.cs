using System.Collections.Generic;

namespace Core.Items
{
    /// <summary>
    /// The title's catalog: every item the game knows, owned or not.
    /// </summary>
    public class Catalog
    {
        public readonly List<Item> Items;

        public Catalog(List<Item> items)
        {
            Items = items;
        }

        /// <summary>
        /// CustomData is the item's JSON, e.g. a CharacterData or a WeaponData by ItemClass.
        /// </summary>
        public class Item
        {
            public readonly string ID;
            public readonly string CustomData;
            public readonly string DisplayName;
            public readonly string ItemClass;
            public readonly string[] Tags;

            public Item(string id, string customData, string displayName, string itemClass, string[] tags)
            {
                ID = id;
                CustomData = customData;
                DisplayName = displayName;
                ItemClass = itemClass;
                Tags = tags;
            }
        }
    }
}

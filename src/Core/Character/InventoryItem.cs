using System.Collections.Generic;
using Core.Items.Types;

namespace Core.Character
{
    /// <summary>
    /// An item kind the player owns, with the custom data of its server instance and the IDs of all
    /// its instances; Count is how many there are.
    /// </summary>
    public class InventoryItem
    {
        public InventoryItem(string id, Dictionary<string, string> customData, string itemClass, string[] instancesId)
        {
            ID = id;
            ObjectMap = customData;
            ItemClass = itemClass;
            InstancesID = instancesId;
        }

        public string ID { get; private set; }

        public string ItemClass { get; private set; }

        public Dictionary<string, string> ObjectMap { get; set; }

        public string[] InstancesID { get; set; }

        public int Count
        {
            get { return InstancesID.Length; }
        }

        public ICharacter AsCharacter()
        {
            return new Core.Items.Types.Character(this);
        }
    }
}

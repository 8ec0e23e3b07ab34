
/*
 * Wraps an inventory entity and reads its level and experience from the entity's string map,
 * falling back to level 1 and experience 0 when the map or key is missing.
 */
namespace Core.Items.Types
{
    public class Character : ICharacter, IConvertable
    {
        public Character(Core.Character.InventoryItem entity)
        {
            Entity = entity;
        }
        public Core.Character.InventoryItem Entity
        {
            get;
            private set;
        }
        /// <summary>
        /// CurrentLevel and CurrentExp read Entity directly, so check this first.
        /// </summary>
        public bool IsValid()
        {
            return Entity != null;
        }


        public int CurrentLevel
        {
            get
            {
                int ret = 1;
                if (Entity.ObjectMap != null && Entity.ObjectMap.ContainsKey("Level"))
                {
                    // A stored "5" yields 5; a non-numeric value makes int.Parse throw.
                    ret = int.Parse(Entity.ObjectMap["Level"]);
                }
                return ret;
            }
        }

        public int CurrentExp
        {
            get
            {
                int ret = 0;
                if (Entity.ObjectMap != null && Entity.ObjectMap.ContainsKey("Exp"))
                {
                    ret = int.Parse(Entity.ObjectMap["Exp"]);
                }
                return ret;
            }
        }
    }
}

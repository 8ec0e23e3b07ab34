/*
 * Pairs a weapon's inventory entity with its catalog data; GameController builds these in
 * SetCatalog and SetInventory.
 */
using Weapons;

namespace Core.Items.Types
{
    public interface IWeapon
    {
        Core.Character.InventoryItem Entity { get; }

        WeaponData Data { get; }

        int CurrentLevel { get; }

        WeaponLevelData ActiveProperties { get; }

        bool IsOwned { get; }

        bool IsMaxWeaponLvl();
    }
}

/*
 * A character's level and experience, built from an InventoryItem by AsCharacter.
 */
namespace Core.Items.Types
{
    public interface ICharacter
    {
        int CurrentLevel { get; }

        int CurrentExp { get; }
    }
}

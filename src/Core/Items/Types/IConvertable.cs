/*
 * One check, IsValid, whose meaning is left to each implementer.
 */
namespace Core.Items.Types
{
    public interface IConvertable
    {
        bool IsValid();
    }
}

/*
 * Outcomes an operation can report: success, a general error, or one of two shortfalls.
 */
namespace Core
{
    public enum ResultType
    {
        Success,
        Error,
        NotEnoughMoney,
        NotEnoughRewardedVideo
    }
}

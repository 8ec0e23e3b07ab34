/*
 * Pairs a wallet currency type with a price kept as a string.
 */
namespace Core
{
    public class CurrencyInfo
    {
        public Wallet.CurrencyType Type;
        public string Value;
    }
}

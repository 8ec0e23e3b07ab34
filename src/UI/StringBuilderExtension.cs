/*
 * Appends TextMeshPro currency icon tags to a StringBuilder and returns the builder so that calls
 * can chain.
 */
using System.Text;

namespace UI 
{
    public static class StringBuilderExtension
    {
        public static StringBuilder ApendCurrencyIcon(this StringBuilder sb, Wallet.CurrencyType currency)
        {
            string str = string.Empty;
            switch (currency)
            {
                case Wallet.CurrencyType.GO: str = "<sprite=\"atlass-for-tmp\" name=\"icon-coins\">"; break;
                case Wallet.CurrencyType.SR: str = "<sprite=\"atlass-for-tmp\" name=\"icon-iron\">"; break;
            }
            // Currencies other than GO and SR append an empty string and leave the builder
            // unchanged.
            return sb.Append(str);
        }
    }
}

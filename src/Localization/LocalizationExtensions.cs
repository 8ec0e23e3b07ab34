namespace Localization
{
    public static class LocalizationExtensions
    {
        /// <summary>
        /// The key's text in the current language, e.g. "ui_try_again" gives "Try again".
        /// </summary>
        public static string Localize(this string key)
        {
            return LocalizationController.Instance.GetText(key);
        }
    }
}

using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;

namespace Localization
{
    /// <summary>
    /// The current language and its strings, read from the strings table that ships with the game
    /// (Strings.json: the text of every key per language).
    /// </summary>
    public class LocalizationController : SingletonMonoBehaviour<LocalizationController>
    {
        private const string TABLE_ID = "Localization.Strings.json";

        [SerializeField] private TMP_FontAsset _enFont;
        [SerializeField] private TMP_FontAsset _ruFont;

        private Dictionary<string, Dictionary<string, string>> _table;
        private string _language = "en";

        protected override void OnAwake()
        {
            base.OnAwake();
            using (var reader = new StreamReader(typeof(LocalizationController).Assembly.GetManifestResourceStream(TABLE_ID)))
            {
                _table = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(reader.ReadToEnd());
            }
        }

        /// <summary>
        /// "en" or "ru".
        /// </summary>
        public void ChangeLanguage(string language)
        {
            _language = language;
        }

        public TMP_FontAsset GetFontAsset()
        {
            return _language == "ru" ? _ruFont : _enFont;
        }

        /// <summary>
        /// The key itself when the current language has no text for it.
        /// </summary>
        public string GetText(string key)
        {
            string text;
            return key != null && _table[_language].TryGetValue(key, out text) ? text : key;
        }
    }
}

/*
 * Bindable leaderboard row holding preformatted text: the player's name, the points followed by
 * sprite 2, and the position as a string. It also holds the font asset the localization controller
 * returns at construction. The setters send no change notification.
 */
using UnityWeld.Binding;
using TMPro;

namespace UI.Toplist {
    [Binding]
    public class PlayerViewModel {

        public PlayerViewModel(string name, int position, int points)
        {
            Font = Localization.LocalizationController.Instance.GetFontAsset();
            PlayerName = name;
            Points = string.Format("{0} <sprite=2>", points);
            Position = position.ToString();
        }

        [Binding]
        public TMP_FontAsset Font { get; set; }

        [Binding]
        public string PlayerName { get; set; }

        [Binding]
        public string Points { get; set; }

        [Binding]
        public string Position { get; set; }
    }
}

/*
 * Shows the upgrade panel for one weapon: a button group with the upgrade cost, or a progress
 * group with a countdown while an upgrade for that weapon is scheduled. Draw runs when
 * CurrentWeapon is set and when the upgrade controller reports a start or completion for the same
 * weapon ID. Draw clears both groups and any running countdown before choosing one. Upgrade sends
 * the request and shows the result window as connecting. UpgradeCallback then hides the window and
 * reloads inventory, offers a currency exchange when resources are short, or shows an error.
 */
using System.ComponentModel;
using System.Collections;
using System.Linq;
using System.Text;
using Core;
using Core.Commands.Net;
using Core.Commands.Social.Playfab;
using Core.Items;
using Core.Items.Types;
using Localization;
using UnityEngine;
using UnityEngine.UI;
using UnityWeld.Binding;
using static Wallet;
using Weapons;
    
namespace UI.Forge
{
    [Binding]
    public class UpgradingViewModel : MonoBehaviour, INotifyPropertyChanged
    {
        [SerializeField] private GameObject _buttonGroup;
        [SerializeField] private GameObject _upgradingGroup;
        
        [SerializeField] private Button _upgradeButton;

        [SerializeField] private UpgradingResultModelView _resultWindow;

        private IWeapon _currentWeapon;

        private string _upgradeValueTxt;
        private float _upgradeProcessValue;
        private string _timeTxt;
        private bool _isEnableUpgradeBtn;
        
        /// <summary>
        /// Setting a non-null weapon redraws at once. Null is stored without a redraw.
        /// </summary>
        public IWeapon CurrentWeapon
        {
            get { return _currentWeapon; }
            set
            {
                _currentWeapon = value;
                if (_currentWeapon != null)
                {
                    Draw();
                }
            }
        }

        [Binding]
        public string UpgradeValueTxt
        {
            get { return _upgradeValueTxt; }
            set
            {
                _upgradeValueTxt = value;
                OnPropertyChanged("UpgradeValueTxt");
            }
        }

        [Binding]
        public float UpgradeProcessValue
        {
            get { return _upgradeProcessValue; }
            set
            {
                _upgradeProcessValue = value;
                OnPropertyChanged("UpgradeProcessValue");
            }
        }

        [Binding]
        public string TimeTxt
        {
            get { return _timeTxt; }
            set
            {
                _timeTxt = value;
                OnPropertyChanged("TimeTxt");
            }
        }

        [Binding]
        public bool IsEnableUpgradeBtn
        {
            get { return _isEnableUpgradeBtn; }
            set
            {
                _isEnableUpgradeBtn = value;
                OnPropertyChanged("IsEnableUpgradeBtn");
            }
        }
        
        /// <summary>
        /// Start and complete events both go to UpgradeHandler. Unsubscribing in OnDisable keeps a
        /// disabled panel from redrawing.
        /// </summary>
        private void OnEnable()
        {
            GameController.Instance.UpgradeController.OnCompleteUpgrade += UpgradeHandler;
            GameController.Instance.UpgradeController.OnStartUpgrade += UpgradeHandler;
        }

        private void OnDisable()
        {
            GameController.Instance.UpgradeController.OnCompleteUpgrade -= UpgradeHandler;
            GameController.Instance.UpgradeController.OnStartUpgrade -= UpgradeHandler;
        }

        [Binding]
        public void Upgrade()
        {
            // The connecting window stays up until UpgradeCallback hides it or replaces its
            // content.
            GameController.Instance.UpgradeController.Upgrade(CurrentWeapon, UpgradeCallback);
            _resultWindow.ShowConnecting();
        }

        private void UpgradeHandler(string weaponId)
        {
            if (CurrentWeapon.Entity.ID == weaponId)
            {
                Draw();
            }
        }

        private void Draw()
        {
            var weapon = CurrentWeapon;
            // A scheduled upgrade for this weapon's ID decides between the countdown and the
            // button group. The button group uses the entry with the same ID from the controller's
            // weapon list.
            var upgrade = GameController.Instance.UpgradeController.SheduledUpgrades().FirstOrDefault(i => i.WeaponId == weapon.Entity.ID);
            var actualWeapon =
                    GameController.Instance.Weapons.Find(w => w.Entity.ID == CurrentWeapon.Entity.ID);

            ClearDraw();

            if (upgrade == null)
            {
                DrawButtonGroup(actualWeapon);
            }
            else
            {
                DrawUpgradingGroup(upgrade);
            }
        }

        private void ClearDraw()
        {
            _buttonGroup.SetActive(false);
            _upgradingGroup.SetActive(false);
            // Stopping coroutines ends the countdown from an earlier draw, so repeated draws do
            // not stack countdowns.
            StopAllCoroutines();
        }

        private void DrawButtonGroup(IWeapon weapon)
        {
            _buttonGroup.SetActive(true);
            // At max level the button is not interactable, and the text is the localized max-level
            // string instead of the cost.
            _upgradeButton.interactable = !weapon.IsMaxWeaponLvl();
            UpgradeValueTxt = weapon.IsMaxWeaponLvl() ? "ui_forge_weapon_max_level".Localize() : GetValueTxt(weapon.ActiveProperties.UpgradeData);
        }

        private void DrawUpgradingGroup(SheduledUpgrade upgrade)
        {
            _upgradingGroup.SetActive(true);
            var weapon = upgrade.GetWeapon();
            StartCoroutine(UpgradeUpdating(upgrade.EstimatedTimeInSeconds, weapon.ActiveProperties.UpgradeData));
        }

        /// <summary>
        /// For each cost entry, appends the icon of the currency parsed from the key, then the
        /// amount, then a space. Two costs give two icon-amount pairs with a trailing space.
        /// </summary>
        private string GetValueTxt(WeaponUpgradeData data)
        {
            var builder = new StringBuilder();
            foreach (var upgradeCost in data.UpgradeCosts)
            {
                builder.ApendCurrencyIcon(upgradeCost.Key.GetEnum<CurrencyType>()).Append(upgradeCost.Value).Append(" ");
            }

            return builder.ToString();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Counts down by one per real-time second, so it keeps ticking when the game is paused by
        /// time scale. The loop stops without a final update once time reaches zero or below. The
        /// panel is redrawn when the controller raises its complete event.
        /// </summary>
        private IEnumerator UpgradeUpdating(float time, WeaponUpgradeData data)
        {
            while (time > 0)
            {
                var timeSpan = System.TimeSpan.FromSeconds(time);

                // Progress is Lerp(1, 0, remaining / total). With 45 of 60 seconds left, t is 0.75
                // and the value is 0.25.
                UpgradeProcessValue = Mathf.Lerp(1, 0, time / data.UpgradeTimeInSeconds);
                // Shows the whole hours, minutes and seconds left. A start of 2.5 ticks 2.5, 1.5
                // and 0.5, showing 00:00:02, 00:00:01 and 00:00:00.
                TimeTxt = string.Format("{0:00}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
                time--;
                yield return new WaitForSecondsRealtime(1);


            }
        }

        private void UpgradeCallback(UpgradeResult result)
        {
            // UpgradeStarted hides the window and reloads inventory. NotEnoughResources offers an
            // exchange. Any other reason shows the error window.
            switch (result.Reason)
            {
                case UpgradeResultType.UpgradeStarted:
                {
                    _resultWindow.Hide();
                    CmdGetUserInventory.Get().Execute();
                    break;
                }
                case UpgradeResultType.NotEnoughResources:
                {
                    Redirect(result);
                    break;
                }

                default:
                {
                    _resultWindow.ShowError();
                    break;
                }
            }
        }

        private void Redirect(UpgradeResult result)
        {
            // Expects a NotEnoughUpgradeResult that holds an entry named after SR. Both the cast
            // and First throw if that does not hold.
            var notEnough = (NotEnoughUpgradeResult) result;
            var info = notEnough.Info.First(i => i.Name == CurrencyType.SR.ToString());
            int scrapNeed = info.Required - info.Owned;
            // Gold is the scrap shortfall divided by 3 and rounded up. Required 50 and Owned 40
            // give 10 scrap and ceil(3.33) = 4 gold.
            int gold = (int)Mathf.Ceil(scrapNeed / 3f);

            // The lambda captures both amounts, so OK exchanges exactly what the message showed.
            _resultWindow.ShowRedirect(scrapNeed, gold, ()=> OnAceptRedirect(scrapNeed, gold));
        }

        private void OnAceptRedirect(int scrapAmpount, int goldAmount)
        {
            var cmd = CmdExchangeCurrency.Get(CurrencyType.GO, goldAmount, CurrencyType.SR, scrapAmpount);
            // Success hides the window and failure shows the error. Inventory is reloaded in both
            // cases.
            cmd.AddListener(r =>
            {
                if (r.IsSuccess)
                {
                    _resultWindow.Hide();
                }
                else
                {
                    _resultWindow.ShowError();
                }
                CmdGetUserInventory.Get().Execute();
            });
            cmd.Execute();
            _resultWindow.ShowConnecting();            
        }
    }
}

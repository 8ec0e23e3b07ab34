/*
 * Drives the select button for the weapon being viewed. Draw runs when a non-null CurrentWeapon is
 * set and whenever the controller signals an active-weapon change. Draw compares IDs with the
 * controller's active weapon. The button is enabled with the select text only when the viewed
 * weapon is not already active.
 */
using System.ComponentModel;
using Core.Items.Types;
using Core;
using Localization;
using UnityEngine;
using UnityWeld.Binding;

namespace UI.Forge
{
    [Binding]
    public class WeaponSelectViewModel : MonoBehaviour, INotifyPropertyChanged
    {
        private IWeapon _currentWeapon;
        private bool _isButtonActive;
        private string _buttonTxt;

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
        public bool IsButtonActive
        {
            get { return _isButtonActive; }
            set
            {
                _isButtonActive = value;
                OnPropertyChanged("IsButtonActive");
            }
        }

        [Binding]
        public string ButtonTxt
        {
            get { return _buttonTxt; }
            set
            {
                _buttonTxt = value;
                OnPropertyChanged("ButtonTxt");
            }
        }
        
        private void OnEnable()
        {
            // Listening here means a selection made in another view also updates this button.
            GameController.Instance.OnWeaponChanged.AddListener(Draw);
        }

        private void OnDisable()
        {
            GameController.Instance.OnWeaponChanged.RemoveListener(Draw);
        }

        private void Draw()
        {
            // When the viewed weapon is already active, the button is disabled and shows the
            // selected-state text.
            bool isChoosed = GameController.Instance.CurrentWeapon.Entity.ID == CurrentWeapon.Entity.ID;
            IsButtonActive = !isChoosed;
            ButtonTxt = isChoosed
                ? "ui_forge_button_select_yes".Localize()
                : "ui_forge_button_select".Localize();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

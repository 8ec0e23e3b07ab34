/*
 * Lets the player step through the weapons they own and make the shown one active. CurrentWeapon
 * falls back to the controller's active weapon until one is set. The shift methods move it through
 * the owned list with wrap-around, and each change raises PropertyChanged.
 */
using System.ComponentModel;
using Core.Items.Types;
using UnityWeld.Binding;
using Core;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace UI.Forge
{
    [Binding]
    public class WeaponGUIViewModel : MonoBehaviour, INotifyPropertyChanged
    {
        private IWeapon _currentWeapon;
        
        [Binding]
        public IWeapon CurrentWeapon
        {
            get
            {
                // The fallback is stored, so later reads keep that weapon even if the controller's
                // active weapon changes.
                if (_currentWeapon == null)
                {
                   _currentWeapon = GameController.Instance.CurrentWeapon;
                }
                
                return _currentWeapon;
            }
            set
            {
               _currentWeapon = value;

               OnPropertyChanged("CurrentWeapon");
            }
        }

        [Binding]
        public void WeaponsShiftLeft()
        {
            ChangeCurrentWeapon(-1);
        }

        [Binding]
        public void WeaponsShiftRight()
        {
            ChangeCurrentWeapon(1);
        }

        [Binding]
        public void SelectWeapon()
        {
            GameController.Instance.SetActiveWeapon(CurrentWeapon);
        }

        public void ChangeCurrentWeapon(int shift)
        {
            List<IWeapon> ownedWeaponsList = GameController.Instance.Weapons.Where(weapon => weapon.IsOwned).ToList();

            var totalOwned = ownedWeaponsList.Count;
            
            if (totalOwned == 0)
            {
                return;
            }

            var currentIndex = ownedWeaponsList.FindIndex(i => i.Entity.ID == CurrentWeapon.Entity.ID);
            // Mathf.Repeat wraps the index. With 3 owned weapons, index 0 with shift -1 gives 2,
            // and index 2 with shift 1 gives 0. If the current weapon is not owned, FindIndex
            // gives -1, so shift 1 lands on 0.
            var nextIndex = (int)Mathf.Repeat(currentIndex + shift, totalOwned);
            CurrentWeapon = ownedWeaponsList.ElementAt(nextIndex);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

/*
 * Fills bound fields describing one weapon: its view object, localized name, displayed level and a
 * rich-text stats block. Draw runs when a non-null CurrentWeapon is set and when the upgrade
 * controller reports a completed upgrade for the same ID. Draw reads the weapon again from the
 * controller's list by ID. The stats block shows current damage and speed and, below max level,
 * the gain the next level brings, followed by the localized style.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using Core;
using Core.Items.Types;
using Localization;
using UI;
using UnityEngine;
using UnityWeld.Binding;
using Weapons;

namespace UI.Forge
{
    [Binding]
    public class WeaponInfoViewModel : MonoBehaviour, INotifyPropertyChanged
    {
        [SerializeField] private List<GameObject> _weaponViews = null;
        
        private IWeapon _currentWeapon;
        private string _weaponInfo;
        private string _weaonName;
        private int _weaponLvl;
        private GameObject _selectedWeaponView;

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
        public string WeaponInfo
        {
            get { return _weaponInfo; }
            set
            {
                _weaponInfo = value;
                OnPropertyChanged("WeaponInfo");
            }
        }

        [Binding]
        public string WeaponName
        {
            get { return _weaonName; }
            set
            {
                _weaonName = value;
                OnPropertyChanged("WeaponName");
            }
        }
        [Binding]
        public int WeaponLvl
        {
            get { return _weaponLvl; }
            set
            {
                // Stores one more than the value given, so level 0 reads back as 1. Writing the
                // getter's value back would add one again.
                _weaponLvl = value + 1;
                OnPropertyChanged("WeaponLvl");
            }
        }

        [Binding]
        public GameObject SelectedWeaponView
        {
            get { return _selectedWeaponView; }
            set
            {
                _selectedWeaponView = value;
                OnPropertyChanged("SelectedWeaponView");
            }
        }

        private void OnEnable()
        {
            GameController.Instance.UpgradeController.OnCompleteUpgrade += UpgradeCompleteHandler;
        }

        private void OnDisable()
        {
            GameController.Instance.UpgradeController.OnCompleteUpgrade -= UpgradeCompleteHandler;
        }

        private void UpgradeCompleteHandler(string weaponId)
        {
            if (CurrentWeapon.Entity.ID == weaponId)
            {
                Draw();
            }
        }

        private void Draw()
        {
            // Uses the entry with the same ID from the controller's list. The view is the object
            // whose name equals the prefab name, or null when none matches.
            var weapon = GameController.Instance.Weapons.Find(w => w.Entity.ID == CurrentWeapon.Entity.ID);
            SelectedWeaponView = _weaponViews.Find(i => i.name == weapon.Data.PrefabName);
            WeaponName = weapon.Data.ID.Localize();
            WeaponLvl = weapon.CurrentLevel;
            WeaponInfo = GetWeaponInfo(weapon);
        }

        private string GetWeaponInfo(IWeapon weapon)
        {
            WeaponLevelData prop = weapon.ActiveProperties;
            // At max level nextLvlProp is null, and the lines show current values only. Otherwise
            // it is the Upgrades entry at CurrentLevel + 1.
            WeaponLevelData nextLvlProp = weapon.IsMaxWeaponLvl() ? null : weapon.Data.Upgrades[weapon.CurrentLevel + 1];

            return new StringBuilder()
                .AppendFormat("{0} \n", GetWeaponDamageInfo(prop, nextLvlProp))
                .AppendFormat("{0} \n", GetWeaponSpeedInfo(prop, nextLvlProp))
                .AppendFormat("<sprite=4> {0}", weapon.Data.Style.ToString().Localize())
                .ToString();
        }
        
        private static string GetWeaponDamageInfo(WeaponLevelData prop)
        {
            return string.Format("<sprite=2> {0} - {1}", prop.MinDamage, prop.MaxDamage);
        }
        
        public static string GetWeaponDamageInfo(WeaponLevelData prop, WeaponLevelData nextLvlProp)
        {
            if (nextLvlProp == null)
            {
                return GetWeaponDamageInfo(prop);
            }

            // Gain in average damage. Current 10-20 and next 12-24 give 0.5 * (12 + 24 - 10 - 20)
            // = 3.
            float damage = 0.5f * (nextLvlProp.MinDamage + nextLvlProp.MaxDamage - prop.MinDamage - prop.MaxDamage);
            
            return string.Format("{0} <color=#105815>(+{1})</color>", 
                GetWeaponDamageInfo(prop), damage);
        }
        
        private string GetWeaponSpeedInfo(WeaponLevelData prop)
        {
            return string.Format("<sprite=3> {0}", prop.AnimationMod);
        }
        
        private string GetWeaponSpeedInfo(WeaponLevelData prop, WeaponLevelData nextLvlProp)
        {
            if (nextLvlProp == null)
            {
                return GetWeaponSpeedInfo(prop);
            }

            // Gain in AnimationMod, next minus current. For example, 1 to 1.5 shows (+0.5).
            float speed = nextLvlProp.AnimationMod - prop.AnimationMod;
            
            return string.Format("{0} <color=#105815>(+{1})</color>", 
                GetWeaponSpeedInfo(prop), speed);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

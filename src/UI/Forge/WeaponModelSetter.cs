/*
 * Shows one weapon model at a time: setting the selection hides the previous object and activates
 * the new one.
 */
namespace UI.Forge
{
    using UnityEngine;

    public class WeaponModelSetter : MonoBehaviour
    {
        [SerializeField] private GameObject _selectedWeapon;

        public GameObject SelectedWeapon
        {
            get { return this._selectedWeapon; }
            set
            {
                // Null is allowed on either side, meaning there is no previous model to hide or no
                // new one to show.
                if (this._selectedWeapon != null)
                {
                    this._selectedWeapon.SetActive(false);
                }

                this._selectedWeapon = value;

                if (this._selectedWeapon != null)
                {
                    this._selectedWeapon.SetActive(true);
                }
            }
        }
    }
}

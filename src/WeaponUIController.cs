/*
 * Drives the weapon browser: an index walks the game controller's weapon list, and each draw shows
 * the matching mesh, fills the name and stat labels and marks the equipped weapon. Arrows call
 * ChangeWeapon and the button calls Select. The controller's weapon-changed event triggers a
 * redraw, and that listener is registered only while the object is enabled. Upgrade goes through
 * the upgrade controller and redraws on its callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core;
using Core.Items.Types;
using Weapons;
using System.Linq;
using System.Text;
using TMPro;
using UI.Forge;

public class WeaponUIController : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _nameLabel;
    [SerializeField] private TextMeshProUGUI _descriptionLabel;

    [SerializeField] private Button _selectButton;
    [SerializeField] private TextMeshProUGUI _buttonLabel;

    [SerializeField] private List<GameObject> _weaponMeshes;

    private GameObject _currentMesh;
    private int _currentWeaponIndex;

    /// <summary>
    /// Index of the equipped weapon, matched by entity ID; falls back to 0 when it is not in the
    /// list.
    /// </summary>
    private int SelectedWeaponIndex
    {
        get
        {
            var data = GameController.Instance.CurrentWeapon;

            var index = GameController.Instance.Weapons.
                FindIndex(w => w.Entity.ID.Equals(data.Entity.ID));

            return index < 0 ? 0 : index;
        }
    }

    private int WeaponsMaxIndex
    {
        get { return GameController.Instance.Weapons.Count - 1; }
    }

    private void OnEnable()
    {
        GameController.Instance.OnWeaponChanged.AddListener(WeaponChangedHandler);

        // Each time the view opens, browsing starts on the equipped weapon rather than where it
        // last stopped.
        this._currentWeaponIndex = this.SelectedWeaponIndex;

        this.Draw();
    }

    private void OnDisable()
    {
        GameController.Instance.OnWeaponChanged.RemoveListener(WeaponChangedHandler);
    }

    private void Draw()
    {
        this.ClearDraw();

        var weapon = this.GetWeapon(this._currentWeaponIndex);

        // _weaponMeshes must hold an object named after each weapon's PrefabName, because the
        // found object is activated directly.
        this._currentMesh = this._weaponMeshes.Find(i => i.name == weapon.Data.PrefabName);
        this._currentMesh.SetActive(true);

        this._nameLabel.text = weapon.Data.Name;

        // This is a reference comparison, so the browsed weapon counts as selected only if it is
        // the same object as the equipped one.
        if (GameController.Instance.CurrentWeapon == weapon)
        {
            this._selectButton.interactable = false;
            this._buttonLabel.text = "<color=#105815>Selected</color>";
        }
        else
        {
            this._selectButton.interactable = true;
            this._buttonLabel.text = "Select";
        }

        this._descriptionLabel.text = this.GetWeaponInfo();
    }

    private void ClearDraw()
    {
        if (this._currentMesh != null)
        {
            this._currentMesh.SetActive(false);
        }
    }

    private string GetWeaponInfo()
    {
        var weapon = this.GetWeapon(this._currentWeaponIndex);
        var currentLevelData = weapon.ActiveProperties;
        // At the last level there is no next entry: its own stats show with no gains.
        var upgradeInfo = weapon.IsMaxWeaponLvl() ? null : weapon.Data.Upgrades.ElementAt(weapon.CurrentLevel + 1);
        var speedGain = upgradeInfo == null ? string.Empty : " <color=#105815>(+32)</color>";

        // Builds three blocks: damage text (with next-level gains when upgradeInfo is set), then
        // the animation modifier with its gain, then the style.
        return new StringBuilder().
            AppendFormat("{0} \n\n", WeaponInfoViewModel.GetWeaponDamageInfo(currentLevelData, upgradeInfo)).
            AppendFormat("<sprite=3> {0}{1} \n\n", currentLevelData.AnimationMod, speedGain).
            AppendFormat("<sprite=4> {0}", weapon.Data.Style)
                .ToString();
    }

    public void Select()
    {
        // Browsing onto the weapon that is already equipped does nothing, so SetActiveWeapon is
        // not called again.
        if (this._currentWeaponIndex == this.SelectedWeaponIndex)
        {
            return;
        }

        GameController.Instance.SetActiveWeapon(this.GetWeapon(this._currentWeaponIndex));
    }

    private void WeaponChangedHandler()
    {
        this.Draw();
    }

    public void ChangeWeapon(int shift)
    {
        // With a single weapon there is nothing to cycle to.
        if (this.WeaponsMaxIndex == 0)
        {
            return;
        }

        // Wraps around both ends: with three weapons, index 2 plus 1 gives Repeat(3, 3) = 0, and
        // index 0 minus 1 gives 2.
        this._currentWeaponIndex = (int)Mathf.Repeat(this._currentWeaponIndex + shift, this.WeaponsMaxIndex + 1);

        this.Draw();
    }

    /// <summary>
    /// Starts the upgrade of the current weapon and redraws once the server answers.
    /// </summary>
    public void Upgrade()
    {
        var weapon = GameController.Instance.CurrentWeapon;
        // Acts on the equipped weapon, whichever one is on display; the callback ignores the
        // result and only redraws.
        GameController.Instance.UpgradeController.Upgrade(weapon, result => this.Draw());
    }

    public void Degrade()
    {
        
    }

    private void OnUpgradeComplete(WeaponData obj)
    {
        
    }

    private IWeapon GetWeapon(int index)
    {
        return GameController.Instance.Weapons.ElementAt(index);
    }
}

public class SheduledUpgrade
{
    public SheduledUpgrade(string weaponId, float estimatedTimeInSeconds)
    {
        this.WeaponId = weaponId;
        this.EstimatedTimeInSeconds = estimatedTimeInSeconds;
    }

    public string WeaponId { get; private set; }

    public float EstimatedTimeInSeconds { get; private set; }

    public IWeapon GetWeapon()
    {
        // Resolved by ID on each call; returns null when no weapon has that ID.
        return GameController.Instance.Weapons.FirstOrDefault(w => w.Entity.ID == this.WeaponId);
    }
}

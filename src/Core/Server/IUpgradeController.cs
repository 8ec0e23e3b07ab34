using System;
using System.Collections.Generic;
using Core.Items.Types;

namespace Core.Server
{
    /// <summary>
    /// Weapon upgrades run by the server: events carry the weapon's entity ID.
    /// </summary>
    public interface IUpgradeController
    {
        event Action<string> OnStartUpgrade;
        event Action<string> OnCompleteUpgrade;

        void Upgrade(IWeapon weapon, Action<UpgradeResult> onUpgradeResult);
        void RestoreUpgrade(IWeapon weapon);
        void SpeedUpByAd(IWeapon weapon);
        IEnumerable<SheduledUpgrade> SheduledUpgrades();
    }
}

/*
 * Checks rules that hold once the game has started. The wallet refuses a change that would take a
 * currency below zero, and it reports whether it covers a weapon upgrade. Weapon levels past the
 * upgrade table fall back to the table's last entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Character;
using Weapons;
using Xunit;

public class RulesTests : GameTest
{
    [Fact]
    public void WalletNeverGoesBelowZeroAndCoversUpgradeCosts()
    {
        var game = StartGame();
        var changes = 0;
        Wallet.Instance.OnCurrencyChanged += () => changes++;
        var sword = game.Weapons[0];

        Assert.True(Wallet.Instance.CanUpgrade(sword));
        // SR starts at 20, so -21 would go below zero. The throw leaves both the balance and the
        // change count untouched.
        Assert.Throws<ArgumentOutOfRangeException>(() => Wallet.Instance.Change(Wallet.CurrencyType.SR, -21));
        Assert.Equal(20f, Wallet.Instance.Get(Wallet.CurrencyType.SR));
        Assert.Equal(0, changes);

        // 20 - 11 leaves 9 SR, which no longer covers the sword's upgrade. One change event fires.
        Wallet.Instance.Change(Wallet.CurrencyType.SR, -11);
        Assert.Equal(1, changes);
        Assert.False(Wallet.Instance.CanUpgrade(sword));
        Assert.False(Wallet.Instance.CanUpgrade(null));
    }

    [Fact]
    public void WeaponLevelsBeyondTheTableUseItsLastLevel()
    {
        var game = StartGame();
        var sword = (Weapon)game.Weapons[0];
        sword.Entity.ObjectMap = new Dictionary<string, string> { { "Level", "2" } };
        // At level 2 the sword counts as at its top level.
        Assert.True(sword.IsMaxWeaponLvl());

        sword.Entity.ObjectMap["Level"] = "7";

        // Level 7 is past the table, so the last upgrade becomes active, yet IsMaxWeaponLvl then
        // returns false.
        Assert.Same(sword.Data.Upgrades.Last(), sword.ActiveProperties);
        Assert.False(sword.IsMaxWeaponLvl());
        Assert.False(game.Weapons[2].IsOwned);
        Assert.Equal(1, game.PlayerInventory.GetItem("Knight").AsCharacter().CurrentLevel);
    }
}

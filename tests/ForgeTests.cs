/*
 * Drives the forge screens and the upgrade controller against fake server scripts. ForgeServer's
 * OnStartUpgrade refuses when the weapon has no further level or currency is short; otherwise it
 * deducts the cost and stamps the item's "UpgradeTs" with the finish time. OnCompleteUpgrade
 * removes that stamp and raises the item's "Level", and ExchangeCurrency moves amounts between
 * currencies. Item state lives only in CustomData, so seeding "Level" or "UpgradeTs" before
 * StartGame sets what sign-in restores. Time passes through EngineHost.Seconds and Frames, and the
 * tests check the views, the wallet, scheduled upgrades and the server-side data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Items.Types;
using PlayFab;
using PlayFab.ClientModels;
using TMPro;
using UI.Forge;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ForgeTests : GameTest
{
    /// <summary>The game server's upgrade scripts, answering as it would.</summary>
    private static void ForgeServer()
    {
        PlayFabHost.Register("OnStartUpgrade", (player, args) =>
        {
            // The item is found by the instance id the client sends; Single throws if no item or
            // several match.
            var item = player.Inventory.Single(i => i.ItemInstanceId == (string)args["ItemInstanceId"]);
            // Upgrades is indexed by the current level, so level 0 reads the step to level 1; null
            // upgrade data marks the last level.
            var upgrade = GameController.Instance.Weapons.Single(w => w.Entity.ID == item.ItemId).Data.Upgrades[Level(item)].UpgradeData;
            if (upgrade == null) return new { Reason = "MaxUpgradeReached" };
            var costs = upgrade.UpgradeCosts;
            // If any one currency falls short, the whole upgrade is refused and nothing is
            // deducted; the reply lists each currency's required and owned amounts.
            if (costs.Any(c => player.VirtualCurrency[c.Key] < c.Value))
                return new { Reason = "NotEnoughResources", Data = (object)costs.Select(c => new { Name = c.Key, Required = c.Value, Owned = player.VirtualCurrency[c.Key] }) };
            foreach (var cost in costs) player.VirtualCurrency[cost.Key] -= cost.Value;
            // The finish time is now plus the upgrade's duration, stored as Unix milliseconds in a
            // string; it is what the client reads back at sign-in.
            Data(item)["UpgradeTs"] = DateTimeOffset.UtcNow.AddSeconds(upgrade.UpgradeTimeInSeconds).ToUnixTimeMilliseconds().ToString();
            return new { Reason = "UpgradeStarted", Data = (object)new { UpgradeTime = (long)upgrade.UpgradeTimeInSeconds } };
        });
        PlayFabHost.Register("OnCompleteUpgrade", (player, args) =>
        {
            var item = player.Inventory.Single(i => i.ItemInstanceId == (string)args["ItemInstanceId"]);
            Data(item).Remove("UpgradeTs");
            // Level is read after it is written, so the reply carries the new level.
            Data(item)["Level"] = (Level(item) + 1).ToString();
            return new { item.ItemInstanceId, CurrentLevel = Level(item) };
        });
        PlayFabHost.Register("ExchangeCurrency", (player, args) =>
        {
            // The currency numbers in the arguments are turned into enum names, which serve as
            // wallet keys; the amounts are used as sent, with no balance check.
            player.VirtualCurrency[((Wallet.CurrencyType)(int)args["FromCurrency"]).ToString()] -= (int)args["FromAmount"];
            player.VirtualCurrency[((Wallet.CurrencyType)(int)args["ToCurrency"]).ToString()] += (int)args["ToAmount"];
            return new { Result = true };
        });
    }

    private static Dictionary<string, string> Data(ItemInstance item)
    {
        // A missing dictionary is created and stored on the item, so later writes stay with it.
        return item.CustomData ?? (item.CustomData = new Dictionary<string, string>());
    }

    private static int Level(ItemInstance item)
    {
        // Missing data or no "Level" key counts as level 0.
        return item.CustomData != null && item.CustomData.ContainsKey("Level") ? int.Parse(item.CustomData["Level"]) : 0;
    }

    private static IWeapon Weapon(string id)
    {
        return GameController.Instance.Weapons.Single(w => w.Entity.ID == id);
    }

    private static ItemInstance Instance(PlayFabPlayer player, string id)
    {
        return player.Inventory.Single(i => i.ItemId == id);
    }

    private GameObject _buttons;
    private GameObject _countdown;
    private UpgradingResultModelView _result;

    /// <summary>
    /// The forge's button group, countdown and result window are kept in fields so the tests can
    /// check which one is showing.
    /// </summary>
    private UpgradingViewModel Forge(string weapon)
    {
        _buttons = Named("buttons");
        _countdown = Named("countdown");
        _result = Make<UpgradingResultModelView>("_window", Named("window"));
        var forge = Make<UpgradingViewModel>("_buttonGroup", _buttons, "_upgradingGroup", _countdown, "_upgradeButton", Make<Button>(), "_resultWindow", _result);
        forge.CurrentWeapon = Weapon(weapon);
        return forge;
    }

    [Fact]
    public void BrowsingGoesThroughOwnedWeaponsAndShowsNextLevelGains()
    {
        var player = DevicePlayer("Axe", "Shield_Sword");
        // Stored level 1 is shown as WeaponLvl 2, just as the Sword with no level data shows 1.
        Data(Instance(player, "Axe"))["Level"] = "1";
        var game = StartGame();
        var gui = Make<WeaponGUIViewModel>();
        var select = Make<WeaponSelectViewModel>();
        var views = new List<GameObject> { Named("Sword_01"), Named("Axe_01") };
        var info = Make<WeaponInfoViewModel>("_weaponViews", views);

        // Shifting left from the first weapon wraps to the last owned one, and two shifts right
        // from there reach the Axe.
        gui.WeaponsShiftLeft();
        Assert.Equal("Shield_Sword", gui.CurrentWeapon.Entity.ID);
        gui.WeaponsShiftRight();
        gui.WeaponsShiftRight();
        Assert.Equal("Axe", gui.CurrentWeapon.Entity.ID);
        select.CurrentWeapon = gui.CurrentWeapon;
        Assert.True(select.IsButtonActive);
        Assert.Equal("Select", select.ButtonTxt);

        gui.SelectWeapon();
        Assert.Same(gui.CurrentWeapon, game.CurrentWeapon);
        Assert.False(select.IsButtonActive);
        Assert.Equal("Selected", select.ButtonTxt);

        info.CurrentWeapon = Weapon("Sword");
        Assert.Equal("Sword", info.WeaponName);
        Assert.Equal(1, info.WeaponLvl);
        Assert.Same(views[0], info.SelectedWeaponView);
        // At level 0 the Sword shows base damage 10 - 20 with a green +3 for the next level.
        Assert.StartsWith("<sprite=2> 10 - 20 <color=#105815>(+3)</color> \n<sprite=3> 1 <color=#105815>(+0.1", info.WeaponInfo);
        Assert.EndsWith("<sprite=4> One-handed", info.WeaponInfo);

        info.CurrentWeapon = Weapon("Axe");
        Assert.Equal(2, info.WeaponLvl);
        // The Axe at its last level shows no bracketed gains.
        Assert.Equal("<sprite=2> 22 - 36 \n<sprite=3> 0.85 \n<sprite=4> Two-handed", info.WeaponInfo);
    }

    [Fact]
    public void UpgradeStartsCountsDownAndCompletesToTheNextLevel()
    {
        ForgeServer();
        StartGame();
        var forge = Forge("Sword");
        Assert.True(_buttons.activeSelf);
        // The first upgrade costs 10 iron and 5 coins; after completion, the next costs 30 and 15.
        Assert.Equal("<sprite=\"atlass-for-tmp\" name=\"icon-iron\">10 <sprite=\"atlass-for-tmp\" name=\"icon-coins\">5 ", forge.UpgradeValueTxt);

        forge.Upgrade();
        // "Connecting..." stays until the server's answer arrives, which takes two frames.
        Assert.Equal("<size=58>Connecting...</size>", _result.Text);
        EngineHost.Frames(2);

        Assert.False(Get<GameObject>(_result, "_window").activeSelf);
        Assert.True(_countdown.activeSelf);
        // The countdown shows 59 seconds right after the start; 30 seconds later it shows 29 and a
        // progress of 0.5, which fits a 60-second upgrade.
        Assert.Equal("00:00:59", forge.TimeTxt);
        Assert.Equal(10f, Wallet.Instance.Get(Wallet.CurrencyType.SR));

        EngineHost.Seconds(30f);
        Assert.Equal("00:00:29", forge.TimeTxt);
        Assert.Equal(0.5f, forge.UpgradeProcessValue, 1);

        // 31 more seconds pass the finish time, so the upgrade completes and the buttons return.
        EngineHost.Seconds(31f);
        Assert.True(_buttons.activeSelf);
        Assert.False(_countdown.activeSelf);
        Assert.Equal(1, Weapon("Sword").CurrentLevel);
        Assert.Equal("<sprite=\"atlass-for-tmp\" name=\"icon-iron\">30 <sprite=\"atlass-for-tmp\" name=\"icon-coins\">15 ", forge.UpgradeValueTxt);
        Assert.Empty(GameController.Instance.UpgradeController.SheduledUpgrades());
    }

    [Fact]
    public void MissingScrapIsOfferedForGoldAndExchanged()
    {
        ForgeServer();
        // Five scrap is below the 10 the upgrade needs, so the server refuses.
        DevicePlayer().VirtualCurrency["SR"] = 5;
        StartGame();
        var forge = Forge("Sword");

        forge.Upgrade();
        EngineHost.Frames(2);

        Assert.Contains("Not enough money!", _result.Text);
        // The offer is to buy the missing 5 scrap for 2 gold.
        Assert.EndsWith("</size>5 for <size=130%><sprite=\"atlass-for-tmp\" name=\"icon-coins\"></size>2?</size>", _result.Text);
        Assert.True(_result.IsEnableOkButton);

        _result.OkButtonClick();
        Assert.Equal("<size=58>Connecting...</size>", _result.Text);
        EngineHost.Frames(3);

        Assert.False(Get<GameObject>(_result, "_window").activeSelf);
        // The exchange raises scrap from 5 to 10 and takes the 2 gold; the window closes and the
        // buttons show again.
        Assert.Equal(10f, Wallet.Instance.Get(Wallet.CurrencyType.SR));
        Assert.Equal(498f, Wallet.Instance.Get(Wallet.CurrencyType.GO));
        Assert.True(_buttons.activeSelf);
    }

    [Fact]
    public void UpgradesRunningAtSignInAreRestoredAndCompleted()
    {
        ForgeServer();
        var player = DevicePlayer("Axe");
        // The Sword's stamp already lies 5 seconds in the past, so sign-in completes it; the Axe's
        // lies 30 seconds ahead, so it is restored as running.
        Data(Instance(player, "Sword"))["UpgradeTs"] = DateTimeOffset.UtcNow.AddSeconds(-5).ToUnixTimeMilliseconds().ToString();
        Data(Instance(player, "Axe"))["UpgradeTs"] = DateTimeOffset.UtcNow.AddSeconds(30).ToUnixTimeMilliseconds().ToString();

        StartGame();

        Assert.Equal(1, Weapon("Sword").CurrentLevel);
        var running = GameController.Instance.UpgradeController.SheduledUpgrades().Single();
        Assert.Equal("Axe", running.WeaponId);
        // The range allows for the time that passes during start-up.
        Assert.InRange(running.EstimatedTimeInSeconds, 27f, 30f);

        EngineHost.Seconds(30f);
        Assert.Equal(1, Weapon("Axe").CurrentLevel);
        // Completion removes the stamp from the server-side item.
        Assert.Null(Instance(player, "Axe").CustomData.GetValueOrDefault("UpgradeTs"));
    }

    [Fact]
    public void SpeedUpByAdCompletesAtOnce()
    {
        ForgeServer();
        StartGame();
        var forge = Forge("Sword");
        forge.Upgrade();
        EngineHost.Frames(2);
        Assert.True(_countdown.activeSelf);

        // Speeding up by ad completes the upgrade at once instead of waiting for the countdown.
        GameController.Instance.UpgradeController.SpeedUpByAd(Weapon("Sword"));
        EngineHost.Frames(2);

        Assert.Equal(1, Weapon("Sword").CurrentLevel);
        Assert.True(_buttons.activeSelf);

        // The replaced countdown's end asks for no second completion.
        EngineHost.Seconds(61f);
        Assert.Equal(1, Weapon("Sword").CurrentLevel);
        // The server-side level stays "1", so no second completion reached the server.
        Assert.Equal("1", Instance(Me, "Sword").CustomData["Level"]);
    }

    [Fact]
    public void OldWeaponScreenBrowsesSelectsAndUpgrades()
    {
        ForgeServer();
        DevicePlayer("Axe");
        var game = StartGame();
        var meshes = new List<GameObject> { Named("Sword_01"), Named("Axe_01"), Named("Shield_Sword_01") };
        var name = Make<TextMeshProUGUI>();
        var description = Make<TextMeshProUGUI>();
        var buttonLabel = Make<TextMeshProUGUI>();
        var screen = Make<WeaponUIController>("_nameLabel", name, "_descriptionLabel", description, "_selectButton", Make<Button>(), "_buttonLabel", buttonLabel, "_weaponMeshes", meshes);

        Assert.Equal("Sword", name.text);
        // The screen opens on the Sword, which is already selected.
        Assert.Equal("<color=#105815>Selected</color>", buttonLabel.text);
        Assert.StartsWith("<sprite=2> 10 - 20 <color=#105815>(+3)</color>", description.text);

        // One step back from the Sword wraps to the sword and shield, the third mesh; a second
        // step reaches the Axe, which is not yet selected.
        screen.ChangeWeapon(-1);
        Assert.Equal("Sword and shield", name.text);
        Assert.True(meshes[2].activeSelf);
        Assert.False(meshes[0].activeSelf);
        screen.ChangeWeapon(-1);
        Assert.Equal("Select", buttonLabel.text);

        screen.Select();
        Assert.Same(game.Weapons[1], game.CurrentWeapon);
        Assert.Equal("<color=#105815>Selected</color>", buttonLabel.text);

        screen.Upgrade();
        EngineHost.Frames(1);
        Assert.Equal("Axe", GameController.Instance.UpgradeController.SheduledUpgrades().Single().WeaponId);
        // Starting the Axe's upgrade leaves no scrap, and the screen stays on the Axe.
        Assert.Equal(0, Me.VirtualCurrency["SR"]);
        Assert.Equal("Axe", name.text);
    }

    [Fact]
    public void OldWeaponScreenShowsALastLevelsOwnStats()
    {
        var player = DevicePlayer("Axe");
        Data(Instance(player, "Axe"))["Level"] = "1";
        StartGame();
        var description = Make<TextMeshProUGUI>();
        var meshes = new List<GameObject> { Named("Sword_01"), Named("Axe_01"), Named("Shield_Sword_01") };
        var screen = Make<WeaponUIController>("_nameLabel", Make<TextMeshProUGUI>(), "_descriptionLabel", description, "_selectButton", Make<Button>(), "_buttonLabel", Make<TextMeshProUGUI>(), "_weaponMeshes", meshes);

        screen.ChangeWeapon(1);

        // The Axe at its last level shows its own stats, with double line breaks and the "TwoHand"
        // label instead of "Two-handed".
        Assert.Equal("<sprite=2> 22 - 36 \n\n<sprite=3> 0.85 \n\n<sprite=4> TwoHand", description.text);
    }

    [Fact]
    public void RepeatedRequestsAreDroppedAndFailedCompletionsRetried()
    {
        ForgeServer();
        var failures = 1;
        // This registration takes the place of ForgeServer's completion script: the first call
        // throws "busy" and later calls set level 1.
        PlayFabHost.Register("OnCompleteUpgrade", (player, args) =>
        {
            if (failures-- > 0) throw new InvalidOperationException("busy");
            var item = player.Inventory.Single(i => i.ItemInstanceId == (string)args["ItemInstanceId"]);
            Data(item)["Level"] = "1";
            return new { item.ItemInstanceId, CurrentLevel = 1 };
        });
        StartGame();
        var results = new List<UpgradeResultType>();
        var upgrades = GameController.Instance.UpgradeController;

        upgrades.Upgrade(Weapon("Sword"), r => results.Add(r.Reason));
        // The second request comes while the first is still pending and is dropped: only one
        // result arrives and only one cost is deducted, leaving 10 scrap.
        upgrades.Upgrade(Weapon("Sword"), r => results.Add(r.Reason));
        EngineHost.Frames(1);
        Assert.Equal(new[] { UpgradeResultType.UpgradeStarted }, results);
        Assert.Equal(10, Me.VirtualCurrency["SR"]);

        upgrades.SpeedUpByAd(Weapon("Sword"));
        EngineHost.Frames(2);
        // The first completion fails, so the level stays 0.
        Assert.Equal(0, Weapon("Sword").CurrentLevel);
        EngineHost.Seconds(3.1f);
        // A retry succeeds within the 3.1 seconds waited.
        Assert.Equal(1, Weapon("Sword").CurrentLevel);
    }
}

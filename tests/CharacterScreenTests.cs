/*
 * Checks views of the character screen against the player's inventory and the game's current
 * selection. Each test seeds the device player's inventory before StartGame, so sign-in reads that
 * data, and then builds components whose private fields are filled by name. The level label and
 * experience bar read the chosen character's item data, and the lootbox counter reads inventory
 * refreshes. The character visual switches model, weapon mesh and animator controller when the
 * selection changes.
 */
using System.Collections.Generic;
using Core.Character;
using TMPro;
using UI.SelectCharacterScene;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CharacterScreenTests : GameTest
{
    [Fact]
    public void LevelAndExpBarFollowTheCharacter()
    {
        // Level 2 with 150 experience is expected to show "2" and fill a quarter of the bar.
        DevicePlayer().Inventory.Find(i => i.ItemId == "Knight").CustomData = new Dictionary<string, string> { { "Level", "2" }, { "Exp", "150" } };
        var game = StartGame();
        var label = Make<TextMeshProUGUI>();
        var bar = Make<Image>();

        Make<CharacterLevelDrawer>("_levelLabel", label, "_fillerImage", bar);

        Assert.Equal("2", label.text);
        Assert.Equal(0.25f, bar.fillAmount, 3);

        // A character the player does not own has no inventory item: the defaults stay.
        game.SetCharacter(game.Characters[1]);
        Assert.Equal("1", label.text);
        Assert.Equal(0f, bar.fillAmount);
    }

    [Fact]
    public void LootboxesOfEveryKindAreCounted()
    {
        DevicePlayer("Lootbox_mini", "Lootbox_big");
        StartGame();
        var view = Named("view", true);
        var label = Make<TextMeshProUGUI>();
        // The button also lists a kind the player holds none of, so a missing kind must not break
        // the count.
        var button = Make<LootboxSceneButtonModelView>("LootBoxesID", new[] { "Lootbox_mini", "Lootbox_big", "Lootbox_gold" });
        Make<LootboxCountDrawer>("_view", view, "_label", label);
        EngineHost.Frames(1);

        Assert.Equal("3", label.text);
        Assert.True(view.activeSelf);
        Assert.Equal(3, button.LootboxCount);

        // The server-side inventory loses every lootbox, and the client's inventory command is run
        // again so the views receive the empty result; one frame lets them redraw.
        Me.Inventory.RemoveAll(i => i.ItemClass == "Lootbox");
        Core.Commands.Social.Playfab.CmdGetUserInventory.Get().Execute();
        EngineHost.Frames(1);

        Assert.Equal("0", label.text);
        Assert.False(view.activeSelf);
        Assert.Equal(0, button.LootboxCount);
    }

    [Fact]
    public void VisualShowsTheChosenCharacterAndWeapon()
    {
        DevicePlayer("Axe");
        var game = StartGame();
        // The models and weapons are listed in the same order as game.Characters and game.Weapons,
        // so selecting index 1 must show models[1] and weapons[1].
        var models = new List<GameObject> { Named("Character_Knight_01"), Named("Character_Skeleton_01") };
        var weapons = new List<GameObject> { Named("Sword_01"), Named("Axe_01"), Named("Shield_Sword_01") };
        var controllers = new[] { new RuntimeAnimatorController(), new RuntimeAnimatorController(), new RuntimeAnimatorController() };
        var go = Named("Hero");
        var animator = go.AddComponent<Animator>();
        Set(go.AddComponent<CharacterVisual>(), "_models", models, "_weaponsVisual", weapons, "_animatorControllers", controllers);
        // The object is activated only after its fields are set, so whatever runs on activation
        // finds the lists filled.
        go.SetActive(true);
        var visual = go.GetComponent<CharacterVisual>();

        // With nothing changed yet, the first character, weapon and controller are the ones shown.
        Assert.Same(models[0], visual.ActiveModel);
        Assert.Same(weapons[0], visual.CurrentWeaponVisual);
        Assert.Same(controllers[0], animator.runtimeAnimatorController);

        game.SetCharacter(game.Characters[1]);
        game.SetActiveWeapon(game.Weapons[1]);

        Assert.Same(models[1], visual.ActiveModel);
        Assert.False(models[0].activeSelf);
        Assert.True(weapons[1].activeSelf);
        Assert.False(weapons[0].activeSelf);
        Assert.Same(controllers[1], animator.runtimeAnimatorController);
    }
}

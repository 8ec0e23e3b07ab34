/*
 * Tests that starting the game signs in, loads title and player data into the game controller,
 * wallet and inventory, and links a Google account when one is signed in. Each test arranges title
 * or player data through the GameTest helpers, calls StartGame, and then reads the resulting
 * singletons and game state.
 */
using System;
using System.Linq;
using Core;
using Core.Network;
using Core.Commands.Social.Playfab;
using Core.Network.Social;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartSignsInByDeviceAndLoadsTheTitleAndThePlayer()
    {
        // A catalog item without tags loads; a character the catalog does not know is logged and skipped.
        ChangeTitle(t => t["Catalog"][5]["Tags"] = null);
        // Ghost is not a catalog item, so it is the source of the single expected error checked at
        // the end and is absent from the character list.
        DevicePlayer("Axe").Inventory.Add(new ItemInstance { ItemId = "Ghost", ItemInstanceId = "g", ItemClass = "Character" });

        var game = StartGame();

        Assert.Equal(Me.CustomId, PlayFab.PlayFabSettings.DeviceUniqueIdentifier);
        // A device-only sign-in leaves the social id empty.
        Assert.True(string.IsNullOrEmpty(GPGSPlayfabSocial.Instance.SocialId));
        // The range 0 to 30 requires the synced server time to be no later than now and at most 30
        // seconds behind it.
        Assert.InRange((DateTime.UtcNow - NetworkController.Instance.ServerTime).TotalSeconds, 0, 30);
        Assert.Equal(new[] { "Knight", "Skeleton" }, game.Characters.Select(c => c.ID));
        Assert.Equal(new[] { true, false }, game.Characters.Select(c => c.IsOwned));
        Assert.Equal(Me.Characters.Single().CharacterId, game.CurrentCharacter.CharacterServerUID);
        Assert.Equal(new[] { "Sword", "Axe", "Shield_Sword" }, game.Weapons.Select(w => w.Entity.ID));
        Assert.Equal(new[] { true, true, false }, game.Weapons.Select(w => w.IsOwned));
        Assert.Equal(Weapons.WeaponStyleType.TwoHand, game.Weapons[1].Data.Style);
        Assert.Equal(500f, Wallet.Instance.Get(Wallet.CurrencyType.GO));
        Assert.Equal(20f, Wallet.Instance.Get(Wallet.CurrencyType.SR));
        Assert.Equal(1, game.PlayerInventory.GetItem("Lootbox_mini").Count);
        Assert.Equal(6, game.ShopConfig.Count);
        Assert.Equal(300, game.Levels.GetInfoAround(2).Right.Overall);
        Assert.Contains("Error: character with id:Ghost not exists", EngineHost.Errors);
        Assert.Single(EngineHost.Errors);
    }

    [Fact]
    public void GoogleSignInLinksTheNewAccountAndSignsInByGoogleAfterARestart()
    {
        GooglePlayGames.GoogleHost.SignIn("google-7", "code-7");

        StartGame();
        var player = Me;
        Assert.Equal("google-7", player.GoogleId);
        Assert.Equal("google-7", GPGSPlayfabSocial.Instance.SocialId);

        // Clearing the custom id means the restarted game can reach this account only through its
        // Google id, so Assert.Same proves the Google sign-in path.
        player.CustomId = null;
        EngineHost.Restart();
        StartGame();

        Assert.Same(player, Me);
        Assert.Equal(2, GameController.Instance.Characters.Count);
    }

    [Fact]
    public void SigningInAgainWhileSignedInLinksGoogleAndReportsOnce()
    {
        StartGame();
        GooglePlayGames.GoogleHost.SignIn("google-7", "code-7");
        var results = 0;
        // The listener counts reports, so one extra or duplicate callback would fail the assertion
        // below.
        var auth = CmdAuthenticate.Get();
        auth.AddListener(r => results++);

        auth.Execute();
        // Six frames give the asynchronous sign-in and linking time to finish before results are
        // checked.
        EngineHost.Frames(6);

        Assert.Equal(1, results);
        Assert.Equal("google-7", Me.GoogleId);
    }
}

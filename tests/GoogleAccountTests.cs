/*
 * Checks linking a Google Play Games account from the settings view in three cases: a refused
 * sign-in, a new link on the current account, and a credential already tied to another account,
 * which switches to that account and reloads the first scene. Each test starts the game, builds
 * the settings view, optionally queues a sign-in on GoogleHost, then advances engine frames or
 * seconds so the asynchronous calls can finish.
 */
using System.Linq;
using Core.Network.Social;
using GooglePlayGames;
using PlayFab;
using Sample.COMMAND.UI;
using UnityEngine;
using Xunit;

public class GoogleAccountTests : GameTest
{
    private static SettingsViewModel Settings()
    {
        var settings = Make<SettingsViewModel>();
        // One frame passes before the view is used, so any per-frame setup it does has already
        // run.
        EngineHost.Frames(1);
        return settings;
    }

    [Fact]
    public void RefusedSignInShowsTheErrorModal()
    {
        StartGame();
        var settings = Settings();

        settings.ConnectToGPGS();
        Assert.Equal("Signing in with Google Play Games...", LoadingViewModel.Instance.Text);
        // No sign-in was queued on GoogleHost, so the attempt is refused. Two frames are enough
        // for the loading text to clear and the error modal to appear.
        EngineHost.Frames(2);

        Assert.False(LoadingViewModel.Instance.IsShown);
        Assert.Equal("Could not sign in. Check your connection.", ModalViewModel.Instance.Text);
        Assert.False(settings.IsConnected);
    }

    [Fact]
    public void NewLinkConnectsTheAccount()
    {
        StartGame();
        var settings = Settings();
        GoogleHost.SignIn("google-1", "code-1");

        settings.ConnectToGPGS();
        EngineHost.Frames(4);

        Assert.True(settings.IsConnected);
        Assert.Equal("google-1", Me.GoogleId);
        Assert.False(LoadingViewModel.Instance.IsShown);
        Assert.False(ModalViewModel.Instance.IsShown);
    }

    [Fact]
    public void AnotherAccountsCredentialSignsInAgainAndReloads()
    {
        // The other account already holds the Google id and owns Axe, so the final asserts can
        // tell that its data was loaded rather than this device's.
        var other = PlayFabHost.CreatePlayer("other-device");
        other.Grant("Axe");
        other.GoogleId = "google-1";
        var game = StartGame();
        var settings = Settings();
        GoogleHost.SignIn("google-1", "code-1");

        settings.ConnectToGPGS();
        EngineHost.Seconds(1f);

        Assert.Equal(other.PlayFabId, GPGSPlayfabSocial.Instance.PlayerID);
        Assert.Equal("google-1", GPGSPlayfabSocial.Instance.SocialId);
        Assert.Contains("SceneManager.LoadScene 0", EngineHost.Log);
        // Unity's overloaded == reports a destroyed object as null, and the scene reload destroys
        // the settings view.
        Assert.True(settings == null);
        Assert.True(game.Weapons.Single(w => w.Entity.ID == "Axe").IsOwned);
    }
}

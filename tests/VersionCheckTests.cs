/*
 * Tests the version check run at start. A newer AppVersion in title data shows an update prompt
 * that cannot be closed, a matching version shows nothing, and a failed read shows a retry prompt
 * that checks again.
 */
using Core.Commands.Social.Playfab;
using Sample.COMMAND.UI;
using UnityEngine;
using Xunit;

public class VersionCheckTests : GameTest
{
    [Fact]
    public void NewerVersionShowsUpdatePromptThatCannotBeClosed()
    {
        // Raising AppVersion in title data to 6 makes the published version newer than the running
        // one.
        ChangeTitle(t => t["Data"]["AppVersion"]["AppVersion"] = 6);
        StartGame();
        var modal = ModalViewModel.Instance;

        Assert.True(modal.IsShown);
        Assert.Equal("A new version of the game is out. Please update to keep playing.", modal.Text);
        Assert.False(modal.IsEnableSecondButton);
        Assert.False(LoadingViewModel.Instance.IsShown);

        // Clicking logs exactly one store URL open and leaves the prompt shown, so it cannot be
        // dismissed.
        modal.ButtonClick();

        Assert.Single(EngineHost.Log, l => l == "Application.OpenURL market://details?id=com.IxreVik.SlashPolygon");
        Assert.True(modal.IsShown);
    }

    [Fact]
    public void CurrentVersionShowsNothing()
    {
        StartGame();

        Assert.False(ModalViewModel.Instance.IsShown);
        Assert.False(LoadingViewModel.Instance.IsShown);
    }

    [Fact]
    public void FailedReadShowsRetryPromptThatChecksAgain()
    {
        StartGame();
        // Forgetting the credentials makes the next version read fail.
        PlayFab.PlayFabClientAPI.ForgetAllCredentials();

        CmdCheckVersion.Get().Execute();
        Assert.Equal("Checking for updates...", LoadingViewModel.Instance.Text);
        EngineHost.Frames(2);

        var modal = ModalViewModel.Instance;
        Assert.Equal("Could not check the game version.", modal.Text);
        Assert.Equal("Try again", modal.ButtonText);
        Assert.False(LoadingViewModel.Instance.IsShown);

        // Try again hides the prompt and shows loading; the repeated read fails again, so the
        // prompt is back after two frames.
        modal.ButtonClick();
        Assert.False(modal.IsShown);
        Assert.True(LoadingViewModel.Instance.IsShown);
        EngineHost.Frames(2);
        Assert.True(modal.IsShown);
    }
}

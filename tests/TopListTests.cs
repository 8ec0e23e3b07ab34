/*
 * Tests the leaderboard view model, once with a registered fake GetSeasonLeaderboard handler and
 * once without one.
 */
using System.Linq;
using PlayFab;
using UI.Toplist;
using UnityEngine;
using Xunit;

public class TopListTests : GameTest
{
    [Fact]
    public void ShowsTheFiveBestPositions()
    {
        // Positions are shuffled and StatValue is 100 minus the position, so the expected list P0
        // to P4 shows that the rows are ordered by position and cut to five, with P0 scoring 100.
        PlayFabHost.Register("GetSeasonLeaderboard", (player, args) => new
        {
            top = new { Leaderboard = new[] { 4, 2, 6, 0, 1, 5, 3 }.Select(p => new { PlayFabId = "P" + p, StatValue = 100 - p, Position = p }) },
            aroundUser = new { Leaderboard = new[] { new { PlayFabId = player.PlayFabId, StatValue = 0, Position = 40 } } }
        });
        StartGame();
        var loading = Named("loading", true);

        // Make puts the loading object into the private _loadingView field so the test can watch
        // it being hidden.
        var top = Make<TopListViewModel>("_loadingView", loading);
        EngineHost.Frames(2);

        Assert.Equal(new[] { "P0", "P1", "P2", "P3", "P4" }, top.Players.Select(p => p.PlayerName));
        Assert.Equal("0", top.Players[0].Position);
        Assert.Equal("100 <sprite=2>", top.Players[0].Points);
        Assert.False(loading.activeSelf);
    }

    [Fact]
    public void FailedRequestKeepsTheLoadingView()
    {
        // No handler is registered here, so the leaderboard request fails.
        StartGame();
        var loading = Named("loading", true);

        var top = Make<TopListViewModel>("_loadingView", loading);
        EngineHost.Frames(2);

        Assert.Empty(top.Players);
        Assert.True(loading.activeSelf);
        Assert.Contains("Error: Can't receive leaderboard!", EngineHost.Errors);
    }
}

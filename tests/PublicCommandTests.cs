/*
 * Runs network commands directly against the PlayFab host and reads their results. It covers user
 * data read by key for this or another player, store items turned into product models, and the
 * delayed answers of the test purchase strategy. Run attaches a listener, executes the command and
 * advances one frame, so the reply is in before the result is returned.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Commands.Net;
using Core.Commands.Social.Playfab;
using Shop.Strategies;
using UnityEngine;
using Xunit;

public class PublicCommandTests : GameTest
{
    private static NetCommandResult Run(NetCommand command)
    {
        // Stays null if no reply arrives within the frame, and the caller's cast or property read
        // then fails.
        NetCommandResult result = null;
        command.AddListener(r => result = r);
        command.Execute();
        EngineHost.Frames(1);
        return result;
    }

    [Fact]
    public void UserDataIsReadByKeyForThisOrAnotherPlayer()
    {
        var other = PlayFab.PlayFabHost.CreatePlayer("other");
        other.Data["Title"] = "Champion";
        StartGame();
        Me.Data["Rank"] = "7";
        Me.Data["Tag"] = "blue";

        // "Missing" is requested but never set, and "Tag" is set but not requested.
        var mine = (GetUserDataResult)Run(CmdGetUserData.Get(new List<string> { "Rank", "Missing" }));
        // A null key list with another player's id reads that player's data, so "Title" comes back
        // even though no key was named.
        var theirs = (GetUserDataResult)Run(CmdGetUserData.Get(null, other.PlayFabId));

        Assert.Equal("7", mine.GetValue("Rank"));
        // A key that was not fetched reads as an empty string rather than an error.
        Assert.Equal(string.Empty, mine.GetValue("Tag"));
        Assert.Equal("Champion", theirs.GetValue("Title"));
        // An unknown player id makes the command fail.
        Assert.False(Run(CmdGetUserData.Get(null, "nobody")).IsSuccess);
    }

    [Fact]
    public void StoreItemsBecomeProductsWithTheirPrices()
    {
        StartGame();

        var store = (CmdLoadStoreResult)Run(CmdLoadStoreItems.Get("Main"));

        // Products come in the order of store "Main". The last one, Gold_pack, has a single
        // real-money price of 99.
        Assert.Equal(new[] { "Axe", "Lootbox_big", "Gold_pack" }, store.Models.Select(m => m.ID));
        Assert.All(store.Models, m => Assert.Equal("Main", m.Category));
        var gold = store.Models.Last().Currencies.Single();
        Assert.Equal(Wallet.CurrencyType.RM, gold.Type);
        Assert.Equal("99", gold.Value);
        Assert.Equal("Consumable", store.Models.First().ProductType);
        // A store id the host does not have gives a failed result.
        Assert.False(Run(CmdLoadStoreItems.Get("Closed")).IsSuccess);
    }

    [Fact]
    public void TestStrategyAnswersEachBuyWithinSixSeconds()
    {
        var products = new List<IProductModel> { new StoreItem { ID = "a" }, new StoreItem { ID = "b" } };
        var results = new List<IPurchaseResult>();
        var strategy = new TestStrategy(products, results.Add);

        strategy.Buy(products[0]);
        strategy.Buy(null);
        // Waiting 6.1 seconds covers both answers, including the one for a null product.
        EngineHost.Seconds(6.1f);

        Assert.Equal(2, results.Count);
        // Any of the three outcomes is accepted for a real product, while the null product gets
        // Error.
        Assert.Contains(results.Single(r => r.model != null).Result, new[] { ResultType.Success, ResultType.NotEnoughMoney, ResultType.Error });
        Assert.Equal(ResultType.Error, results.Single(r => r.model == null).Result);
        Assert.False(strategy.IsValid(null));
    }
}

/*
 * Checks the shop against the PlayFab, ads and store hosts. Category and product views fill with
 * localized names and prices, and gold, rewarded-video and real-money purchases end with the
 * matching message. Lootbox and currency grants reach the inventory and the wallet. PurchaseUi
 * starts the game and builds the purchase panel whose text and close button the tests read. Buy
 * clicks a product view, waits three frames and expects the close button to show that the answer
 * is final. Some tests call strategies or ShopController directly to reach cases the UI cannot.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Commands.Social.Playfab;
using PlayFab;
using Shop;
using Shop.Data;
using Shop.Strategies;
using TMPro;
using UI.Shop;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>
    /// Set by PurchaseUi and read by Buy, so PurchaseUi must run first in any test that uses Buy.
    /// </summary>
    private TextMeshProUGUI _text;
    private GameObject _close;

    private ShopPurchaseUIController PurchaseUi()
    {
        StartGame();
        _text = Make<TextMeshProUGUI>();
        _close = Named("close");
        return Make<ShopPurchaseUIController>("_view", Named("view"), "_text", _text, "_closeButton", _close);
    }

    private static IProductModel Product(string id)
    {
        // Single throws if the id is missing from ShopController's products or appears twice.
        return ShopController.Instance.Products.Single(p => p.ID == id);
    }

    /// <summary>Buys as the product's button does and waits for the answer.</summary>
    private string Buy(string id)
    {
        // FindObjectOfType finds the panel that PurchaseUi built, so Buy needs only the product
        // id.
        Make<ConcreteProductViewModel>("_productID", id, "_purchaseUi", Object.FindObjectOfType<ShopPurchaseUIController>()).ClickHandler();
        EngineHost.Frames(3);
        // The close button is hidden while connecting and shown once the answer is in.
        Assert.True(_close.activeSelf);
        return _text.text;
    }

    [Fact]
    public void CategoryAndProductViewsShowLocalizedNamesAndPrices()
    {
        var ui = PurchaseUi();

        var weapons = Make<ShopViewModel>("_shopID", "Weapons", "_purchaseUi", ui);
        var lootbox = Make<ConcreteProductViewModel>("_productID", "Lootbox_mini", "_purchaseUi", ui);
        var axe = Make<ConcreteProductViewModel>("_productID", "Axe", "_purchaseUi", ui);

        // The Weapons category lists its items in this order with localized names. A price is a
        // TMP coin sprite tag followed by the amount.
        Assert.Equal(new[] { "Axe", "Sword and shield" }, weapons.Items.Select(i => i.ItemName));
        Assert.Equal("<size=120%><sprite=\"atlass-for-tmp\" name=\"icon-coins\"></size>250", weapons.Items[1].ItemValue);
        Assert.Equal("Axe", weapons.Items[0].ItemIcon.name);
        Assert.Equal("Small lootbox", lootbox.Name);
        // A video-priced product shows a watch prompt instead of an amount.
        Assert.Equal("Watch and get", lootbox.Value);
        Assert.Equal(weapons.Items[0].ItemValue, axe.Value);

        // A view set up while hidden draws when it is shown.
        var hidden = Named("hidden");
        // The component is added to an inactive object, so its fields are set before it wakes. It
        // draws its two lootbox items only when the object is shown.
        var later = hidden.AddComponent<ShopViewModel>();
        Set(later, "_shopID", "Lootboxes", "_purchaseUi", ui);
        hidden.SetActive(true);
        Assert.Equal(2, later.Items.Count);
    }

    [Fact]
    public void GoldBuysOnTheServerOnlyWhenTheWalletCoversThePrice()
    {
        PurchaseUi();

        // The button is clicked directly, so the panel can be checked mid-purchase: connecting
        // text shown, close button hidden.
        Make<ConcreteProductViewModel>("_productID", "Axe", "_purchaseUi", Object.FindObjectOfType<ShopPurchaseUIController>()).ClickHandler();
        Assert.Equal("Connecting...", _text.text);
        Assert.False(_close.activeSelf);
        EngineHost.Frames(3);

        Assert.Equal("Axe is yours!", _text.text);
        Assert.Equal(200f, Wallet.Instance.Get(Wallet.CurrencyType.GO));
        Assert.True(GameController.Instance.Weapons.Single(w => w.Entity.ID == "Axe").IsOwned);

        // The second Axe is refused, and the server's gold and inventory stay as the first
        // purchase left them.
        Assert.Equal("Not enough money for Axe.", Buy("Axe"));
        Assert.Equal(200, Me.VirtualCurrency["GO"]);
        Assert.Single(Me.Inventory, i => i.ItemId == "Axe");

        // A product with no gold price is refused with an answer.
        var results = new List<IPurchaseResult>();
        // The Error answer arrives through the callback given to the strategy, not through
        // ShopController.
        new GoldStrategy(results.Add).Buy(Product("Lootbox_mini"));
        Assert.Equal(ResultType.Error, results.Single().Result);
    }

    [Fact]
    public void RewardedVideoBuysWhenTheAdIsWatchedToTheEnd()
    {
        // Registered before the game starts. The server function grants one Lootbox_mini and
        // reports the grant.
        PlayFabHost.Register("GiveLootbox", (player, args) => new
        {
            ItemGrantResults = new[] { player.Grant("Lootbox_mini") }.Select(i => new { i.ItemId, i.ItemInstanceId, Result = true })
        });
        PurchaseUi();

        Assert.Equal("Small lootbox is yours!", Buy("Lootbox_mini"));
        EngineHost.Frames(2);
        // Two means the account already held one Lootbox_mini before this purchase.
        Assert.Equal(2, GameController.Instance.PlayerInventory.GetItem("Lootbox_mini").Count);

        // A skipped ad fails the purchase.
        AdHost.Result = ShowResult.Skipped;
        Assert.Equal("Could not buy Small lootbox. Please try again.", Buy("Lootbox_mini"));

        // With RV at 0 the purchase is refused with the daily-limit message, and the server still
        // holds two lootboxes.
        Wallet.Instance.Set(Wallet.CurrencyType.RV, 0);
        Assert.Equal("No videos for Small lootbox left today.", Buy("Lootbox_mini"));
        Assert.Equal(2, Me.Inventory.Count(i => i.ItemId == "Lootbox_mini"));

        // A product with no video price is refused with an answer.
        var results = new List<IPurchaseResult>();
        new RewardedVideoStrategy(ShopController.Instance.Products, results.Add).Buy(Product("Axe"));
        Assert.Equal(ResultType.Error, results.Single().Result);
    }

    [Fact]
    public void LootboxOfANewKindJoinsTheInventoryBeforeTheReload()
    {
        // The grant is of Lootbox_big, a kind that is not yet in the local inventory.
        PlayFabHost.Register("GiveLootbox", (player, args) => new
        {
            ItemGrantResults = new[] { new { ItemId = "Lootbox_big", player.Grant("Lootbox_big").ItemInstanceId, Result = true } }
        });
        StartGame();

        CmdGetLootbox.Get().Execute();
        EngineHost.Frames(1);

        // The new kind is added with count 1 without touching the existing Lootbox_mini, and an
        // analytics event is logged.
        Assert.Equal(1, GameController.Instance.PlayerInventory.GetItem("Lootbox_big").Count);
        Assert.Equal(1, GameController.Instance.PlayerInventory.GetItem("Lootbox_mini").Count);
        Assert.Contains("Analytics.CustomEvent Received Lootbox Lootbox_big", EngineHost.Log);
    }

    [Fact]
    public void RealMoneyFailsWithoutAPaidStorePurchase()
    {
        PurchaseUi();
        EngineHost.Frames(1);

        // With no store opened the real-money purchase fails, and the server's gold stays at 500.
        Assert.Equal("Could not buy Gold pack. Please try again.", Buy("Gold_pack"));
        Assert.Equal(500, Me.VirtualCurrency["GO"]);
    }

    [Fact]
    public void RealMoneyPurchaseIsVerifiedOnTheServerBeforeSuccess()
    {
        // Opening the store with a localized price replaces the product's price text.
        StoreHost.Open(new Dictionary<string, string> { { "Gold_pack", "$0.99" } });
        PurchaseUi();
        EngineHost.Frames(1);
        Assert.Equal("$0.99", Product("Gold_pack").Currencies[0].Value);

        // With no payment queued, the purchase fails.
        Assert.Equal("Could not buy Gold pack. Please try again.", Buy("Gold_pack"));

        StoreHost.PayNext();
        // This time the payment goes through, but the server still refuses the Google purchase
        // check, so the purchase fails.
        Assert.Equal("Could not buy Gold pack. Please try again.", Buy("Gold_pack"));

        StoreHost.PayNext();
        PlayFabHost.AcceptGooglePurchases = true;
        // With both a payment and an accepted check the purchase succeeds. After one more frame
        // the wallet shows 1500 gold.
        Assert.Equal("Gold pack is yours!", Buy("Gold_pack"));
        EngineHost.Frames(1);
        Assert.Equal(1500f, Wallet.Instance.Get(Wallet.CurrencyType.GO));

        // The store sends the purchase whose check failed again at the next start.
        EngineHost.Restart();
        PurchaseUi();
        EngineHost.Frames(3);
        Assert.Equal(2500, Me.VirtualCurrency["GO"]);
    }

    [Fact]
    public void PurchasedCurrenciesAreCreditedAndOtherItemsSkipped()
    {
        StartGame();
        // MAT_WOOD is added to the pack as an item that is not a currency, so crediting skips it.
        var pack = (ItemModel)Product("SR_pack");
        pack.AddItem(new ItemModel.ItemContainer("MAT_WOOD", 10));
        var results = new List<IPurchaseResult>();
        ShopController.Instance.OnPurchase += results.Add;

        ShopController.Instance.Buy(pack, null);
        // IsWaitCallback stays true while the server call is pending and turns false once the
        // result arrives.
        Assert.True(ShopController.Instance.IsWaitCallback());
        EngineHost.Frames(1);

        Assert.Equal(ResultType.Success, results.Single().Result);
        Assert.False(ShopController.Instance.IsWaitCallback());
        // SR is 120 as soon as the result is in. One more frame sets GO to 470 and leaves SR at
        // 120.
        Assert.Equal(120f, Wallet.Instance.Get(Wallet.CurrencyType.SR));
        Assert.Contains("Analytics.Transaction SR_pack 1 ", EngineHost.Log);
        EngineHost.Frames(1);
        Assert.Equal(470f, Wallet.Instance.Get(Wallet.CurrencyType.GO));
        Assert.Equal(120f, Wallet.Instance.Get(Wallet.CurrencyType.SR));
    }
}

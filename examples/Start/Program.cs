// The start: plays the engine's part with the first scene. It makes the GameController object, runs a
// few simulated seconds of frames on the stand-ins, then prints what the game loaded.
using System;
using System.Linq;
using Core;
using Core.Network.Social;
using Shop;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        new GameObject("GameController").AddComponent<GameController>();
        EngineHost.Seconds(3f);

        var game = GameController.Instance;
        Console.WriteLine();
        Console.WriteLine("Signed in: " + GPGSPlayfabSocial.Instance.PlayerID);
        Console.WriteLine("Wallet: " + string.Join(", ", Enum.GetNames(typeof(Wallet.CurrencyType)).Select(c => c + " " + Wallet.Instance.Get(c))));
        foreach (var character in game.Characters)
            Console.WriteLine("Character " + character.ID + (character.IsOwned ? " (owned)" : " (not owned)") + (character == game.CurrentCharacter ? ", current" : string.Empty));
        foreach (var weapon in game.Weapons)
            Console.WriteLine("Weapon " + weapon.Entity.ID + " level " + weapon.CurrentLevel + (weapon.IsOwned ? " (owned)" : " (not owned)") + (weapon == game.CurrentWeapon ? ", current" : string.Empty));
        foreach (var product in ShopController.Instance.Products)
            Console.WriteLine("Product " + product.ID + " in " + product.Category + ": " + string.Join(", ", product.Currencies.Select(c => c.Value + " " + c.Type)));
        if (EngineHost.Errors.Count > 0)
            Console.WriteLine("Errors: " + EngineHost.Errors.Count);
    }
}

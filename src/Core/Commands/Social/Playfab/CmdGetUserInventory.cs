/*
 * Fetches the player's PlayFab inventory and virtual currency balances and applies both to the
 * game. Three currency codes are written to the Wallet. Item instances are grouped by ItemId into
 * InventoryItem entries, which replace GameController's inventory. Instances whose class is
 * Character also mark the matching local character as owned and store the instance ID as its
 * server UID. Afterwards, if the current character is unowned, the first owned one is selected.
 * ProcessResult is public, so a GetUserInventoryResult obtained elsewhere can be applied the same
 * way without reporting a result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Character;
using Core.Commands.Net;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace Core.Commands.Social.Playfab
{
    public class CmdGetUserInventory:NetCommand
    {
        private CmdGetUserInventory()
        {
            
        }
        
        public override void Execute()
        {
            var request = new GetUserInventoryRequest();
            PlayFabClientAPI.GetUserInventory(request,OnInventoryResult,OnFail);
        }

        public override void Undo()
        {
            throw new NotImplementedException();
        }

        public static CmdGetUserInventory Get()
        {
            return new CmdGetUserInventory();
        }

        public void ProcessResult(GetUserInventoryResult result)
        {
            // Currencies are applied before the inventory, so code reacting to SetInventory
            // already sees the new balances.
            ProcessCurrencies(result.VirtualCurrency);
            ProcessInventory(result.Inventory);
        }

        private void OnInventoryResult( GetUserInventoryResult result)
        {
            ProcessResult(result);
            RaiseOnResult(new NetCommandResult(true));
        }

        private void ProcessCurrencies(Dictionary<string, int> currencies)
        {
            foreach (var c in currencies)
            {
                // Codes other than GO, RV and SR are ignored, and a currency missing from the
                // reply keeps its previous balance.
                switch (c.Key)
                {
                    case "GO":
                        Wallet.Instance.Set(Wallet.CurrencyType.GO,c.Value);
                        break;
                    case "RV":
                        Wallet.Instance.Set(Wallet.CurrencyType.RV,c.Value);
                        break;
                    case "SR":
                        Wallet.Instance.Set(Wallet.CurrencyType.SR,c.Value);
                        break;
                }
            }
        }

        private void ProcessInventory(List<ItemInstance> inventoryItems)
        {
            var list = new List<InventoryItem>();
            // Distinct keeps first-seen order, so entries follow the order in which each ItemId
            // first appears.
            var items = inventoryItems.Select(v => v.ItemId).Distinct();

            foreach (var id in items)
            {
                var typedInstances = inventoryItems.FindAll(i => i.ItemId == id);

                // One InventoryItem is added per type, with the first instance's data; an ItemId
                // with 3 instances yields 1 entry holding all 3 instance IDs.
                var item = new InventoryItem(id,
                                             typedInstances[0].CustomData,
                                             typedInstances[0].ItemClass, typedInstances.Select(v => v.ItemInstanceId).ToArray());

                list.Add(item);

                foreach (var instance in typedInstances)
                {
                    // Every instance is checked, so a character with several instances ends up
                    // with the last instance's ID as its server UID.
                    if(!string.IsNullOrEmpty(instance.ItemClass)&&instance.ItemClass.Equals("Character",StringComparison.OrdinalIgnoreCase))
                        ManageCharacter(instance);
                }
                
            }
                
            var inventory = new Inventory(list);
            GameController.Instance.SetInventory(inventory);
            
            // Characters are never unmarked here, so one owned earlier stays owned even if the
            // inventory no longer lists it.
            var currentCharacter = GameController.Instance.CurrentCharacter;

            if (!currentCharacter.IsOwned)
            {
                var ownedCharacter = GameController.Instance.Characters.Find(c => c.IsOwned);

                if(ownedCharacter!=null)
                    GameController.Instance.SetCharacter(ownedCharacter);
            }
            
        }

        private void ManageCharacter(ItemInstance item)
        {
            var controller = GameController.Instance;
            // Matching is by ID, ignoring case. An unknown character ItemId is logged and skipped,
            // while its inventory entry stays in place.
            var character = controller.Characters.Find(c => c.ID.Equals(item.ItemId, StringComparison.OrdinalIgnoreCase));

            if (character == null)
            {
                Debug.LogErrorFormat("character with id:{0} not exists",item.ItemId);
                return;
            }

            character.IsOwned = true;
            character.CharacterServerUID = item.ItemInstanceId;
        }

        private void OnFail( PlayFabError err)
        {
            Debug.LogError("Get user inventory fail:"+err.ErrorMessage);
            RaiseOnResult(new NetCommandResult(false));
        }
    }
}

/*
 * Calls the live GiveLootbox cloud script without generating a PlayStream event. It then merges
 * the granted items into GameController's player inventory and runs CmdGetUserInventory to reload
 * inventory and currencies from the server. Unlike the NetCommand classes here, it derives from
 * Command and raises no result, so callers learn of the outcome only through inventory changes.
 * Each grant is logged and sent as a Unity Analytics custom event. Errors from the call itself are
 * only logged.
 */
using System.Collections.Generic;
using Core.Character;
using PlayFab;
using PlayFab.ClientModels;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Analytics;

namespace Core.Commands.Social.Playfab
{
    public class CmdGetLootbox : Command
    {
        private CmdGetLootbox()
        {
        }

        public override void Execute()
        {
            var request = new ExecuteCloudScriptRequest()
            {
                    FunctionName                 = "GiveLootbox",
                    GeneratePlayStreamEvent      = false,
                    RevisionSelection            = CloudScriptRevisionOption.Live,
            };

            PlayFabClientAPI.ExecuteCloudScript(request, OnRequestCompleteCallback, OnError);
        }

        public override void Undo()
        {
            throw new System.NotImplementedException();
        }

        private void OnRequestCompleteCallback(ExecuteCloudScriptResult result)
        {
            // Any script error is logged and stops the method, so neither the merge nor the reload
            // happens.
            if (result.Error != null)
            {
                Debug.LogError(result.Error.Message);
                return;
            }

            // A script with no return value ends the method silently, which also skips the reload.
            if (result.FunctionResult == null)
            {
                return;
            }
            
            // Only ItemGrantResults is read from the reply, and each of its entries is mapped onto
            // GrantResult by field name.
            var template = new
            {
                    ItemGrantResults = new List<GrantResult>()
            };
            
            var JSONResult         =  (JsonConvert.DeserializeAnonymousType(result.FunctionResult.ToString(), template));
            AddToInventory(JSONResult.ItemGrantResults);
            
            // The reload starts after the local merge, so the locally merged inventory is later
            // replaced by whatever CmdGetUserInventory receives. Nothing here listens for its
            // result.
            CmdGetUserInventory.Get().Execute();
        }
        
        private void AddToInventory( List<GrantResult> result)
        {
            foreach (var item in result)
            {
                Debug.Log(item);
                
                // The event is sent before the Result check, so failed grants are counted as well.
                Analytics.CustomEvent("Received Lootbox " + item.ItemId);
                
                if(!item.Result)
                    continue;
                
                var inventory = GameController.Instance.PlayerInventory;

                // An existing entry is found by ItemId. The new instance ID is appended by
                // rebuilding the InstancesID array; for example, [a, b] becomes [a, b, c].
                // Listeners are then notified through OnInventoryChanged.
                var inventoryItem = inventory.GetItem(item.ItemId);
                
                if (inventoryItem != null)
                {
                    var instancesIds = new List<string>(inventoryItem.InstancesID);
                    instancesIds.Add(item.ItemInstanceId);
                    inventoryItem.InstancesID = instancesIds.ToArray();
                        
                    Debug.Log("apply to existed");
                    
                    GameController.Instance.OnInventoryChanged.Invoke();
                }
                else
                {
                    // The new item gets empty custom data, no item class and the granted instance.
                    var invItem = new InventoryItem(item.ItemId, new Dictionary<string, string>(), null, new[]{item.ItemInstanceId});
                
                    // A new Inventory is built from a copy of the current items plus the new one
                    // and swapped in. The inventory is read again on each loop pass, so a second
                    // grant of the same new ItemId finds this entry and is appended to it.
                    var newinventory = new Inventory(new List<InventoryItem>(GameController.Instance.PlayerInventory.GetItems()){invItem});
                    GameController.Instance.SetInventory(newinventory);
                    
                    Debug.Log("create new item");
                }
            }
        }
        
        
        /// <summary>
        /// Mirrors one entry of the script's ItemGrantResults. Result tells whether that grant
        /// succeeded, and ToString is what the log line prints.
        /// </summary>
        internal class GrantResult
        {
            public string ItemInstanceId;
            public string ItemId;
            public bool Result;

            public override string ToString()
            {
                return $"instanceid:{ItemInstanceId}, itemid:{ItemId}, result{Result}";
            }
        }

        private void OnError(PlayFabError err)
        {
            Debug.LogError(err.ErrorMessage);
        }

        public static CmdGetLootbox Get()
        {
            return new CmdGetLootbox();
        }
    }
}

/*
 * Asks the live OnCompleteUpgrade cloud script to complete an upgrade for one weapon, identified
 * by its item ID and one of its instance IDs. Execute sends the request. The success callback
 * turns the script's JSON reply into a Result whose Info holds an instance ID and a current level.
 * Script errors, empty replies and transport errors are all reported as a plain unsuccessful
 * NetCommandResult.
 */
using System;
using Core.Commands.Net;
using Core.Items.Types;
using Newtonsoft.Json;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace Core.Commands.Social.Playfab
{
    public class CmdCompleteUpgrade:NetCommand
    {
        private IWeapon _weapon;
        
        private CmdCompleteUpgrade(IWeapon weapon)
        {
            _weapon = weapon;
        }
        
        public static CmdCompleteUpgrade Get(IWeapon weapon)
        {
            return new CmdCompleteUpgrade(weapon);
        }

        public override void Execute()
        {
            // Only InstancesID[0] is sent, even if the weapon entity holds several instance IDs.
            // An empty InstancesID array makes the indexer throw here, before any request goes
            // out.
            var request = new ExecuteCloudScriptRequest
            {
                    FunctionName = "OnCompleteUpgrade",
                    RevisionSelection = CloudScriptRevisionOption.Live,
                    FunctionParameter = new
                    {
                            ItemInstanceId = _weapon.Entity.InstancesID[0],
                            ItemId = _weapon.Entity.ID
                    }
            };
            
            PlayFabClientAPI.ExecuteCloudScript(request,OnRequestResult,OnPlayfabError);
        }

        private void OnRequestResult(ExecuteCloudScriptResult result)
        {
            // Any script error, or a script that returns nothing, is a failure.
            if (result.Error != null || result.FunctionResult == null)
            {
                RaiseOnResult(new NetCommandResult(false));
                return;
            }
            
            // The reply text is parsed inside the Result constructor, so a reply that is not valid
            // JSON throws there and RaiseOnResult is not reached.
            RaiseOnResult(new Result(true, result.FunctionResult.ToString()));
        }

        private void OnPlayfabError(PlayFabError err)
        {
            Debug.LogError(err.ErrorMessage);
            RaiseOnResult(new NetCommandResult(false));
        }

        public override void Undo()
        {
            throw new System.NotImplementedException();
        }
        
        public class Result:NetCommandResult
        {
            public Info Data { get; private set; }

            public Result(bool isSuccess, string data):base(isSuccess)
            {
                Data = JsonConvert.DeserializeObject<Info>(data);
            }

            public sealed class Info
            {
                public string ItemInstanceId;
                public int CurrentLevel;
            }
        }
    }
}

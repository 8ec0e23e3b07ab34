/*
 * Execute calls the server script with the weapon's first instance ID and its item ID, and PlayFab
 * answers through one of two callbacks. OnRequestResult raises failure as a plain NetCommandResult
 * when the script reports an error or returns nothing. Otherwise it raises a Result built from the
 * returned text. A PlayFab error is logged and also raised as a plain failure. Listeners therefore
 * have to handle both result types. Undo does nothing, since the server already holds the started
 * upgrade.
 */
using Core.Commands.Net;
using Core.Items.Types;
using Newtonsoft.Json;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace Core.Commands.Social.Playfab
{
    /// <summary>
    /// Asks a live server script to start the upgrade of one weapon; the script answers why it did
    /// or did not start.
    /// </summary>
    public class CmdUpgradeItem : NetCommand
    {
        private IWeapon _weapon;

        private CmdUpgradeItem(IWeapon weapon)
        {
            _weapon = weapon;
        }

        public static CmdUpgradeItem Get(IWeapon weapon)
        {
            return new CmdUpgradeItem(weapon);
        }

        public override void Execute()
        {
            // Precondition: the weapon must hold at least one instance, but an unowned weapon from
            // GameController.CreateWeapon has an empty InstancesID array.
            var request = new ExecuteCloudScriptRequest
            {
                    FunctionName = "OnStartUpgrade",
                    RevisionSelection = CloudScriptRevisionOption.Live,
                    FunctionParameter = new
                    {
                            ItemInstanceId = _weapon.Entity.InstancesID[0],
                            ItemId = _weapon.Entity.ID
                    }
            };

            PlayFabClientAPI.ExecuteCloudScript(request, OnRequestResult, OnPlayfabError);
        }

        private void OnRequestResult(ExecuteCloudScriptResult result)
        {
            // A script error and a null function result both count as failure.
            if (result.Error != null || result.FunctionResult == null)
            {
                RaiseOnResult(new NetCommandResult(false));
                return;
            }

            RaiseOnResult(new Result(true, result.FunctionResult.ToString()));
        }

        private void OnPlayfabError(PlayFabError err)
        {
            Debug.LogError(err.ErrorMessage);
            RaiseOnResult(new NetCommandResult(false));
        }

        public override void Undo()
        {
        }

        /// <summary>
        /// Data is the script's JSON: the missing resources for NotEnoughResources, the upgrade time
        /// in seconds for UpgradeStarted.
        /// </summary>
        public class Result : NetCommandResult
        {
            public Info Data { get; private set; }

            public Result(bool isSuccess, string data) : base(isSuccess)
            {
                Data = JsonConvert.DeserializeObject<Info>(data);
            }

            public sealed class Info
            {
                public UpgradeResultType Reason;
                /// <summary>
                /// This field is declared as object, so Newtonsoft fills it with a JSON token whose
                /// shape depends on Reason.
                /// </summary>
                public object Data;
            }
        }
    }
}

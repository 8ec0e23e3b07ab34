/*
 * Calls the AddExp cloud script with a character instance id and a win flag. On success it parses
 * the script's return value as ServerData, which holds the experience change and the updated
 * inventory. It passes the inventory to CmdGetUserInventory, then reports a CmdAddExpResult. A
 * script error, an empty return value or a request error reports a plain failed NetCommandResult,
 * so listeners must check the result's type before reading Data.
 */
using Core.Commands.Net;
using Newtonsoft.Json;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;


namespace Core.Commands.Social.Playfab {
    public class CmdAddExp : NetCommand {

        private string _characterInstanceId;

        private bool _isWin;

        public CmdAddExp(string characterInstanceId, bool isWin) {
            _characterInstanceId = characterInstanceId;
            _isWin = isWin;
        }

        public override void Execute() {
            var request = new ExecuteCloudScriptRequest {
                FunctionName = "AddExp",
                RevisionSelection = CloudScriptRevisionOption.Live,
                FunctionParameter = new {
                    charId = _characterInstanceId,
                    isWin = _isWin
                }
            };

            PlayFabClientAPI.ExecuteCloudScript(request, OnRequestResult, OnPlayfabError);
        }

        public override void Undo() {
        }


        public static CmdAddExp Get(string characterInstanceId, bool isWin) {
            return new CmdAddExp(characterInstanceId, isWin);
        }


        private void OnRequestResult(ExecuteCloudScriptResult result) {

            // A script that throws still reaches this handler, with Error set, so both this case
            // and a missing return value count as failure.
            if (result.Error != null || result.FunctionResult == null) {
                RaiseOnResult(new NetCommandResult(false));
                return;
            }
            // The text of the script's return value is parsed a second time, into the typed
            // ServerData.
            var json = result.FunctionResult.ToString();

            ServerData userData = JsonConvert.DeserializeObject<ServerData>(json);
            
            var addExpResult = 
                new CmdAddExpResult(true, userData, _characterInstanceId);

            // The inventory is applied before listeners are notified, so they already see the
            // updated items.
            CmdGetUserInventory.Get().ProcessResult(addExpResult.Data.Inventory);
            RaiseOnResult( addExpResult );
        }

        private void OnPlayfabError(PlayFabError err) {
            RaiseOnResult(new NetCommandResult(false));
        }


    }


    public class CmdAddExpResult : NetCommandResult
    {
        public readonly ServerData Data;
        /// <summary>
        /// Echoes the character id the request was made for.
        /// </summary>
        public string CharacterId;

        public CmdAddExpResult(bool isSuccess, ServerData data, string characterId) : base(isSuccess) {
            Data = data;
            CharacterId = characterId;
        }
    }

    public sealed class ServerData
    {

        /// <summary>
        /// Field names have to match the keys in the script's returned JSON.
        /// </summary>
        public AddExpResult     AddExpResult;
        public GetUserInventoryResult    Inventory;

    }

	/// <summary>
	/// Values before and after the award, as returned by the script.
	/// </summary>
	public sealed class AddExpResult
	{

		public int OldExpValue;
        public int NewExpValue;
        public int OldLevel;
		public int NewLevel;
		public int OldXpAmount;
		public int NewXPAmount;
        public int OldOverall;
        public int NextOverall;
    }

}

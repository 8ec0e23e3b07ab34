/*
 * Reads the given user data keys from PlayFab, for the signed-in player by default or for another
 * player by ID. Each UserDataRecord is flattened to its string value in a GetUserDataResult.
 * GetValue returns an empty string for absent keys. Errors report a plain unsuccessful
 * NetCommandResult and are not logged.
 */
using System.Collections.Generic;
using Core.Commands.Net;
using PlayFab;
using PlayFab.ClientModels;

namespace Core.Commands.Social.Playfab
{
    public class CmdGetUserData : NetCommand
    {
        private string           _playerId;
        private List<string>     _keys;
        
        private CmdGetUserData(List<string> keys, string playerId)
        {
            _playerId = playerId;
            _keys = keys;
        }
        
        public override void Execute()
        {
            var request = new GetUserDataRequest
            {
                    Keys     = _keys,
                    PlayFabId =_playerId
            };
            
            PlayFabClientAPI.GetUserData(request,OnGetDataResult,OnPlayfabError);
        }

        public override void Undo()
        {
            throw new System.NotImplementedException();
        }

        private void OnGetDataResult(PlayFab.ClientModels.GetUserDataResult result)
        {
            var response = new GetUserDataResult (result.Data, true);
            RaiseOnResult(response);
        }

        private void OnPlayfabError(PlayFabError err)
        {
            RaiseOnResult(new NetCommandResult (false));
        }

        /// <summary>
        /// If no playerId is given, the empty-string default is what goes out as PlayFabId.
        /// </summary>
        public static CmdGetUserData Get(List<string> keys,string playerId = "")
        {
            return new CmdGetUserData(keys,playerId);
        }
    }

    public class GetUserDataResult : NetCommandResult
    {
        public readonly Dictionary<string, string> UserData;

        /// <summary>
        /// Only each record's Value is kept, so the record's other fields, such as its update time
        /// and permission, are dropped.
        /// </summary>
        public GetUserDataResult(Dictionary<string, UserDataRecord> userData, bool isSuccess) : base(isSuccess)
        {
            UserData = new Dictionary<string, string>();

            foreach (var keyValue in userData)
            {
                UserData.Add(keyValue.Key,keyValue.Value.Value);
            }
        }

        /// <summary>
        /// An empty string comes back both for a missing key and for a key stored with an empty
        /// value, so callers cannot tell these apart.
        /// </summary>
        public string GetValue(string key)
        {
            if (UserData.ContainsKey(key))
            {
                return UserData[key];
            }

            return string.Empty;
        }
    }
}

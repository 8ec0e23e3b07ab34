/*
 * Calls the GetSeasonLeaderboard cloud script, taking the Latest revision rather than Live. Its
 * reply is parsed into two leaderboard lists: a top list and one around the user. Each record
 * carries a PlayFab ID, a statistic value and a position. Script errors, empty replies and
 * transport errors become an unsuccessful plain NetCommandResult, and Undo does nothing.
 */
using System.Collections.Generic;
using Core.Commands.Net;
using Newtonsoft.Json;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace Core.Commands.Social.Playfab
{
    public class CmdGetLeaderboard:NetCommand
    {
        private CmdGetLeaderboard()
        {
        }
        
        public static CmdGetLeaderboard Get()
        {
            return new CmdGetLeaderboard();
        }
        
        public override void Execute()
        {
            var request = new ExecuteCloudScriptRequest
            {
                    FunctionName        = "GetSeasonLeaderboard",
                    RevisionSelection   = CloudScriptRevisionOption.Latest
            };
            
            PlayFabClientAPI.ExecuteCloudScript(request,RequestCallback,ErrorCallback);
        }
        
        /// <summary>
        /// Any script error, or a script that returns nothing, is a failure. Otherwise the reply
        /// text is parsed inside the Result constructor.
        /// </summary>
        private void RequestCallback(ExecuteCloudScriptResult result)
        {
            // Any script error, or a script that returns nothing, is a failure.
            if(result.Error!=null||result.FunctionResult==null)
                RaiseOnResult(new NetCommandResult(false));
            else
                RaiseOnResult(new Result(result.FunctionResult.ToString(),true));
        }
        
        private void ErrorCallback(PlayFabError error)
        {
            // The whole error object is logged here, not only its message.
            Debug.LogError(error);
            RaiseOnResult(new NetCommandResult(false));
        }
        
        public override void Undo(){}

        public class Result : NetCommandResult
        {
            public LeaderboardInfo top;
            public LeaderboardInfo aroundUser;

            public Result(string json, bool isSuccess) : base(isSuccess)
            {
               // The anonymous object only supplies the reply's shape to DeserializeAnonymousType.
               // Its property names are the keys, top and aroundUser, that are read from the
               // script's JSON.
               var data = new
                {
                        top =  new LeaderboardInfo(),
                        aroundUser = new LeaderboardInfo()
                };

               var JSONObj = (JsonConvert.DeserializeAnonymousType(json, data));
               top        = JSONObj.top;
               aroundUser = JSONObj.aroundUser;
            }

            /// <summary>
            /// Mirrors one leaderboard entry in the script's reply. Fields the reply lacks stay
            /// null or zero.
            /// </summary>
            public class LBRecord
            {
                public string PlayFabId;
                public int    StatValue;
                public int    Position;
            }

            public class LeaderboardInfo
            {
                public List<LBRecord> Leaderboard;
            }
        }
    }
}

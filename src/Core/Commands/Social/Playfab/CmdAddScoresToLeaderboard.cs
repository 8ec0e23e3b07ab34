/*
 * Calls the AddLeaderboardScore cloud script with a win flag and a player flag taken from Data.
 * Success depends only on the script running without an error, and its return value is ignored. A
 * request error also reports false.
 */
using Core.Commands.Net;
using PlayFab;
using PlayFab.ClientModels;


namespace Core.Commands.Social.Playfab {
    public class CmdAddScoresToLeaderboard : NetCommand {
        
        private readonly bool _isWin;

        private readonly bool _isPlayer;

        private CmdAddScoresToLeaderboard(bool isWin, bool isPlayer) {

            _isPlayer = isPlayer;
            _isWin = isWin;

        }

        public override void Execute() {

            var request = new ExecuteCloudScriptRequest {
                FunctionName = "AddLeaderboardScore",
                RevisionSelection = CloudScriptRevisionOption.Live,
                FunctionParameter = new {
                    isWin = _isWin,
                    isPlayer = _isPlayer
                }
            };


            PlayFabClientAPI.ExecuteCloudScript(request, OnRequestResult, OnPlayfabError);
        }


        private void OnRequestResult(ExecuteCloudScriptResult result) {

            // A script error comes back as a normal result with Error set, so it is checked here
            // as well as in the error handler.
            if (result.Error != null) {
                RaiseOnResult(new NetCommandResult(false));
                return;
            }     

            RaiseOnResult(new NetCommandResult(true));
        }


        private void OnPlayfabError(PlayFabError err) {
            RaiseOnResult(new NetCommandResult(false));
        }


        public override void Undo() {
        }


        /// <summary>
        /// Carries the two flags into Get.
        /// </summary>
        public class Data
        {
            public readonly bool IsWin;
            public readonly bool IsPlayer;

            public Data(bool isWin, bool isPlayer) {
                IsWin = isWin;
                IsPlayer = isPlayer;
            }

        }


        public static CmdAddScoresToLeaderboard Get(Data data) {
            return new CmdAddScoresToLeaderboard( data.IsWin, data.IsPlayer);
        }

    }

}

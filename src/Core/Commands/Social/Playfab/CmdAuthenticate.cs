/*
 * Logs in to PlayFab, preferring a Google Play Games account and falling back to a login by device
 * id. Execute sets the title id and sets up Play Games once per run. If a session already exists,
 * it reports success when a Google id is known, and otherwise links Google. If not, it signs in
 * the local Google user: on success it logs in to PlayFab with a server auth code, and on failure
 * it logs in by device id. Each login then runs the OnLogin cloud script. After that it either
 * links Google, when the Google login found no account, or reports success. PlayFab errors report
 * failure and clear the stored social id.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Core.Network.Social;
using Core.Commands.Net;
using Sample.COMMAND.UI;
using Localization;
using System;
using UnityEngine.SocialPlatforms;

namespace Core.Commands.Social.Playfab
{
    public class CmdAuthenticate : NetCommand
	{

		private Action<NetCommandResult> OnAuthResult;

		/// <summary>
		/// Static, so Play Games is configured and activated only once for all instances.
		/// </summary>
		private static bool _platformActive;

        /// <summary>
        /// Set when the Google login found no PlayFab account; after the device-id login, it makes
        /// OnCreateAccountComplete link Google instead of reporting at once.
        /// </summary>
        private bool _linkRequred;

        private CmdAuthenticate () { }


		public static CmdAuthenticate Get()
		{
			return new CmdAuthenticate ();
		}


		public override void Execute()
		{
			// Set on every Execute, before any PlayFab call reads it.
			PlayFab.PlayFabSettings.TitleId = "YOUR_PLAYFAB_TITLE_ID";

            InitGpgs();
       
            // A session that is already logged in without a Google id tries to link Google, and
            // reports once, through linking; it never runs a second authentication.
            if (PlayFabClientAPI.IsClientLoggedIn () ) {                
                //если гугл акк не выбран, то меняем быстрый вход на вход в аккаунт
                if(string.IsNullOrEmpty(GPGSPlayfabSocial.Instance.SocialId))
                {
                    AuthAndLink();
                    return;
                }else{
                    RaiseOnResult (new NetCommandResult (true));
                    return;
                }
            }
            
            UnityEngine.Social.localUser.Authenticate(OnGPGSAuthResult);
		}



        void InitGpgs()
        {
            if (_platformActive)
				return;

            var config = new PlayGamesClientConfiguration.Builder()
            .AddOauthScope("profile")
            .RequestServerAuthCode(false)
            .Build();



            PlayGamesPlatform.InitializeInstance(config);




			PlayGamesPlatform.DebugLogEnabled = true;

            PlayGamesPlatform.Activate();

            _platformActive = true;
        }


        void OnGPGSAuthResult(bool isSuccess)
        {

            Debug.Log("gpgs connection result:" + isSuccess);


            if (isSuccess )
            {
                LoginWithGpgs();
            }
            else
            {
                LoginWithCustomId();
            }
        
        }


        void LoginWithGpgs()
        {
            PlayGamesPlatform.Instance.GetAnotherServerAuthCode(true, (serverCode) => {

                // CreateAccount is false, so an unknown Google account fails with AccountNotFound
                // and is handled in OnLoginWithGoogleError.
                var request = new LoginWithGoogleAccountRequest {
                    TitleId = PlayFabSettings.TitleId,
                    CreateAccount = false,
                    ServerAuthCode = serverCode
                };
            

                PlayFabClientAPI.LoginWithGoogleAccount(request, OnLoginResult, OnLoginWithGoogleError );
            });

            // Runs right after the auth code is requested, without waiting for the login, so the
            // id is stored even if the PlayFab login later fails and OnPlayfabError clears it.
            GPGSPlayfabSocial.Instance.SocialId = PlayGamesPlatform.Instance.GetUserId();
        }


        void AuthAndLink()
        {

            UnityEngine.Social.localUser.Authenticate((bool isConnected) => {
                if(isConnected)
                {
                    PlayGamesPlatform.Instance.GetAnotherServerAuthCode(true, (serverCode) => {
                        LinkGoogleAccount(serverCode);
                    });
                    GPGSPlayfabSocial.Instance.SocialId = PlayGamesPlatform.Instance.GetUserId();
                }else{
                    // Declining Google still reports success, because the existing PlayFab session
                    // stays usable.
                    RaiseOnResult (new NetCommandResult (true));
                }
            });

        }


        void LinkGoogleAccount(string serverAuthCode)
        {
        
           // ForceLink moves the Google account to this player even when it is linked to another
           // PlayFab account.
           var request = new LinkGoogleAccountRequest {
                    ForceLink = true,
                    ServerAuthCode = serverAuthCode
                };
            

                PlayFabClientAPI.LinkGoogleAccount(request,OnLinkResult, OnPlayfabError );
        }


        void OnLinkResult(LinkGoogleAccountResult result)
        {
            Debug.Log("Linked");
            RaiseOnResult(new NetCommandResult (true));
        }


        void LoginWithCustomId()
        {
            var request = new LoginWithCustomIDRequest {
                CreateAccount = true,
                CustomId = PlayFabSettings.DeviceUniqueIdentifier,
                TitleId = PlayFabSettings.TitleId
            };

            PlayFabClientAPI.LoginWithCustomID(request, OnLoginResult, OnPlayfabError);
        }



        public override void Undo()
		{
		}


		void OnLoginResult (LoginResult result) {
                    
            // The PlayFab id is stored before the cloud script runs, so it is available in the
            // next step.
            GPGSPlayfabSocial.Instance.PlayerID = result.PlayFabId;

			var request = new ExecuteCloudScriptRequest {
				FunctionName = "OnLogin",
				RevisionSelection = CloudScriptRevisionOption.Live,
				GeneratePlayStreamEvent = false
			};

			// OnLogin runs after every successful login, and its failure ends authentication as an
			// error.
			PlayFabClientAPI.ExecuteCloudScript(request, OnCreateAccountComplete, OnPlayfabError);

		}


		void OnCreateAccountComplete(ExecuteCloudScriptResult result)
		{
			Debug.Log ("Connection success:" + GPGSPlayfabSocial.Instance.PlayerID);

            // Linking happens only after the device-id login, when the Google login reported
            // AccountNotFound.
            if(_linkRequred)
            {
                PlayGamesPlatform.Instance.GetAnotherServerAuthCode(true, (serverCode) => {
                    LinkGoogleAccount(serverCode);
                });
            }else{
			    RaiseOnResult (new NetCommandResult (true));
            }
		}


		void OnPlayfabError (PlayFabError err) {

			Debug.LogError ("Login err:" + err.ToString());

			// Clears the Google id, so no Google identity is kept after a failed step.
			GPGSPlayfabSocial.Instance.SocialId = string.Empty;
            RaiseOnResult(new NetCommandResult(false));
		}

        /// <summary>
        /// Any Google login error falls back to a device-id login; only AccountNotFound also asks
        /// for linking afterwards, and any other error clears the social id, as nothing is linked.
        /// </summary>
        void OnLoginWithGoogleError(PlayFabError err)
        {
            if(err.Error == PlayFabErrorCode.AccountNotFound)
            {
                _linkRequred = true;
            }else{
                GPGSPlayfabSocial.Instance.SocialId = string.Empty;
            }
            
            LoginWithCustomId();
        }
    }
}

using System;
using System.Collections.Generic;
using GooglePlayGames;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace Core.Network.Social
{
    /// <summary>
    /// Links the signed-in player to a Google Play Games account: signs in with Google, then links
    /// the account, or reports that it already belongs to this player or to another one.
    /// </summary>
    public class LinkChain
    {
        public enum OpResult
        {
            LinkComplete,
            NewCredential,
            AlreadyLinked
        }

        private readonly Action<OpResult> _onComplete;
        private readonly Action _onError;

        public LinkChain(Action<OpResult> onComplete, Action onError)
        {
            _onComplete = onComplete;
            _onError = onError;
        }

        public void Execute()
        {
            UnityEngine.Social.localUser.Authenticate(isConnected =>
            {
                if (!isConnected)
                {
                    _onError();
                    return;
                }

                var request = new GetPlayFabIDsFromGoogleIDsRequest
                {
                    GoogleIDs = new List<string> { PlayGamesPlatform.Instance.GetUserId() }
                };
                PlayFabClientAPI.GetPlayFabIDsFromGoogleIDs(request, OnPlayFabIds, OnPlayfabError);
            });
        }

        /// <summary>
        /// The Google account of another player is that player's credential: signing in with it
        /// switches to that player.
        /// </summary>
        private void OnPlayFabIds(GetPlayFabIDsFromGoogleIDsResult result)
        {
            var playFabId = result.Data[0].PlayFabId;

            if (string.IsNullOrEmpty(playFabId))
            {
                PlayGamesPlatform.Instance.GetAnotherServerAuthCode(true, LinkGoogleAccount);
            }
            else if (playFabId == GPGSPlayfabSocial.Instance.PlayerID)
            {
                Complete(OpResult.AlreadyLinked);
            }
            else
            {
                _onComplete(OpResult.NewCredential);
            }
        }

        private void LinkGoogleAccount(string serverAuthCode)
        {
            var request = new LinkGoogleAccountRequest { ServerAuthCode = serverAuthCode };
            PlayFabClientAPI.LinkGoogleAccount(request, result => Complete(OpResult.LinkComplete), OnPlayfabError);
        }

        private void Complete(OpResult result)
        {
            GPGSPlayfabSocial.Instance.SocialId = PlayGamesPlatform.Instance.GetUserId();
            _onComplete(result);
        }

        private void OnPlayfabError(PlayFabError err)
        {
            Debug.LogError(err.ErrorMessage);
            _onError();
        }
    }
}

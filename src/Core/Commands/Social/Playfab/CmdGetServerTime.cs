/*
 * Requests the current time from PlayFab and reports it in a CmdGetServerTimeResult. On error the
 * message is logged and the result is marked unsuccessful, but it still carries the local clock's
 * UTC time. Callers must therefore check IsSuccess to tell the server's time from the local
 * fallback.
 */
using System;
using Core.Commands.Net;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace Core.Commands.Social.Playfab
{
    public class CmdGetServerTime:NetCommand
    {
        /// <summary>
        /// The constructor is public, so instances can be created with new as well as through Get.
        /// </summary>
        public CmdGetServerTime()
        {
        }
        
        public static CmdGetServerTime Get()
        {
            return new CmdGetServerTime();
        }

        public override void Execute()
        {
            var request = new GetTimeRequest();
            PlayFabClientAPI.GetTime(request,OnResultReceived,OnPlayfabError);
        }

        public override void Undo()
        {
            throw new System.NotImplementedException();
        }

        private void OnResultReceived(GetTimeResult result)
        {
            Debug.Log("Server Time received");
            RaiseOnResult(new CmdGetServerTimeResult(true,result.Time));
        }
        
        private void OnPlayfabError(PlayFabError err)
        {
            Debug.Log(err.ErrorMessage);
            // The fallback uses DateTime.UtcNow, so ServerTime is never left at its default value.
            RaiseOnResult(new CmdGetServerTimeResult(false, DateTime.UtcNow));
        }
    }

    public sealed class CmdGetServerTimeResult : NetCommandResult
    {
        public readonly DateTime ServerTime;
        
        public CmdGetServerTimeResult(bool isSuccess, DateTime serverTime) : base(isSuccess)
        {
            ServerTime = serverTime;
        }
    }
}

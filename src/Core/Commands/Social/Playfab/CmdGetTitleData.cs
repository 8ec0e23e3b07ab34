/*
 * Reads the given title data keys from PlayFab and returns them as raw strings in a
 * TitleDataResult. GetData parses one of those values as JSON into a requested type. Errors are
 * logged and reported as a plain unsuccessful NetCommandResult.
 */
using System.Collections.Generic;
using Core.Commands.Net;
using Newtonsoft.Json;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace Core.Commands.Social.Playfab
{
    public class CmdGetTitleData:NetCommand
    {
        private List<string> _keys;
        
        private CmdGetTitleData(List<string> keys)
        {
            // The caller's list is stored by reference, so changing it before Execute changes
            // which keys are requested.
            _keys = keys;
        }
        
        public override void Execute()
        {
            var request = new GetTitleDataRequest
            {
                    Keys = _keys
            };
            
            PlayFabClientAPI.GetTitleData(request,OnPlayfabResult,OnPlayfabError);
        }

        public override void Undo()
        {
            throw new System.NotImplementedException();
        }

        public static CmdGetTitleData Get(List<string> keys)
        {
            return new CmdGetTitleData(keys);
        }

        private void OnPlayfabResult(GetTitleDataResult result)
        {
            var response = new TitleDataResult(true, result.Data);
            RaiseOnResult(response);
        }

        private void OnPlayfabError(PlayFabError err)
        {
            Debug.Log(err.ErrorMessage);
            RaiseOnResult(new NetCommandResult (false));
        }
    }

    public sealed class TitleDataResult : NetCommandResult
    {
        /// <summary>
        /// Holds the reply's dictionary itself, not a copy.
        /// </summary>
        public Dictionary<string, string> Data;

        public TitleDataResult(bool isSuccess, Dictionary<string, string> data) : base(isSuccess)
        {
            Data = data;
        }

        /// <summary>
        /// A missing key returns default(T), such as null for a class or 0 for an int. A value that
        /// is present but is not valid JSON for T throws from DeserializeObject.
        /// </summary>
        public T GetData<T>(string key)
        {
            if (Data.ContainsKey(key))
            {
                var    json = Data[key];
                return JsonConvert.DeserializeObject<T>(json);
            }

            return default(T);
        }
    }
}

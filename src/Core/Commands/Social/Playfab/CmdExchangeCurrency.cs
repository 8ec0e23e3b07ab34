/*
 * Asks the live ExchangeCurrency cloud script to convert an amount of one wallet currency into an
 * amount of another. Both currency types and both amounts are sent exactly as they were given to
 * Get. The reply's boolean Result field becomes the success flag of the reported NetCommandResult.
 * A script that runs but answers false therefore counts as a failure, as do script errors, empty
 * replies and transport errors. Nothing on the client is changed here, and Undo does nothing.
 */
using Core.Commands.Net;
using Newtonsoft.Json;
using PlayFab;
using PlayFab.ClientModels;

namespace Core.Commands.Social.Playfab
{
    public class CmdExchangeCurrency:NetCommand
    {
        private Wallet.CurrencyType _fromCurrency;
        private int                 _fromValue;

        private Wallet.CurrencyType _toCurrency;
        private int                 _toValue;
        
        private CmdExchangeCurrency(Wallet.CurrencyType fromCurrency,
                                    int                 fromAmount,
                                    Wallet.CurrencyType toCurrency,
                                    int                 toAmount)
        {
            _fromCurrency = fromCurrency;
            _fromValue    = fromAmount;
            _toCurrency   = toCurrency;
            _toValue      = toAmount;
        }

        public static CmdExchangeCurrency Get(Wallet.CurrencyType fromCurrency,
                                    int                 fromAmount,
                                    Wallet.CurrencyType toCurrency,
                                    int                 toAmount)
        {
            return new CmdExchangeCurrency(fromCurrency,fromAmount,toCurrency,toAmount);
        }

        public override void Execute()
        {
            // The amounts are not checked on this side, so zero or negative values are sent
            // unchanged.
            var request = new ExecuteCloudScriptRequest
            {
                    FunctionName        = "ExchangeCurrency",
                    RevisionSelection   = CloudScriptRevisionOption.Live,
                    FunctionParameter   = new
                    {
                            FromCurrency = _fromCurrency,
                            FromAmount = _fromValue,
                            ToCurrency = _toCurrency,
                            ToAmount = _toValue,
                    }
            };
            
            PlayFabClientAPI.ExecuteCloudScript(request,OnRequestResult,OnPlayfabError);
        }

        private void OnRequestResult(ExecuteCloudScriptResult requestResult)
        {
            if (requestResult.Error != null || requestResult.FunctionResult == null)
            {
                RaiseOnResult(new NetCommandResult(false));
                return;
            }
                
            // The anonymous object only gives DeserializeAnonymousType the shape of the reply. A
            // reply without a Result field leaves it at false. For example, {"Result":true}
            // reports success, while {} reports failure.
            var data = new
            {
                    Result = false
            };

            string result = requestResult.FunctionResult.ToString();
            // FunctionResult is turned into text and parsed again, so text that is not valid JSON
            // throws here instead of reporting a result.
            var JSONObj = (JsonConvert.DeserializeAnonymousType(result, data));
            RaiseOnResult(new NetCommandResult(JSONObj.Result));
        }
        
        private void OnPlayfabError(PlayFabError error)
        {
            RaiseOnResult(new NetCommandResult(false));
        }
        
        public override void Undo(){}
    }
}

/*
 * Checks a Google Play purchase with PlayFab. Get parses the store receipt into Google's inner
 * JSON and its signature, and Execute sends both for validation. A successful call reports true
 * and an error reports false; the content of the validation result is not used.
 */
using Core.Commands.Net;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace Core.Commands.Social {

	public class CmdVerifyInApp : NetCommand {

		private readonly string _receiptJson;

		private readonly string _signature;

		private CmdVerifyInApp(string receiptJson, string signature) {
			
			_receiptJson = receiptJson;
			_signature = signature;
		}


		public static CmdVerifyInApp Get(string receiptJson)
		{
			// The receipt is split here, when the command is created, so parse errors surface from
			// Get and not from Execute.
			var googleReciept = new ParsedGoogleReceipt(receiptJson);

			return new CmdVerifyInApp (googleReciept.Json, googleReciept.Signature);
		}


		public override void Execute ()
		{
						
			var request = new ValidateGooglePlayPurchaseRequest{
				ReceiptJson = _receiptJson,
				Signature = _signature
			};

			PlayFabClientAPI.ValidateGooglePlayPurchase(request, OnResultHandler, OnPlayfabError);
		}


		private void OnResultHandler(ValidateGooglePlayPurchaseResult result)
		{
			RaiseOnResult (new NetCommandResult(true));
		}


		private void OnPlayfabError(PlayFabError err)
		{
			// The error is logged before reporting false.
			Debug.LogError(err.ErrorMessage);
			RaiseOnResult (new NetCommandResult(false));
		}


		public override void Undo ()
		{
		}
	}
}

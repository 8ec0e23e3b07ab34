/*
 * Pulls the Google purchase JSON and its signature out of a store receipt. The receipt is JSON in
 * two levels: the outer object's Payload field is itself a JSON string holding json and signature.
 * The anonymous objects only give the shape that the values are read into.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Core.Commands.Social
{

	public sealed class ParsedGoogleReceipt
	{
        private string _receipt;

		public string Json { get; private set; }

		public string Signature { get; private set; }

		public ParsedGoogleReceipt(string receipt)
		{
			var androidReceipt = new
			{
				Store = string.Empty,
				TransactionID = string.Empty,
				Payload = string.Empty
			};
			var payload = new
			{
				json = string.Empty,
				signature = string.Empty
			};

			var androidReceiptPayload = JsonConvert.DeserializeAnonymousType(receipt, androidReceipt);
			// The second parse reads the Payload string as its own JSON object.
			var payloadObj = JsonConvert.DeserializeAnonymousType(androidReceiptPayload.Payload, payload);
			Json = payloadObj.json;
			Signature = payloadObj.signature;

            Debug.Log("json:"+Json);
            Debug.Log("signature:" + Signature);


		}
	}


}

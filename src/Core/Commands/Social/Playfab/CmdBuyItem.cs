/*
 * Buys a catalog item with virtual currency through PlayFab. The price sent must match the catalog
 * price, and the currency code is the enum value's name. On success it starts an inventory refresh
 * and reports true at once, without waiting for the refresh; errors report false.
 */
using Core.Commands.Net;
using PlayFab;
using PlayFab.ClientModels;


namespace Core.Commands.Social.Playfab {
	public class CmdBuyItem : NetCommand
	{
		private readonly string _catalogId;

        private readonly Wallet.CurrencyType _currency;

        private readonly int _cost;


		private CmdBuyItem (string catalogId, Wallet.CurrencyType currency, int cost ) {
			_catalogId = catalogId;
			_cost = cost;
			_currency = currency;

		}


		public static CmdBuyItem Get(string catalogId, Wallet.CurrencyType currency, int cost)
		{
			return new CmdBuyItem (catalogId, currency, cost);
		}


		public override void Execute()
		{
			var request = new PurchaseItemRequest {                
				ItemId = _catalogId,
				Price = _cost,
				VirtualCurrency = _currency.ToString()
			};

			PlayFabClientAPI.PurchaseItem (request, OnResultHandler, OnErrorHandler);
		}


		void OnResultHandler(PurchaseItemResult result) {

			// The refresh only starts here, so listeners may run before the new inventory arrives.
			CmdGetUserInventory.Get().Execute();
			RaiseOnResult (new NetCommandResult (true));
		}


		void OnErrorHandler(PlayFabError err) {
			RaiseOnResult (new NetCommandResult (false));
		}


		public override void Undo()
		{
		}


	}


}

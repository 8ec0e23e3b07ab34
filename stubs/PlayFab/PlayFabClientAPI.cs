// Stand-in for the PlayFab game server and its client SDK (PlayFab): an in-memory backend that
// does the plain work of each call on accounts, inventories, currencies and characters, with the
// title's content read from a JSON file. Server scripts are the game server's and are not rebuilt:
// a caller registers a handler per function name. Answers come on a later engine frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        /// <summary>
        /// Nothing here reads TitleId, so calls go through while it is unset, unlike the SDK, which
        /// refuses a call when no title id is set.
        /// </summary>
        public static string TitleId;

        public static string DeviceUniqueIdentifier { get { return "device-" + Environment.MachineName; } }
    }

    /// <summary>
    /// The members take plain numbers counted from zero here, unlike the SDK, whose codes carry the
    /// service's own error numbers, so a cast to int gives different values.
    /// </summary>
    public enum PlayFabErrorCode
    {
        Unknown,
        NotAuthenticated,
        AccountNotFound,
        InvalidGoogleToken,
        LinkedAccountAlreadyClaimed,
        ItemNotFound,
        StoreNotFound,
        WrongVirtualCurrency,
        WrongPrice,
        InsufficientFunds,
        ReceiptNotValid
    }

    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;

        public override string ToString() { return Error + ": " + ErrorMessage; }
    }

    /// <summary>A player's account on the stand-in server.</summary>
    public class PlayFabPlayer
    {
        public string PlayFabId { get; internal set; }
        public string CustomId { get; set; }
        public string GoogleId { get; set; }
        public List<ItemInstance> Inventory { get; } = new List<ItemInstance>();
        public Dictionary<string, int> VirtualCurrency { get; } = new Dictionary<string, int>();
        public List<CharacterResult> Characters { get; } = new List<CharacterResult>();
        public Dictionary<string, string> Data { get; } = new Dictionary<string, string>();

        /// <summary>Grants a new instance of a catalog item, and a bundle's currencies, as a server grant does.</summary>
        public ItemInstance Grant(string itemId)
        {
            var item = PlayFabHost.Title.Catalog.Find(i => i.ItemId == itemId);
            if (item == null) throw PlayFabHost.Fail(PlayFabErrorCode.ItemNotFound, "No catalog item " + itemId);
            if (item.Bundle != null && item.Bundle.BundledVirtualCurrencies != null)
            {
                foreach (var currency in item.Bundle.BundledVirtualCurrencies)
                {
                    int balance;
                    VirtualCurrency.TryGetValue(currency.Key, out balance);
                    VirtualCurrency[currency.Key] = balance + (int)currency.Value;
                }
            }
            var instance = new ItemInstance { ItemId = itemId, ItemInstanceId = PlayFabHost.NewId(), ItemClass = item.ItemClass, DisplayName = item.DisplayName };
            Inventory.Add(instance);
            return instance;
        }
    }

    /// <summary>Not a PlayFab member: the server side, which the start example and the tests set up.</summary>
    public static class PlayFabHost
    {
        /// <summary>The title content: the PLAYFAB_TITLE_FILE setting, else the sample beside the stand-in.</summary>
        public static string TitleFile = Environment.GetEnvironmentVariable("PLAYFAB_TITLE_FILE") ?? Path.Combine(AppContext.BaseDirectory, "PlayFabTitle.json");

        /// <summary>Billing: receipts are refused unless a test sets this.</summary>
        public static bool AcceptGooglePurchases;

        public static readonly List<PlayFabPlayer> Players = new List<PlayFabPlayer>();

        internal static PlayFabPlayer Current;
        private static readonly Dictionary<string, Func<PlayFabPlayer, JObject, object>> Scripts = new Dictionary<string, Func<PlayFabPlayer, JObject, object>>();
        private static TitleContent _title;
        private static long _ids;

        /// <summary>A server script: gets the calling player and the parameters, returns the result.</summary>
        public static void Register(string functionName, Func<PlayFabPlayer, JObject, object> handler) { Scripts[functionName] = handler; }

        /// <summary>A new account with the title's starting currency, items and characters.</summary>
        public static PlayFabPlayer CreatePlayer(string customId)
        {
            var player = new PlayFabPlayer { PlayFabId = NewId(), CustomId = customId };
            foreach (var currency in Title.Start.VirtualCurrency) player.VirtualCurrency[currency.Key] = currency.Value;
            foreach (var item in Title.Start.Items) player.Grant(item);
            foreach (var name in Title.Start.Characters)
                player.Characters.Add(new CharacterResult { CharacterId = NewId(), CharacterName = name, CharacterType = name });
            Players.Add(player);
            return player;
        }

        internal static TitleContent Title
        {
            get
            {
                if (_title != null) return _title;
                // CustomData and title data values are JSON texts on the server; the file may hold them as JSON.
                var json = JObject.Parse(File.ReadAllText(TitleFile));
                foreach (var value in json["Catalog"].Select(i => i["CustomData"]).Concat(json["Data"].Values()).Where(v => v is JContainer).ToArray())
                    value.Replace(new JValue(value.ToString(Formatting.None)));
                return _title = json.ToObject<TitleContent>();
            }
        }

        internal static string NewId() { return (++_ids).ToString("X16"); }

        /// <summary>The keys asked for that are held; all held keys when none are asked for.</summary>
        internal static List<string> Pick(Dictionary<string, string> held, List<string> asked)
        {
            return asked == null || asked.Count == 0 ? held.Keys.ToList() : asked.Where(held.ContainsKey).ToList();
        }

        internal static Exception Fail(PlayFabErrorCode code, string message)
        {
            return new PlayFabException(new PlayFabError { Error = code, ErrorMessage = message });
        }

        internal static PlayFabPlayer Me()
        {
            if (Current == null) throw Fail(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
            return Current;
        }

        internal static LoginResult Login(PlayFabPlayer player, bool createAccount, Func<PlayFabPlayer> create)
        {
            var created = player == null;
            if (created && !createAccount) throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
            Current = created ? create() : player;
            return new LoginResult { PlayFabId = Current.PlayFabId, NewlyCreated = created };
        }

        /// <summary>The Google user an auth code belongs to, as Google tells the server.</summary>
        internal static string GoogleUser(string serverAuthCode)
        {
            var user = GoogleHost.UserFor(serverAuthCode);
            if (user == null) throw Fail(PlayFabErrorCode.InvalidGoogleToken, "Invalid Google server auth code");
            return user;
        }

        /// <summary>Unknown functions and failing handlers answer with a script error in a successful call.</summary>
        internal static ExecuteCloudScriptResult Execute(string functionName, object parameter)
        {
            var result = new ExecuteCloudScriptResult { FunctionName = functionName };
            Func<PlayFabPlayer, JObject, object> script;
            if (!Scripts.TryGetValue(functionName, out script))
            {
                result.Error = new ScriptExecutionError { Error = "CloudScriptNotFound", Message = "No function named " + functionName + " was found to execute" };
                return result;
            }
            try
            {
                var output = script(Me(), parameter == null ? new JObject() : JObject.FromObject(parameter));
                result.FunctionResult = output == null ? null : JToken.FromObject(output);
            }
            catch (PlayFabException)
            {
                throw;
            }
            catch (Exception e)
            {
                result.Error = new ScriptExecutionError { Error = "JavascriptException", Message = e.Message, StackTrace = e.StackTrace };
            }
            return result;
        }

        internal static void Restart() { Current = null; }

        internal static void Reset()
        {
            Restart();
            Players.Clear();
            Scripts.Clear();
            AcceptGooglePurchases = false;
            _title = null;
        }

        internal sealed class TitleContent
        {
            public List<CatalogItem> Catalog;
            public Dictionary<string, List<StoreItem>> Stores;
            public Dictionary<string, string> Data;
            public StartingContent Start;
        }

        internal sealed class StartingContent
        {
            public Dictionary<string, int> VirtualCurrency;
            public List<string> Items;
            public List<string> Characters;
        }

        private sealed class PlayFabException : Exception
        {
            public readonly PlayFabError Error;

            public PlayFabException(PlayFabError error) : base(error.ErrorMessage) { Error = error; }
        }

        /// <summary>Does the work now and answers on the next frame with a copy, never the server's own data.</summary>
        internal static void Answer<T>(Action<T> resultCallback, Action<PlayFabError> errorCallback, Func<T> work)
        {
            var result = default(T);
            PlayFabError error = null;
            try
            {
                result = JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(work()));
            }
            catch (PlayFabException e)
            {
                error = e.Error;
            }
            UnityEngine.Engine.Later(() =>
            {
                if (error != null) errorCallback(error);
                else resultCallback(result);
            });
        }
    }

    public static class PlayFabClientAPI
    {
        public static bool IsClientLoggedIn() { return PlayFabHost.Current != null; }

        public static void ForgetAllCredentials() { PlayFabHost.Current = null; }

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabHost.Answer(resultCallback, errorCallback, () => PlayFabHost.Login(
                PlayFabHost.Players.Find(p => p.CustomId == request.CustomId), request.CreateAccount == true,
                () => PlayFabHost.CreatePlayer(request.CustomId)));
        }

        public static void LoginWithGoogleAccount(LoginWithGoogleAccountRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabHost.Answer(resultCallback, errorCallback, () =>
            {
                var google = PlayFabHost.GoogleUser(request.ServerAuthCode);
                return PlayFabHost.Login(PlayFabHost.Players.Find(p => p.GoogleId == google), request.CreateAccount == true, () =>
                {
                    var player = PlayFabHost.CreatePlayer(null);
                    player.GoogleId = google;
                    return player;
                });
            });
        }

        /// <summary>A Google account linked to another player moves here only with ForceLink.</summary>
        public static void LinkGoogleAccount(LinkGoogleAccountRequest request, Action<LinkGoogleAccountResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabHost.Answer(resultCallback, errorCallback, () =>
            {
                var me = PlayFabHost.Me();
                var google = PlayFabHost.GoogleUser(request.ServerAuthCode);
                var other = PlayFabHost.Players.Find(p => p.GoogleId == google && p != me);
                if (other != null && request.ForceLink != true)
                    throw PlayFabHost.Fail(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "Google account is linked to another player");
                if (other != null) other.GoogleId = null;
                me.GoogleId = google;
                return new LinkGoogleAccountResult();
            });
        }

        public static void GetPlayFabIDsFromGoogleIDs(GetPlayFabIDsFromGoogleIDsRequest request, Action<GetPlayFabIDsFromGoogleIDsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabHost.Answer(resultCallback, errorCallback, () =>
            {
                PlayFabHost.Me();
                return new GetPlayFabIDsFromGoogleIDsResult
                {
                    Data = request.GoogleIDs.Select(id => new GooglePlayFabIdPair
                    {
                        GoogleId = id,
                        PlayFabId = PlayFabHost.Players.Where(p => p.GoogleId == id).Select(p => p.PlayFabId).FirstOrDefault()
                    }).ToList()
                };
            });
        }

        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabHost.Answer(resultCallback, errorCallback, () => PlayFabHost.Execute(request.FunctionName, request.FunctionParameter));
        }

        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabHost.Answer(resultCallback, errorCallback, () =>
            {
                PlayFabHost.Me();
                return new GetTimeResult { Time = DateTime.UtcNow };
            });
        }

        /// <summary>The values of the keys asked for; all of them when no keys are given.</summary>
        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabHost.Answer(resultCallback, errorCallback, () =>
            {
                PlayFabHost.Me();
                var data = PlayFabHost.Title.Data;
                return new GetTitleDataResult { Data = PlayFabHost.Pick(data, request.Keys).ToDictionary(k => k, k => data[k]) };
            });
        }

        /// <summary>The signed-in player's data when no PlayFabId is given.</summary>
        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabHost.Answer(resultCallback, errorCallback, () =>
            {
                var me = PlayFabHost.Me();
                var player = string.IsNullOrEmpty(request.PlayFabId) ? me : PlayFabHost.Players.Find(p => p.PlayFabId == request.PlayFabId);
                if (player == null) throw PlayFabHost.Fail(PlayFabErrorCode.AccountNotFound, "User not found");
                return new GetUserDataResult { Data = PlayFabHost.Pick(player.Data, request.Keys).ToDictionary(k => k, k => new UserDataRecord { Value = player.Data[k] }) };
            });
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabHost.Answer(resultCallback, errorCallback, () =>
            {
                var me = PlayFabHost.Me();
                return new GetUserInventoryResult { Inventory = me.Inventory, VirtualCurrency = me.VirtualCurrency };
            });
        }

        public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabHost.Answer(resultCallback, errorCallback, () =>
            {
                PlayFabHost.Me();
                return new GetCatalogItemsResult { Catalog = PlayFabHost.Title.Catalog };
            });
        }

        public static void GetStoreItems(GetStoreItemsRequest request, Action<GetStoreItemsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabHost.Answer(resultCallback, errorCallback, () =>
            {
                PlayFabHost.Me();
                List<StoreItem> store;
                if (request.StoreId == null || !PlayFabHost.Title.Stores.TryGetValue(request.StoreId, out store))
                    throw PlayFabHost.Fail(PlayFabErrorCode.StoreNotFound, "No store " + request.StoreId);
                return new GetStoreItemsResult { StoreId = request.StoreId, Store = store };
            });
        }

        /// <summary>
        /// The request is ignored here, so the signed-in player's characters come back even when it
        /// names another PlayFabId, unlike the service, which lists the characters of the player
        /// named.
        /// </summary>
        public static void GetAllUsersCharacters(ListUsersCharactersRequest request, Action<ListUsersCharactersResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabHost.Answer(resultCallback, errorCallback, () => new ListUsersCharactersResult { Characters = PlayFabHost.Me().Characters });
        }

        /// <summary>The price and currency must match the catalog and the balance must cover it.</summary>
        public static void PurchaseItem(PurchaseItemRequest request, Action<PurchaseItemResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabHost.Answer(resultCallback, errorCallback, () =>
            {
                var me = PlayFabHost.Me();
                var item = PlayFabHost.Title.Catalog.Find(i => i.ItemId == request.ItemId);
                if (item == null) throw PlayFabHost.Fail(PlayFabErrorCode.ItemNotFound, "No catalog item " + request.ItemId);
                uint price;
                if (item.VirtualCurrencyPrices == null || request.VirtualCurrency == null || !item.VirtualCurrencyPrices.TryGetValue(request.VirtualCurrency, out price))
                    throw PlayFabHost.Fail(PlayFabErrorCode.WrongVirtualCurrency, "Item is not sold for " + request.VirtualCurrency);
                if (price != request.Price) throw PlayFabHost.Fail(PlayFabErrorCode.WrongPrice, "Price is " + price);
                int balance;
                me.VirtualCurrency.TryGetValue(request.VirtualCurrency, out balance);
                if (balance < price) throw PlayFabHost.Fail(PlayFabErrorCode.InsufficientFunds, "Not enough " + request.VirtualCurrency);
                me.VirtualCurrency[request.VirtualCurrency] = balance - (int)price;
                return new PurchaseItemResult { Items = new List<ItemInstance> { me.Grant(item.ItemId) } };
            });
        }

        public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabHost.Answer(resultCallback, errorCallback, () =>
            {
                var me = PlayFabHost.Me();
                if (!PlayFabHost.AcceptGooglePurchases) throw PlayFabHost.Fail(PlayFabErrorCode.ReceiptNotValid, "Receipt is not valid");
                // A valid receipt gives the player the catalog item of the product bought.
                me.Grant((string)JObject.Parse(request.ReceiptJson)["productId"]);
                return new ValidateGooglePlayPurchaseResult();
            });
        }
    }
}

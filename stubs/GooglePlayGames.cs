// Stand-in for Google Play Games sign-in (GooglePlayGames, GooglePlayGames.BasicApi and
// UnityEngine.Social.localUser): there is no Google account on this machine, so authentication
// reports false unless a test signs a user in through GoogleHost. Answers come on a later frame.
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    /// <summary>Not a Google member: the account a test signs in on this device.</summary>
    public static class GoogleHost
    {
        internal static string UserId;
        internal static string ServerAuthCode;

        public static void SignIn(string userId, string serverAuthCode)
        {
            UserId = userId;
            ServerAuthCode = serverAuthCode;
        }

        /// <summary>The user a server auth code was issued to, as Google tells a server; null if none.</summary>
        internal static string UserFor(string serverAuthCode)
        {
            return serverAuthCode != null && serverAuthCode == ServerAuthCode ? UserId : null;
        }

        internal static void Reset() { UserId = ServerAuthCode = null; }
    }

    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
        }

        public static PlayGamesPlatform Activate() { return Instance; }

        public void GetAnotherServerAuthCode(bool reAuthenticateIfNeeded, Action<string> callback)
        {
            var code = GoogleHost.ServerAuthCode;
            UnityEngine.Engine.Later(() => callback(code));
        }

        public string GetUserId() { return GoogleHost.UserId ?? string.Empty; }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder AddOauthScope(string scope) { return this; }

            public Builder RequestServerAuthCode(bool forceRefresh) { return this; }

            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();

        private sealed class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                var signedIn = GoogleHost.UserId != null;
                Engine.Later(() => callback(signedIn));
            }
        }
    }
}

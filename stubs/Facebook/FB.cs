// Stand-in for the Facebook SDK (Facebook.Unity), a sign-in service. A login is cancelled unless a test's own
// call to FacebookStandIn.SetAccount set an account, or the host gave the phone's (Player.FacebookAccount); the
// friends and their (blank) pictures are that account's. Callbacks come on the main thread in the next frame,
// as the SDK's do.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public sealed class AccessToken
    {
        internal AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }
    }

    internal sealed class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public AccessToken AccessToken { get; set; }
        public Texture2D Texture { get; set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        /// <summary>
        /// onHideUnity is never called in this stub; the real SDK calls it when its dialogs hide or
        /// show the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            Player.Post(() =>
            {
                IsInitialized = true;
                onInitComplete?.Invoke();
            });
        }

        /// <summary>
        /// Does nothing here; the real SDK logs an app activation event to Facebook's app
        /// analytics.
        /// </summary>
        public static void ActivateApp() { }

        /// <summary>
        /// The permissions are ignored here; the real SDK asks the user to grant them in its login
        /// dialog.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            var account = FacebookStandIn.Current;
            Player.Post(() =>
            {
                if (account == null)
                {
                    callback?.Invoke(new Result { ResultDictionary = new Dictionary<string, object>() });
                    return;
                }
                AccessToken.CurrentAccessToken = new AccessToken(account.token, account.userId);
                callback?.Invoke(new Result { AccessToken = AccessToken.CurrentAccessToken, ResultDictionary = new Dictionary<string, object>() });
            });
        }

        public static void LogOut() { AccessToken.CurrentAccessToken = null; }

        // Answers "/me/friends" and "/{id}/picture..." from the account logged in to.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null)
        {
            // The method and formData are ignored, so any request is answered as a GET would be;
            // the real SDK sends it to the Graph API with that method.
            var account = FacebookStandIn.Current;
            var result = new Result { ResultDictionary = new Dictionary<string, object>() };
            string[] parts = query.Split('?')[0].Trim('/').Split('/');
            if (!IsLoggedIn || account == null) result.Error = "An active access token must be used to query information about the current user.";
            else if (parts.Length == 2 && parts[0] == "me" && parts[1] == "friends")
            {
                result.ResultDictionary["data"] = account.friends.Select(f => (object)new Dictionary<string, object> { { "first_name", f.Value }, { "id", f.Key } }).ToList();
            }
            else if (parts.Length == 2 && parts[1] == "picture" && account.friends.ContainsKey(parts[0])) result.Texture = new Texture2D(128, 128);
            else result.Error = "Unsupported get request.";
            Player.Post(() => callback?.Invoke(result));
        }
    }

    // Test hook, not part of the SDK: the account a login signs in, with its friends (id to first name).
    public static class FacebookStandIn
    {
        internal sealed class Account
        {
            public string userId;
            public string token;
            public IDictionary<string, string> friends;
        }

        internal static Account account;

        // A test's account, else the phone's: ids and tokens made from the names.
        internal static Account Current
        {
            get
            {
                string[] names = Player.FacebookAccount;
                if (account != null || names == null || names.Length == 0) return account;
                return new Account { userId = Id(names[0]), token = "token-" + Id(names[0]), friends = names.Skip(1).ToDictionary(Id, n => n) };
            }
        }

        private static string Id(string name) { return "fb-" + name.ToLowerInvariant(); }

        public static void SetAccount(string userId, string token, IDictionary<string, string> friends)
        {
            account = new Account { userId = userId, token = token, friends = new Dictionary<string, string>(friends) };
        }

        public static void Clear()
        {
            account = null;
            AccessToken.CurrentAccessToken = null;
        }
    }
}

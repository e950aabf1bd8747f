// Stand-in for the Facebook SDK for Unity (Facebook.Unity): login, the Graph API and the dialogs,
// answered on a later frame from the account file that FACEBOOK_ACCOUNT names (example: account.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.MiniJSON;
using UnityEngine;
using D = System.Collections.Generic.Dictionary<string, object>;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IAppRequestResult : IResult { }
    public interface IAppInviteResult : IResult { }
    public interface IShareResult : IResult { string PostId { get; } }
    public interface IAppLinkResult : IResult { string Url { get; } }

    class Result : ILoginResult, IGraphResult, IAppRequestResult, IAppInviteResult, IShareResult, IAppLinkResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; }
        public IDictionary<string, object> ResultDictionary { get; }
        public string PostId { get; set; }
        public string Url { get; set; }
        public Result(D raw)
        {
            RawResult = Json.Serialize(raw);
            ResultDictionary = (D)Json.Deserialize(RawResult);
        }
    }

    public class AccessToken
    {
        /// <summary>
        /// Tokens here have no expiry time and stay current until LogOut or a reset, unlike the
        /// SDK's AccessToken, which also carries an ExpirationTime.
        /// </summary>
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; }
        public string UserId { get; }
        public IEnumerable<string> Permissions { get; }
        internal AccessToken(string token, string userId, List<string> permissions)
        {
            TokenString = token; UserId = userId; Permissions = permissions;
        }
    }

    public static class Utilities
    {
        public static string ToCommaSeparateList(this IEnumerable<string> list) => string.Join(",", list);

        public static bool TryGetValue<T>(this IDictionary<string, object> dictionary, string key, out T value)
        {
            if (dictionary.TryGetValue(key, out object o) && o is T t) { value = t; return true; }
            value = default(T);
            return false;
        }
    }

    public static class FB
    {
        /// <summary>What a dialog sent: Kind is AppRequest, ShareLink or AppInvite.</summary>
        public class Dialog
        {
            public string Kind, Message, Data, Title, Link;
            public List<string> To;
            public override string ToString() => "Facebook " + Kind +
                (To != null ? " to " + string.Join(",", To) : "") + (string.IsNullOrEmpty(Message) ? "" : " \"" + Message + "\"") +
                (string.IsNullOrEmpty(Data) ? "" : " data=" + Data) + (string.IsNullOrEmpty(Title) ? "" : " title=" + Title) +
                (string.IsNullOrEmpty(Link) ? "" : " link=" + Link);
        }

        /// <summary>The account file (FACEBOOK_ACCOUNT at reset); read at each login. None: logins are cancelled.</summary>
        public static string AccountFile;
        public static readonly List<Dialog> Sent = new List<Dialog>();
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        static D account;              // the account file's user, read at login
        static string accountFolder;
        static readonly Dictionary<string, string> tokens = new Dictionary<string, string>(); // token -> user id
        static int callbackId;

        static FB() { Host.OnReset(Reset); Reset(); }

        static void Reset()
        {
            AccountFile = Environment.GetEnvironmentVariable("FACEBOOK_ACCOUNT");
            Sent.Clear(); tokens.Clear();
            IsInitialized = false; account = null; callbackId = 0;
            AccessToken.CurrentAccessToken = null;
        }

        // The user a token was given to (for the PlayFab stand-in), and that user's friends.
        internal static string UserOf(string token) => token != null && tokens.TryGetValue(token, out string id) ? id : null;
        internal static List<string> FriendIds(string userId) =>
            account != null && (string)account["id"] == userId ? Friends().Select(f => (string)f["id"]).ToList() : new List<string>();

        static List<D> Friends() => account != null && account.TryGetValue("friends", out object f) ? ((List<object>)f).Cast<D>().ToList() : new List<D>();

        static void Answer<T>(FacebookDelegate<T> callback, Func<Result> answer) where T : IResult =>
            Host.Later(() => { Result r = answer(); if (callback != null) callback((T)(object)r); });

        // A dialog's answer carries the SDK's callback id.
        static Result Reply(D raw, bool cancelled = false)
        {
            raw["callback_id"] = (++callbackId).ToString();
            return new Result(raw) { Cancelled = cancelled };
        }

        static Result Fail(string message) => new Result(new D {
            ["error"] = new D { ["message"] = message, ["type"] = "OAuthException", ["code"] = 2500L } }) { Error = message };

        static Result Send(Dialog d, D raw)
        {
            Sent.Add(d);
            Host.Print(d.ToString());
            return Reply(raw);
        }

        // Init completes on a later frame. onHideUnity is only called on the web platforms, not on a phone.
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null) =>
            Host.Later(() => { IsInitialized = true; if (onInitComplete != null) onInitComplete(); });

        // The activation app event goes to Facebook's analytics, which has nothing to show here.
        public static void ActivateApp() { }

        /// <summary>
        /// Both login calls share LogIn, so a publish permission asked through the read call is
        /// granted just the same, whereas the SDK asks for read and publish permissions in separate
        /// logins.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) => LogIn(permissions, callback);
        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) => LogIn(permissions, callback);

        // The user of the account file grants what is asked (plus public_profile and what the same user
        // granted before); with no account file the login dialog is cancelled.
        static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) => Answer(callback, () =>
        {
            account = AccountFile != null && File.Exists(AccountFile) ? (D)Json.Deserialize(File.ReadAllText(AccountFile)) : null;
            if (account == null) return Reply(new D { ["cancelled"] = true }, true);
            accountFolder = Path.GetDirectoryName(Path.GetFullPath(AccountFile));
            string id = (string)account["id"];
            AccessToken old = AccessToken.CurrentAccessToken;
            List<string> granted = new[] { "public_profile" }.Concat(permissions ?? new string[0])
                .Concat(old != null && old.UserId == id ? old.Permissions : new string[0]).Distinct().ToList();
            // The token is built rather than issued by Facebook. For user id 42 on the third login
            // of a run, two tokens already exist, so it is EAAB42x3, and tokens maps it back to 42
            // for UserOf.
            string token = "EAAB" + id + "x" + (tokens.Count + 1);
            tokens[token] = id;
            AccessToken.CurrentAccessToken = new AccessToken(token, id, granted);
            return Reply(new D { ["access_token"] = token, ["user_id"] = id, ["permissions"] = string.Join(",", granted),
                ["granted_permissions"] = string.Join(",", granted), ["declined_permissions"] = "" });
        });

        public static void LogOut() { AccessToken.CurrentAccessToken = null; }

        // Graph API: "/me" and "/me/friends" from the account, with only the fields the query asks for.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null) => Answer(callback, () =>
        {
            if (!Host.InternetReachable) return Fail("Could not resolve host: graph.facebook.com");
            AccessToken token = AccessToken.CurrentAccessToken;
            if (token == null) return Fail("An active access token must be used to query information about the current user.");
            string[] parts = query.Split('?');
            Dictionary<string, string> args = parts.Length < 2 ? new Dictionary<string, string>() : parts[1].Split('&')
                .Select(a => a.Split('=')).ToDictionary(a => a[0], a => a.Length > 1 ? Uri.UnescapeDataString(a[1]) : "");
            args.TryGetValue("fields", out string fields);
            string path = parts[0].Trim('/');
            if (path == "me") return new Result(Pick(account, fields));
            if (path != "me/friends") return Fail("Unknown path components: /" + path);
            List<D> friends = token.Permissions.Contains("user_friends") ? Friends() : new List<D>();
            int limit = args.TryGetValue("limit", out string l) ? int.Parse(l) : 25;
            // The answer has data and summary but no paging object, unlike the Graph API, so
            // friends past the limit cannot be reached.
            return new Result(new D {
                ["data"] = friends.Take(limit).Select(f => (object)Pick(f, fields)).ToList(),
                ["summary"] = new D { ["total_count"] = (long)friends.Count } });
        });

        /// <summary>
        /// Only the fields named in the query are copied, with id and name when none are named,
        /// whereas the Graph API returns id on every node even when fields leaves it out.
        /// </summary>
        static D Pick(D person, string fields)
        {
            var d = new D();
            foreach (string field in TopLevel(fields ?? "id,name"))
            {
                string name = new string(field.TakeWhile(c => char.IsLetterOrDigit(c) || c == '_').ToArray());
                if (name == "picture") { if (person.TryGetValue(name, out object p)) d[name] = new D { ["data"] = new D { ["url"] = Address((string)p) } }; }
                else if (person.TryGetValue(name, out object v)) d[name] = v;
                else if (name == "name") d[name] = string.Join(" ", new[] { "first_name", "last_name" }.Where(person.ContainsKey).Select(k => person[k]));
            }
            return d;
        }

        // Splits "a,b.width(1).height(2),c{d,e}" at the commas outside brackets.
        static IEnumerable<string> TopLevel(string s)
        {
            int depth = 0, start = 0;
            for (int i = 0; i <= s.Length; i++)
            {
                if (i == s.Length || (s[i] == ',' && depth == 0)) { yield return s.Substring(start, i - start); start = i + 1; }
                else if (s[i] == '(' || s[i] == '{') depth++;
                else if (s[i] == ')' || s[i] == '}') depth--;
            }
        }

        // A picture named in the account file is a file beside it, given as a file:// address.
        static string Address(string picture) =>
            picture.Contains("://") ? picture : new Uri(Path.GetFullPath(Path.Combine(accountFolder, picture))).AbsoluteUri;

        // A request with no recipients goes to the friends the filters allow (the account's friends
        // all use the app); nobody to send to cancels the dialog.
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null) => Answer(callback, () =>
        {
            if (!IsLoggedIn) return Fail("The user is not logged in.");
            List<string> list = to != null ? to.ToList()
                : filters != null && filters.Contains("app_non_users") ? new List<string>() : Friends().Select(f => (string)f["id"]).ToList();
            if (list.Count == 0) return Reply(new D { ["cancelled"] = true }, true);
            return Send(new Dialog { Kind = "AppRequest", To = list, Message = message, Data = data, Title = title },
                new D { ["request"] = (1000 + Sent.Count).ToString(), ["to"] = string.Join(",", list) });
        });

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "",
            Uri photoURL = null, FacebookDelegate<IShareResult> callback = null) => Answer(callback, () =>
        {
            var d = new Dialog { Kind = "ShareLink", Link = contentURL?.ToString(), Title = contentTitle, Message = contentDescription };
            string post = IsLoggedIn ? AccessToken.CurrentAccessToken.UserId + "_" + (Sent.Count + 1) : null;
            Result r = Send(d, post == null ? new D() : new D { ["postId"] = post });
            r.PostId = post;
            return r;
        });

        public static class Mobile
        {
            /// <summary>
            /// The invite always comes back completed, with no dialog the user could cancel as they
            /// can with the SDK's.
            /// </summary>
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null) =>
                Answer(callback, () => Send(new Dialog { Kind = "AppInvite", Link = appLinkUrl.ToString() }, new D { ["didComplete"] = true }));

            // No install came through an app link here: the answer has no url.
            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null) => Answer(callback, () => Reply(new D()));
        }
    }
}

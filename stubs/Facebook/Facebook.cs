// Stand-in for the Facebook SDK (Facebook.Unity): a sign-in service, not rebuilt. Only the members
// the game calls. The signed-in user, the friends and the app requests come from FacebookStandIn's
// own state (user from the environment variables FB_USER_ID, FB_USER_NAME, FB_USER_LOCATION, the
// friends from FB_FRIENDS "id:name,...", the received requests from FB_APP_REQUESTS "fromId:data,...",
// or set by a test). Graph queries are answered with JSON built from that state. Callbacks run
// synchronously.
using System;
using System.Collections.Generic;
using System.Text;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        DELETE
    }

    /// <summary>
    /// In this stub a result carries only RawResult. The SDK's results also expose Error, Cancelled
    /// and a parsed ResultDictionary, so callers have to read this raw JSON themselves.
    /// </summary>
    public interface IResult
    {
        string RawResult { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    class StandInResult : IGraphResult, ILoginResult, IAppRequestResult
    {
        public string RawResult { get; private set; }

        public StandInResult(string rawResult)
        {
            RawResult = rawResult;
        }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }

        internal AccessToken(string userId, IEnumerable<string> permissions)
        {
            UserId = userId;
            Permissions = new List<string>(permissions);
        }
    }

    public static class FB
    {
        public static bool IsInitialized { get; internal set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        /// <summary>
        /// onHideUnity is never called here. The SDK calls it when its own screens cover the game
        /// or give it back.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            onInitComplete();
        }

        /// <summary>
        /// The body is empty, so nothing is logged. The SDK records an app activation event for its
        /// analytics.
        /// </summary>
        public static void ActivateApp()
        {
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// No dialog is shown, and every permission asked for is granted at once. The SDK shows a
        /// login dialog and grants only what the user accepts.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            string raw;
            if (FacebookStandIn.LoginSucceeds && FacebookStandIn.UserId != null)
            {
                AccessToken.CurrentAccessToken = new AccessToken(FacebookStandIn.UserId, permissions);
                raw = "{\"user_id\":" + FacebookStandIn.Quote(FacebookStandIn.UserId) + "}";
            }
            else
            {
                raw = "{\"cancelled\":true}";
            }
            callback(new StandInResult(raw));
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            callback(new StandInResult(FacebookStandIn.Answer(query, method)));
        }

        /// <summary>
        /// No dialog is shown, and the request counts as sent to every id in to at once. filters,
        /// excludeIds and maxRecipients are ignored here, whereas the SDK lets the user choose
        /// recipients within those limits.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters,
            IEnumerable<string> excludeIds, int? maxRecipients, string data, string title,
            FacebookDelegate<IAppRequestResult> callback)
        {
            var sent = new FacebookStandIn.SentRequest();
            sent.Message = message;
            sent.To = to == null ? new List<string>() : new List<string>(to);
            sent.Data = data;
            sent.Title = title;
            FacebookStandIn.SentRequests.Add(sent);

            var toJson = new List<string>();
            foreach (string id in sent.To)
            {
                toJson.Add(FacebookStandIn.Quote(id));
            }
            string requestId = "request_" + FacebookStandIn.SentRequests.Count;
            callback(new StandInResult("{\"request\":" + FacebookStandIn.Quote(requestId) + ",\"to\":["
                + string.Join(",", toJson) + "],\"did_complete\":true}"));
        }
    }

    public static class FacebookStandIn
    {
        public class Friend
        {
            public string Id;
            public string Name;

            public Friend(string id, string name)
            {
                Id = id;
                Name = name;
            }
        }

        // An app request the signed-in user has received; Data is the gift name the game reads.
        public class AppRequest
        {
            public string Id;
            public string FromId;
            public string FromName;
            public string Data;
            public string Message;
        }

        // An app request the game sent through FB.AppRequest.
        public class SentRequest
        {
            public string Message;
            public List<string> To;
            public string Data;
            public string Title;
        }

        // No user (UserId null) means login is cancelled.
        public static string UserId = Environment.GetEnvironmentVariable("FB_USER_ID");
        public static string UserName = Environment.GetEnvironmentVariable("FB_USER_NAME");
        // "City, Country", as the game splits it.
        public static string UserLocation = Environment.GetEnvironmentVariable("FB_USER_LOCATION");
        public static bool LoginSucceeds = true;
        public static List<Friend> Friends = new List<Friend>();
        public static List<AppRequest> AppRequests = new List<AppRequest>();
        public static List<SentRequest> SentRequests = new List<SentRequest>();

        // A fresh start of the game: the SDK not initialized, nobody signed in, the user of the settings.
        public static void Reset()
        {
            FB.IsInitialized = false;
            AccessToken.CurrentAccessToken = null;
            UserId = Environment.GetEnvironmentVariable("FB_USER_ID");
            UserName = Environment.GetEnvironmentVariable("FB_USER_NAME");
            UserLocation = Environment.GetEnvironmentVariable("FB_USER_LOCATION");
            LoginSucceeds = true;
            Friends.Clear();
            AppRequests.Clear();
            SentRequests.Clear();
            foreach (string[] pair in Pairs("FB_FRIENDS"))
            {
                Friends.Add(new Friend(pair[0], pair[1]));
            }
            foreach (string[] pair in Pairs("FB_APP_REQUESTS"))
            {
                Friend from = Friends.Find(f => f.Id == pair[0]);
                AppRequests.Add(new AppRequest { Id = "apprequest_" + (AppRequests.Count + 1), FromId = pair[0],
                    FromName = from == null ? null : from.Name, Data = pair[1] });
            }
        }

        // "a:b,c:d" from a setting.
        static List<string[]> Pairs(string setting)
        {
            var pairs = new List<string[]>();
            string value = Environment.GetEnvironmentVariable(setting);
            if (!string.IsNullOrEmpty(value))
            {
                foreach (string item in value.Split(','))
                {
                    pairs.Add(item.Split(new[] { ':' }, 2));
                }
            }
            return pairs;
        }

        public static string PictureUrl(string id)
        {
            return "https://graph.facebook.com/" + id + "/picture";
        }

        internal static string Answer(string query, HttpMethod method)
        {
            string path = query.TrimStart('/');
            string parameters = string.Empty;
            int mark = path.IndexOf('?');
            if (mark >= 0)
            {
                parameters = path.Substring(mark + 1);
                path = path.Substring(0, mark);
            }

            // Deletions go through whether or not anyone is signed in and always report success.
            // The Graph API turns down a request that has no access token.
            if (method == HttpMethod.DELETE)
            {
                string ids = Parameter(parameters, "ids");
                string[] removed = ids == null ? new[] { path } : ids.Split(',');
                AppRequests.RemoveAll(r => Array.IndexOf(removed, r.Id) >= 0);
                return "{\"success\":true}";
            }

            if (!FB.IsLoggedIn)
            {
                return Error("An active access token must be used to query information about the current user.");
            }

            string id = path == "me" ? UserId : path;
            string name = null;
            if (id == UserId)
            {
                name = UserName;
            }
            else
            {
                Friend friend = Friends.Find(f => f.Id == id);
                if (friend == null)
                {
                    return Error("Unknown object: " + id);
                }
                name = friend.Name;
            }

            var sb = new StringBuilder();
            sb.Append("{\"id\":").Append(Quote(id));
            string fields = Parameter(parameters, "fields") ?? string.Empty;
            foreach (string field in SplitFields(fields))
            {
                string fieldName = field;
                int end = fieldName.IndexOfAny(new[] { '.', '{', '(' });
                if (end >= 0)
                {
                    fieldName = fieldName.Substring(0, end);
                }
                switch (fieldName)
                {
                    case "name":
                        sb.Append(",\"name\":").Append(Quote(name));
                        break;
                    case "picture":
                        sb.Append(",\"picture\":").Append(Picture(id));
                        break;
                    case "location":
                        if (id == UserId && !string.IsNullOrEmpty(UserLocation))
                        {
                            sb.Append(",\"location\":{\"name\":").Append(Quote(UserLocation)).Append("}");
                        }
                        break;
                    case "friends":
                        if (id == UserId)
                        {
                            sb.Append(",\"friends\":{\"data\":[");
                            for (int i = 0; i < Friends.Count; i++)
                            {
                                if (i > 0)
                                {
                                    sb.Append(",");
                                }
                                sb.Append("{\"id\":").Append(Quote(Friends[i].Id))
                                    .Append(",\"name\":").Append(Quote(Friends[i].Name))
                                    .Append(",\"picture\":").Append(Picture(Friends[i].Id)).Append("}");
                            }
                            sb.Append("]}");
                        }
                        break;
                    case "apprequests":
                        if (id == UserId)
                        {
                            sb.Append(",\"apprequests\":{\"data\":[");
                            for (int i = 0; i < AppRequests.Count; i++)
                            {
                                AppRequest r = AppRequests[i];
                                if (i > 0)
                                {
                                    sb.Append(",");
                                }
                                sb.Append("{\"id\":").Append(Quote(r.Id))
                                    .Append(",\"data\":").Append(Quote(r.Data))
                                    .Append(",\"message\":").Append(Quote(r.Message))
                                    .Append(",\"from\":{\"id\":").Append(Quote(r.FromId))
                                    .Append(",\"name\":").Append(Quote(r.FromName)).Append("}}");
                            }
                            sb.Append("]}");
                        }
                        break;
                }
            }
            sb.Append("}");
            return sb.ToString();
        }

        static string Picture(string id)
        {
            return "{\"data\":{\"url\":" + Quote(PictureUrl(id)) + "}}";
        }

        static string Error(string message)
        {
            return "{\"error\":{\"message\":" + Quote(message) + "}}";
        }

        static string Parameter(string parameters, string key)
        {
            foreach (string pair in parameters.Split('&'))
            {
                if (pair.StartsWith(key + "="))
                {
                    return pair.Substring(key.Length + 1);
                }
            }
            return null;
        }

        // Splits a fields list on the commas outside braces and parentheses.
        static List<string> SplitFields(string fields)
        {
            var result = new List<string>();
            int depth = 0;
            int start = 0;
            for (int i = 0; i < fields.Length; i++)
            {
                char c = fields[i];
                if (c == '{' || c == '(')
                {
                    depth++;
                }
                else if (c == '}' || c == ')')
                {
                    depth--;
                }
                else if (c == ',' && depth == 0)
                {
                    result.Add(fields.Substring(start, i - start));
                    start = i + 1;
                }
            }
            if (start < fields.Length)
            {
                result.Add(fields.Substring(start));
            }
            return result;
        }

        // JSON text of a string, as the JSON replacement writes it; null for none.
        internal static string Quote(string s)
        {
            return s == null ? "null" : SimpleJSON.JSON.Quote(s);
        }
    }
}

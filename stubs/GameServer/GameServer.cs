// Stand-in for the game's score server, the country lookup and the next-update host: a small
// HTTP server on 127.0.0.1 that keeps the users and scores posted to it (in memory, and in a
// JSON file when one is given) and answers from them in the formats the callers in src/ parse.
// A call is chosen by the last segment of the request's path (see Route).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace GameServerStandIn
{
    public class GameServer
    {
        public class User
        {
            public string Id { get; set; }
            public string RealName { get; set; }
            public string Picture { get; set; }
            public string Password { get; set; }
            public string UserType { get; set; }
        }

        public class Score
        {
            public string Name { get; set; }
            public string Level { get; set; }
            public string Value { get; set; }
            public string UserType { get; set; }
            public long Order { get; set; }
        }

        public class Record
        {
            public string Name { get; set; }
            public string Level { get; set; }
            public string Score { get; set; }
            public string DeathCount { get; set; }
        }

        public class State
        {
            public List<User> Users { get; set; } = new List<User>();
            public List<Score> Scores { get; set; } = new List<Score>();
            public List<Record> Records { get; set; } = new List<Record>();
            public long NextOrder { get; set; }
        }

        public string Url;

        private HttpListener listener;
        private Thread thread;
        private string secretKey;
        private string dataFile;
        private State state = new State();
        private readonly object stateLock = new object();

        public static GameServer Start(int port = 0, string secretKey = "", string dataFile = null)
        {
            GameServer server = new GameServer();
            server.secretKey = secretKey ?? string.Empty;
            server.dataFile = dataFile;
            if (dataFile != null && File.Exists(dataFile))
            {
                server.state = JsonSerializer.Deserialize<State>(File.ReadAllText(dataFile));
            }
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            server.Url = "http://127.0.0.1:" + port;
            server.listener = new HttpListener();
            server.listener.Prefixes.Add(server.Url + "/");
            server.listener.Start();
            server.thread = new Thread(server.Serve);
            server.thread.IsBackground = true;
            server.thread.Start();
            return server;
        }

        public void Stop()
        {
            listener.Close();
            thread.Join();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // the listener was closed by Stop
                }
                int status = 200;
                string contentType = "text/plain; charset=utf-8";
                string answer;
                try
                {
                    NameValueCollection fields = ReadFields(context.Request);
                    string segment = LastSegment(context.Request.Url.AbsolutePath);
                    if (segment == "json")
                    {
                        contentType = "application/json; charset=utf-8";
                    }
                    lock (stateLock)
                    {
                        answer = Route(segment, fields, ref status);
                    }
                }
                catch (Exception e)
                {
                    status = 500;
                    answer = "Error: " + e.Message;
                }
                byte[] body = Encoding.UTF8.GetBytes(answer);
                context.Response.StatusCode = status;
                context.Response.ContentType = contentType;
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        // The form fields of a POST body (application/x-www-form-urlencoded) and of the query.
        private static NameValueCollection ReadFields(HttpListenerRequest request)
        {
            NameValueCollection fields = HttpUtility.ParseQueryString(request.Url.Query);
            if (request.HasEntityBody)
            {
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    fields.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
                }
            }
            return fields;
        }

        private static string LastSegment(string path)
        {
            string[] segments = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            return segments.Length == 0 ? string.Empty : segments[segments.Length - 1].ToLowerInvariant();
        }

        private string Route(string segment, NameValueCollection f, ref int status)
        {
            if (segment == "json")
            {
                return GetCountry();
            }
            if (segment.Contains("armadillonextupdate"))
            {
                return GetNextUpdate();
            }
            string[] names = { "getconnectedpublicscores", "getpublicscores", "getuserrank", "getsinglescore",
                "postscore", "recorduserscores", "checkuserexists", "createuser" };
            foreach (string name in names)
            {
                if (!segment.Contains(name))
                {
                    continue;
                }
                if (!HashMatches(name, f))
                {
                    status = 403;
                    return "Error: hash does not match";
                }
                switch (name)
                {
                    case "getconnectedpublicscores":
                        return GetConnectedPublicScores(f);
                    case "getpublicscores":
                        return GetPublicScores(f);
                    case "getuserrank":
                        return GetUserRank(f);
                    case "getsinglescore":
                        return GetSingleScore(f);
                    case "postscore":
                        return PostScore(f);
                    case "recorduserscores":
                        return RecordUserScores(f);
                    case "checkuserexists":
                        return CheckUserExists(f);
                    default:
                        return CreateUser(f);
                }
            }
            status = 404;
            return "Error: no such call";
        }

        // The fields each caller joins, in its order, before the secret key.
        private bool HashMatches(string name, NameValueCollection f)
        {
            string text;
            switch (name)
            {
                case "createuser":
                    text = f["name"] + f["picture"];
                    break;
                case "checkuserexists":
                    text = f["email"];
                    break;
                case "getpublicscores":
                    text = f["levelname"];
                    break;
                case "getconnectedpublicscores":
                case "getuserrank":
                    text = f["levelname"] + f["UserUniqueName"];
                    break;
                case "getsinglescore":
                    // UserChecker asks by UserUniqueName; GameManager and EndlessLevelScoreManager by name.
                    text = f["UserUniqueName"] != null ? f["UserUniqueName"] : f["name"] + f["levelname"];
                    break;
                default: // postscore, recorduserscores
                    text = f["name"] + f["levelname"] + f["score"];
                    break;
            }
            return Md5Sum(text + secretKey) == f["hash"];
        }

        private static string Md5Sum(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }

        private string GetCountry()
        {
            string country = Environment.GetEnvironmentVariable("GAME_SERVER_COUNTRY") ?? "Germany";
            JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            return "{\"country\":" + JsonSerializer.Serialize(country, options) + "}";
        }

        private string GetNextUpdate()
        {
            string date = Environment.GetEnvironmentVariable("GAME_SERVER_NEXT_UPDATE");
            return date ?? DateTime.UtcNow.Date.AddDays(30).ToString("ddMMyyyy", CultureInfo.InvariantCulture);
        }

        // checkUserExists: isNewUser 1 signs up (answers 0 and keeps the user when the e-mail is
        // free, else 1\tname); isNewUser 0 signs in (1\tname when e-mail and password match, else 0).
        private string CheckUserExists(NameValueCollection f)
        {
            User user = FindUser(f["email"]);
            if (f["isNewUser"] == "1")
            {
                if (user != null)
                {
                    return "1\t" + user.RealName;
                }
                state.Users.Add(new User { Id = f["email"], RealName = f["userRealName"], Picture = string.Empty,
                    Password = f["userPassword"], UserType = f["userType"] });
                Save();
                return "0";
            }
            if (user != null && user.Password == f["userPassword"])
            {
                return "1\t" + user.RealName;
            }
            return "0";
        }

        // createUser (Facebook sign-in): creates the user or updates its name and picture.
        private string CreateUser(NameValueCollection f)
        {
            User user = FindUser(f["name"]);
            if (user == null)
            {
                user = new User { Id = f["name"] };
                state.Users.Add(user);
            }
            user.RealName = f["userRealName"];
            user.Picture = f["picture"];
            user.UserType = f["userType"];
            Save();
            return user.Id + "\t" + user.RealName + "\t" + user.Picture;
        }

        // postScore: the client has already checked that the score is better; it replaces the
        // user's score of the level.
        private string PostScore(NameValueCollection f)
        {
            Score score = state.Scores.Find(s => s.Name == f["name"] && s.Level == f["levelname"]);
            if (score == null)
            {
                score = new Score { Name = f["name"], Level = f["levelname"] };
                state.Scores.Add(score);
            }
            score.Value = f["score"];
            score.UserType = f["userType"];
            score.Order = state.NextOrder++;
            Save();
            return score.Name + "\t" + score.Level + "\t" + score.Value;
        }

        // recordUserScores: every finished play ("id:country", level, score, deaths), kept apart
        // from the leaderboard; answers how many plays of that name and level are kept.
        private string RecordUserScores(NameValueCollection f)
        {
            state.Records.Add(new Record { Name = f["name"], Level = f["levelname"], Score = f["score"],
                DeathCount = f["deathCount"] });
            Save();
            return state.Records.FindAll(r => r.Name == f["name"] && r.Level == f["levelname"]).Count.ToString();
        }

        // getSingleScore by UserUniqueName (UserChecker's friends board): the user's row of the level as
        // the boards give it, "id\tname\tpicture\tscore\trank", or "id\tname\tpicture" when the user has
        // no score in it. By name: "id\tname\tpicture\tscore", score 0 when the user has none in the
        // level yet (GameManager then posts the first score).
        private string GetSingleScore(NameValueCollection f)
        {
            if (f["UserUniqueName"] != null)
            {
                User friend = FindUser(f["UserUniqueName"]);
                if (friend == null)
                {
                    return string.Empty;
                }
                List<Score> ranked = Ranked(f["levelname"], f["isBonus"]);
                int rank = ranked.FindIndex(s => s.Name == friend.Id);
                return rank < 0 ? friend.Id + "\t" + friend.RealName + "\t" + friend.Picture : Row(ranked[rank], rank);
            }
            User user = FindUser(f["name"]);
            if (user == null)
            {
                return string.Empty;
            }
            Score score = state.Scores.Find(s => s.Name == user.Id && s.Level == f["levelname"]);
            return user.Id + "\t" + user.RealName + "\t" + user.Picture + "\t" + (score == null ? "0" : score.Value);
        }

        // getPublicScores: every score of the level, best first, as rows.
        private string GetPublicScores(NameValueCollection f)
        {
            List<Score> ranked = Ranked(f["levelname"], f["isBonus"]);
            List<string> rows = new List<string>();
            for (int i = 0; i < ranked.Count; i++)
            {
                rows.Add(Row(ranked[i], i));
            }
            return string.Join("\n", rows);
        }

        // getUserRank: "rank\ttotal"; rank counts from 0, and a user without a score in the level
        // ranks after the last one.
        private string GetUserRank(NameValueCollection f)
        {
            List<Score> ranked = Ranked(f["levelname"], f["isBonus"]);
            return RankOf(ranked, f["UserUniqueName"]) + "\t" + ranked.Count;
        }

        // getConnectedPublicScores: the top three and the rows from ExtraUsersBeforeUser before the
        // user's rank to ExtraUsersAfterUser after it (UserChecker asks max(rank-3,0) capped at 6
        // before and 11 less that after, so the top three and the rest join without a gap).
        private string GetConnectedPublicScores(NameValueCollection f)
        {
            List<Score> ranked = Ranked(f["levelname"], f["isBonus"]);
            int rank = RankOf(ranked, f["UserUniqueName"]);
            int before = int.Parse(f["ExtraUsersBeforeUser"]);
            int after = int.Parse(f["ExtraUsersAfterUser"]);
            List<string> rows = new List<string>();
            for (int i = 0; i < ranked.Count; i++)
            {
                if (i < 3 || (i >= rank - before && i <= rank + after))
                {
                    rows.Add(Row(ranked[i], i));
                }
            }
            return string.Join("\n", rows);
        }

        // Scores of a level: a time (isBonus False) is better when lower, a bonus or endless score
        // (isBonus True) when higher; of equal scores the earlier posted comes first.
        private List<Score> Ranked(string level, string isBonus)
        {
            bool higherIsBetter = string.Equals(isBonus, "True", StringComparison.OrdinalIgnoreCase);
            List<Score> ranked = state.Scores.FindAll(s => s.Level == level);
            ranked.Sort(delegate (Score a, Score b)
            {
                int byValue = double.Parse(a.Value).CompareTo(double.Parse(b.Value));
                if (higherIsBetter)
                {
                    byValue = -byValue;
                }
                return byValue != 0 ? byValue : a.Order.CompareTo(b.Order);
            });
            return ranked;
        }

        private static int RankOf(List<Score> ranked, string userId)
        {
            int rank = ranked.FindIndex(s => s.Name == userId);
            return rank < 0 ? ranked.Count : rank;
        }

        // "id\tname\tpicture\tscore\trank", rank from 0 (UserChecker shows it plus one).
        private string Row(Score score, int rank)
        {
            User user = FindUser(score.Name);
            string realName = user == null ? score.Name : user.RealName;
            string picture = user == null ? string.Empty : user.Picture;
            return score.Name + "\t" + realName + "\t" + picture + "\t" + score.Value + "\t" + rank;
        }

        private User FindUser(string id)
        {
            return state.Users.Find(u => u.Id == id);
        }

        private void Save()
        {
            if (dataFile != null)
            {
                File.WriteAllText(dataFile, JsonSerializer.Serialize(state));
            }
        }
    }
}

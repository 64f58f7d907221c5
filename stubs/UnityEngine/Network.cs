// Engine stand-in: WWW and WWWForm post for real over HTTP. Every request goes to the address that the
// setting GAME_SERVER_URL names (the game server's stand-in on this machine), with its path and query kept;
// the request completes before the constructor returns, so runs are deterministic.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string name, string value) => fields.Add(new KeyValuePair<string, string>(name, value ?? ""));
        public void AddField(string name, int value) => AddField(name, value.ToString());
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public static string ServerUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");

        public string text { get; private set; } = "";
        public string error { get; private set; }
        public override bool keepWaiting => false;

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form)
        {
            string target = Redirect(url);
            if (target == null) { error = "Cannot resolve destination host"; return; }
            try
            {
                var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, target);
                if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
                using (HttpResponseMessage response = client.Send(request))
                {
                    text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) { error = e.Message; }
        }

        static string Redirect(string url)
        {
            if (string.IsNullOrEmpty(ServerUrl) || !Uri.TryCreate(url, UriKind.Absolute, out Uri u)) return null;
            return ServerUrl.TrimEnd('/') + u.PathAndQuery;
        }

        public void LoadImageIntoTexture(Texture2D tex) { }

        // The response is read and released in the constructor, so nothing is left to free.
        public void Dispose() { }
    }
}

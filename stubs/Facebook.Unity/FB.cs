// Plain stand-in for the social sign-in service's SDK (Facebook.Unity). Everything lives in memory:
// a local sign-in, the photos posted to it (kept as files in the temp folder) and the score table
// that its own POST "{user}/scores?score=N" fills.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result);

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        IDictionary<string, object> ResultDictionary { get; }
        string Error { get; }
    }

    public interface IGraphResult : IResult { }
    public interface IShareResult : IResult { }
    public interface ILoginResult : IResult { }

    class Result : IGraphResult, IShareResult, ILoginResult
    {
        public string RawResult { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public string Error { get; set; }
        public Result(Dictionary<string, object> answer, string error = null)
        {
            ResultDictionary = answer;
            Error = error;
            RawResult = JsonSerializer.Serialize(answer);
        }
        public override string ToString() { return RawResult; }
    }

    public static class FB
    {
        static string userId;
        static readonly List<string> photos = new List<string>();
        static readonly Dictionary<string, int> scores = new Dictionary<string, int>();

        public static bool IsLoggedIn { get { return userId != null; } }

        /// <summary>Signs the local player in.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            // Signs in at once as the operating system's user name and ignores the permissions.
            // The real SDK shows a login dialog first.
            userId = Environment.UserName;
            callback?.Invoke(new Result(new Dictionary<string, object> { { "user_id", userId } }));
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData = null)
        {
            Result answer = Answer(query, method, formData);
            // The callback runs before API returns. The real SDK calls back later, after the
            // request finishes.
            callback?.Invoke(answer);
        }

        static Result Answer(string query, HttpMethod method, WWWForm form)
        {
            if (!IsLoggedIn) return new Result(new Dictionary<string, object>(), "not signed in");
            string[] parts = query.TrimStart('/').Split('?');
            string[] path = parts[0].Split('/');
            string node = path[0] == "me" ? userId : path[0];
            string edge = path.Length > 1 ? path[1] : "";
            string args = parts.Length > 1 ? parts[1] : "";
            if (method == HttpMethod.POST && edge == "photos" && form != null && form.files.Count > 0)
            {
                string file = Path.Combine(Path.GetTempPath(), "photo-" + Guid.NewGuid().ToString("N") + ".png");
                File.WriteAllBytes(file, form.files.Values.First());
                photos.Add(file);
                return new Result(new Dictionary<string, object> { { "id", (photos.Count - 1).ToString() } });
            }
            if (method == HttpMethod.POST && edge == "scores" && args.StartsWith("score=") && int.TryParse(args.Substring(6), out int score))
            {
                scores[node] = score;
                return new Result(new Dictionary<string, object> { { "success", true } });
            }
            if (method == HttpMethod.GET && edge == "scores")
            {
                // "/app/scores" returns every stored score here. The real service limits it to the
                // player and their friends.
                List<object> data = scores.Where(s => node == "app" || s.Key == node).OrderByDescending(s => s.Value)
                    .Select(s => (object)new Dictionary<string, object>
                    {
                        { "score", s.Value },
                        { "user", new Dictionary<string, object> { { "id", s.Key }, { "name", s.Key } } }
                    }).ToList();
                return new Result(new Dictionary<string, object> { { "data", data } });
            }
            if (method == HttpMethod.GET && edge == "" && int.TryParse(node, out int photo) && photo < photos.Count)
            {
                List<object> images = new List<object> { new Dictionary<string, object> { { "source", new Uri(photos[photo]).AbsoluteUri } } };
                return new Result(new Dictionary<string, object> { { "id", node }, { "images", images } });
            }
            return new Result(new Dictionary<string, object>(), "unknown query: " + query);
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            Dictionary<string, object> post = new Dictionary<string, object>
            {
                { "link", contentURL.AbsoluteUri }, { "title", contentTitle }, { "description", contentDescription },
                { "picture", photoURL?.AbsoluteUri }
            };
            callback?.Invoke(new Result(post));
        }
    }
}

// Stand-in for the Facebook SDK for Unity and its Graph, a sign-in and social service that can't be
// had here. Every answer is computed from facebook.json and the session's state: login, granted
// permissions and posted scores. Callbacks run at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook.Unity
{
	public enum HttpMethod
	{
		GET,
		POST
	}

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface IGraphResult : IResult
	{
		Texture2D Texture { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
	}

	class Result : IGraphResult, ILoginResult, IAppRequestResult
	{
		public string Error { get; set; }
		public string RawResult { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public Texture2D Texture { get; set; }

		public Result(object answer)
		{
			RawResult = JsonSerializer.Serialize(answer);
			ResultDictionary = (IDictionary<string, object>) Json.Deserialize(RawResult);
		}
	}

	public static class FB
	{
		static string playerId;
		static readonly Dictionary<string, string> users = new Dictionary<string, string>();
		static readonly Dictionary<string, int> scores = new Dictionary<string, int>();
		static readonly HashSet<string> granted = new HashSet<string>();

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }
		public static string AppId { get; private set; }

		/// <summary>Loads the Graph's data from facebook.json beside the program.</summary>
		public static void Init(Action onInitComplete, Action<bool> onHideUnity, string authResponse)
		{
			var graph = (Dictionary<string, object>) Json.Deserialize(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "facebook.json")));
			AppId = (string) graph["appId"];
			var player = (Dictionary<string, object>) graph["player"];
			playerId = (string) player["id"];
			users[playerId] = (string) player["name"];
			foreach (Dictionary<string, object> friend in (List<object>) graph["friends"]) {
				users[(string) friend["id"]] = (string) friend["name"];
				scores[(string) friend["id"]] = Convert.ToInt32(friend["score"]);
			}
			IsInitialized = true;
			onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			LogIn(permissions, callback);
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			LogIn(permissions, callback);
		}

		/// <summary>
		/// Every permission asked for is granted at once, and read and publish logins behave alike;
		/// the SDK shows a login dialog in which the user may decline.
		/// </summary>
		static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			if (!IsInitialized) {
				callback(Fail("FB.Init has not been called"));
				return;
			}
			granted.UnionWith(permissions);
			IsLoggedIn = true;
			callback(new Result(new { user_id = playerId, granted_permissions = granted }));
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null)
		{
			callback(IsLoggedIn ? Graph(query, method, formData) : Fail("Not logged in"));
		}

		static Result Graph(string query, HttpMethod method, IDictionary<string, string> formData)
		{
			var path = query.Split('?')[0].Trim('/').Split('/');
			var node = path[0] == "me" ? playerId : path[0] == "app" ? AppId : path[0];
			var edge = path.Length == 2 ? path[1] : null;
			if (node == playerId && edge == "permissions") {
				return new Result(granted.ToDictionary(permission => permission, permission => "granted"));
			}
			if (node == playerId && edge == "scores" && method == HttpMethod.POST) {
				scores[playerId] = int.Parse(formData["score"]);
				return new Result(new { success = true });
			}
			if (node == playerId && edge == "scores") {
				return Scores(id => id == playerId, 1);
			}
			if (node == AppId && edge == "scores") {
				return Scores(id => true, Number(query, @"limit\((\d+)\)", int.MaxValue));
			}
			if (users.ContainsKey(node) && edge == "picture") {
				var texture = new Texture2D(Number(query, @"width=(\d+)", 200), Number(query, @"height=(\d+)", 200), TextureFormat.RGB24, false);
				return new Result(new { texture.width, texture.height }) { Texture = texture };
			}
			return Fail("Unknown path: " + query);
		}

		/// <summary>The number that the pattern finds in the query, else the default.</summary>
		static int Number(string query, string pattern, int otherwise)
		{
			var match = Regex.Match(query, pattern);
			return match.Success ? int.Parse(match.Groups[1].Value) : otherwise;
		}

		/// <summary>The posted scores of the chosen users, highest first.</summary>
		static Result Scores(Func<string, bool> chosen, int limit)
		{
			return new Result(new { data = scores.Where(pair => chosen(pair.Key)).OrderByDescending(pair => pair.Value).Take(limit).Select(pair => new { score = pair.Value, user = new { id = pair.Key, name = users[pair.Key] } }) });
		}

		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
		{
			// Answers at once with a new request id, and with every user but the player when no
			// recipients are named; the SDK opens a dialog for the user to send the request.
			callback(IsLoggedIn ? new Result(new { request = Guid.NewGuid().ToString("N"), to = to ?? users.Keys.Where(id => id != playerId) }) : Fail("Not logged in"));
		}

		static Result Fail(string error)
		{
			return new Result(new { error }) { Error = error };
		}
	}
}

namespace Facebook.MiniJSON
{
	/// <summary>Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, whole numbers long.</summary>
	public static class Json
	{
		public static object Deserialize(string json)
		{
			return ToObject(JsonDocument.Parse(json).RootElement);
		}

		static object ToObject(JsonElement element)
		{
			switch (element.ValueKind) {
				case JsonValueKind.Object:
					return element.EnumerateObject().ToDictionary(property => property.Name, property => ToObject(property.Value));
				case JsonValueKind.Array:
					return element.EnumerateArray().Select(ToObject).ToList();
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					return element.TryGetInt64(out var number) ? number : (object) element.GetDouble();
				case JsonValueKind.True:
				case JsonValueKind.False:
					return element.GetBoolean();
				default:
					return null;
			}
		}
	}
}

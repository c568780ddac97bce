// Stand-in for Facebook's SDK for Unity (Facebook.Unity), a sign-in service: one user, who signs in at once, and
// their friends, taken from FB_USER_NAME, FB_USER_ID and FB_FRIENDS ("id:Name,id:Name"); graph calls are answered
// from them, and what is sent (app requests, notifications, photos, shared links) is kept in FB.Sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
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
		bool Cancelled { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}
	public interface IGraphResult : IResult { }
	public interface ILoginResult : IResult { }
	public interface IAppRequestResult : IResult { }
	public interface IShareResult : IResult { }

	class Result : IGraphResult, ILoginResult, IAppRequestResult, IShareResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
		/// <summary>
		/// Values that are not strings come back here as JsonElement, where the SDK's own parser
		/// gives dictionaries, lists, numbers and booleans.
		/// </summary>
		public IDictionary<string, object> ResultDictionary
		{
			get
			{
				var dict = new Dictionary<string, object>();
				if (RawResult != null)
					foreach (JsonProperty p in JsonDocument.Parse(RawResult).RootElement.EnumerateObject())
						dict[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : (object)p.Value;
				return dict;
			}
		}
	}

	public class AccessToken
	{
		public string UserId { get; internal set; }
		public string TokenString { get; internal set; }
		public static AccessToken CurrentAccessToken { get; internal set; }
	}

	public static class FB
	{
		public class User
		{
			public string Id, Name;
			public string FirstName { get { return Name.Split(' ')[0]; } }
		}

		static readonly Dictionary<string, User> sTokens = new Dictionary<string, User>();
		public static readonly List<string> Sent = new List<string>();
		public static readonly List<byte[]> Photos = new List<byte[]>();

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		static string Setting(string name, string fallback)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? fallback : value;
		}

		static User Me { get { return new User { Id = Setting("FB_USER_ID", "1000001"), Name = Setting("FB_USER_NAME", "Sam Taylor") }; } }

		static List<User> FriendsOf(string id)
		{
			if (id != Me.Id)
				return new List<User> { Me };
			return Setting("FB_FRIENDS", "").Split(',', StringSplitOptions.RemoveEmptyEntries)
				.Select(f => f.Split(':', 2)).Select(p => new User { Id = p[0].Trim(), Name = p.Length > 1 ? p[1].Trim() : p[0].Trim() }).ToList();
		}

		static User Lookup(string id) { return id == Me.Id ? Me : FriendsOf(Me.Id).Find(u => u.Id == id); }

		// The service's side: whom a token stands for, and who are friends.
		public static User UserForToken(string token) { return token != null && sTokens.TryGetValue(token, out User u) ? u : null; }
		public static bool AreFriends(string a, string b) { return FriendsOf(a).Any(u => u.Id == b); }

		internal static void Reset()
		{
			IsInitialized = false;
			AccessToken.CurrentAccessToken = null;
			sTokens.Clear();
			Sent.Clear();
			Photos.Clear();
		}

		static void Reply<T>(FacebookDelegate<T> callback, Result result) where T : IResult
		{
			Engine.Post(() => callback?.Invoke((T)(IResult)result));
		}

		/// <summary>
		/// In this stub initialisation always succeeds on the next engine step, and onHideUnity and
		/// authResponse are ignored. The SDK calls onHideUnity when its own screens cover the game.
		/// </summary>
		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			Engine.Post(() =>
			{
				IsInitialized = true;
				onInitComplete?.Invoke();
			});
		}

		/// <summary>
		/// Empty here; the SDK logs an app activation event.
		/// </summary>
		public static void ActivateApp() { }

		/// <summary>
		/// Both login calls ignore the permissions and sign in at once without a dialog, so, unlike
		/// the SDK, a login here is never cancelled and never fails.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) { LogIn(callback); }
		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) { LogIn(callback); }

		static void LogIn(FacebookDelegate<ILoginResult> callback)
		{
			User me = Me;
			string token = "EAA" + Guid.NewGuid().ToString("N");
			sTokens[token] = me;
			AccessToken.CurrentAccessToken = new AccessToken { UserId = me.Id, TokenString = token };
			Reply(callback, new Result { RawResult = new JsonObject { ["user_id"] = me.Id, ["access_token"] = token }.ToJsonString() });
		}

		public static void LogOut() { AccessToken.CurrentAccessToken = null; }

		static JsonObject Person(User u)
		{
			string picture = new Uri(Path.Combine(AppContext.BaseDirectory, "Facebook", "picture.png")).AbsoluteUri;
			return new JsonObject { ["id"] = u.Id, ["name"] = u.Name, ["first_name"] = u.FirstName, ["picture"] = new JsonObject { ["data"] = new JsonObject { ["url"] = picture } } };
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
		{
			API(query, method, callback, (IDictionary<string, string>)null, formData);
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null)
		{
			API(query, method, callback, formData, null);
		}

		static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> fields, WWWForm form)
		{
			if (!IsLoggedIn)
			{
				Reply(callback, new Result { Error = "An active access token must be used to query information about the current user." });
				return;
			}
			string[] parts = query.Replace("https://graph.facebook.com/", "").Split('?', 2);
			string path = parts[0].Trim('/');
			var args = (parts.Length > 1 ? parts[1] : "").Split('&', StringSplitOptions.RemoveEmptyEntries)
				.Select(a => a.Split('=', 2)).ToDictionary(a => a[0], a => a.Length > 1 ? a[1] : "");
			string[] segments = path.Split('/');
			string id = segments[0] == "me" ? Me.Id : segments[0] == "" && args.ContainsKey("id") ? args["id"] : segments[0];
			string edge = segments.Length > 1 ? segments[1] : "";
			User user = Lookup(id);
			JsonNode answer = null;
			string error = null;
			if (user == null)
				error = "(#803) Some of the aliases you requested do not exist: " + id;
			else if (edge == "" && method == HttpMethod.GET)
				answer = Person(user);
			else if ((edge == "friends" || edge == "invitable_friends") && method == HttpMethod.GET)
			{
				int limit = args.TryGetValue("limit", out string l) ? int.Parse(l) : int.MaxValue;
				answer = new JsonObject { ["data"] = new JsonArray(FriendsOf(user.Id).Take(limit).Select(f => (JsonNode)Person(f)).ToArray()) };
			}
			else if (edge == "notifications" && method == HttpMethod.POST && !string.IsNullOrEmpty(args.GetValueOrDefault("access_token")))
			{
				Sent.Add("notification to " + user.Id + ": " + (fields != null && fields.TryGetValue("template", out string t) ? t : ""));
				answer = new JsonObject { ["success"] = true };
			}
			else if (edge == "photos" && method == HttpMethod.POST && form != null && form.mFiles.Count > 0)
			{
				Photos.Add(form.mFiles[0].data);
				Sent.Add("photo " + form.mFiles[0].fileName);
				answer = new JsonObject { ["id"] = Photos.Count.ToString(), ["post_id"] = user.Id + "_" + Photos.Count };
			}
			else
				error = "Unsupported request: " + method + " " + query;
			Reply(callback, new Result { Error = error, RawResult = answer?.ToJsonString() });
		}

		/// <summary>
		/// Sends at once, with no dialog to pick or cancel recipients, unlike the SDK. It goes to
		/// the given ids, or else to the friends, up to maxRecipients. filters, excludeIds, data
		/// and title are ignored.
		/// </summary>
		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			if (!IsLoggedIn)
			{
				Reply(callback, new Result { Error = "Not logged in" });
				return;
			}
			List<string> recipients = (to ?? FriendsOf(Me.Id).Select(f => f.Id)).Take(maxRecipients ?? int.MaxValue).ToList();
			Sent.Add("request to " + string.Join(",", recipients) + ": " + message);
			Reply(callback, new Result { RawResult = new JsonObject { ["request"] = Sent.Count.ToString(), ["to"] = string.Join(",", recipients) }.ToJsonString() });
		}

		/// <summary>
		/// Posts at once, without the SDK's share dialog, so it is never cancelled; the description
		/// and photo are ignored.
		/// </summary>
		public static void ShareLink(Uri contentURL, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			if (!IsLoggedIn)
			{
				Reply(callback, new Result { Error = "Not logged in" });
				return;
			}
			Sent.Add("share " + contentURL + ": " + contentTitle);
			Reply(callback, new Result { RawResult = new JsonObject { ["postId"] = Me.Id + "_" + Sent.Count }.ToJsonString() });
		}
	}
}

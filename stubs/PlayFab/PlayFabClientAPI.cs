// Stand-in for PlayFab, the game's server: PlayFabClientAPI answers from accounts kept in-process and saved to
// playfab.json under GAME_DATA_DIR (accounts, user data with permissions, the "CN" currency, statistics and
// leaderboards, display names, avatar URLs, friends, title events). Callbacks arrive on a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
	public enum PlayFabErrorCode
	{
		Success, ServiceUnavailable, InvalidParams, InvalidUsername, InvalidUsernameOrPassword, AccountNotFound,
		AccountBanned, InvalidFacebookToken, LinkedAccountAlreadyClaimed, AccountAlreadyLinked, NotAuthenticated
	}

	public class PlayFabError
	{
		public int HttpCode;
		public PlayFabErrorCode Error;
		public string ErrorMessage;
		public Dictionary<string, List<string>> ErrorDetails = new Dictionary<string, List<string>>();
		public object CustomData;

		public string GenerateErrorReport() { return ErrorMessage + (ErrorDetails.Count > 0 ? " " + string.Join("; ", ErrorDetails.Select(d => d.Key + ": " + string.Join(", ", d.Value))) : ""); }
	}

	public static class PlayFabSettings
	{
		public static string TitleId = "DICE";
	}

	public class PlayFabAccount
	{
		public string PlayFabId { get; set; }
		public string CustomId { get; set; }
		public string FacebookId { get; set; }
		public string FacebookName { get; set; }
		public string DisplayName { get; set; }
		public string AvatarUrl { get; set; }
		public int Coins { get; set; }
		public Dictionary<string, string> Data { get; set; } = new Dictionary<string, string>();
		public List<string> PublicKeys { get; set; } = new List<string>();
		public Dictionary<string, int> Stats { get; set; } = new Dictionary<string, int>();
		public List<string> Friends { get; set; } = new List<string>();
		public List<string> Events { get; set; } = new List<string>();
	}

	public static class PlayFabClientAPI
	{
		static List<PlayFabAccount> sAccounts;
		static string sLoadedFrom;
		static PlayFabAccount sSession;

		static string StorePath { get { return Path.Combine(Application.persistentDataPath, "playfab.json"); } }

		// The server's accounts, as stored.
		public static List<PlayFabAccount> Accounts
		{
			get
			{
				if (sAccounts == null || sLoadedFrom != StorePath)
				{
					sLoadedFrom = StorePath;
					sAccounts = File.Exists(StorePath) ? JsonSerializer.Deserialize<List<PlayFabAccount>>(File.ReadAllText(StorePath)) : new List<PlayFabAccount>();
				}
				return sAccounts;
			}
		}

		public static PlayFabAccount Find(string playFabId) { return Accounts.Find(a => a.PlayFabId == playFabId); }

		static PlayFabAccount Existing(string playFabId)
		{
			PlayFabAccount account = Find(playFabId);
			if (account == null)
				throw new PlayFabFailure(Fail(PlayFabErrorCode.AccountNotFound, "User not found"));
			return account;
		}

		// The account a request names, else the signed-in one.
		static PlayFabAccount Named(string playFabId) { return playFabId == null ? sSession : Existing(playFabId); }

		static void Save() { File.WriteAllText(StorePath, JsonSerializer.Serialize(Accounts)); }

		internal static void Reset() { sAccounts = null; sSession = null; }

		static PlayFabError Fail(PlayFabErrorCode code, string message, int http = 400)
		{
			return new PlayFabError { Error = code, ErrorMessage = message, HttpCode = http };
		}

		// Runs the call against the store and answers on the next frame; a call before sign-in fails.
		static void Call<T>(bool needsSession, Func<T> handler, Action<T> onResult, Action<PlayFabError> onError, object customData) where T : PlayFabResultCommon
		{
			T result = null;
			PlayFabError error = null;
			try
			{
				if (needsSession && sSession == null)
					throw new PlayFabFailure(Fail(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method", 401));
				result = handler();
				result.CustomData = customData;
				Save();
			}
			catch (PlayFabFailure f)
			{
				error = f.Error;
				error.CustomData = customData;
			}
			Engine.Post(() =>
			{
				if (error == null)
					onResult?.Invoke(result);
				else
					onError?.Invoke(error);
			});
		}

		class PlayFabFailure : Exception
		{
			public PlayFabError Error;
			public PlayFabFailure(PlayFabError error) { Error = error; }
		}

		// The account that the sign-in names, made when it has none and the request asks for one.
		static PlayFabAccount FindOrCreate(Predicate<PlayFabAccount> match, bool? createAccount, out bool created)
		{
			PlayFabAccount account = Accounts.Find(match);
			created = account == null && createAccount == true;
			if (account == null && !created)
				throw new PlayFabFailure(Fail(PlayFabErrorCode.AccountNotFound, "User not found"));
			if (created)
			{
				account = new PlayFabAccount { PlayFabId = (0x1000 + Accounts.Count).ToString("X") + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper() };
				Accounts.Add(account);
			}
			return account;
		}

		static void CheckTitle(string titleId)
		{
			// An empty TitleId fails here even when PlayFabSettings.TitleId is set; the PlayFab
			// SDK fills a missing request TitleId from its settings before sending.
			if (string.IsNullOrEmpty(titleId))
				throw new PlayFabFailure(new PlayFabError { Error = PlayFabErrorCode.InvalidParams, ErrorMessage = "Invalid input parameters", HttpCode = 400, ErrorDetails = { ["TitleId"] = new List<string> { "The TitleId field is required." } } });
		}

		static LoginResult SignIn(PlayFabAccount account, bool created, GetPlayerCombinedInfoRequestParams info)
		{
			sSession = account;
			// The result carries only a random entity token and no SessionTicket, which PlayFab's
			// login result holds.
			return new LoginResult { PlayFabId = account.PlayFabId, NewlyCreated = created, InfoResultPayload = Payload(account, info), EntityToken = new EntityTokenResponse { EntityToken = Guid.NewGuid().ToString("N") } };
		}

		static GetPlayerCombinedInfoResultPayload Payload(PlayFabAccount a, GetPlayerCombinedInfoRequestParams p)
		{
			if (p == null)
				return null;
			var payload = new GetPlayerCombinedInfoResultPayload();
			if (p.GetUserAccountInfo)
				payload.AccountInfo = new UserAccountInfo
				{
					PlayFabId = a.PlayFabId,
					TitleInfo = new UserTitleInfo { DisplayName = a.DisplayName },
					FacebookInfo = FacebookInfo(a)
				};
			if (p.GetPlayerProfile)
				payload.PlayerProfile = Profile(a);
			if (p.GetUserVirtualCurrency)
				payload.UserVirtualCurrency = new Dictionary<string, int> { ["CN"] = a.Coins };
			if (p.GetUserData)
				payload.UserData = Records(a, a.Data.Keys, false);
			return payload;
		}

		static PlayerProfileModel Profile(PlayFabAccount a) { return new PlayerProfileModel { PlayerId = a.PlayFabId, DisplayName = a.DisplayName, AvatarUrl = a.AvatarUrl }; }
		static UserFacebookInfo FacebookInfo(PlayFabAccount a) { return a.FacebookId == null ? null : new UserFacebookInfo { FacebookId = a.FacebookId, FullName = a.FacebookName }; }

		static Dictionary<string, UserDataRecord> Records(PlayFabAccount a, IEnumerable<string> keys, bool publicOnly)
		{
			var data = new Dictionary<string, UserDataRecord>();
			foreach (string key in keys)
			{
				bool isPublic = a.PublicKeys.Contains(key);
				if (a.Data.ContainsKey(key) && (isPublic || !publicOnly))
					data[key] = new UserDataRecord { Value = a.Data[key], Permission = isPublic ? UserDataPermission.Public : UserDataPermission.Private };
			}
			return data;
		}

		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(false, () =>
			{
				CheckTitle(request.TitleId);
				if (string.IsNullOrEmpty(request.CustomId))
					throw new PlayFabFailure(Fail(PlayFabErrorCode.InvalidParams, "Invalid input parameters"));
				PlayFabAccount account = FindOrCreate(a => a.CustomId == request.CustomId, request.CreateAccount, out bool created);
				account.CustomId = request.CustomId;
				return SignIn(account, created, request.InfoRequestParameters);
			}, resultCallback, errorCallback, customData);
		}

		static Facebook.Unity.FB.User FacebookUser(string token)
		{
			Facebook.Unity.FB.User user = Facebook.Unity.FB.UserForToken(token);
			if (user == null)
				throw new PlayFabFailure(Fail(PlayFabErrorCode.InvalidFacebookToken, "Invalid Facebook token"));
			return user;
		}

		public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(false, () =>
			{
				CheckTitle(request.TitleId);
				Facebook.Unity.FB.User user = FacebookUser(request.AccessToken);
				PlayFabAccount account = FindOrCreate(a => a.FacebookId == user.Id, request.CreateAccount, out bool created);
				account.FacebookId = user.Id;
				account.FacebookName = user.Name;
				return SignIn(account, created, request.InfoRequestParameters);
			}, resultCallback, errorCallback, customData);
		}

		public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(true, () =>
			{
				Facebook.Unity.FB.User user = FacebookUser(request.AccessToken);
				PlayFabAccount owner = Accounts.Find(a => a.FacebookId == user.Id);
				// A Facebook account held by another player always fails here; PlayFab moves it to
				// the caller when the request sets ForceLink.
				if (owner != null && owner != sSession)
					throw new PlayFabFailure(Fail(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "Linked account already claimed"));
				if (sSession.FacebookId != null)
					throw new PlayFabFailure(Fail(PlayFabErrorCode.AccountAlreadyLinked, "Account already linked"));
				sSession.FacebookId = user.Id;
				sSession.FacebookName = user.Name;
				return new LinkFacebookAccountResult();
			}, resultCallback, errorCallback, customData);
		}

		public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(true, () =>
			{
				// Keys are only ever written here; PlayFab's call also deletes the keys listed in
				// KeysToRemove.
				foreach (var pair in request.Data)
				{
					sSession.Data[pair.Key] = pair.Value;
					sSession.PublicKeys.Remove(pair.Key);
					if (request.Permission == UserDataPermission.Public)
						sSession.PublicKeys.Add(pair.Key);
				}
				return new UpdateUserDataResult();
			}, resultCallback, errorCallback, customData);
		}

		// Another player's data holds their Public keys only.
		public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(true, () =>
			{
				PlayFabAccount account = Named(request.PlayFabId);
				return new GetUserDataResult { Data = Records(account, request.Keys ?? account.Data.Keys.ToList(), account != sSession) };
			}, resultCallback, errorCallback, customData);
		}

		public static void GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest request, Action<GetPlayerCombinedInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(true, () =>
			{
				PlayFabAccount account = Named(request.PlayFabId);
				return new GetPlayerCombinedInfoResult { PlayFabId = account.PlayFabId, InfoResultPayload = Payload(account, request.InfoRequestParameters) };
			}, resultCallback, errorCallback, customData);
		}

		public static void AddUserVirtualCurrency(AddUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(true, () => Modify(request.VirtualCurrency, request.Amount), resultCallback, errorCallback, customData);
		}

		public static void SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(true, () => Modify(request.VirtualCurrency, -request.Amount), resultCallback, errorCallback, customData);
		}

		static ModifyUserVirtualCurrencyResult Modify(string currency, int amount)
		{
			if (currency != "CN")
				throw new PlayFabFailure(Fail(PlayFabErrorCode.InvalidParams, "Unknown virtual currency " + currency));
			sSession.Coins = Math.Max(0, sSession.Coins + amount);
			return new ModifyUserVirtualCurrencyResult { VirtualCurrency = currency, Balance = sSession.Coins };
		}

		public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(true, () =>
			{
				// Only an empty name is refused here; PlayFab also requires 3 to 25 characters and
				// a name that no other player of the title uses.
				if (string.IsNullOrEmpty(request.DisplayName))
					throw new PlayFabFailure(Fail(PlayFabErrorCode.InvalidParams, "Invalid input parameters"));
				sSession.DisplayName = request.DisplayName;
				return new UpdateUserTitleDisplayNameResult { DisplayName = request.DisplayName };
			}, resultCallback, errorCallback, customData);
		}

		public static void UpdateAvatarUrl(UpdateAvatarUrlRequest request, Action<EmptyResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(true, () => { sSession.AvatarUrl = request.ImageUrl; return new EmptyResponse(); }, resultCallback, errorCallback, customData);
		}

		public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(true, () =>
			{
				foreach (StatisticUpdate s in request.Statistics)
					sSession.Stats[s.StatisticName] = s.Value;
				return new UpdatePlayerStatisticsResult();
			}, resultCallback, errorCallback, customData);
		}

		// Everyone with a value for the statistic, highest first; the signed-in player counts with 0 when asked to.
		static List<PlayerLeaderboardEntry> Ranking(string statistic, IEnumerable<PlayFabAccount> among, bool withSelf)
		{
			return among.Where(a => a.Stats.ContainsKey(statistic) || (withSelf && a == sSession))
				.OrderByDescending(a => a.Stats.TryGetValue(statistic, out int v) ? v : 0)
				.Select((a, i) => new PlayerLeaderboardEntry { PlayFabId = a.PlayFabId, DisplayName = a.DisplayName, Position = i, StatValue = a.Stats.TryGetValue(statistic, out int v) ? v : 0, Profile = Profile(a) })
				.ToList();
		}

		static List<PlayerLeaderboardEntry> Around(List<PlayerLeaderboardEntry> ranking, int? max)
		{
			int count = Math.Max(1, max ?? 10);
			int mine = ranking.FindIndex(e => e.PlayFabId == sSession.PlayFabId);
			int first = Math.Max(0, Math.Min(mine - (count - 1) / 2, ranking.Count - count));
			return ranking.Skip(first).Take(count).ToList();
		}

		public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			// The list always starts at the top rank; PlayFab starts it at the request's
			// StartPosition.
			Call(true, () => new GetLeaderboardResult { Leaderboard = Ranking(request.StatisticName, Accounts, false).Take(request.MaxResultsCount ?? 10).ToList() }, resultCallback, errorCallback, customData);
		}

		public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(true, () => new GetLeaderboardAroundPlayerResult { Leaderboard = Around(Ranking(request.StatisticName, Accounts, true), request.MaxResultsCount) }, resultCallback, errorCallback, customData);
		}

		static List<PlayFabAccount> Friends(bool includeFacebook)
		{
			var friends = sSession.Friends.Select(Find).Where(a => a != null).ToList();
			if (includeFacebook && sSession.FacebookId != null)
				friends.AddRange(Accounts.Where(a => a.FacebookId != null && Facebook.Unity.FB.AreFriends(sSession.FacebookId, a.FacebookId) && !friends.Contains(a)));
			return friends;
		}

		public static void GetFriendLeaderboardAroundPlayer(GetFriendLeaderboardAroundPlayerRequest request, Action<GetFriendLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(true, () =>
			{
				var among = Friends(request.IncludeFacebookFriends == true);
				among.Add(sSession);
				return new GetFriendLeaderboardAroundPlayerResult { Leaderboard = Around(Ranking(request.StatisticName, among, true), request.MaxResultsCount) };
			}, resultCallback, errorCallback, customData);
		}

		public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(true, () => new GetFriendsListResult
			{
				Friends = Friends(request.IncludeFacebookFriends == true).Select(a => new FriendInfo
				{
					FriendPlayFabId = a.PlayFabId,
					TitleDisplayName = a.DisplayName,
					Profile = Profile(a),
					FacebookInfo = FacebookInfo(a)
				}).ToList()
			}, resultCallback, errorCallback, customData);
		}

		public static void AddFriend(AddFriendRequest request, Action<AddFriendResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(true, () =>
			{
				// Only FriendPlayFabId is read here; PlayFab can also find the friend by username,
				// email or display name.
				Existing(request.FriendPlayFabId);
				bool created = !sSession.Friends.Contains(request.FriendPlayFabId);
				if (created)
					sSession.Friends.Add(request.FriendPlayFabId);
				return new AddFriendResult { Created = created };
			}, resultCallback, errorCallback, customData);
		}

		public static void RemoveFriend(RemoveFriendRequest request, Action<RemoveFriendResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(true, () => { sSession.Friends.Remove(request.FriendPlayFabId); return new RemoveFriendResult(); }, resultCallback, errorCallback, customData);
		}

		public static void WriteTitleEvent(WriteTitleEventRequest request, Action<WriteEventResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Call(true, () =>
			{
				sSession.Events.Add(request.EventName + (request.Body == null ? "" : " " + JsonSerializer.Serialize(request.Body)));
				return new WriteEventResponse { EventId = Guid.NewGuid().ToString("N") };
			}, resultCallback, errorCallback, customData);
		}
	}
}

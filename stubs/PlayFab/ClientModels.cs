// Stand-in for PlayFab's client models (PlayFab.ClientModels): the requests and results that the game sends and reads.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
	public enum UserDataPermission { Private, Public }

	/// <summary>
	/// The common result base here holds only CustomData; in PlayFab's SDK it also carries the
	/// Request that was sent.
	/// </summary>
	public class PlayFabResultCommon { public object CustomData; }

	public class GetPlayerCombinedInfoRequestParams
	{
		public bool GetUserAccountInfo, GetPlayerProfile, GetUserVirtualCurrency, GetTitleData, GetUserData, GetPlayerStatistics;
	}

	public class LoginWithCustomIDRequest
	{
		public string TitleId, CustomId;
		public bool? CreateAccount;
		public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
	}

	public class LoginWithFacebookRequest
	{
		public string TitleId, AccessToken;
		public bool? CreateAccount, LoginTitlePlayerAccountEntity;
		public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
	}

	public class EntityTokenResponse { public string EntityToken; }

	/// <summary>
	/// Unlike PlayFab's LoginResult, this one has no SessionTicket.
	/// </summary>
	public class LoginResult : PlayFabResultCommon
	{
		public string PlayFabId;
		public bool NewlyCreated;
		public GetPlayerCombinedInfoResultPayload InfoResultPayload;
		public EntityTokenResponse EntityToken;
	}

	public class UserTitleInfo { public string DisplayName; }
	public class UserFacebookInfo { public string FacebookId, FullName; }

	public class UserAccountInfo
	{
		public string PlayFabId;
		public UserTitleInfo TitleInfo;
		public UserFacebookInfo FacebookInfo;
	}

	public class PlayerProfileModel { public string PlayerId, DisplayName, AvatarUrl; }

	public class UserDataRecord
	{
		public string Value;
		public UserDataPermission? Permission;
	}

	public class GetPlayerCombinedInfoResultPayload
	{
		public UserAccountInfo AccountInfo;
		public PlayerProfileModel PlayerProfile;
		public Dictionary<string, int> UserVirtualCurrency;
		public Dictionary<string, UserDataRecord> UserData;
	}

	public class GetPlayerCombinedInfoRequest
	{
		public string PlayFabId;
		public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
	}

	public class GetPlayerCombinedInfoResult : PlayFabResultCommon
	{
		public string PlayFabId;
		public GetPlayerCombinedInfoResultPayload InfoResultPayload;
	}

	public class LinkFacebookAccountRequest { public string AccessToken; }
	public class LinkFacebookAccountResult : PlayFabResultCommon { }

	public class UpdateUserDataRequest
	{
		public Dictionary<string, string> Data;
		public UserDataPermission? Permission;
	}
	public class UpdateUserDataResult : PlayFabResultCommon { }

	public class GetUserDataRequest
	{
		public string PlayFabId;
		public List<string> Keys;
	}
	public class GetUserDataResult : PlayFabResultCommon { public Dictionary<string, UserDataRecord> Data; }

	public class AddUserVirtualCurrencyRequest { public int Amount; public string VirtualCurrency; }
	public class SubtractUserVirtualCurrencyRequest { public int Amount; public string VirtualCurrency; }
	public class ModifyUserVirtualCurrencyResult : PlayFabResultCommon { public string VirtualCurrency; public int Balance; }

	public class UpdateUserTitleDisplayNameRequest { public string DisplayName; }
	public class UpdateUserTitleDisplayNameResult : PlayFabResultCommon { public string DisplayName; }

	public class UpdateAvatarUrlRequest { public string ImageUrl; }
	public class EmptyResponse : PlayFabResultCommon { }

	public class StatisticUpdate { public string StatisticName; public int Value; }
	public class UpdatePlayerStatisticsRequest { public List<StatisticUpdate> Statistics; }
	public class UpdatePlayerStatisticsResult : PlayFabResultCommon { }

	public class PlayerProfileViewConstraints { public bool ShowDisplayName, ShowAvatarUrl; }

	public class PlayerLeaderboardEntry
	{
		public string PlayFabId, DisplayName;
		public int Position, StatValue;
		public PlayerProfileModel Profile;
	}

	/// <summary>
	/// PlayFab's GetLeaderboardRequest also has StartPosition, the first rank to return; this one
	/// has no such field.
	/// </summary>
	public class GetLeaderboardRequest
	{
		public string StatisticName;
		public int? MaxResultsCount;
		public PlayerProfileViewConstraints ProfileConstraints;
	}

	public class GetLeaderboardAroundPlayerRequest
	{
		public string StatisticName;
		public int? MaxResultsCount;
		public PlayerProfileViewConstraints ProfileConstraints;
	}

	public class GetFriendLeaderboardAroundPlayerRequest
	{
		public string StatisticName;
		public int? MaxResultsCount;
		public bool? IncludeFacebookFriends;
		public PlayerProfileViewConstraints ProfileConstraints;
	}

	public class GetLeaderboardResult : PlayFabResultCommon { public List<PlayerLeaderboardEntry> Leaderboard; }
	public class GetLeaderboardAroundPlayerResult : PlayFabResultCommon { public List<PlayerLeaderboardEntry> Leaderboard; }
	public class GetFriendLeaderboardAroundPlayerResult : PlayFabResultCommon { public List<PlayerLeaderboardEntry> Leaderboard; }

	public class FriendInfo
	{
		public string FriendPlayFabId, TitleDisplayName;
		public UserFacebookInfo FacebookInfo;
		public PlayerProfileModel Profile;
	}

	public class GetFriendsListRequest
	{
		public bool? IncludeFacebookFriends;
		public PlayerProfileViewConstraints ProfileConstraints;
	}
	public class GetFriendsListResult : PlayFabResultCommon { public List<FriendInfo> Friends; }

	public class AddFriendRequest { public string FriendPlayFabId; }
	public class AddFriendResult : PlayFabResultCommon { public bool Created; }
	public class RemoveFriendRequest { public string FriendPlayFabId; }
	public class RemoveFriendResult : PlayFabResultCommon { }

	public class WriteTitleEventRequest
	{
		public string EventName;
		public Dictionary<string, object> Body;
	}
	public class WriteEventResponse : PlayFabResultCommon { public string EventId; }
}

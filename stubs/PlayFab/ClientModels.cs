// Stands in for the PlayFab SDK's request and result models (PlayFab.ClientModels), the members the game uses.
using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
	public class LoginWithEmailAddressRequest { public string TitleId; public string Email; public string Password; }
	public class LoginWithAndroidDeviceIDRequest { public string TitleId; public string AndroidDeviceId; public bool? CreateAccount; }
	public class LoginWithKongregateRequest { public string TitleId; public string KongregateId; public string AuthTicket; public bool? CreateAccount; }
	public class LoginResult { public string PlayFabId; public bool NewlyCreated; }

	public class GetTimeRequest { }
	public class GetTimeResult { public DateTime Time; }

	public class GetTitleDataRequest { }
	public class GetTitleDataResult { public Dictionary<string, string> Data; }

	/// <summary>
	/// Only Public is declared here; PlayFab's enum also has Private, which is what PlayFab applies
	/// when no permission is given.
	/// </summary>
	public enum UserDataPermission { Public }
	/// <summary>
	/// Holds only Value; PlayFab's record also carries LastUpdated and Permission.
	/// </summary>
	public class UserDataRecord { public string Value; }
	public class GetUserDataRequest { public string PlayFabId; public List<string> Keys; }
	public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data; }
	public class UpdateUserDataRequest { public Dictionary<string, string> Data; public UserDataPermission? Permission; }
	public class UpdateUserDataResult { }

	public class UpdateUserTitleDisplayNameRequest { public string DisplayName; }
	public class UpdateUserTitleDisplayNameResult { }
	public class UpdateAvatarUrlRequest { public string ImageUrl; }
	public class EmptyResponse { }

	public class StatisticUpdate { public string StatisticName; public int Value; }
	public class UpdatePlayerStatisticsRequest { public List<StatisticUpdate> Statistics; }
	public class UpdatePlayerStatisticsResult { }

	public class PlayerLeaderboardEntry { public string PlayFabId; public string DisplayName; public int Position; public int StatValue; }
	public class GetLeaderboardRequest { public string StatisticName; public int StartPosition; public int? MaxResultsCount; }
	public class GetLeaderboardResult { public List<PlayerLeaderboardEntry> Leaderboard; public int Version; }
	public class GetLeaderboardAroundPlayerRequest { public string PlayFabId; public string StatisticName; public int? MaxResultsCount; }
	public class GetLeaderboardAroundPlayerResult { public List<PlayerLeaderboardEntry> Leaderboard; }
}

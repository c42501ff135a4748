// Stands in for the PlayFab client SDK (PlayFabSettings, PlayFabError, PlayFabClientAPI): each call is answered next frame by PlayFabStandIn.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
	public static class PlayFabSettings
	{
		public static string TitleId;
	}

	public enum PlayFabErrorCode { Success = 0, Unknown = 1, InvalidParams = 1000, AccountNotFound = 1001, NotAuthenticated = 1074, InvalidEmailOrPassword = 1142 }

	public class PlayFabError
	{
		public PlayFabErrorCode Error;
		public string ErrorMessage;
	}

	public static class PlayFabClientAPI
	{
		public static void LoginWithEmailAddress(LoginWithEmailAddressRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			Send(false, () =>
			{
				if (string.IsNullOrEmpty(request.Email) || string.IsNullOrEmpty(request.Password)) throw PlayFabStandIn.Fail(PlayFabErrorCode.InvalidParams, "Email and Password are required");
				return PlayFabStandIn.Login(request.TitleId, "Email:" + request.Email.ToLowerInvariant(), true, request.Password);
			}, resultCallback, errorCallback);
		}

		public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			Send(false, () =>
			{
				if (string.IsNullOrEmpty(request.AndroidDeviceId)) throw PlayFabStandIn.Fail(PlayFabErrorCode.InvalidParams, "AndroidDeviceId is required");
				return PlayFabStandIn.Login(request.TitleId, "Android:" + request.AndroidDeviceId, request.CreateAccount == true, null);
			}, resultCallback, errorCallback);
		}

		public static void LoginWithKongregate(LoginWithKongregateRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			Send(false, () =>
			{
				if (string.IsNullOrEmpty(request.KongregateId) || string.IsNullOrEmpty(request.AuthTicket)) throw PlayFabStandIn.Fail(PlayFabErrorCode.InvalidParams, "KongregateId and AuthTicket are required");
				return PlayFabStandIn.Login(request.TitleId, "Kongregate:" + request.KongregateId, request.CreateAccount == true, null);
			}, resultCallback, errorCallback);
		}

		public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			Send(true, () => new GetTimeResult { Time = PlayFabStandIn.ServerTime }, resultCallback, errorCallback);
		}

		public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			Send(true, () => new GetTitleDataResult
			{
				Data = PlayFabStandIn.TitleData.Where(d => request.Keys == null || request.Keys.Contains(d.Key)).ToDictionary(d => d.Key, d => d.Value)
			}, resultCallback, errorCallback);
		}

		public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			Send(true, () =>
			{
				var account = PlayFabStandIn.Find(request.PlayFabId);
				// Another player's data shows only its public keys.
				return new GetUserDataResult
				{
					Data = account.Data.Where(d => (request.Keys == null || request.Keys.Contains(d.Key))
						&& (account == PlayFabStandIn.Session || d.Value.Permission == UserDataPermission.Public))
						.ToDictionary(d => d.Key, d => new UserDataRecord { Value = d.Value.Value, LastUpdated = d.Value.LastUpdated, Permission = d.Value.Permission })
				};
			}, resultCallback, errorCallback);
		}

		public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			Send(true, () =>
			{
				var data = PlayFabStandIn.Session.Data;
				foreach (var d in request.Data ?? new Dictionary<string, string>())
				{
					if (d.Value == null) data.Remove(d.Key);
					else data[d.Key] = new UserDataRecord { Value = d.Value, LastUpdated = PlayFabStandIn.ServerTime, Permission = request.Permission ?? UserDataPermission.Private };
				}
				foreach (string key in request.KeysToRemove ?? new List<string>()) data.Remove(key);
				PlayFabStandIn.Save();
				return new UpdateUserDataResult();
			}, resultCallback, errorCallback);
		}

		public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			Send(true, () =>
			{
				if (request.DisplayName == null || request.DisplayName.Length < 3 || request.DisplayName.Length > 25) throw PlayFabStandIn.Fail(PlayFabErrorCode.InvalidParams, "DisplayName must be 3 to 25 characters");
				PlayFabStandIn.Session.DisplayName = request.DisplayName;
				PlayFabStandIn.Save();
				return new UpdateUserTitleDisplayNameResult { DisplayName = request.DisplayName };
			}, resultCallback, errorCallback);
		}

		public static void UpdateAvatarUrl(UpdateAvatarUrlRequest request, Action<EmptyResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			Send(true, () =>
			{
				PlayFabStandIn.Session.AvatarUrl = request.ImageUrl;
				PlayFabStandIn.Save();
				return new EmptyResponse();
			}, resultCallback, errorCallback);
		}

		public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			Send(true, () =>
			{
				foreach (var s in request.Statistics ?? new List<StatisticUpdate>()) PlayFabStandIn.SetStatistic(s.StatisticName, s.Value);
				PlayFabStandIn.Save();
				return new UpdatePlayerStatisticsResult();
			}, resultCallback, errorCallback);
		}

		public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			Send(true, () => new GetLeaderboardResult
			{
				Leaderboard = PlayFabStandIn.Ranking(request.StatisticName, null).Skip(request.StartPosition).Take(request.MaxResultsCount ?? 10).ToList()
			}, resultCallback, errorCallback);
		}

		public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			Send(true, () =>
			{
				var player = PlayFabStandIn.Find(request.PlayFabId);
				var ranking = PlayFabStandIn.Ranking(request.StatisticName, player);
				int max = request.MaxResultsCount ?? 10;
				int index = ranking.FindIndex(e => e.PlayFabId == player.PlayFabId);
				int start = Math.Max(0, Math.Min(index - max / 2, ranking.Count - max));
				return new GetLeaderboardAroundPlayerResult { Leaderboard = ranking.Skip(start).Take(max).ToList() };
			}, resultCallback, errorCallback);
		}

		// Like the SDK, the answer arrives later (next frame): exactly one of the callbacks runs.
		static void Send<T>(bool needsLogin, Func<T> work, Action<T> resultCallback, Action<PlayFabError> errorCallback)
		{
			HeadlessPlayer.Post(() =>
			{
				T result = default(T);
				PlayFabError error = null;
				try
				{
					if (needsLogin && PlayFabStandIn.Session == null) throw PlayFabStandIn.Fail(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
					result = work();
				}
				catch (PlayFabStandIn.Failure f)
				{
					error = f.Error;
				}
				if (error != null)
				{
					if (errorCallback != null) errorCallback(error);
				}
				else if (resultCallback != null)
				{
					resultCallback(result);
				}
			});
		}
	}
}

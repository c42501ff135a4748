// Stands in for the PlayFab client SDK (PlayFabSettings, PlayFabError, PlayFabClientAPI): each call is taken at once by PlayFabStandIn and answered next frame.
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

	public enum PlayFabErrorCode { InvalidParams = 1000, AccountNotFound = 1001, NotAuthenticated = 1074 }

	public class PlayFabError
	{
		public PlayFabErrorCode Error;
		public string ErrorMessage;
	}

	public static class PlayFabClientAPI
	{
		public static void LoginWithEmailAddress(LoginWithEmailAddressRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			// The password is not checked, and an unknown email gets a new account, where PlayFab
			// answers AccountNotFound; a null TitleId is not taken from PlayFabSettings.
			Send(false, () => PlayFabStandIn.Login(request.TitleId, "Email:" + request.Email), resultCallback, errorCallback);
		}

		public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			// CreateAccount is ignored: an unknown device always gets an account, while PlayFab
			// makes one only when it is true.
			Send(false, () => PlayFabStandIn.Login(request.TitleId, "Android:" + request.AndroidDeviceId), resultCallback, errorCallback);
		}

		public static void LoginWithKongregate(LoginWithKongregateRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Send(false, () =>
			{
				if (string.IsNullOrEmpty(request.KongregateId) || string.IsNullOrEmpty(request.AuthTicket)) throw PlayFabStandIn.Fail(PlayFabErrorCode.InvalidParams, "KongregateId and AuthTicket are required");
				return PlayFabStandIn.Login(request.TitleId, "Kongregate:" + request.KongregateId);
			}, resultCallback, errorCallback);
		}

		public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			Send(true, () => new GetTimeResult { Time = PlayFabStandIn.ServerTime }, resultCallback, errorCallback);
		}

		public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Send(true, () => new GetTitleDataResult { Data = PlayFabStandIn.TitleData.ToDictionary(d => d.Key, d => d.Value) }, resultCallback, errorCallback);
		}

		public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			// Keys are ignored, so all data comes back, and a null PlayFabId is not read as the
			// caller.
			Send(true, () => new GetUserDataResult
			{
				Data = PlayFabStandIn.Find(request.PlayFabId).Data.ToDictionary(d => d.Key, d => new UserDataRecord { Value = d.Value.Value })
			}, resultCallback, errorCallback);
		}

		public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Send(true, () =>
			{
				var data = PlayFabStandIn.Session.Data;
				foreach (var d in request.Data)
				{
					if (d.Value == null) data.Remove(d.Key);
					else data[d.Key] = new UserDataRecord { Value = d.Value };
				}
				PlayFabStandIn.Save();
				return new UpdateUserDataResult();
			}, resultCallback, errorCallback);
		}

		public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Send(true, () =>
			{
				if (request.DisplayName == null || request.DisplayName.Length < 3 || request.DisplayName.Length > 25) throw PlayFabStandIn.Fail(PlayFabErrorCode.InvalidParams, "DisplayName must be 3 to 25 characters");
				PlayFabStandIn.Session.DisplayName = request.DisplayName;
				PlayFabStandIn.Save();
				return new UpdateUserTitleDisplayNameResult();
			}, resultCallback, errorCallback);
		}

		public static void UpdateAvatarUrl(UpdateAvatarUrlRequest request, Action<EmptyResponse> resultCallback, Action<PlayFabError> errorCallback)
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
				foreach (var s in request.Statistics) PlayFabStandIn.SetStatistic(s.StatisticName, s.Value);
				PlayFabStandIn.Save();
				return new UpdatePlayerStatisticsResult();
			}, resultCallback, errorCallback);
		}

		public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			// A null MaxResultsCount throws out of the call instead of falling back to PlayFab's
			// default of 10.
			Send(true, () => new GetLeaderboardResult
			{
				Leaderboard = PlayFabStandIn.Ranking(request.StatisticName, null).Skip(request.StartPosition).Take(request.MaxResultsCount.Value).ToList()
			}, resultCallback, errorCallback);
		}

		public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Send(true, () =>
			{
				var player = PlayFabStandIn.Find(request.PlayFabId);
				var ranking = PlayFabStandIn.Ranking(request.StatisticName, player);
				int max = request.MaxResultsCount.Value;
				int index = ranking.FindIndex(e => e.PlayFabId == player.PlayFabId);
				int start = Math.Max(0, Math.Min(index - max / 2, ranking.Count - max));
				return new GetLeaderboardAroundPlayerResult { Leaderboard = ranking.Skip(start).Take(max).ToList() };
			}, resultCallback, errorCallback);
		}

		// The server takes the request when it is made; like the SDK, the answer arrives later (next frame): exactly one of the callbacks runs.
		static void Send<T>(bool needsLogin, Func<T> work, Action<T> resultCallback, Action<PlayFabError> errorCallback)
		{
			T result = default(T);
			PlayFabError error = null;
			try
			{
				// Not being logged in reaches errorCallback next frame as NotAuthenticated; the
				// SDK throws a PlayFabException at once.
				if (needsLogin && PlayFabStandIn.Session == null) throw PlayFabStandIn.Fail(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
				result = work();
			}
			catch (PlayFabStandIn.Failure f)
			{
				error = f.Error;
			}
			HeadlessPlayer.Post(() =>
			{
				if (error != null) errorCallback(error);
				else resultCallback(result);
			});
		}
	}
}

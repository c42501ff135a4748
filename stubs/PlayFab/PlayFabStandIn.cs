// Stands in for the PlayFab game server: accounts, user data, statistics, server clock and title data, kept in $GAME_DATA/playfab.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using PlayFab.ClientModels;

namespace PlayFab
{
	public static class PlayFabStandIn
	{
		public class Account
		{
			public string TitleId;
			public string PlayFabId;
			public List<string> Logins = new List<string>();
			public string DisplayName;
			public string AvatarUrl;
			public Dictionary<string, UserDataRecord> Data = new Dictionary<string, UserDataRecord>();
			public Dictionary<string, int> Statistics = new Dictionary<string, int>();
		}

		internal class Failure : Exception
		{
			public PlayFabError Error;
			public Failure(PlayFabError error) : base(error.ErrorMessage) { Error = error; }
		}

		class TitleFile
		{
			public string Now;
			public Dictionary<string, string> TitleData;
		}

		/// <summary>How the server folds a new value into a statistic (the title's leaderboard settings); unnamed ones keep the last value.</summary>
		public static Dictionary<string, string> StatisticAggregation = new Dictionary<string, string>
		{
			{ "最 高 几 率 ", "Max" }, { "总 回 合 ", "Sum" }, { "总 分 数 ", "Sum" }, { "总 声 望 ", "Sum" }, { "击 杀 敌 人 ", "Sum" }, { "Money Spent Daily", "Sum" },
		};

		static List<Account> accounts;
		static bool titleLoaded;
		static DateTime? now;
		static Dictionary<string, string> titleData;

		/// <summary>The signed-in account (set by a login's answer); null before any login.</summary>
		public static Account Session { get; private set; }

		/// <summary>A set server clock (stands still); null means the real UTC now. Starts from env PLAYFAB_NOW or the title file's "Now".</summary>
		public static DateTime? Now { get { LoadTitle(); return now; } set { LoadTitle(); now = value; } }

		/// <summary>Title data GetTitleData answers: defaults, overridden by the title file's "TitleData".</summary>
		public static Dictionary<string, string> TitleData { get { LoadTitle(); return titleData; } }

		public static DateTime ServerTime { get { return Now ?? DateTime.UtcNow; } }

		public static List<Account> Accounts
		{
			get
			{
				if (accounts == null)
				{
					string path = Path.Combine(Folder, "playfab.json");
					accounts = File.Exists(path) ? JsonConvert.DeserializeObject<List<Account>>(File.ReadAllText(path)) : new List<Account>();
				}
				return accounts;
			}
		}

		/// <summary>Tests: forget the loaded store, session, clock and title data; the next call reads GAME_DATA again.</summary>
		public static void Reset()
		{
			accounts = null;
			Session = null;
			titleLoaded = false;
			now = null;
			titleData = null;
		}

		static string Folder
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA");
				return string.IsNullOrEmpty(dir) ? "data" : dir;
			}
		}

		static void LoadTitle()
		{
			if (titleLoaded) return;
			titleLoaded = true;
			// VersionNumber equals the build's own (GameManager.versionNumber), so no update notice shows.
			titleData = new Dictionary<string, string> { { "VersionNumber", "7" }, { "VersionNumberTest", "7" }, { "TournamentDate", "2000/01/01" }, { "TournamentType", "1" } };
			string path = Path.Combine(Folder, "playfab-title.json");
			if (File.Exists(path))
			{
				var file = JsonConvert.DeserializeObject<TitleFile>(File.ReadAllText(path), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
				if (!string.IsNullOrEmpty(file.Now)) now = ParseTime(file.Now);
				foreach (var d in file.TitleData ?? new Dictionary<string, string>()) titleData[d.Key] = d.Value;
			}
			string env = Environment.GetEnvironmentVariable("PLAYFAB_NOW");
			if (!string.IsNullOrEmpty(env)) now = ParseTime(env);
		}

		static DateTime ParseTime(string s)
		{
			return DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
		}

		public static void Save()
		{
			Directory.CreateDirectory(Folder);
			File.WriteAllText(Path.Combine(Folder, "playfab.json"), JsonConvert.SerializeObject(Accounts, Formatting.Indented));
		}

		internal static Failure Fail(PlayFabErrorCode code, string message)
		{
			return new Failure(new PlayFabError { Error = code, ErrorMessage = message });
		}

		/// <summary>Finds the account with this login in the title, or makes one.</summary>
		internal static LoginResult Login(string title, string login)
		{
			var account = Accounts.Find(a => a.TitleId == title && a.Logins.Contains(login));
			bool created = account == null;
			if (created)
			{
				account = new Account { TitleId = title, PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant() };
				account.Logins.Add(login);
				Accounts.Add(account);
				Save();
			}
			Session = account;
			return new LoginResult { PlayFabId = account.PlayFabId, NewlyCreated = created };
		}

		/// <summary>The account with this id in the session's title.</summary>
		internal static Account Find(string playFabId)
		{
			var account = Accounts.Find(a => a.TitleId == Session.TitleId && a.PlayFabId == playFabId);
			if (account == null) throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
			return account;
		}

		internal static void SetStatistic(string name, int value)
		{
			int old;
			string how;
			if (Session.Statistics.TryGetValue(name, out old) && StatisticAggregation.TryGetValue(name, out how))
			{
				value = how == "Sum" ? old + value : Math.Max(old, value);
			}
			Session.Statistics[name] = value;
		}

		/// <summary>Every account of the session's title holding the statistic, highest first (ties: earlier account first); player, when given and absent, is listed last with 0.</summary>
		internal static List<PlayerLeaderboardEntry> Ranking(string statistic, Account player)
		{
			var holders = Accounts.Where(a => a.TitleId == Session.TitleId && a.Statistics.ContainsKey(statistic)).OrderByDescending(a => a.Statistics[statistic]).ToList();
			var ranking = holders.Select((a, i) => new PlayerLeaderboardEntry { PlayFabId = a.PlayFabId, DisplayName = a.DisplayName, Position = i, StatValue = a.Statistics[statistic] }).ToList();
			if (player != null && !holders.Contains(player))
			{
				ranking.Add(new PlayerLeaderboardEntry { PlayFabId = player.PlayFabId, DisplayName = player.DisplayName, Position = ranking.Count, StatValue = 0 });
			}
			return ranking;
		}
	}
}

using System;
using System.IO;
using Kongregate;
using PlayFab;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does, on a fresh engine and data folder, and plays commands.
/// </summary>
public static class Play
{
	public static string DataDir;

	/// <summary>A fresh engine and stand-ins; the settings given (null clears one), then the example's launch.</summary>
	public static void Start(string platform = "LinuxPlayer", string dataDir = null, string kongregateUser = null, string androidId = null, string serverNow = null)
	{
		if (dataDir == null) {
			dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		}
		DataDir = dataDir;
		Environment.SetEnvironmentVariable("GAME_DATA", dataDir);
		Environment.SetEnvironmentVariable("GAME_PLATFORM", platform);
		Environment.SetEnvironmentVariable("KONGREGATE_USER", kongregateUser);
		Environment.SetEnvironmentVariable("ANDROID_ID", androidId);
		Environment.SetEnvironmentVariable("PLAYFAB_NOW", serverNow);
		HeadlessPlayer.Reset();
		PlayFabStandIn.Reset();
		KongregatePage.Reset();
		StandardPurchasingModule.PurchasesSucceed = false;
		Program.Launch();
	}

	/// <summary>Plays the lines as the example's commands, each of which must be taken (no error printed); returns what they printed.</summary>
	public static string Do(params string[] lines)
	{
		string output = Try(lines);
		Assert.False(output.Contains("error:"), output);
		return output;
	}

	/// <summary>Plays the lines as the example's commands and returns what they printed, refusals included.</summary>
	public static string Try(params string[] lines)
	{
		StringWriter output = new StringWriter();
		foreach (string line in lines) {
			Commands.Execute(line, output);
		}
		return output.ToString();
	}

	public static void Login()
	{
		// The browser build asks no consent.
		if (HeadlessPlayer.Find("LoginManager.dataGDPRPanel").activeInHierarchy) {
			Do("press AgreeCheckbox", "press AgreeButton");
		}
		Do("run 5");
	}

	/// <summary>A new player's 14 tutorial steps, each through its own trigger.</summary>
	public static void Tutorial()
	{
		Do("press UIManager.tutv2Panel1", "press UIManager.tutv2Panel2", "run 30",
			"press HeroMenuButton", "run 1", "press UIManager.tutv2Bg/HeroCell.levelButton", "press UIManager.tutv2Panel5",
			"run 60", "press ActiveHero0", "run 1", "press SelectedHeroMenu.castButton1", "run 90",
			"press UIManager.tutv2Panel8", "press UIManager.tutv2Panel9", "press UIManager.tutv2Panel10");
	}

	/// <summary>A fresh desktop game, logged in, with the tutorial done.</summary>
	public static void StartPlayed()
	{
		Start();
		Login();
		Tutorial();
	}

	public static void NoExceptions()
	{
		Assert.Empty(HeadlessPlayer.Exceptions);
	}
}

/*
 * Checks the game from a fresh start. Consent and login lead to GameScene with a PlayFab session,
 * and the tutorial finishes and saves to PlayerPrefs. Waves progress, a lost party sees the death
 * screen, and quitting then starting from the same DataDir resumes the saved state.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
	[Fact]
	public void ConsentLogsInAndOpensTheGameScene()
	{
		Play.Start();
		Assert.True(HeadlessPlayer.Find("LoginManager.dataGDPRPanel").activeSelf);
		// Unticked, agreeButtonNo lies over the agree button.
		Assert.Contains("error: AgreeButton is covered", Play.Try("press AgreeButton", "run 1"));
		Assert.Null(PlayFab.PlayFabStandIn.Session);
		Play.Login();
		Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
		Assert.NotNull(PlayFab.PlayFabStandIn.Session);
		Play.NoExceptions();
	}
}

public class PlayTests
{
	[Fact]
	public void NewPlayerFinishesTheTutorialAndSaves()
	{
		Play.StartPlayed();
		Assert.True(GameManager.Instance.doneTutorial);
		// The save key must hold a non-empty string.
		Assert.NotEqual(string.Empty, PlayerPrefs.GetString("UserData1", string.Empty));
		Play.NoExceptions();
	}

	[Fact]
	public void WavesAreFoughtAndBossesFall()
	{
		Play.StartPlayed();
		int wave = GameManager.Instance.enemyWaveNum;
		int kills = GameManager.Instance.statEnemiesKilled;
		Play.Do("press HeroMenuButton");
		for (int i = 0; i < 20; i++) {
			// Try keeps a refused level press from stopping the loop. Twenty rounds of 30 seconds
			// give ten minutes of play.
			Play.Try("press HeroCell1/HeroCell.levelButton");
			Play.Do("run 30");
		}
		Assert.True(GameManager.Instance.statEnemiesKilled > kills);
		Assert.True(GameManager.Instance.enemyWaveNum > wave + 5);
		Assert.True(HeroManager.Instance.heroList[0].level > 10);
		Play.NoExceptions();
	}

	[Fact]
	public void AFallenPartySeesTheDeathScreenAndTheWaveRestarts()
	{
		Play.StartPlayed();
		// Wave 400 is set and restarted so the party falls; the loop waits up to 120 seconds.
		GameManager.Instance.enemyWaveNum = 400;
		GameManager.Instance.restartWave();
		for (int i = 0; i < 120 && !GameManager.Instance.isGameOver; i++) {
			Play.Do("run 1");
		}
		Assert.True(GameManager.Instance.isGameOver);
		Assert.True(UIManager.Instance.deathBlackBg.activeSelf);
		// Six seconds later the death screen is gone and the wave is still 400, so that same wave
		// restarts.
		Play.Do("run 6");
		Assert.False(UIManager.Instance.deathBlackBg.activeSelf);
		Assert.Equal(400, GameManager.Instance.enemyWaveNum);
		Play.NoExceptions();
	}

	[Fact]
	public void QuitSavesAndASecondStartResumes()
	{
		Play.StartPlayed();
		GameManager.Instance.goldAmt = 1000;
		Play.Do("press HeroMenuButton", "run 0.1", "press HeroCell1/HeroCell.levelButton", "run 60");
		int wave = GameManager.Instance.enemyWaveNum;
		int level = HeroManager.Instance.heroList[0].level;
		Play.Do("quit");
		// Gold read after quit is the saved amount. The resumed game may earn more in its first
		// five seconds, hence the greater-or-equal check.
		double gold = GameManager.Instance.goldAmt;
		Play.Start(dataDir: Play.DataDir);
		Play.Do("run 5");
		Assert.False(HeadlessPlayer.Find("LoginManager.dataGDPRPanel").activeInHierarchy);
		Assert.Equal("GameScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Equal(wave, GameManager.Instance.enemyWaveNum);
		Assert.Equal(level, HeroManager.Instance.heroList[0].level);
		Assert.True(GameManager.Instance.goldAmt >= gold);
		Play.NoExceptions();
	}
}

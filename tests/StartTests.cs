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
		Play.Login();
		Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
		Assert.NotNull(PlayFab.PlayFabStandIn.Session);
		Play.NoExceptions();
	}
}

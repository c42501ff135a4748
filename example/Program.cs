using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: loads IntroScene, then plays the commands read from standard input, one a line,
/// until `quit` or the end of input, and closes the window as a player would (the game saves).
/// </summary>
public static class Program
{
	public static void Main()
	{
		Launch();
		string line;
		while (!HeadlessPlayer.QuitRequested && (line = Console.ReadLine()) != null && Commands.Execute(line, Console.Out)) {
		}
		HeadlessPlayer.Quit();
	}

	/// <summary>
	/// Opens the window: IntroScene loaded and its first frame played, before any click.
	/// </summary>
	public static void Launch()
	{
		Scenes.Register();
		SceneManager.LoadScene("IntroScene");
		HeadlessPlayer.Frame();
	}
}

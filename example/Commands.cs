using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Kongregate;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's part: one typed command does what a click, a tap, typing, a key or waiting would.
/// No command calls the game: each goes through the scene's buttons, fields and objects.
/// </summary>
public static class Commands
{
	const string Usage = "run S, press PATH, tap OBJECT, type PATH TEXT, mouse X Y, key NAME, signin id|name|token, screen, quit";

	/// <summary>
	/// Runs one command line; returns false on `quit` (which closes the window: the game saves).
	/// Mistakes and refused clicks print one line to output.
	/// </summary>
	public static bool Execute(string line, TextWriter output)
	{
		string[] w = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) {
			return true;
		}
		try {
			switch (w[0]) {
			case "quit":
				HeadlessPlayer.Quit();
				return false;
			case "run":
				HeadlessPlayer.Run(Num(w[1]));
				break;
			case "mouse":
				HeadlessPlayer.MousePosition = new Vector3(Num(w[1]), Num(w[2]), 0f);
				break;
			case "key":
				HeadlessPlayer.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
				break;
			case "signin":
				KongregatePage.SignIn(w[1]);
				break;
			case "screen":
				foreach (GameObject go in HeadlessPlayer.AllObjects()) {
					Text text = go.activeInHierarchy ? go.GetComponents<Text>().FirstOrDefault() : null;
					if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) {
						output.WriteLine(go.name + ": " + text.text.Replace("\n", " / "));
					}
				}
				break;
			case "press":
				Button button = Reach<Button>(w[1], output);
				if (button != null) {
					button.onClick.Invoke();
				}
				break;
			case "type":
				InputField field = Reach<InputField>(w[1], output);
				if (field != null) {
					field.text = string.Join(" ", w.Skip(2));
				}
				break;
			case "tap":
				GameObject target = Find(w[1]);
				if (target == null || !target.activeInHierarchy) {
					output.WriteLine("error: " + w[1] + (target == null ? " is not in the scene" : " is not showing"));
				} else {
					HeadlessPlayer.Tap(target);
				}
				break;
			default:
				output.WriteLine("error: unknown command " + w[0] + " (" + Usage + ")");
				break;
			}
		} catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is OverflowException) {
			output.WriteLine("error: " + (e is IndexOutOfRangeException ? "missing arguments" : e.Message) + " in '" + line.Trim() + "'");
		} catch (Exception e) {
			// A throwing click is logged and play goes on, as the engine does for its messages.
			HeadlessPlayer.Exceptions.Add(e);
			Console.Error.WriteLine(e);
		}
		return true;
	}

	static float Num(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The control at PATH, if a player can use it now: showing, enabled, interactable and not
	/// under a cover that shows over it; otherwise null, and why is printed.
	/// </summary>
	static T Reach<T>(string path, TextWriter output) where T : Selectable
	{
		GameObject go = Find(path);
		T control = go == null ? null : go.GetComponents<T>().FirstOrDefault();
		GameObject cover = go == null ? null : Scenes.Covers.Where(c => c.cover.activeInHierarchy && Below(go, c.under) && !Below(go, c.cover))
			.Select(c => c.cover).FirstOrDefault();
		string refused = go == null ? " is not in the scene" : control == null ? " has no " + typeof(T).Name
			: !go.activeInHierarchy ? " is not showing" : !control.enabled || !control.interactable ? " is not clickable now"
			: cover != null ? " is covered by " + cover.name : null;
		if (refused != null) {
			output.WriteLine("error: " + path + refused);
			return null;
		}
		return control;
	}

	/// <summary>
	/// The object at PATH: its name, after the names of some of its ancestors, outer first
	/// (`HeroCell2/HeroCell.employButton`). A showing one goes before a hidden one.
	/// </summary>
	static GameObject Find(string path)
	{
		string[] names = path.Split('/');
		GameObject[] found = HeadlessPlayer.AllObjects().Where(g => Matches(g, names)).ToArray();
		return found.FirstOrDefault(g => g.activeInHierarchy) ?? found.FirstOrDefault();
	}

	static bool Matches(GameObject go, string[] names)
	{
		int i = names.Length - 1;
		if (go.name != names[i--]) {
			return false;
		}
		for (Transform t = go.transform.parent; t != null && i >= 0; t = t.parent) {
			if (t.gameObject.name == names[i]) {
				i--;
			}
		}
		return i < 0;
	}

	static bool Below(GameObject go, GameObject ancestor)
	{
		for (Transform t = go.transform; t != null; t = t.parent) {
			if (t.gameObject == ancestor) {
				return true;
			}
		}
		return false;
	}
}

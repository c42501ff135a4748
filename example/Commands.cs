using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's part: one typed command does what a click, a key or waiting would.
/// </summary>
public static class Commands
{
	/// <summary>
	/// Runs one command line; returns false on `quit` (which closes the window: the game saves).
	/// Mistakes print one line to output.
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
			case "screen":
				foreach (GameObject go in HeadlessPlayer.AllObjects()) {
					Text text = go.activeInHierarchy ? go.GetComponents<Text>().FirstOrDefault() : null;
					if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) {
						output.WriteLine(go.name + ": " + text.text.Replace("\n", " / "));
					}
				}
				break;
			case "press":
				Press(w, output);
				break;
			default:
				output.WriteLine("error: unknown command " + w[0] + " (run S, press OBJECT [METHOD [ARG]], mouse X Y, key NAME, screen, quit)");
				break;
			}
		} catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException
			|| e is InvalidCastException || e is OverflowException) {
			output.WriteLine("error: " + (e is IndexOutOfRangeException ? "missing arguments" : e.Message) + " in '" + line.Trim() + "'");
		}
		return true;
	}

	static float Num(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Without METHOD, the object's Button is clicked; with it, METHOD runs on every component of
	/// the object that has it, as SendMessage does, the ARG converted to its parameter. Either way
	/// the object must be showing, as for a player.
	/// </summary>
	static void Press(string[] w, TextWriter output)
	{
		GameObject go = HeadlessPlayer.Find(w[1]);
		if (go == null) {
			output.WriteLine("error: no object named " + w[1]);
			return;
		}
		if (!go.activeInHierarchy) {
			output.WriteLine("error: " + w[1] + " is not showing");
			return;
		}
		if (w.Length == 2) {
			Button button = go.GetComponents<Button>().FirstOrDefault();
			if (button == null || !button.enabled || !button.interactable) {
				output.WriteLine("error: " + w[1] + (button == null ? " has no Button" : " is not clickable now"));
				return;
			}
			Call(() => button.onClick.Invoke());
			return;
		}
		string arg = w.Length > 3 ? string.Join(" ", w.Skip(3)) : null;
		bool found = false;
		foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>()) {
			MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(x => x.Name == w[2] && x.GetParameters().Length == (arg == null ? 0 : 1));
			if (m == null) {
				continue;
			}
			found = true;
			object[] args = arg == null ? new object[0] : new[] { Convert(arg, m.GetParameters()[0].ParameterType) };
			Call(() => m.Invoke(c, args));
		}
		if (!found) {
			output.WriteLine("error: no component of " + w[1] + " has " + w[2] + (arg == null ? "()" : "(ARG)"));
		}
	}

	static object Convert(string arg, Type type)
	{
		if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
			GameObject target = HeadlessPlayer.Find(arg);
			if (target == null) {
				throw new ArgumentException("no object named " + arg);
			}
			return type == typeof(GameObject) ? target : target.GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType);
		}
		return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A throwing click is logged and play goes on, as the engine does for its messages.
	/// </summary>
	static void Call(Action action)
	{
		try {
			action();
		} catch (Exception e) {
			Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
			HeadlessPlayer.Exceptions.Add(inner);
			Console.Error.WriteLine(inner);
		}
	}
}

// Stand-in for UnityEngine.SceneManagement (scenes built by the builders registered with HeadlessPlayer) and AsyncOperation (headless engine, not Unity's code).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	// A loaded scene: its root objects in hierarchy order.
	internal sealed class SceneData
	{
		internal readonly string name;
		internal readonly List<GameObject> roots = new List<GameObject>();
		internal SceneData(string name) { this.name = name; }
	}

	// A scene load: progress rises to 0.9 over three frames, holds there until allowSceneActivation, then the scene loads and isDone.
	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public static partial class HeadlessPlayer
	{
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static SceneData activeScene = new SceneData("");
		internal static SceneData ddolScene = new SceneData("DontDestroyOnLoad");
		internal static SceneData building; // the scene whose builder runs: its objects wake after the builder returns
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		static string pendingLoad;

		internal static void RequestLoad(string name, AsyncOperation op)
		{
			if (op != null) { op.scene = name; loads.Add(op); }
			else if (inFrame) pendingLoad = name;
			else LoadNow(name);
		}

		// The scene-load part of the end of a frame.
		static void AdvanceLoads()
		{
			foreach (AsyncOperation op in loads.ToArray())
			{
				if (op.progress < 0.9f) op.progress = op.progress + 0.3f >= 0.9f ? 0.9f : op.progress + 0.3f;
				else if (op.allowSceneActivation)
				{
					loads.Remove(op);
					LoadNow(op.scene);
					op.progress = 1f;
					op.isDone = true;
				}
			}
			if (pendingLoad != null)
			{
				string name = pendingLoad;
				pendingLoad = null;
				LoadNow(name);
			}
		}

		// Destroys what is not DontDestroyOnLoad, builds the scene, then fills placeholders and wakes it in hierarchy order.
		internal static void LoadNow(string name)
		{
			foreach (GameObject g in activeScene.roots.ToArray()) DestroyNow(g);
			activeScene = building = new SceneData(name);
			try { scenes[name](); }
			catch (Exception e) { Log(e); }
			finally { building = null; }
			List<GameObject> roots = activeScene.roots.Concat(ddolScene.roots).ToList(); // also what the builder marked DontDestroyOnLoad
			foreach (GameObject g in roots.SelectMany(Tree).ToList()) foreach (Component c in g.components.ToArray()) Fill(c);
			foreach (GameObject g in roots) Sync(g, false);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal SceneData data;
		public string name { get { return data.name; } }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { data = HeadlessPlayer.activeScene }; }
		// Loads at the end of the current frame (at once when called between frames).
		public static void LoadScene(string sceneName) { HeadlessPlayer.RequestLoad(sceneName, null); }
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation();
			HeadlessPlayer.RequestLoad(sceneName, op);
			return op;
		}
	}
}

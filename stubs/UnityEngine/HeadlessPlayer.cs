// Stand-in for the Unity player itself: the headless player loop that hosts the game's scenes (headless engine, not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class HeadlessPlayer
	{
		public static List<Exception> Exceptions = new List<Exception>();
		public static Vector3 MousePosition;
		public static List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested { get; private set; }

		internal static readonly List<GameObject> prefabs = new List<GameObject>();
		internal static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
		internal static HashSet<KeyCode> keysNow = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
		static readonly List<Action> posts = new List<Action>();
		internal static bool inFrame, quitPending;

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// An object outside every scene: never woken or updated, only cloned by Instantiate.
		public static GameObject Prefab(string name)
		{
			GameObject g = new GameObject(name, null);
			prefabs.Add(g);
			return g;
		}

		public static void Post(Action a) { posts.Add(a); }
		public static void PressKey(KeyCode key) { keysNext.Add(key); }
		// The mouse pressed and released over the object (at MousePosition): its OnMouseUpAsButton, the one OnMouse message the game uses.
		public static void Tap(GameObject g)
		{
			// Unlike Unity, the object needs no collider under the mouse, and OnMouseDown and
			// OnMouseUp are not sent.
			foreach (MonoBehaviour b in g.GetComponents<MonoBehaviour>()) Call(b, "OnMouseUpAsButton");
		}
		public static GameObject Find(string name) { return AllObjects().FirstOrDefault(g => g.name == name); }
		public static IEnumerable<GameObject> AllObjects() { return activeScene.roots.Concat(ddolScene.roots).ToList().SelectMany(Tree); }

		// Depth-first: the object, its children, then its placeholders.
		internal static IEnumerable<GameObject> Tree(GameObject g)
		{
			yield return g;
			foreach (Transform t in g.transform.children.Concat(g.transform.extras).ToList())
				foreach (GameObject x in Tree(t.go)) yield return x;
		}

		// One frame: posted callbacks, Start, triggers, FixedUpdate, Update, coroutines, LateUpdate, then destruction and scene loads.
		public static void Frame()
		{
			inFrame = true;
			Time.frameCount++;
			// Every frame lasts Time.FrameLength of game time, unlike Unity, whose deltaTime
			// follows the real time between frames.
			Time.deltaTime = Time.FrameLength;
			Time.now += Time.deltaTime;
			keysNow = keysNext;
			keysNext = new HashSet<KeyCode>();
			DestroyDue();
			foreach (Action a in posts.ToArray())
			{
				posts.Remove(a);
				try { a(); } catch (Exception e) { Log(e); }
			}
			for (int round = 0; round < 10; round++)
			{
				List<MonoBehaviour> starting = behaviours.Where(b => b.isOn && !b.started && !b.destroyed).ToList();
				if (starting.Count == 0) break;
				foreach (MonoBehaviour b in starting)
				{
					if (!b.isOn || b.started || b.destroyed) continue;
					b.started = true;
					Call(b, "OnApplicationPause", false);
					Call(b, "Start");
				}
			}
			StepTriggers();
			// FixedUpdate runs exactly once per frame; Unity runs it as many times as fixed
			// timesteps fit in the frame, possibly none.
			UpdateAll("FixedUpdate");
			UpdateAll("Update");
			Coroutine.RunAll();
			UpdateAll("LateUpdate");
			AdvanceLoads();
			DestroyDue();
			behaviours.RemoveAll(b => b.destroyed);
			colliders.RemoveAll(c => c.destroyed);
			keysNow = new HashSet<KeyCode>();
			inFrame = false;
			if (quitPending) Quit();
		}

		static void UpdateAll(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.isOn && b.started && !b.destroyed && Method(b.GetType(), message) != null) Call(b, message);
		}

		static void DestroyDue()
		{
			for (int i = 0; i < 100; i++)
			{
				List<Object> due = new List<Object>();
				destroyQueue.RemoveAll(d => d.due <= Time.now + 1e-6 && Add(due, d.obj));
				if (due.Count == 0) return;
				foreach (Object obj in due) DestroyNow(obj);
			}
		}

		static bool Add(List<Object> list, Object o) { list.Add(o); return true; }

		// Frames until game time has advanced by seconds, or until quit.
		public static void Run(float seconds)
		{
			double start = Time.now;
			while (!QuitRequested && Time.now - start < seconds - 1e-6) Frame();
		}

		// Closing the window: OnApplicationQuit to every awake behaviour of the active objects, PlayerPrefs saved, then QuitRequested.
		public static void Quit()
		{
			quitPending = false;
			if (QuitRequested) return;
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.awoken && !b.destroyed && b.go.scene != null && b.go.activeInHierarchy) Call(b, "OnApplicationQuit");
			PlayerPrefs.Save();
			QuitRequested = true;
		}

		// For tests: everything destroyed (DontDestroyOnLoad too), no scenes registered, clock, input and logs cleared.
		public static void Reset()
		{
			foreach (GameObject g in activeScene.roots.Concat(ddolScene.roots).Concat(prefabs).ToList()) DestroyNow(g);
			activeScene = new SceneData("");
			ddolScene = new SceneData("DontDestroyOnLoad");
			building = null;
			pendingLoad = null;
			scenes.Clear();
			loads.Clear();
			prefabs.Clear();
			behaviours.Clear();
			colliders.Clear();
			touching.Clear();
			destroyQueue.Clear();
			posts.Clear();
			Coroutine.running.Clear();
			Time.now = 0;
			Time.deltaTime = 0;
			Time.frameCount = 0;
			keysNow.Clear();
			keysNext.Clear();
			MousePosition = Vector3.zero;
			Exceptions.Clear();
			OpenedUrls.Clear();
			QuitRequested = quitPending = inFrame = false;
			PlayerPrefs.Unload();
			Application.Unload();
		}

		// OnDisable then OnDestroy for every behaviour of the object (and all below it), then it is gone: == null.
		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.destroyed) return;
			if (o is Component comp)
			{
				// Destroying a Transform does nothing here; Unity refuses it and logs an error.
				if (comp is Transform) return;
				if (comp is MonoBehaviour b)
				{
					if (b.isOn) { b.isOn = false; Call(b, "OnDisable"); }
					if (b.awoken) Call(b, "OnDestroy");
				}
				comp.destroyed = true;
				comp.go.components.Remove(comp);
				return;
			}
			if (!(o is GameObject g)) { o.destroyed = true; return; }
			List<GameObject> all = Tree(g).ToList();
			foreach (GameObject x in all) x.dying = true;
			foreach (GameObject x in all)
				foreach (MonoBehaviour b in x.components.OfType<MonoBehaviour>().Where(b => b.isOn).ToList()) { b.isOn = false; Call(b, "OnDisable"); }
			foreach (GameObject x in all)
				foreach (MonoBehaviour b in x.components.OfType<MonoBehaviour>().Where(b => b.awoken).ToList()) Call(b, "OnDestroy");
			Transform t = g.transform;
			if (t.parentT != null) { t.parentT.children.Remove(t); t.parentT.extras.Remove(t); }
			else g.scene?.roots.Remove(g);
			foreach (GameObject x in all)
			{
				x.destroyed = true;
				foreach (Component c in x.components) c.destroyed = true;
			}
		}

		// Instantiate: clones the hierarchy (placeholders too) with its components, at the original's world place in the
		// active scene; references inside it point to the clone.
		internal static GameObject Clone(GameObject src)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<(Component, Component)> pairs = new List<(Component, Component)>();
			GameObject root = CloneTree(src, map, pairs);
			root.name = src.name + "(Clone)";
			foreach ((Component s, Component c) in pairs) CopyFields(s, c, map, 0);
			Transform rt = root.transform;
			rt.localPosition = src.transform.position;
			rt.localRotation = src.transform.rotation;
			rt.Attach(null, true, false, activeScene);
			return root;
		}

		static GameObject CloneTree(GameObject s, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			GameObject g = new GameObject(s.name, null);
			g.SetActiveRaw(s.activeSelf);
			g.tag = s.tag;
			RectTransform st = (RectTransform)s.transform, gt = (RectTransform)g.transform;
			gt.localPosition = st.localPosition;
			gt.localRotation = st.localRotation;
			gt.sizeDelta = st.sizeDelta;
			map[s] = g;
			map[st] = gt;
			foreach (Component c in s.components.Where(c => !(c is Transform) && !c.destroyed))
			{
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				Register(g, copy);
				if (c is Behaviour b) ((Behaviour)copy).isEnabled = b.isEnabled;
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (bool extra in new[] { false, true })
				foreach (Transform child in (extra ? st.extras : st.children).ToList())
				{
					Transform ct = CloneTree(child.go, map, pairs).transform;
					ct.parentT = gt;
					(extra ? gt.extras : gt.children).Add(ct);
				}
			return g;
		}

		// Unity copies the serialized fields of scripts; engine components keep all their state.
		static void CopyFields(object s, object d, Dictionary<Object, Object> map, int depth)
		{
			IEnumerable<FieldInfo> fields = SerializedFields(s.GetType(), true);
			if (IsEngine(s.GetType()))
			{
				List<FieldInfo> all = new List<FieldInfo>();
				for (Type t = s.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
					all.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
				fields = all;
			}
			foreach (FieldInfo f in fields)
				if (CopyValue(f.GetValue(s), map, depth, out object v)) f.SetValue(d, v);
		}

		static bool CopyValue(object v, Dictionary<Object, Object> map, int depth, out object copy)
		{
			copy = v;
			// A null list, array or serializable object stays null in the clone; Unity's
			// serializer gives an empty one.
			if (v == null || v is string || v.GetType().IsValueType) return true;
			if (v is Object o) { if (map.TryGetValue(o, out Object m)) copy = m; return true; }
			if (v is Array a)
			{
				Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { CopyValue(a.GetValue(i), map, depth, out object e); na.SetValue(e, i); }
				copy = na;
				return true;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) { CopyValue(e, map, depth, out object ce); nl.Add(ce); }
				copy = nl;
				return true;
			}
			if (depth < 10 && Serializable(t, true, false))
			{
				copy = Activator.CreateInstance(t, true);
				CopyFields(v, copy, map, depth + 1);
				return true;
			}
			return false; // not serialized: the clone keeps its own
		}
	}
}

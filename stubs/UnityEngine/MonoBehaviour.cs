// Stand-in for UnityEngine's MonoBehaviour and the way the engine calls its messages (headless engine, not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, isOn; // isOn: OnEnable ran and OnDisable has not

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (go.scene == null || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Coroutine.running.Add(c);
			c.Step();
			return c;
		}
		public void StopCoroutine(Coroutine routine) { routine.done = true; }
		public void StopAllCoroutines() { foreach (Coroutine c in Coroutine.running) if (c.owner == this) c.done = true; }
	}

	public static partial class HeadlessPlayer
	{
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static bool IsEngine(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

		// Engine visual/UI components are added blank when asked for and missing; physics, cameras and scripts never are.
		internal static bool AutoAdded(Type t)
		{
			return IsEngine(t) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !typeof(MonoBehaviour).IsAssignableFrom(t)
				&& !typeof(Transform).IsAssignableFrom(t) && !typeof(Collider2D).IsAssignableFrom(t) && t != typeof(Camera);
		}

		internal static void Register(GameObject g, Component c)
		{
			c.go = g;
			g.components.Add(c);
			if (c is MonoBehaviour b) behaviours.Add(b);
			if (c is Collider2D col) colliders.Add(col);
		}

		// The message method with argc parameters: any access level, in the class or its bases.
		internal static MethodInfo Method(Type type, string name, int argc = 0)
		{
			if (methods.TryGetValue((type, name + argc), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
			return methods[(type, name + argc)] = m;
		}

		// Calls a message by reflection as Unity does; an exception is logged and swallowed. False if there is no such method.
		internal static bool Call(MonoBehaviour b, string name, params object[] args)
		{
			MethodInfo m = Method(b.GetType(), name, args.Length);
			if (m == null) return false;
			try { m.Invoke(b, args); }
			catch (TargetInvocationException e) { Log(e.InnerException); }
			return true;
		}

		internal static void Log(Exception e)
		{
			Exceptions.Add(e);
			Console.Error.WriteLine(e);
		}

		// Brings the messages of g and everything under it up to date with their active state (Awake, OnEnable, OnDisable).
		internal static void Sync(GameObject g, bool enteredScene)
		{
			if (building != null && g.scene == building) return;
			List<GameObject> all = Tree(g).ToList();
			if (enteredScene) foreach (GameObject x in all) foreach (Component c in x.components.ToArray()) Fill(c);
			foreach (GameObject x in all) foreach (Component c in x.components.ToArray()) if (c is MonoBehaviour b) SyncB(b);
		}

		internal static void SyncB(MonoBehaviour b)
		{
			GameObject g = b.go;
			if (b.destroyed || g.dying || g.scene == null || (building != null && g.scene == building)) return;
			if (!b.awoken && g.activeInHierarchy)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			bool live = !b.destroyed && !g.dying && g.scene != null && g.activeInHierarchy;
			if (live && b.isEnabled && !b.isOn) { b.isOn = true; Call(b, "OnEnable"); }
			else if (!(live && b.isEnabled) && b.isOn) { b.isOn = false; Call(b, "OnDisable"); }
			if (!live) b.StopAllCoroutines();
		}

		// Missing art, done when a component enters a scene: each null serialized field of an engine type gets a blank
		// placeholder named "Class.field", kept as a hidden child of the owner; strings become "", lists and arrays empty.
		internal static void Fill(Component c)
		{
			if (c.filled || IsEngine(c.GetType())) return;
			c.filled = true;
			foreach (FieldInfo f in SerializedFields(c.GetType(), true))
			{
				if (f.GetValue(c) != null) continue;
				Type t = f.FieldType;
				string pname = c.GetType().Name + "." + f.Name;
				object v = null;
				if (t == typeof(string)) v = "";
				else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
				else if (t.IsGenericType) v = Activator.CreateInstance(t);
				else if (typeof(Object).IsAssignableFrom(t))
				{
					if (!IsEngine(t) || t.IsAbstract || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)) continue;
					if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
					{
						GameObject p = new GameObject(pname, null);
						v = t == typeof(GameObject) ? p : typeof(Transform).IsAssignableFrom(t) ? p.transform : (object)p.AddComponent(t);
						p.transform.Attach(c.transform, false, true, null);
					}
					else
					{
						Object asset = (Object)Activator.CreateInstance(t, true);
						asset.name = pname;
						v = asset;
					}
				}
				else if (!t.IsValueType) v = Activator.CreateInstance(t, true);
				if (v != null) f.SetValue(c, v);
			}
		}

		// The fields Unity serializes: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type.
		internal static IEnumerable<FieldInfo> SerializedFields(Type type, bool objects)
		{
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				chain.Insert(0, t);
			return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Where(f => !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType, objects, true));
		}

		internal static bool Serializable(Type t, bool objects, bool listOk)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return objects;
			if (t.IsArray) return listOk && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), objects, false);
			if (t.IsGenericType) return listOk && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0], objects, false);
			if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || (t.Namespace ?? "").StartsWith("System")) return false;
			return (t.Attributes & TypeAttributes.Serializable) != 0;
		}
	}
}
